using System;
using Ixlevia.DSP;

/// <summary>
/// DSP account-server settings of one server connection: the client credentials, the application
/// it names, the environment it talks to, the UAT server's address (scheme, host and port) and the
/// geolocation service's address.
/// </summary>
[Serializable]
public class DSPConnectionInfo
{
	public string m_ClientId;
	public string m_ClientSecret;
	public string m_UatUrl;
	public string m_ApplicationId;
	public string m_ApplicationName;
	public string m_ApplicationVersion;
	public DspEnvionrment environment;
	public string m_GeolocationUrl;
}
