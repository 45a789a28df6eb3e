/*
 * Serializable crash record for a session, with a fixed close reason and the crash time as
 * milliseconds since the Unix epoch.
 */
using System;

[Serializable]
public class DSPCrashInfo
{
// Parameters
	public string id = string.Empty;
	public string closeReason = "ApplicationCrash";
	public string crashDate = string.Empty;

// Methods
	public DSPCrashInfo()
	{
	}

	static public DSPCrashInfo CreateDSPCrashInfo(string aSessionIdUrl)
	{
		DSPCrashInfo rDSPCrashInfo = new DSPCrashInfo();
		rDSPCrashInfo.id = aSessionIdUrl;
		// Example: 1.5 seconds after the epoch, the cast drops the fraction and crashDate becomes
		// "1500".
		TimeSpan lTimeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
		
		// Just the integer part.
		rDSPCrashInfo.crashDate = ((long)lTimeSpan.TotalMilliseconds).ToString();

		return rDSPCrashInfo;
	}
}
