// Stand-in for ClockStone's AudioItem: one audio ID of a sound bank, with its clip and whether it loops.
using System;
using UnityEngine;

[Serializable]
public class AudioItem
{
	public string Name;
	public AudioClip Clip;
	public bool Loop;
}
