/// <summary>
/// Terrain kinds; NONE is 0, so default-initialized values read as NONE.
/// </summary>
public enum ETerrainType
{
	NONE,
	ROCK,
	TAR,
	WATER
}
