/// <summary>
/// Language values, ENGLISH at 0, the default, through PORTUGUESE at 3.
/// </summary>
public enum Languages
{
	ENGLISH,
	FRENCH,
	SPANISH,
	PORTUGUESE
}
