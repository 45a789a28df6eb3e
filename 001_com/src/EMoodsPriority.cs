/// <summary>
/// Mood priorities whose values rise with member order: NONE 0, LOW 1, MEDIUM 2, HIGH 3.
/// </summary>
public enum EMoodsPriority
{
	NONE,
	LOW,
	MEDIUM,
	HIGH,
}
