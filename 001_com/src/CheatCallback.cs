/*
 * Cheat that runs a parameterless callback when executed; Create builds it and subscribes the
 * given delegate.
 */
using UnityEngine;

public class CheatCallback : AbstractCheat
{
	public delegate void CallbackDelegate();

	public event CallbackDelegate OnCallback;

	public CheatCallback(string aTitle) : base(aTitle) { }

	public static CheatCallback Create(string aTitle, CallbackDelegate aCallback)
	{
		CheatCallback lCheat = new CheatCallback(aTitle);
		lCheat.OnCallback += aCallback;

		return lCheat;
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.Callback; }
	}

	public override void Execute()
	{
		// With no subscriber, executing does nothing.
		if (OnCallback != null)
		{
			OnCallback();
		}
	}
}
