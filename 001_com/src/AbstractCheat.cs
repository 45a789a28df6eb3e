/*
 * Base for console cheats: each instance gets a title and an id from a counter, and each subclass
 * reports its kind through CheatType and acts in Execute.
 */
using UnityEngine;

public abstract class AbstractCheat : ICheat
{
	/// <summary>
	/// Static, so ids count up across all cheat types: the first cheat built gets 1, the next gets
	/// 2.
	/// </summary>
	private static int mUniqueIdProvider = 1;

	protected int mUniqueId;
	protected string mTitle;
	protected ECheatSection mCheatSection;

	public abstract ECheatType CheatType { get; }
	
	public string Title
	{
		get { return mTitle; }
	}

	public int UniqueId
	{
		get { return mUniqueId; }
	}

	public ECheatSection CheatSection
	{
		get { return mCheatSection; }
		set { mCheatSection = value; }
	}

	public AbstractCheat(string aTitle)
	{
		mUniqueId = mUniqueIdProvider++;
		mTitle = aTitle;
	}

	public abstract void Execute();
}
