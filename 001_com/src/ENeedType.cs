/// <summary>
/// Need kinds numbered from 0 in order; HANG_OUT is 0, FACE_SMALL is 19, and FREE_01 to FREE_05
/// take 20 to 24.
/// </summary>
public enum ENeedType
{
	HANG_OUT,
	EAT,
	ATTENTION,
	SPEND_ENERGY,
	CHEERED_UP,
	AFRAID,
	HIT_ROCK,
	PLAY_WITH_ROCK,
	REACT_TO_ITEM_SELECTION,
	WASH,
	REACT_TO_TAP_BY_PLAYER,
	ENTRY,
	REPAIR,
	LEVEL_UP,
	GET_ORE,
	RIVAL_HELD,
	WIN_VS_BIG,
	WIN_VS_SMALL,
	FACE_BIG,
	FACE_SMALL,
	FREE_01,
	FREE_02,
	FREE_03,
	FREE_04,
	FREE_05,
}
