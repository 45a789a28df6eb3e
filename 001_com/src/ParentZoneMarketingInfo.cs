/*
 * Holds one marketing item in a public field, with no logic.
 */
using com.garrarel.dinotrux.marketing;

public class ParentZoneMarketingInfo
{
    public TMarketingBase m_Marketing;
}
