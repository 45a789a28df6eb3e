using BelmeZa;

/// <summary>
/// Maps each SoundBank to its sound bank resource and sound category (the asset Resources/Configs/ESoundBankMap).
/// </summary>
public class ESoundBankMap : EnumMapper<SoundBank,RDataAndSoundCategory>
{
	static private ESoundBankMap m_Mapper = null;
	static public ESoundBankMap Value
	{
		get
		{
			if(m_Mapper == null)
			{
				m_Mapper = new RData("Configs", "ESoundBankMap", typeof(ESoundBankMap)).target as ESoundBankMap;
			}
			return m_Mapper;
		}
	}
	static public RDataAndSoundCategory GetValue(SoundBank aKey)
	{
		return Value[aKey];
	}
}
