/// <summary>
/// Effect type limits: ALL is 0, the default, then GARAGE_INTERIOR 1 and PLAY_AREA 2.
/// </summary>
public enum FxTypeLimitation
{
	ALL,
	GARAGE_INTERIOR,
	PLAY_AREA,
}
