/*
 * Cheat that passes a string to its callback; the console calls Execute(string) with the text
 * typed into the row, while the parameterless Execute does nothing.
 */
using UnityEngine;

public class CheatInput : AbstractCheat
{
	public delegate void CallbackDelegate(string aInputValue);

	public event CallbackDelegate OnCallback;

	/// <summary>
	/// Initial text for the console's input field; the console keeps edits itself, so this value
	/// never changes.
	/// </summary>
	private string mDefaultValue;

	public CheatInput(string aTitle, string aDefaultValue) : base(aTitle)
	{
		mDefaultValue = aDefaultValue;
	}

	public static CheatInput Create(string aTitle, CallbackDelegate aCallback, string aDefaultValue)
	{
		CheatInput lCheat = new CheatInput(aTitle, aDefaultValue);
		lCheat.OnCallback += aCallback;

		return lCheat;
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.Input; }
	}

	public string DefaultValue
	{
		get { return mDefaultValue; }
	}

	public override void Execute()
	{
		// you should always use Execute(string) instead.
		return;
	}

	public void Execute(string aInputString)
	{
		// With no subscriber the input is dropped.
		if (OnCallback != null)
		{
			OnCallback(aInputString);
		}
	}
}
