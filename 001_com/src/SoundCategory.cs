/// <summary>
/// Sound categories with explicit values; NONE is 0, so default-initialized values are NONE.
/// </summary>
public enum SoundCategory
{
	NONE = 0,
	Music = 1,
	SFX = 2,
	VO = 3,
}
