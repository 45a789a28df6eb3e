/*
 * Row data for a featured row: the single item it shows.
 */
using com.garrarel.dinotrux.shop.realshop;

public class RealShopFeaturedScrollInfo : RealShopBaseScrollInfo
{
	public RealShopContent m_Content;
}
