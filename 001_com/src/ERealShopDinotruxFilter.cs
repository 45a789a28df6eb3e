/// <summary>
/// Shop filters; ALL is 0, the default, then TYRUX 1 through BABY_TORTOOL 12.
/// </summary>
public enum ERealShopDinotruxFilter
{
	ALL,
	TYRUX,
	DOZER,
	GEORGE,
	SKYA,
	TONTON,
	GARBY,
	REVVIT,
	CLICK_CLACK,
	WALDO,
	ACE,
	TORTOOL,
	BABY_TORTOOL,
}
