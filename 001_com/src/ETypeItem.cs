/// <summary>
/// Item kinds: DINOTRUX explicitly 0, then REPTOOL 1, DECOR 2, RIVAL 3.
/// </summary>
public enum ETypeItem
{
	DINOTRUX = 0,
	REPTOOL,
	DECOR,
	RIVAL
}
