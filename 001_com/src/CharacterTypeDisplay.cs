/// <summary>
/// Which character list the garage shows: the dinotrux or the reptools.
/// </summary>
public enum CharacterTypeDisplay
{
	DINOTRUX,
	REPTOOL,
}
