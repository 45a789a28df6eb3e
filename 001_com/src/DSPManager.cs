/*
 * Talks to a remote service over signed HTTP: it signs users in and out, creates accounts, opens,
 * updates and closes a session, posts events and reports crashes. Connection settings are read
 * from the current server entry on each access, so a change of server affects every later request.
 * Most calls get their Authorization header from CreateAuthorizationString, which signs the
 * request with HMAC-SHA1 over a time-based nonce. They then run as coroutines that report back
 * through a StatusCallback with localized text. Two fields hold the shared state: the token that
 * sign-in sets and logout clears, and the session URL that the anonymous session start sets and
 * close clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using BelmeZa;
using allalor.common.json;

public class DSPManager : MonoSingleton<DSPManager>
{
	#region Variables
	private const string API_PART = "/api/v1/";
	private const string REQUEST_SEPARATOR = "_";

	/// <summary>
	/// Set only by a successful sign-in and cleared only by a successful logout; null means signed
	/// out, which is what IsConnected tests.
	/// </summary>
	private DSPToken mCurrentDSPToken = null;
	/// <summary>
	/// Holds the full URL taken from the LOCATION header of the session-start response, not a bare
	/// id; empty means no open session, and updates, crash reports and close all refuse to run
	/// while it is empty.
	/// </summary>
	private string mCurrentSessionId = string.Empty;
	#endregion

	#region Server Connection Info
	/// <summary>
	/// Read fresh on every access rather than cached, so each request below uses whatever server is
	/// current at the moment it is built.
	/// </summary>
	private DSPConnectionInfo CurrentConnection
	{
		get
		{
			return ServerConnectionsAcess.Instance.GetCurrentServer().m_DSPInfo;
		}
	}
	private string CurrentClientId
	{
		get
		{
			return CurrentConnection.m_ClientId;
		}
	}
	private string CurrentBaseUrl
	{
		get
		{
			return CurrentConnection.m_UatUrl;
		}
	}
	private string CurrentClientSecret
	{
		get
		{
			return CurrentConnection.m_ClientSecret;
		}
	}
	#endregion

	#region public Properties
	public bool IsConnected
	{
		get
		{
			return mCurrentDSPToken != null;
		}
	}

	public bool IsSessionOpen
	{
		get
		{
			return mCurrentSessionId != string.Empty;
		}
	}

	public string LoggedUserId
	{
		get
		{
			if (IsConnected)
			{
				return mCurrentDSPToken.userId;
			}
			return string.Empty;
		}
	}
	#endregion

	#region Init
	protected override void Init()
	{
		// Log capture is hooked up only after all managers have launched: if that has already
		// happened it is done now, otherwise on the launch event.
		if (ManagerLauncher.Instance.IsInit)
		{
			ManagerLauncher_OnManagersLaunched();
		}
		else
		{
			ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removing the handler does nothing if Init took the immediate branch and never
		// subscribed.
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;
	}

	private void ManagerLauncher_OnManagersLaunched()
	{
		Application.RegisterLogCallback(CaptureLog);
	}
	#endregion

	#region Common Tools

	/// <summary>
	/// Whole seconds since the Unix epoch in UTC; the cast drops the fraction.
	/// </summary>
	private int GetTimeStamp()
	{
		TimeSpan mTimeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1));
		return (int)mTimeSpan.TotalSeconds;
	}
	/// <summary>
	/// E.g. client id abc and timestamp 1000 give abc_1000, so two requests signed in the same
	/// second share a nonce unless the caller adds a suffix.
	/// </summary>
	private string CreateRequestNonce(int a_TimeStamp)
	{
		return CurrentClientId + REQUEST_SEPARATOR + a_TimeStamp;
	}
	/// <summary>
	/// Joins the base URL, /api/v1/ and the service path, e.g. base B with EventService/sessions
	/// gives B/api/v1/EventService/sessions.
	/// </summary>
	private string CreateRequestBaseUrl(string aHttpRequestServiceUrl)
	{
		return CurrentBaseUrl + API_PART + aHttpRequestServiceUrl;
	}
	private string CreateRequestAppId()
	{
		// GET /api/v1/ApplicationService/applications/{ApplicationId}
		return CreateRequestBaseUrl("ApplicationService/applications/" + CurrentClientId);
	}
	/// <summary>
	/// Builds the MAC Authorization header. aHttpRequestServiceUrl is signed exactly as passed, so
	/// it must be the request's path from API_PART on.
	/// </summary>
	private string CreateAuthorizationString(string aHttpRequestType, string aHttpRequestServiceUrl, string aNonceSuffix = "")
	{
		// The timestamp and nonce are computed once and reused for both the signature and the
		// header, so the two always agree; with suffix _0.5 the nonce abc_1000 becomes
		// abc_1000_0.5.
		int mTimeStamp = this.GetTimeStamp();
		string mNonce = this.CreateRequestNonce(mTimeStamp) + aNonceSuffix;

		// The host and port come from parsing the base URL, so it must be an absolute URI or the
		// Uri constructor throws before any request is made.
		string macSignedRequest = CreateMacSignedRequest(
			CurrentClientSecret,
			CurrentClientId,
			mTimeStamp.ToString(),
			mNonce,
			aHttpRequestType,
			aHttpRequestServiceUrl,
			new Uri(CurrentBaseUrl).Host,
			new Uri(CurrentBaseUrl).Port.ToString());
		// The header carries the same id, ts and nonce values that went into the signature,
		// followed by the Base64 MAC.
		return string.Format("MAC id=\"{0}\",ts=\"{1}\",nonce=\"{2}\",mac=\"{3}\"",
			CurrentClientId,
			mTimeStamp,
			mNonce,
			macSignedRequest);
	}
	#endregion

	#region Debug Log tools
	/// <summary>
	/// Registered as Unity's log callback, so it sees every log message; only asserts and
	/// exceptions are acted on, and outside the editor each one sends a crash report. The Debug.Log
	/// calls here come back through this callback as plain logs, which the type check ignores.
	/// </summary>
	private void CaptureLog(string condition, string stacktrace, LogType type)
	{
		if(type == LogType.Assert || type == LogType.Exception)
		{
			Debug.Log("DSPManager.CaptureLog type == " + type.ToString());
			Debug.Log("CaptureLog condition = " + condition);
			Debug.Log("CaptureLog stacktrace = " + stacktrace);
			if(!Application.isEditor)
			{
				DSPReportCrash();
			}
		}
	}

	/// <summary>
	/// Sends the crash info as a PUT on the sessions endpoint, the same endpoint and verb that
	/// DSPUpdateSession uses; with no open session it sends nothing and reports failure through the
	/// callback.
	/// </summary>
	public void DSPReportCrash(StatusCallback aCallback = null)
	{
		if (!string.IsNullOrEmpty(mCurrentSessionId))
		{
			DSPCrashInfo crashInfo = DSPCrashInfo.CreateDSPCrashInfo(mCurrentSessionId);
			string data = JSON.ToJson(crashInfo);
			Debug.Log("updateSession = \n" + data.Replace(",", ",\n"));

			string url = "EventService/sessions";
			string httpRequestType = "PUT";
			// The signed path is API_PART plus the service path, which is the same path that
			// urlRequest below ends with.
			string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, string.Empty);
			string urlRequest = CreateRequestBaseUrl(url);
			HTTP.Request r = new HTTP.Request(httpRequestType, urlRequest);
			r.headers.Set("Content-Type", "application/json");
			r.headers.Set("Authorization", mAuthorization);
			r.Text = data;
			r.timeout = 5f;
			StartCoroutine(DSPSendRequest(r, aCallback));
		}
		else
		{
			Debug.Log("Error! mCurrentSessionId is empty!");
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_REPORT_CRASH_FAILED_NO_SESSION), ResultCode.No_Code);
			}
		}
	}

	/// <summary>
	/// Polls once per frame until the request finishes; success means the request raised no
	/// exception. On failure the response is logged only if one arrived.
	/// </summary>
	private IEnumerator DSPSendRequest(HTTP.Request aRequest, StatusCallback aCallback)
	{
		aRequest.Send();
		while (!aRequest.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		if (aRequest.exception == null)
		{
			Debug.Log("DSPSendRequest Success! r.response.status = " + aRequest.response.status);
			if (aCallback != null)
			{
				aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_HTTP_REQUEST_SUCCESS), ResultCode.No_Code);
			}
		}
		else
		{
			if (aRequest.response != null)
			{
				Debug.Log("DSPSendRequest Exception! r.response.status = " + aRequest.response.status);
				HTTP.Response response = aRequest.response;
				Debug.Log(response.status);
				Debug.Log(response.headers.Get("Content-Type"));
				Debug.Log(response.Text);
			}
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_REQUEST_EXCEPTION), ResultCode.No_Code);
			}
		}
	}

	/// <summary>
	/// The signed string is seven lines, each ending in a newline including the last: id, ts,
	/// nonce, upper-cased method, path, lower-cased host, port. E.g. a POST to
	/// /api/v1/SecurityService/tokens on host H, port 443 signs id, ts, nonce, POST, that path, h
	/// and 443. The HMAC-SHA1 key is the UTF-8 bytes of the secret, and the result is Base64.
	/// </summary>
	private string CreateMacSignedRequest(
			string aSecretKey,
			string aClientId,
			string aTimestamp,
			string aNonce,
			string aHttpRequestType,
			string aHttpRequestURI,
			string aHostName,
			string aPort)
	{
		//The final string passed as message to get the right signature
		string normalizedRequest = aClientId + '\n'
							+ aTimestamp + '\n'
							+ aNonce + '\n'
							+ aHttpRequestType.ToUpper() + '\n'
							+ aHttpRequestURI + '\n'
							+ aHostName.ToLower() + '\n'
							+ aPort + '\n';

		HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(aSecretKey));
		byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(normalizedRequest));
		return Convert.ToBase64String(hash);
	}

	/// <summary>
	/// Yielding the WWW resumes once it has finished, and a null error counts as success. The WWW
	/// is disposed right after the callback returns, so a callback must read the text or headers it
	/// needs before returning and must not keep the object.
	/// </summary>
	private IEnumerator WwwRequestCoroutine(WWW aWww, HttpRequestCallback aCallback = null)
	{

		Debug.Log("HttpRequestCoroutine \naWww = " + aWww.url);
		yield return aWww;

		if (aWww.error == null)
		{
			Debug.Log("WWW OK!: " + aWww.text);
			if (aCallback != null)
			{
				aCallback(true, aWww);
			}
		}
		else
		{
			Debug.Log("WWW Error!: " + aWww.error);
			string logStr = string.Empty;
			// On error every response header is logged in one message to help diagnose the status.
			foreach (string key in aWww.responseHeaders.Keys)
			{
				logStr += string.Format("WWW.responseHeaders[{0}] = {1}", key, aWww.responseHeaders[key].ToString()) + "\n";
			}
			Debug.Log(logStr);
			if (aCallback != null)
			{
				aCallback(false, aWww);
			}
		}

		aWww.Dispose();
	}
	#endregion

	#region Requests and their callbacks
	/// <summary>
	/// Uses the password grant: it posts the form body with a MAC header, stores the returned
	/// token, and then attaches the user to the open session.
	/// </summary>
	public void DSPGetAccessToken(string aUserName, string aPassword, StatusCallback aCallback = null)
	{
		//	POST /api/v1/SecurityService/tokens

		string url = "SecurityService/tokens";
		string httpRequestType = "POST";
		// A random suffix on the nonce keeps repeated sign-ins within the same second from sharing
		// one.
		string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, REQUEST_SEPARATOR + UnityEngine.Random.value);
		string urlRequest = CreateRequestBaseUrl(url);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/x-www-form-urlencoded";
		headers["Authorization"] = mAuthorization;

		// Both values are percent-escaped, so characters such as & or = in a password cannot split
		// the form fields.
		string data = string.Format("grant_type=password&username={0}&password={1}", System.Uri.EscapeDataString(aUserName), System.Uri.EscapeDataString(aPassword));

		System.Text.Encoding encoding = new System.Text.UTF8Encoding();
		byte[] formData = encoding.GetBytes(data);
		// Passing a body makes WWW send a POST.
		WWW mWww = new WWW(urlRequest, formData, headers);

		StartCoroutine(WwwRequestCoroutine(mWww, (bool aSuccess, WWW aWww) =>
		{
			if (aSuccess)
			{
				Debug.Log("DSPGetAccessToken for user " + aUserName + " successful!");
				string jsonToken = aWww.text;
				// The token is stored before the callback runs, so the callback already sees
				// IsConnected as true and LoggedUserId filled in.
				DSPToken mDSPToken = JSON.FromJson<DSPToken>(jsonToken);
				mCurrentDSPToken = mDSPToken;
				Debug.Log(mDSPToken.ToString());
				if (aCallback != null)
				{
					aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_LOGIN_SUCCESS), ResultCode.No_Code);
				}
				// Runs after the caller's callback and without a callback of its own; if no
				// session is open it only logs.
				DSPUpdateSession(LoggedUserId);
			}
			else
			{
				Debug.LogError("Error! aWww.error = " + aWww.error);
				if (aCallback != null)
				{
					// 401 and 403 have their own messages; any other error (a server error, no
					// answer) is a failed request.
					if (aWww.error.StartsWith("401"))
					{
						aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_LOGIN_FAILED_PASSWORD_ERROR), ResultCode.Username_Password_Error);
					}
					else if(aWww.error.StartsWith("403"))
					{
						aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_LOGIN_FAILED_PENDING), ResultCode.Pending_Approval);
					}
					else
					{
						aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_REQUEST_EXCEPTION), ResultCode.No_Code);
					}
				}
			}
		}));
	}

	/// <summary>
	/// Revokes the access token with a DELETE that carries it as a Bearer header instead of a MAC
	/// signature; the token is cleared only once that request succeeds.
	/// </summary>
	public void DSPLogout(StatusCallback aCallback = null)
	{
		// Any exception while building the request reaches the callback as a logout failure.
		try
		{
			if (mCurrentDSPToken != null)
			{
				string urlFullRequest = CreateRequestBaseUrl("SecurityService/tokens/" + mCurrentDSPToken.accessToken);
				// The logged URL leaves out the token itself.
				Debug.Log("DSPLogout: url = " + CreateRequestBaseUrl("SecurityService/tokens/"));
				HTTP.Request r = new HTTP.Request("DELETE", urlFullRequest);
				r.headers.Set("Authorization", "Bearer " + mCurrentDSPToken.accessToken);
				r.timeout = 5f;
				StartCoroutine(DSPRevokeTokenRequest(r, aCallback));
			}
			else
			{
				Debug.Log("Error! mCurrentDSPToken is null!");
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_LOGOUT_FAILED_TOKEN_NULL), ResultCode.No_Code);
				}
			}           
		}
		catch (Exception e)
		{
			Debug.Log("Exception in DSPLogout: " + e.ToString());
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_LOGOUT_FAILED_EXCEPTION), ResultCode.No_Code);
			}
		}
    }

	private IEnumerator DSPRevokeTokenRequest(HTTP.Request aRequest, StatusCallback aCallback)
	{
		aRequest.Send();
		while (!aRequest.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		if (aRequest.exception == null)
		{
			Debug.Log("DSPRevokeTokenRequest Success! r.response.status = " + aRequest.response.status);
			mCurrentDSPToken = null;
			if (aCallback != null)
			{
				aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_TOKEN_UPDATE_SUCCESS), ResultCode.No_Code);
			}
		}
		else
		{
			if (aRequest.response != null)
			{
				Debug.Log("DSPRevokeTokenRequest Exception! r.response.status = " + aRequest.response.status);
				HTTP.Response response = aRequest.response;
				Debug.Log(response.status);
				Debug.Log(response.headers.Get("Content-Type"));
				Debug.Log(response.Text);
			}
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_TOKEN_UPDATE_FAILED), ResultCode.No_Code);
			}
		}
	}

	/// <summary>
	/// Posts the registration data as JSON to the consents endpoint; on success the callback gets
	/// the check-your-email message.
	/// </summary>
	public void DSPGetCreateUser(string aUsername, string aEmail, string aPassword, StatusCallback aCallback = null)
	{
		DSPCreateUserRegistrationData createUserRegistrationData = DSPCreateUserRegistrationData.CreateUserRegistrationData(aUsername, aEmail, aPassword);
		string userRegistrationDataJson = JSON.ToJson(createUserRegistrationData);
		string url = "ParentconsentService/consents";
		string httpRequestType = "POST";
		string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, string.Empty);
		string urlRequest = CreateRequestBaseUrl(url);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		headers["Authorization"] = mAuthorization;
		
		System.Text.Encoding encoding = new System.Text.UTF8Encoding();
		WWW mWww = new WWW(urlRequest, encoding.GetBytes(userRegistrationDataJson), headers);
		StartCoroutine(WwwRequestCoroutine(mWww, (bool aSuccess, WWW aWww) =>
		{
			if (aSuccess)
			{
				Debug.Log("DSPGetCreateUser for user " + aUsername + " successful!");
				string logHeader = string.Empty;
				foreach (string key in aWww.responseHeaders.Keys)
				{
					logHeader += string.Format("WWW.responseHeaders[{0}] = {1}", key, aWww.responseHeaders[key].ToString()) + "\n";
				}
				Debug.Log(logHeader);
				if (aCallback != null)
				{
					aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_CREATE_ACCOUNT_CHECK_EMAIL), ResultCode.No_Code);
				}
			}
			else if(aWww.error.StartsWith("409"))
			{
				// WWW error text starts with the status code, so a 409 maps to the username-taken
				// message and every other error maps to the server-error message.
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_CREATE_ACCOUNT_FAILED_USERNAME_TAKEN), ResultCode.No_Code);
				}
			}
			else
			{
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_CREATE_ACCOUNT_FAILED_SERVER_ERROR), ResultCode.No_Code);
				}
			}
		}));
	}

	/// <summary>
	/// Posts the session info; the coroutine below stores the session URL if the request succeeds.
	/// </summary>
	private void DSPStartAnonymousSession(DSPSessionInfo aSessioninfo, StatusCallback aCallback = null)
	{
		string sessioninfoJson = JSON.ToJson(aSessioninfo);
		string url = "EventService/sessions";
		string httpRequestType = "POST";
		string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, string.Empty);
		string urlRequest = CreateRequestBaseUrl(url);
		HTTP.Request r = new HTTP.Request(httpRequestType, urlRequest);
		r.headers.Set("Content-Type", "application/json");
		r.headers.Set("Authorization", mAuthorization);
		r.Text = sessioninfoJson;
		r.timeout = 5f;
		StartCoroutine(DSPStartAnonymousSessionRequest(r, aCallback));
	}

	private IEnumerator DSPStartAnonymousSessionRequest(HTTP.Request aRequest, StatusCallback aCallback)
	{
		aRequest.Send();
		while (!aRequest.isDone)
		{
			yield return null;
		}

		if (aRequest.exception == null)
		{
			Debug.Log("DSPStartAnonymousSessionRequest Success! r.response.status = " + aRequest.response.status);
			// The LOCATION header becomes mCurrentSessionId, and close later sends its DELETE to
			// that URL.
			mCurrentSessionId = aRequest.response.headers.Get("LOCATION");
			if (aCallback != null)
			{
				aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_ANONYMOUS_SESSION_START_SUCCESS), ResultCode.No_Code);
			}
		}
		else
		{
			Debug.Log("DSPStartAnonymousSessionRequest exception in Request: " + aRequest.exception.ToString());
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_ANONYMOUS_SESSION_START_FAILED), ResultCode.No_Code);
			}
		}
	}

	/// <summary>
	/// Sends a PUT with the session id and the given user id; sign-in calls this right after
	/// storing the token, passing LoggedUserId.
	/// </summary>
	public void DSPUpdateSession(string aUserIdUrl, StatusCallback aCallback = null)
	{
		if (!string.IsNullOrEmpty(mCurrentSessionId))
		{
			DSPUpdateSessionInfo updateSession = DSPUpdateSessionInfo.CreateUpdatedSession(mCurrentSessionId, aUserIdUrl);
			string url = "EventService/sessions";
			string httpRequestType = "PUT";
			string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, string.Empty);
			string urlRequest = CreateRequestBaseUrl(url);
			string data = JSON.ToJson(updateSession);
			Debug.Log("updateSession = \n" + data.Replace(",", ",\n"));

			HTTP.Request r = new HTTP.Request(httpRequestType, urlRequest);
			r.headers.Set("Content-Type", "application/json");
			r.headers.Set("Authorization", mAuthorization);
			r.Text = data;
			r.timeout = 5f;
			StartCoroutine(DSPUpdateSessionRequest(r, aCallback));
		}
		else
		{
			Debug.Log("Error! mCurrentSessionId is empty!");
            if (aCallback != null)
            {
                aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_UPDATE_SESSION_FAILED_NO_SESSION), ResultCode.No_Code);
            }
		}
	}

	private IEnumerator DSPUpdateSessionRequest(HTTP.Request aRequest, StatusCallback aCallback)
	{
		aRequest.Send();
		while (!aRequest.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		if (aRequest.exception == null)
		{
			Debug.Log("DSPUpdateSessionRequest Success! r.response.status = " + aRequest.response.status);
			if (aCallback != null)
			{
				aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_UPDATE_SUCCESS), ResultCode.No_Code);
			}
		}
		else
		{
			if (aRequest.response != null)
			{
				Debug.Log("DSPUpdateSessionRequest Exception! r.response.status = " + aRequest.response.status);
				HTTP.Response response = aRequest.response;
				Debug.Log(response.status);
				Debug.Log(response.headers.Get("Content-Type"));
				Debug.Log(response.Text);
			}
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_UPDATE_FAILED), ResultCode.No_Code);
			}
		}
	}

	public void DSPCloseSession(StatusCallback aCallback = null)
	{
		try
		{
			if (!string.IsNullOrEmpty(mCurrentSessionId))
			{
				// E.g. the session URL B/api/v1/EventService/sessions/42 gives the signed path
				// /api/v1/EventService/sessions/42. If /api/ is absent, IndexOf returns -1,
				// Substring throws, and the catch below reports failure.
				string url = mCurrentSessionId.Substring(mCurrentSessionId.IndexOf("/api/"));
				string httpRequestType = "DELETE";
				string mAuthorization = CreateAuthorizationString(httpRequestType, url, string.Empty);
				// The DELETE goes to the stored session URL itself, not to a URL built from the
				// base URL.
				HTTP.Request r = new HTTP.Request("DELETE", mCurrentSessionId);
				r.headers.Set("Content-Type", "application/json");
				r.headers.Set("Authorization", mAuthorization);
				r.timeout = 5f;
				StartCoroutine(DSPCloseSessionRequest(r, aCallback));
			}
			else
			{
				Debug.Log("Error! mCurrentSessionId is empty!");
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_CLOSE_FAILED_NO_SESSION), ResultCode.No_Code);
				}
			}
		}
		catch(Exception e)
		{
			Debug.Log("Exception in DSPCloseSession: " + e.ToString());
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_CLOSE_FAILED_EXCEPTION), ResultCode.No_Code);
			}
		}
    }

	private IEnumerator DSPCloseSessionRequest(HTTP.Request aRequest, StatusCallback aCallback)
	{
		aRequest.Send();
		while (!aRequest.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		// Exceptions thrown after the yield cannot reach the try in DSPCloseSession, which has
		// already returned, so this coroutine catches them itself.
		try
		{
			if (aRequest.exception == null)
			{
				Debug.Log("DSPCloseSessionRequest Success! r.response.status = " + aRequest.response.status);
				// The session is cleared only on success, so a failed close leaves it stored and
				// the close can be tried again.
				mCurrentSessionId = string.Empty;
				if (aCallback != null)
				{
					aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_CLOSE_SUCCESS), ResultCode.No_Code);
				}
			}
			else
			{
				if (aRequest.response != null)
				{
					Debug.Log("DSPCloseSessionRequest Exception! r.response.status = " + aRequest.response.status);
					HTTP.Response response = aRequest.response;
					Debug.Log(response.status);
					Debug.Log(response.headers.Get("Content-Type"));
					Debug.Log(response.Text);
				}
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_CLOSE_FAILED_EXCEPTION), ResultCode.No_Code);
				}
			}
		}
		catch(Exception e)
		{
			Debug.Log("Exception happened in DSPCloseSessionRequest (after the yield) " + e.ToString());
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SESSION_CLOSE_FAILED_EXCEPTION), ResultCode.No_Code);
			}
		}
    }

	/// <summary>
	/// Looks up geolocation first, then opens an anonymous session whether or not the lookup
	/// worked.
	/// </summary>
	public void DSPGetGeolocationAndStartAnonymousSession(StatusCallback aCallback = null)
	{
		string urlFullRequest = CurrentConnection.m_GeolocationUrl;
			
		HTTP.Request r = new HTTP.Request("GET", urlFullRequest);
		r.timeout = 10f;
		StartCoroutine(GetGeolocationAndStartAnonymousSessionRequest(r, aCallback));       
	}

	private IEnumerator GetGeolocationAndStartAnonymousSessionRequest(HTTP.Request aRequest, StatusCallback aCallback = null)
	{
		aRequest.Send();

		while (!aRequest.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		if (aRequest.exception == null)
		{
			Debug.Log("GetGeolocationAndStartAnonymousSessionRequest Success! r.response.status = " + aRequest.response.status);
			string jsonToken = aRequest.response.Text;
			DSPGeolocationInfo geoInfo = JSON.FromJson<DSPGeolocationInfo>(jsonToken);

			Debug.Log("GeoInfo:\n" + geoInfo.ToString());
			// The session info gets the application resource URL built from the client id, plus
			// the latitude and longitude from the lookup.
			DSPSessionInfo sessionInfo = DSPSessionInfo.CreateAnonymousSessionInfoWithLatLong(CreateRequestAppId(), geoInfo.lat, geoInfo.lng);
			DSPStartAnonymousSession(sessionInfo, aCallback);
		}
		else
		{
			if (aRequest.response != null)
			{
				Debug.Log("GetGeolocationAndStartAnonymousSessionRequest Exception! r.response.status = " + aRequest.response.status);
				HTTP.Response response = aRequest.response;
				Debug.Log(response.status);
				Debug.Log(response.headers.Get("Content-Type"));
				Debug.Log(response.Text);
			}

			// A failed lookup still opens a session, only without coordinates, so the callback
			// reports on the session start and never on the lookup.
			DSPSessionInfo sessionInfo = DSPSessionInfo.CreateAnonymousSessionInfo(CreateRequestAppId());
			DSPStartAnonymousSession(sessionInfo, aCallback);
		}
	}

	/// <summary>
	/// Only PoiEngagement and PoiImpression are accepted; any other type fails through the callback
	/// without sending a request.
	/// </summary>
	public void DSPSendEventPoi(DSPEventType aType, string aUniqueId, string aLocationProvider, string aCompany, StatusCallback aCallback = null)
	{
		if(aType == DSPEventType.PoiEngagement || aType == DSPEventType.PoiImpression)
		{
			DSPEvents dspEvent = DSPEvents.CreateDSPEventPoi(mCurrentSessionId, aType, aUniqueId, aLocationProvider, aCompany);
			DSPSendEvent(dspEvent, aCallback);
		}
		else
		{
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_EVENT_FAILED_WRONG_EVENT_TYPE), ResultCode.No_Code);
			}
		}
    }

	public void DSPSendEventAd(DSPEventType aType, string aUniqueId, string aCompany, StatusCallback aCallback = null)
	{
		// The same kind of gate as the POI method, here for AdEngagement and AdImpression.
		if (aType == DSPEventType.AdEngagement || aType == DSPEventType.AdImpression)
		{
			DSPEvents dspEvent = DSPEvents.CreateDSPEventAd(mCurrentSessionId, aType, aUniqueId, aCompany);
			DSPSendEvent(dspEvent, aCallback);
		}
		else
		{
			if (aCallback != null)
			{
				aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_EVENT_FAILED_WRONG_EVENT_TYPE), ResultCode.No_Code);
			}
		}
	}

	/// <summary>
	/// Posts one event as JSON with a MAC header through WwwRequestCoroutine.
	/// </summary>
	private void DSPSendEvent(DSPEvents aEvents, StatusCallback aCallback = null)
	{
		string eventDSPJson = JSON.ToJson(aEvents);
		Debug.Log("DEV :: DSPSendEvent :: " + eventDSPJson);
		string url = "EventService/events";
		string httpRequestType = "POST";
		// A random suffix keeps two events sent in the same second from sharing a nonce, as for
		// sign-in.
		string mAuthorization = CreateAuthorizationString(httpRequestType, API_PART + url, REQUEST_SEPARATOR + UnityEngine.Random.value);
		string urlRequest = CreateRequestBaseUrl(url);
		System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		headers["Authorization"] = mAuthorization;

		System.Text.Encoding encoding = new System.Text.UTF8Encoding();
		WWW mWww = new WWW(urlRequest, encoding.GetBytes(eventDSPJson), headers);
		StartCoroutine(WwwRequestCoroutine(mWww, (bool aSuccess, WWW aWww) =>
		{
			if (aSuccess)
			{
				Debug.Log("DSPSendEvent Success!");
				if (aCallback != null)
				{
					aCallback(true, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_EVENT_SUCCESS), ResultCode.No_Code);
				}
			}
			else
			{
				if (aCallback != null)
				{
					aCallback(false, Localizer.GetString(LocalizationContent_DSP.DSP_SEND_EVENT_FAILED), ResultCode.No_Code);
				}
            }
		}));
    }

	/// <summary>
	/// An unsigned GET to the ping path; since no callback is passed, the result is only logged.
	/// </summary>
	public void DSPPingTest()
	{
		string urlFullRequest = CreateRequestBaseUrl("ping");
		WWW loginWWW = new WWW(urlFullRequest);
		StartCoroutine(WwwRequestCoroutine(loginWWW));
	}

	/// <summary>
	/// Checks only the reachability the device reports, not whether the server answers.
	/// </summary>
	public bool CheckForInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	#endregion
}
