// Stand-in for ClockStone's AudioCategory: a named group of audio items.
using System;

[Serializable]
public class AudioCategory
{
	public string Name;
	public AudioItem[] AudioItems = new AudioItem[0];
}
