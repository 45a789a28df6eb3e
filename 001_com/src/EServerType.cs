/// <summary>
/// Server environments, DEV at 0, the default, through LIVE_2 at 5.
/// </summary>
public enum EServerType
{
	DEV,
	QA,
	STABLE,
	STAGING,
	LIVE_1,
	LIVE_2,
}
