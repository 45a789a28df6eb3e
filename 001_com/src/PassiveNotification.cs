/*
 * A notification that shows and hides with no extra behaviour.
 */
using BelmeZa;
using UnityEngine;

public class PassiveNotification : BaseNotification<PassiveNotificationInfo>
{
    public PassiveNotification()
	{
	}
}
