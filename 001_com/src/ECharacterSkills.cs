/// <summary>
/// Character skill kinds, EAT_SPEED at 0 and MOVE_SPEED at 1, by declaration order.
/// </summary>
public enum ECharacterSkills
{
	EAT_SPEED,
	MOVE_SPEED
}
