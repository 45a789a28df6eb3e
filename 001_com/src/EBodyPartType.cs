/// <summary>
/// Body part kinds; NONE is -1, then HEAD is 0 through TOOLS at 7.
/// </summary>
public enum EBodyPartType
{
	NONE = -1,
	HEAD,
	LEGS,
	TAIL,
	JAW,
	CORE,
	BED,
	TONGUE,
	TOOLS
}
