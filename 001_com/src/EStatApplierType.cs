/// <summary>
/// Stat applier kinds: MULTIPLIER 0, the default, ADDITIVE 1, OVERRIDE 2.
/// </summary>
public enum EStatApplierType
{
	MULTIPLIER,
	ADDITIVE,
	OVERRIDE,
}
