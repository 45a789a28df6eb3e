/// <summary>
/// Sound banks, MainMusic at 0 and UISFX at 1, by declaration order.
/// </summary>
public enum SoundBank
{
	MainMusic,
	UISFX,
}
