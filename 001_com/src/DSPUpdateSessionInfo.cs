/*
 * Internal payload pairing a session id with a user id; CreateUpdatedSession copies both values in
 * as given.
 */
using System;

[Serializable]
internal class DSPUpdateSessionInfo
{
// Parameters
	public string id = string.Empty;
	public string userId = string.Empty;

// Methods
	public DSPUpdateSessionInfo() { }

	static public DSPUpdateSessionInfo CreateUpdatedSession(string aSessionIdUrl, string aUserIdUrl)
	{
		DSPUpdateSessionInfo rDSPUpdateSessionInfo = new DSPUpdateSessionInfo();
		rDSPUpdateSessionInfo.id = aSessionIdUrl;
		rDSPUpdateSessionInfo.userId = aUserIdUrl;
		return rDSPUpdateSessionInfo;
	}
}
