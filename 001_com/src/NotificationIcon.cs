/// <summary>
/// Notification icons, Default at 0 through Avatar_08 at 11, by declaration order.
/// </summary>
public enum NotificationIcon
{
	Default = 0,
	Error,
	Refresh,
	Change,
	Avatar_Rivet,
	Avatar_Tyrux,
	Avatar_03,
	Avatar_04,
	Avatar_05,
	Avatar_06,
	Avatar_Destrux,
	Avatar_08
}
