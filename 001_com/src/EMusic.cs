/// <summary>
/// Music tracks numbered 0 to 3 in declaration order, the first being the default.
/// </summary>
public enum EMusic
{
	Music_General_Garage,
	Music_General_Terrain,
	Music_General_Dstrucks,
	Music_MainMenu_Intro,
}
