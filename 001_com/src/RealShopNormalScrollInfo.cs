/*
 * Row data for a normal row: two items, where B may be null.
 */
using com.garrarel.dinotrux.shop.realshop;

public class RealShopNormalScrollInfo : RealShopBaseScrollInfo
{
	public RealShopContent m_ContentA;

	public RealShopContent m_ContentB;
}
