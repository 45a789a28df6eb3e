/*
 * Probes a CDN with HTTP HEAD requests to find the highest census version whose file exists, and
 * can read the server time from a response's Date header. FindBestCensusVersion seeds the search
 * fields. FoundBestCensusVersion, CheckIsAvailableCensusVersion and OnTestCensusVersionResult then
 * call one another, one blocking probe per round, until the best found version and the lowest
 * failed version are adjacent or a probe times out on every retry. Each public method installs a
 * certificate callback on ServicePointManager and clears it before returning.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using BelmeZa;
using UnityEngine;

public class CensusVersionFinder
{
	private const int VERSION_TEST_STEP = 100;

	private const int MAX_RETRY = 3;

	private ServerConnection m_ServerConnection;

	private int m_IndexToLoad;

	private int m_CurrentBestVersion;

	private int m_LastFailedVersion;

	private int m_LastTestedVersion;

	private bool m_Error;

	private int latestTemplateVersion = -1;

	public CensusVersion FindBestCensusVersion(ServerConnection aServerConnection, int aIndex, int aMinCensus)
	{
		// The callback is process-wide, so it applies to any request made until it is cleared. It
		// accepts a certificate only when there are no SSL policy errors.
		ServicePointManager.ServerCertificateValidationCallback = AcceptValidCertificates;
		m_ServerConnection = aServerConnection;
		m_IndexToLoad = aIndex;
		m_CurrentBestVersion = aMinCensus;
		if (m_CurrentBestVersion < 0)
		{
			m_CurrentBestVersion = 0;
		}
		m_LastFailedVersion = -1;
		// Starting at aMinCensus makes the first round re-test aMinCensus, because tested -
		// (tested - best)/2 equals it when both match. With no minimum, the first probe is 200 -
		// (200 - 0)/2 = 100.
		m_LastTestedVersion = aMinCensus;
		if (m_LastTestedVersion < 0)
		{
			m_LastTestedVersion = 200;
		}
		FoundBestCensusVersion();
		CensusVersion censusVersion = new CensusVersion();
		if (m_Error)
		{
			censusVersion.m_Online = false;
		}
		else
		{
			censusVersion.m_Online = MonoSingleton<DSPManager>.Instance.CheckForInternetConnection();
		}
		censusVersion.m_BestCensusVersion = m_CurrentBestVersion;
		ServicePointManager.ServerCertificateValidationCallback = null;
		return censusVersion;
	}

	public bool AcceptValidCertificates(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == SslPolicyErrors.None;
	}

	private void FoundBestCensusVersion()
	{
		// Stops once a failure is known and best + 1 >= failed. Before any failure, the probe
		// after a success is best + 200 halved toward best, so probes climb by 100 (100, 200,
		// 300). After a failure it bisects: with best 200 and failed 300 it tests 250.
		if (m_LastFailedVersion < 0 || m_CurrentBestVersion + 1 < m_LastFailedVersion)
		{
			if (m_LastFailedVersion > 0)
			{
				m_LastTestedVersion = m_LastFailedVersion - (m_LastFailedVersion - m_CurrentBestVersion) / 2;
			}
			else
			{
				m_LastTestedVersion -= (m_LastTestedVersion - m_CurrentBestVersion) / 2;
			}
			CheckIsAvailableCensusVersion(m_LastTestedVersion);
		}
	}

	private void CheckIsAvailableCensusVersion(int aVersion)
	{
		HttpWebResponse httpWebResponse = null;
		string cdnTemplate = m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CDNTemplate;
		string url = cdnTemplate + BuildCensusPath(aVersion);
		bool versionFound = false;
		// The timestamp query makes every request URL distinct.
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Uri.EscapeUriString(url) + TimeSpanWWW());
		httpWebRequest.Timeout = 2000;
		httpWebRequest.Method = "HEAD";
		int retries = 0;
		float startTime = Time.realtimeSinceStartup;
		// Only timeouts are retried, and reaching MAX_RETRY of them sets m_Error, which ends the
		// search. Any other WebException, such as the ProtocolError thrown for a 404, counts the
		// version as missing.
		while (retries < MAX_RETRY && !versionFound)
		{
			try
			{
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			}
			catch (WebException ex)
			{
				Debug.LogError("CheckIsAvailableCensusVersion exception (" + url + ") : " + ex.Message);
				if (ex.Status == WebExceptionStatus.Timeout)
				{
					versionFound = false;
					retries++;
					if (retries == MAX_RETRY)
					{
						m_Error = true;
					}
				}
				else
				{
					versionFound = false;
					break;
				}
			}
			finally
			{
				// Any response means the file exists.
				if (httpWebResponse != null)
				{
					CheckForServerTime(httpWebResponse);
					versionFound = true;
					httpWebResponse.Close();
				}
			}
		}
		float elapsed = Time.realtimeSinceStartup - startTime;
		Debug.Log("It took " + elapsed + " for file " + url);
		OnTestCensusVersionResult(versionFound);
	}

	private void OnTestCensusVersionResult(bool aVersionFound)
	{
		// With m_Error set, no further probe runs and the best version so far is returned with
		// m_Online false.
		if (!m_Error)
		{
			if (aVersionFound)
			{
				m_CurrentBestVersion = m_LastTestedVersion;
				m_LastTestedVersion += 200;
			}
			else
			{
				m_LastFailedVersion = m_LastTestedVersion;
			}
			FoundBestCensusVersion();
		}
	}

	private string BuildCensusPath(int aCensusVersion)
	{
		return string.Format(m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CensusPath, aCensusVersion);
	}

	private string TimeSpanWWW()
	{
		return "?p=" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
	}

	private void CheckForServerTime(HttpWebResponse aHttpResponse)
	{
		if (aHttpResponse != null && aHttpResponse.Headers != null)
		{
			string dateHeader = aHttpResponse.Headers["DATE"];
			if (!string.IsNullOrEmpty(dateHeader))
			{
				// HTTP Date headers use fixed English names, hence the invariant culture.
				DateTime dateTime = DateTime.Parse(dateHeader, System.Globalization.CultureInfo.InvariantCulture);
				MonoSingleton<TimeProfile>.Instance.SetServerTime(dateTime);
				Debug.Log("Set time :" + dateTime.ToUniversalTime().ToString());
			}
		}
	}

	public bool RequestServerTime()
	{
		ServicePointManager.ServerCertificateValidationCallback = AcceptValidCertificates;
		HttpWebResponse httpWebResponse = null;
		// Contacts a public host only to read its Date header, and timeouts here also set m_Error.
		HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Uri.EscapeUriString("https://google.com") + TimeSpanWWW());
		httpWebRequest.Timeout = 2000;
		httpWebRequest.Method = "HEAD";
		int retries = 0;
		bool gotResponse = false;
		while (retries < MAX_RETRY && !gotResponse)
		{
			try
			{
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			}
			catch (WebException ex)
			{
				Debug.LogError("RequestServerTime exception (https://google.com) : " + ex.Message);
				if (ex.Status == WebExceptionStatus.Timeout)
				{
					gotResponse = false;
					retries++;
					if (retries == MAX_RETRY)
					{
						m_Error = true;
					}
				}
				else
				{
					gotResponse = false;
					break;
				}
			}
			finally
			{
				if (httpWebResponse != null)
				{
					CheckForServerTime(httpWebResponse);
					gotResponse = true;
					httpWebResponse.Close();
				}
			}
		}
		ServicePointManager.ServerCertificateValidationCallback = null;
		return gotResponse;
	}
}
