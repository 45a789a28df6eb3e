/// <summary>
/// Level kinds numbered in order; GARAGE_INTERIOR is 0, so it is the default value.
/// </summary>
public enum ELevelType
{
	GARAGE_INTERIOR,
	GARAGE_PLAY_AREA,
	TUTORIAL,
	GARAGE_CHARACTER_SELECTION,
}
