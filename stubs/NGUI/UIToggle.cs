// Stand-in for NGUI's UIToggle: keeps its state, flips it on click and runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private bool mValue = true;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (value == mValue) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	// NGUI message: a click flips the toggle.
	private void OnClick()
	{
		if (enabled) value = !value;
	}
}
