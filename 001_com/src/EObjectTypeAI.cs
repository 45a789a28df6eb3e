/// <summary>
/// AI object kinds, DINO at 0 through FOCUS_POSITION at 5, by declaration order.
/// </summary>
public enum EObjectTypeAI
{
	DINO,
	RIVAL,
	REPTOOL,
	FOCUS_ROCK,
	SELECTED_ORE,
	FOCUS_POSITION
}
