// Stand-in for ClockStone's AudioItem: one audio ID of a sound bank, with its clip, its length and whether it loops.
using System;
using UnityEngine;

[Serializable]
public class AudioItem
{
	public string Name;
	public AudioClip Clip;
	public bool Loop;
	/// <summary>Seconds the item counts as playing (stand-in clips have no length of their own).</summary>
	public float Length;
}
