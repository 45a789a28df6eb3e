/// <summary>
/// Row data for a shop list: the content type its clicks use.
/// </summary>
public class RealShopBaseScrollInfo
{
	public ERealShopContentType m_RealShopContentType;
}
