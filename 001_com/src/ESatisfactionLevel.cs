/// <summary>
/// Satisfaction levels whose values rise in order: UNSATISFIED 0, NEUTRAL 1, SATISFIED 2.
/// </summary>
public enum ESatisfactionLevel
{
	UNSATISFIED,
	NEUTRAL,
	SATISFIED,
}
