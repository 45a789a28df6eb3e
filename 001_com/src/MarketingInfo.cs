/*
 * Hands one marketing item across. Reading Marketing returns the stored item and clears it, so a
 * second read gets null.
 */
using com.garrarel.dinotrux.marketing;

public class MarketingInfo
{
    private static TMarketingBase m_Marketing = null;
    public static TMarketingBase Marketing
    {
        get
        {
            TMarketingBase ret = m_Marketing;

            m_Marketing = null;

            return ret;
        }
        set
        {
            m_Marketing = value;
        }    
    }
}
