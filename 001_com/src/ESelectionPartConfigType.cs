/// <summary>
/// Part glow configuration kinds: RANDOM_PART_GLOW 0, NORMAL_PART_GLOW 1, LEVEL_UP_GLOW 2.
/// </summary>
public enum ESelectionPartConfigType
{
	RANDOM_PART_GLOW,
	NORMAL_PART_GLOW,
	LEVEL_UP_GLOW,
}
