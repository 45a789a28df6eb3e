using System;
using BelmeZa;

/// <summary>
/// Voice-over sound bank of an actor, loaded and unloaded with it by the VoiceOverPlayer.
/// </summary>
[Serializable]
public class DataVOContent
{
	public RData m_RData;
}
