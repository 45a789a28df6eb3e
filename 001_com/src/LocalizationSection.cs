/// <summary>
/// Localization sections with fixed values 1, 3, 4 and 5; a default value of 0 names no member.
/// </summary>
public enum LocalizationSection
{
	dino_ui = 1,
	dino_characters = 3,
	dino_parent = 4,
	dino_offline = 5,
}
