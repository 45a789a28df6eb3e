using System;

/// <summary>
/// Calls to the device. The bundle version is the app version, set by the environment variable
/// GAME_BUNDLE_VERSION ("1.0.0" when unset).
/// </summary>
public static class NativeFunctions
{
	public static string GetBundleVersion()
	{
		string version = Environment.GetEnvironmentVariable("GAME_BUNDLE_VERSION");
		return string.IsNullOrEmpty(version) ? "1.0.0" : version;
	}
}
