/// <summary>
/// Body part stat kinds; NONE is -1, so HIT_ROCK_FORCE_MULTIPLIER is 0 and HIT_ROCK_DAMAGE is 1.
/// </summary>
public enum EBodyPartStatType
{
	NONE = -1,
	HIT_ROCK_FORCE_MULTIPLIER,
	HIT_ROCK_DAMAGE,
}
