using System;

namespace Ixlevia.DSP {

/// <summary>
/// Time and id helpers of the DSP client.
/// </summary>
public static class Util
{
	/// <summary>
	/// Seconds since 1970-01-01 UTC.
	/// </summary>
	public static int Now()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// The last path segment of a resource URL such as a Location header: ".../sessions/42" gives "42".
	/// </summary>
	public static string ShortId(string location)
	{
		return location.Substring(location.LastIndexOf('/') + 1);
	}
}

}
