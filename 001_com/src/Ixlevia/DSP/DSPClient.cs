/*
 * Talks to the DSP web API. DSPClient builds each request URL from the environment and attaches a
 * JSON or form body. It signs the request with an HMAC Authorization header plus correlation and
 * application headers, sends it in a coroutine, and hands the response to the caller's callback.
 * DSPUser holds one login: credentials or a stored token, the session id, and a coroutine on the
 * client that refreshes the token while LoggedIn is true. The public fields must be set before the
 * first request, because url and hmacAuthHeader read them on every call.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ixlevia.DSP {

public class DSPUser
{
	DSPClient client;
	string username, password, sessionId;
	bool loggedIn;
	TokenInfo tokenInfo;

	public DSPUser(DSPClient client, string username, string password)
	{
		this.client = client;
		this.username = username;
		this.password = password;
	}

	public DSPUser(DSPClient client, TokenInfo tokenInfo)
	{
		this.client = client;
		this.tokenInfo = tokenInfo;
	}

	/// <summary>
	/// Reads tokenInfo, so it has a value only after a token response was parsed or a TokenInfo was
	/// passed to the constructor.
	/// </summary>
	public string Token {
		get  {
			return tokenInfo.accessToken; 
		}
	}

	public string RefreshToken {
		get  {
			return tokenInfo.refreshToken; 
		}
	}

	public TokenInfo TokenInfo {
		get  {
			return tokenInfo; 
		}
	}

	public string SessionId {
		get  {
			return sessionId;
		}
	}

	public bool LoggedIn {
		get  {
			return loggedIn;
		}
	}

	public void Login(Callback cb)
	{
		// The token request and the session start run in parallel. loggedIn becomes true only if
		// the token body parses, and cb runs even when it does not.
		client.CreateAccessToken(username, password, delegate(HTTP.Response res)
		{
			try {
				tokenInfo = TokenInfo.fromDict((Dictionary<string, object>)MiniJSON.Json.Deserialize(res.Text));
				loggedIn = true; 
				client.StartCoroutine(RefreshAsNeeded());
			} catch (Exception ex) {
				Debug.LogWarning("Login failed: " + ex.Message);
			}
			if (cb != null) cb(res);
		});

		client.StartSession(delegate(HTTP.Response res) { 
			// The session id is the Location header of the session response; Logout uses it to
			// close the session.
			sessionId = res.headers.Get("Location");
		});
	}

	public void Logout(Callback cb)
	{
		// Clearing loggedIn ends RefreshAsNeeded at its next check. cb is called immediately with
		// a null response, without waiting for the server to answer the close.
		loggedIn = false;
		if (sessionId != null) client.CloseSession(sessionId, null);
		if (cb != null) cb(null);
	}

	public void RefreshSession(Callback cb)
	{
		// Treats the passed token as valid: the refresh loop starts and a new session opens
		// without any login request.
		loggedIn = true;
		client.StartCoroutine(RefreshAsNeeded());
		client.StartSession(delegate(HTTP.Response res) { 
			sessionId = res.headers.Get("Location");
			if (cb != null) cb(res);
		});
	}

	public IEnumerator RefreshAsNeeded()
	{
		while (LoggedIn) {
			float expiration = 5;
			// For a token whose expiration is 3600 s after Util.Now(), the wait is 3000 s.
			if (tokenInfo.expiration > 0) {
				// Waits until 600 seconds before the stored expiration; with no expiration it
				// retries every 5 seconds.
				expiration = tokenInfo.expiration - Util.Now() - 600;
			}
			yield return new WaitForSeconds(expiration);
			if (!LoggedIn) yield break;

			bool refreshDone = false;
			// On a null response, or when parsing fails and is logged, the old token is kept, and
			// the loop waits again based on whatever tokenInfo holds.
			client.RefreshAuthToken(tokenInfo.refreshToken, delegate(HTTP.Response res) {
				if (res != null) {
					Debug.Log("Token refresh response: " + res.status);
					try {
						tokenInfo = Ixlevia.DSP.TokenInfo.fromDict((Dictionary<string, object>)MiniJSON.Json.Deserialize(res.Text));
					} catch (Exception ex) {
						Debug.LogWarning("Token refresh failed: " + ex.Message);
					}
				}
				refreshDone = true;
			});
			while (!refreshDone) yield return null;
		}
	}
}

public class DSPClient : MonoBehaviour
{
	public const int COPPA_AGE = 13;
	/// <summary>
	/// UAT takes the port from uatUrl; every other environment uses 443.
	/// </summary>
	private int port { get { return environment == DspEnvionrment.UAT ? new Uri(uatUrl).Port : 443; } }

	/// <summary>
	/// One shared generator supplies every correlation id and nonce.
	/// </summary>
	private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

	public string applicationId, applicationName, applicationVersion, clientId, clientSecret;
	public DspEnvionrment environment;
	/// <summary>
	/// The UAT server's address (scheme, host and port), from the settings.
	/// </summary>
	public string uatUrl;

	/// <summary>
	/// Replaced on each Login or ResumeSession and cleared by Logout. RefreshToken and TokenInfo
	/// dereference it, so one of those calls must come first.
	/// </summary>
	DSPUser user;

	public bool LoggedIn {
		get { return user != null && user.LoggedIn; }
	}

	public string RefreshToken {
		get { return user.RefreshToken; }
	}

	public TokenInfo TokenInfo {
		get { return user.TokenInfo; }
	}
		
	public void Login(string username, string password, Callback cb)
	{
		user = new DSPUser(this, username, password);
		user.Login(cb);
	}

	public void Logout(Callback cb)
	{
		if (user != null) {
			// DSPUser.Logout calls back synchronously, so user is already null when Logout
			// returns.
			user.Logout(delegate(HTTP.Response res) {
				user = null;
				if (cb != null) cb(res);
			});
		} else if (cb != null) {
			cb(null);
		}
	}

	public void ResumeSession(TokenInfo tokenInfo, Callback cb)
	{
		user = new DSPUser(this, tokenInfo);
		user.RefreshSession(cb);
	}

	public void Register(int age, string username, string password, string email, Callback cb)
	{
		// Age 12 goes to the parent consent service with the email sent as parentEmail; ages 13
		// and above register directly.
		if(age < COPPA_AGE) {
			CreateParentConsentRequest(username, password, email, cb);
		} else {
			CreateUserRegistration(username, password, email, cb);
		}
	}

	public void CreateParentConsentRequest(string username, string password, string parentEmail, Callback cb)
	{
		UserRegistrationDTO reg = new UserRegistrationDTO();
		reg.user = new UserDTO();
		reg.user.parentEmail = parentEmail;
		reg.user.preferredLanguage = Localizer.CurrentLanguage.ToLower();
		reg.identity = new IdentityDTO();
		reg.identity.username = username;
		reg.identity.password = password;
		reg.identity.idProvider = "Ixlevia";
		CreateParentConsentRequest(reg, cb);
	}

	public void CreateParentConsentRequest(UserRegistrationDTO reg, Callback cb)
	{
		Dictionary<string, object> data = reg.toDict();
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "ParentconsentService", "consents", data, cb));
	}

	public void CreateUserRegistration(string username, string password, string email, Callback cb)
	{
		UserRegistrationDTO reg = new UserRegistrationDTO();
		reg.user = new UserDTO();
		reg.user.email = email;
		reg.user.preferredLanguage = Localizer.CurrentLanguage.ToLower();
		reg.identity = new IdentityDTO();
		reg.identity.username = username;
		reg.identity.password = password;
		reg.identity.idProvider = "Ixlevia";
		CreateUserRegistration(reg, cb);
	}

	public void CreateUserRegistration(UserRegistrationDTO reg, Callback cb)
	{
		Dictionary<string, object> data = reg.toDict();
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "UserService", "registrations", data, cb));
	}

	public void CreatePasswordResetRequest(string email, Callback cb)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("email", email);
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "SecurityService", "passwordresets", data, cb));
	}

	public void CreatePasswordResetRequest(string username, string parentEmail, Callback cb)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("username", username);
		data.Add("parentEmail", parentEmail);
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "SecurityService", "passwordresets", data, cb));
	}
		
	public void CreateAccessToken(string username, string password, Callback cb)
	{
		Form data = new Form();
		data["grant_type"] = "password";
		data["username"] = username;
		data["password"] = password;
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "SecurityService", "tokens", data, cb));
	}

	public void RefreshAuthToken(string refreshToken, Callback cb)
	{
		Form data = new Form();
		data["grant_type"] = "refresh_token";
		data["refresh_token"] = refreshToken;
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "SecurityService", "tokens", data, cb));
	}

	public void StartSession(Callback cb)
	{
		SessionDTO dto = new SessionDTO();
		dto.applicationId = applicationId;
		dto.deviceId = SystemInfo.deviceUniqueIdentifier;
		dto.os = SystemInfo.operatingSystem;
		StartCoroutine(doRequest(DspAuthentification.HMAC, "POST", "EventService", "sessions", dto.toDict(), cb));
	}

	public void CloseSession(string sessionId, Callback cb)
	{
		// The DELETE path uses Util.ShortId applied to the stored Location value.
		StartCoroutine(doRequest(DspAuthentification.HMAC, "DELETE", "EventService", "sessions/" + Util.ShortId(sessionId), cb));
	}

	// ------ private ------
	string host {
		get  {
			switch (environment) {
			case DspEnvionrment.Production:
				return "dsp.example";
			case DspEnvionrment.UAT:
				return new Uri(uatUrl).Host;
			default:
				return null;
			}
		}
	}

	private string url(string service, string path) {
		return string.Format("{0}://{1}:{2}/api/v1/{3}/{4}", environment == DspEnvionrment.UAT ? new Uri(uatUrl).Scheme : "https", host, port, service, path);
	}

	private IEnumerator doRequest(DspAuthentification auth, string method, string service, string path, Dictionary<string, object> data, Callback cb)
	{
		// These wrappers are plain methods that return the inner iterator, so the request is built
		// as soon as they are called; this overload serialises the dictionary with MiniJSON.
		var req = new HTTP.Request(method, url(service, path), Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(data)));
		req.headers.Add("Content-Type", "application/json");
		return doRequest(auth, req, method, service, path, cb);
	}

	private IEnumerator doRequest(DspAuthentification auth, string method, string service, string path, Form data, Callback cb)
	{
		var req = new HTTP.Request(method, url(service, path), Encoding.UTF8.GetBytes(data.ToString()));
		req.headers.Add("Content-Type", "application/x-www-form-urlencoded");
		return doRequest(auth, req, method, service, path, cb);
	}

	private IEnumerator doRequest(DspAuthentification auth, string method, string service, string path, Callback cb)
	{
		var req = new HTTP.Request(method, url(service, path));
		return doRequest(auth, req, method, service, path, cb);
	}

	private IEnumerator doRequest(DspAuthentification auth, HTTP.Request req, string method, string service, string path, Callback cb)
	{
		// Every call in this class passes HMAC. The Token case reads user.Token, so it needs a
		// logged-in user.
		switch (auth) {
		case DspAuthentification.HMAC:
			req.headers.Add("Authorization", hmacAuthHeader(method, service, path));
			break;
		case DspAuthentification.Token:
			req.headers.Add("Authorization", user.Token);
			break;
		}
		// Each request gets a fresh random correlation id.
		req.headers.Add("DWCorrelationId", randomUUID());
		req.headers.Add("DWApplication", applicationName + '/' + applicationVersion);
		yield return req.Send();
		// The callback receives req.response whatever its status; callers check response.status
		// themselves.
		if (cb != null) cb(req.response);
	}

	private string randomUUID()
	{
		// Produces the 8-4-4-4-12 layout, with the version digit 4 and a variant digit drawn from
		// 8, 9, a or b.
		return randomHex(8) + '-' + randomHex(4) + "-4" + randomHex(3) + '-' + randomString(1, "89ab") + randomHex(3) + '-' + randomHex(12);
	}

	private string randomHex(int size)
	{
		return randomString(size, "0123456789abcdef");
	}

	private string randomString(int size, string alphabet)
	{
		string buf = string.Empty;
		byte[] randomByte = new byte[1];
		while (buf.Length < size) {
			rng.GetBytes(randomByte);
			// Taking one byte modulo the alphabet size gives each symbol equal odds for both
			// alphabets used here, since 16 and 4 divide 256.
			buf += alphabet[randomByte[0] % alphabet.Length];
		}
		return buf;
	}

	private string hmacAuthHeader(string method, string service, string path)
	{
		int timestamp = Util.Now();
		string nonce = randomUUID();
		// Seven newline-terminated lines in a fixed order: client id, timestamp, nonce, method,
		// request path, host and port. Changing any value or the order changes the signature.
		string header = clientId + "\n" +
			timestamp + "\n" +
			nonce + "\n" +
			method + "\n" +
			"/api/v1/" + service + '/' + path + "\n" +
			host + "\n" +
			port + "\n";
		// HMAC-SHA1 is keyed with the UTF-8 client secret. The header repeats the id, timestamp
		// and nonce in clear so the digest can be recomputed.
		HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(clientSecret));
		byte[] content = Encoding.UTF8.GetBytes(header);
		byte[] digest = hmac.ComputeHash(content);
		return "MAC id=\"" + clientId + "\",ts=\""+ timestamp +"\",nonce=\"" + nonce + "\",mac=\"" + Convert.ToBase64String(digest) + "\"";
	}
}

}
