/// <summary>
/// Decor kinds; Unknown is -1 and Collider is 0, so a default-initialized value reads Collider, not
/// Unknown.
/// </summary>
public enum EDecorType
{
	Unknown = -1,
	Collider = 0,
	Container,
	Destructible,
	Animation,
	RockAnimation,
	LiquidPool,
}
