/*
 * Cheat that only shows text: Execute does nothing, and ChangeText replaces the title, which the
 * console reads on its next draw.
 */
using UnityEngine;

public class CheatDisplayText : AbstractCheat
{
	public CheatDisplayText(string aTitle) : base(aTitle)
	{
	}

	public static CheatDisplayText Create(string aTitle)
	{
		return new CheatDisplayText(aTitle);
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.DisplayText; }
	}

	public void ChangeText(string aNewText)
	{
		mTitle = aNewText;
	}

	public override void Execute()
	{
	}
}
