using System;
using BelmeZa;

/// <summary>
/// The voice-over sound bank of a character's data.
/// </summary>
[Serializable]
public class DataVOContent
{
	public RData m_RData;
}
