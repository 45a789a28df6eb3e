/// <summary>
/// Shop content kinds, SHOP at 0 through VIDEO_MAIN_MENU at 3, by declaration order.
/// </summary>
public enum ERealShopContentType
{
	SHOP,
	IMAGE,
	VIDEO_STREAMING,
	VIDEO_MAIN_MENU
}
