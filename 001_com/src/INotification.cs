/*
 * Notification contract with a read-only Guid identity and validity flag, plus an enum of flush
 * conditions.
 */
using System;
using UnityEngine;

public interface INotification
{
	Guid ID
	{
		get;
	}

	void Hide();

	void StopNotification();

	bool IsValid
	{
		get;
	}
}

public enum NotificationFlushConditions
{
	NONE,
	OnBecomeUnavailable,
}
