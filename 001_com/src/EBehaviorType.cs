/// <summary>
/// Behavior node kinds; NONE is -1 and the others count from 0.
/// </summary>
public enum EBehaviorType
{
	NONE = -1,
	ACTUOR,
	CALCULATOR,
	ROOT,
	SEQUENCE,
	SELECT,
}
