using BelmeZa;

/// <summary>
/// A sound bank to load: its resource and the category (Music, SFX, VO...) its sounds take their volume from.
/// </summary>
public class SoundBankInfo
{
	public string m_Category;
	public RData m_RData;
}
