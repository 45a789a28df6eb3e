/*
 * Loads the EScreen-to-screen map from a resource reference on first access and caches it for
 * every later lookup.
 */
using BelmeZa;

public class EScreenMap : EnumMapper<EScreen,RDataAndLayer>
{
	static private EScreenMap m_Mapper = null;
	static public EScreenMap Value
	{
		get
		{
			if(m_Mapper == null)
			{
				m_Mapper = new RData(@"734fc3ed68df1ac4ba1c9529387a96d7").target as EScreenMap;
			}
			return m_Mapper;
		}
	}
	static public RDataAndLayer GetValue(EScreen aKey)
	{
		return Value[aKey];
	}
}
