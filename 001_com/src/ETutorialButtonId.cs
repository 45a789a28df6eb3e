/// <summary>
/// Tutorial button ids in blocks with explicit starts: main menu from 0, interior from 100,
/// exterior from 200, item selection from 300, and NONE at -1. Each block counts up from its start,
/// so INTERIOR_BACKGROUND_MIC is 112.
/// </summary>
public enum ETutorialButtonId
{
	NONE = -1,

	MAIN_MENU_OPTION = 0,
	MAIN_MENU_ENTER_GAME,
	MAIN_MENU_PARENTAL_ZONE,
	MAIN_MENU_MARKETING,
	MAIN_MENU_VIDEO,
	MAIN_MENU_MARKETING_BAR,

	INTERIOR_BACK = 100,
	INTERIOR_INFO,
	INTERIOR_IMAGE,
	INTERIOR_VIDEO,
	INTERIOR_PREVIOUS_SKIN,
	INTERIOR_NEXT_SKIN,
	INTERIOR_GO_TO_EXTERIOR,
	INTERIOR_MIC,
	INTERIOR_REPAIR,
	INTERIOR_WASH,
	INTERIOR_FEED,
	INTERIOR_ROTATE,
	INTERIOR_BACKGROUND_MIC,

	EXTERIOR_BACK = 200,
	EXTERIOR_ITEM_SELECTION,
	EXTERIOR_SPAWN_ROCK,
	EXTERIOR_SPAWN_DSTRUCTS,

	ITEM_SELECTION_DECOR_TAB = 300,
	ITEM_SELECTION_REPTOOL_TAB,
	ITEM_SELECTION_CLOSE,
}
