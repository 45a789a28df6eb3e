/*
 * Cheat holding an on/off state: Execute flips the state and reports the new one to the callback.
 */
using UnityEngine;

public class CheatToggle : AbstractCheat
{
	public delegate void CallbackDelegate(bool aIsActive);

	public event CallbackDelegate OnCallback;

	private bool mIsActive;

	public CheatToggle(string aTitle, bool aIsActiveByDefault) : base(aTitle)
	{
		mIsActive = aIsActiveByDefault;
	}

	public static CheatToggle Create(string aTitle, CallbackDelegate aCallback, bool aIsActiveByDefault = false)
	{
		CheatToggle lCheat = new CheatToggle(aTitle, aIsActiveByDefault);
		lCheat.OnCallback += aCallback;

		return lCheat;
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.Toggle; }
	}

	public bool IsActive
	{
		get { return mIsActive; }
	}

	public override void Execute()
	{
		// The flip is stored before the callback runs, so IsActive already matches the value the
		// callback receives.
		bool lNewState = !mIsActive;

		mIsActive = !mIsActive;

		Execute(lNewState);
	}

	/// <summary>
	/// Only notifies: mIsActive stays as it was, so IsActive and the console's ON/OFF label don't
	/// follow this argument.
	/// </summary>
	public void Execute(bool aIsActive)
	{
		if (OnCallback != null)
		{
			OnCallback(aIsActive);
		}
	}
}
