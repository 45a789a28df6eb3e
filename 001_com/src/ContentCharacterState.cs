/// <summary>
/// State of a character in the selection list: playable, locked, or announced for later.
/// </summary>
public enum ContentCharacterState
{
	NORMAL,
	LOCKED,
	COMING_SOON,
}
