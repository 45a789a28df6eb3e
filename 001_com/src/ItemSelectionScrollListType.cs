/// <summary>
/// Scroll list kinds; TUTORIAL is -1, so DINOTRUX is 0 and DECORS_RIGHT 3.
/// </summary>
public enum ItemSelectionScrollListType
{
	TUTORIAL = -1,

	DINOTRUX,
	REPTOOLS,
	DECORS_LEFT,
	DECORS_RIGHT,
}
