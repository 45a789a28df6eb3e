/// <summary>
/// Screen identifiers with explicit values 0 to 23, one per member with no gaps or repeats; because
/// each number is written out, reordering members keeps every value fixed, and MainMenu at 0 is the
/// default.
/// </summary>
public enum EScreen
{
	MainMenu		= 0,
	Option			= 1,
	HUD				= 2,
	Loading			= 3,
	DebugUI			= 4,
	Preloader		= 5,
	GarageInsideMain = 6,
	GarageInsideCharacterSelection = 7,
	GarageInsideInteraction = 8,
	GarageOutsideMain = 9,
	GarageOutsideDecorSelection = 10,
	GarageOutsideStatus = 11,
	FirstLoadingFailed = 12,
	Emotes = 13,
	News = 14,
	RealShop = 15,
	ParentalZone = 16,
	CharacterSelection = 17,
	LoginScreen = 18,
	RegisterScreen = 19,
	ResetPasswordScreen = 20,
	ShowImageScreen = 21,
	InAppPurchaseScreen = 22,
	TouchScreen = 23,
}
