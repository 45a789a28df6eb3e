using System;
using System.Collections.Generic;

namespace Ixlevia.DSP {

/// <summary>
/// OAuth token of a logged-in user. The server answers access_token, refresh_token and expires_in
/// (seconds from now); the saved form keeps the expiration as a unix time.
/// </summary>
public class TokenInfo
{
	public string accessToken;
	public string refreshToken;
	public int expiration;

	public static TokenInfo fromDict(Dictionary<string, object> dict)
	{
		TokenInfo info = new TokenInfo();
		object value;
		if (dict.TryGetValue("access_token", out value)) info.accessToken = (string)value;
		if (dict.TryGetValue("refresh_token", out value)) info.refreshToken = (string)value;
		if (dict.TryGetValue("expiration", out value)) {
			info.expiration = Convert.ToInt32(value);
		} else if (dict.TryGetValue("expires_in", out value)) {
			info.expiration = Util.Now() + Convert.ToInt32(value);
		}
		return info;
	}

	public Dictionary<string, object> toDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["access_token"] = accessToken;
		dict["refresh_token"] = refreshToken;
		dict["expiration"] = expiration;
		return dict;
	}
}

}
