/// <summary>
/// Cheat kinds with explicit values 0 to 6; None is 0, the enum default.
/// </summary>
public enum ECheatType
{
	None = 0,
	Callback = 1,
	Input = 2,
	Toggle = 3,
	NumericValue = 4,
	CallbackObject = 5,
	DisplayText = 6,
}
