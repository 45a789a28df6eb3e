// Stand-in for NGUI's UIButton: on the OnClick message it runs its onClick delegates when enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField]
	private bool mIsEnabled = true;

	public virtual bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}

	// NGUI message, sent by UICamera.Notify(go, "OnClick", null).
	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
