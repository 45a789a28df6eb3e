/*
 * Wraps a DSPClient component for the game. It waits for the server list, then creates and
 * configures the client, and exposes login, logout, registration and password reset calls whose
 * HTTP responses come back to the handlers below. Each handler turns the response status into a
 * DSPManagerEventType raised through OnDSPManagerEvent, which is how listeners learn the outcome.
 * Until the loading coroutine has added the client, dsp is null and every request method returns
 * without doing anything. A failed password reset flips a flag so that the next two-argument
 * ResetPassword call switches to the username-and-parent-email form.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using Ixlevia.DSP;


public class DSPManagerIxlevia : MonoSingleton<DSPManagerIxlevia> 
{
	/// <summary>
	/// Gates only the Debug.Log output and the parsing of error bodies in the response handlers;
	/// events are raised either way.
	/// </summary>
	public bool m_DisplayDebugLog = true;

	public const int USERNAME_ALREADY_USE_ERROR = 409;
	public const int MIN_PASSWORD_LENGTH = 8;
	public const int USER_NAME_LENGHT = 4;

	/*
	 * Use Events for:
	 *  - Logged in / Register Success
	 *  - Log out
	 * */

	public System.Action<DSPManagerEventType> OnDSPManagerEvent = (DSPManagerEventType a) => { };

	/// <summary>
	/// Null until LoadingCoroutine adds it. The Unity object truth test used before each call also
	/// treats a destroyed component as absent.
	/// </summary>
	private DSPClient dsp;
	/// <summary>
	/// Set by a first failed password reset and cleared by a second failure or by a success;
	/// ResetPassword(userID, email) passes it on as underCOPPA.
	/// </summary>
	private bool overCOPPAAgeResetAttempted;

	private string ageString;
	public string Age 
	{
		get 
		{
			return this.ageString;
		}
		set 
		{
			this.ageString = value;
			// TryParse stores 0 when parsing fails, so "abc" yields AgeAsInt 0 and isOverCOPPA
			// false, while Age keeps the raw text.
			int.TryParse(value, out this.ageInt);
		}
	}

	private int ageInt; 
	public int AgeAsInt 
	{
		get 
		{
			return this.ageInt;
		}
	}

	public bool isOverCOPPA 
	{
		get 
		{
			// The comparison is strict: 14 gives true, 13 gives false.
			return this.ageInt > 13;
		}
	}

	public bool isLoggedIn 
	{
		get 
		{
			if (this.dsp) 
			{
				return dsp.LoggedIn;
			} 
			else 
			{
				return false;
			}
		}
	}

	protected override void Init ()
	{
		// No request can go out before ServerConnectionsAcess has finished initialising, because
		// dsp is only created at the end of this coroutine.
		this.StartCoroutine(this.LoadingCoroutine());
	}

	private IEnumerator LoadingCoroutine()
	{
		yield return StartCoroutine(ServerConnectionsAcess.Instance.Init());

		this.overCOPPAAgeResetAttempted = false;

		// The component is added only after the server connection exists, so the settings below
		// can be copied from the current server before any request is made.
		dsp = this.gameObject.AddComponent<DSPClient>();

		ServerConnection lServerConnection = ServerConnectionsAcess.Instance.GetCurrentServer();
		
		dsp.applicationId = lServerConnection.m_DSPInfo.m_ApplicationId;
		dsp.applicationName = lServerConnection.m_DSPInfo.m_ApplicationName;
		dsp.applicationVersion = lServerConnection.m_DSPInfo.m_ApplicationVersion;
		dsp.clientId = lServerConnection.m_DSPInfo.m_ClientId;
		dsp.clientSecret = lServerConnection.m_DSPInfo.m_ClientSecret;
		dsp.environment = lServerConnection.m_DSPInfo.environment;
		dsp.uatUrl = lServerConnection.m_DSPInfo.m_UatUrl;
	}

	private void DisplayLog(string aMessage)
	{
		if (this.m_DisplayDebugLog) 
		{
			Debug.Log(aMessage);
		}
	}

	public void LogIn(string userID, string password) 
	{
		
		if (dsp) dsp.Login(userID, password, LoginResponseHandler);
	}

	public void LogOut() 
	{
		
		if (dsp) dsp.Logout(LogoutResponseHandler);
	}

	public void Register(string userID, string password, string confirmPassword, int age, string email)
	{
		// The same log line covers both a mismatch and a password that fails PasswordValidation;
		// no event is raised in either case.
		if (password != confirmPassword || !PasswordValidation(password))
		{
			DisplayLog(this.name + " [Registration Error: Passwords do not match!]");
		}
		else if (dsp)
		{
			dsp.Register(age, userID, password, email, RegistrationResponseHandler);
		}
	}

	public void ResetPassword(string userID, string email)
	{
		ResetPassword(userID, email, this.overCOPPAAgeResetAttempted);
	}

	public void ResetPassword(string userID, string email, bool underCOPPA)
	{
		if (dsp)
		{
			// The email alone is sent only when it is non-empty and the flag is false; otherwise
			// the username is sent with the email as parentEmail.
			if (!string.IsNullOrEmpty(email) && !underCOPPA)
			{
				dsp.CreatePasswordResetRequest(email, PasswordResetResponseHandler);
			}
			else
			{
				dsp.CreatePasswordResetRequest(userID, email, PasswordResetResponseHandler);
			}
		}
	}

	public bool PasswordValidation(string aPassword)
	{
		bool lValidated = true;
		
		if(aPassword.Length < MIN_PASSWORD_LENGTH)
		{
			lValidated = false;
		}
		
		// Together the two alternatives require at least one letter and one digit, in either
		// order, so "abcdefg1" passes and "abcdefgh" fails; a password shorter than 8 characters
		// skips the match entirely.
		lValidated = lValidated && Regex.IsMatch(aPassword,  "^.*([a-zA-Z]+.*[0-9]+)|([0-9]+.*[a-zA-Z]+).*$", RegexOptions.IgnoreCase);
		
		return lValidated;
	}

	public bool EmailValidation(string aEmail)
	{
		// Accepts a local part that is either quoted or made of word characters and symbols
		// beginning and ending alphanumeric, followed by a domain that is either a bracketed
		// dotted-number literal or dot-separated labels.
		return  Regex.IsMatch(aEmail, 
		                      @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
		                      @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
	}

	//---------------------------------------------------------
	// DSP Responses
	//---------------------------------------------------------
	public void LoginResponseHandler(HTTP.Response response) 
	{
		if (response.status >= 400) 
		{
			if (m_DisplayDebugLog) 
			{
				// The error body is parsed only when logging is on, and it must be a JSON object
				// holding an errorMessage string.
				var errors = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(response.Text);
				string err = (string)errors["errorMessage"];
				
				DisplayLog(this.name + " [LOG IN ERROR (" + response.status + "): " + err + "]");
			}

			// Drops the user object created by LogIn, so isLoggedIn stays false; a session opened
			// in parallel is closed if its id has already arrived.
			dsp.Logout(null);

			OnDSPManagerEvent(DSPManagerEventType.LogInFailure);
			
		} 
		else 
		{
			DisplayLog(this.name + " [LOG IN] Success!");

			if (dsp.TokenInfo != null)
			{
				string lJsonValue = MiniJSON.Json.Serialize(dsp.TokenInfo.toDict());
				
				DisplayLog(this.name + " [DSPTokenInfo] saved");

				// Persists the JSON of TokenInfo.toDict() in PlayerPrefs under the key
				// DSPTokenInfo, overwriting any earlier value.
				PlayerPrefs.SetString("DSPTokenInfo", lJsonValue);
			}

			// LogInSuccess is raised before HideLoginButton, so listeners see the success first.
			OnDSPManagerEvent(DSPManagerEventType.LogInSuccess);

			this.HideLogInButtons();
		}
	}

	public void LogoutResponseHandler(HTTP.Response response) 
	{
		// DSPClient.Logout passes a null response to this handler, so it must not read response.
		DisplayLog(this.name + " [LOG OUT]");
		this.HideLogOutButtons();
	}

	public void ResumeSessionResponseHandler(HTTP.Response response)
	{
		if (response.status >= 400) 
		{
			if (m_DisplayDebugLog) 
			{
				var errors = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(response.Text);
				string err = (string)errors["errorMessage"];
				
				DisplayLog(this.name + " [RESUME SESSION ERROR (" + response.status + "): " + err + "]");
			}

			OnDSPManagerEvent(DSPManagerEventType.LogInFailure);
		} 
		else 
		{
			this.DisplayLog(this.name + " [RESUME SESSION] Success!");
		}
	}

	public void PasswordResetResponseHandler(HTTP.Response response) 
	{
		if (response.status >= 400) 
		{
			if (m_DisplayDebugLog) 
			{
				var errors = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(response.Text);
				string err = (string)errors["errorMessage"];
				
				DisplayLog(this.name + " [PASSWORD RESET ERROR (" + response.status + "): " + err + "]");
			}

			// The first failure raises PasswordResetFailureCoppaAtempted and sets the flag; the
			// next failure raises PasswordResetFailure and clears it, so consecutive failures
			// alternate between the two events.
			if (!this.overCOPPAAgeResetAttempted)
			{
				overCOPPAAgeResetAttempted = true;
				OnDSPManagerEvent(DSPManagerEventType.PasswordResetFailureCoppaAtempted);
			}
			else
			{
				overCOPPAAgeResetAttempted = false;
				OnDSPManagerEvent(DSPManagerEventType.PasswordResetFailure);
			}
		} 
		else 
		{
			DisplayLog(this.name + " [PASSWORD RESET] Success!");
			overCOPPAAgeResetAttempted = false;
			OnDSPManagerEvent(DSPManagerEventType.PasswordResetSuccess);
		}
	}

	public void RegistrationResponseHandler(HTTP.Response response) 
	{
		if (response.status >= 400) 
		{
			if (m_DisplayDebugLog) 
			{
				System.Collections.Generic.Dictionary<string, object> errors = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(response.Text);
				string err = (string)errors["errorMessage"];
				
				DisplayLog(this.name + " [REGISTRATION ERROR (" + response.status + "): " + err + "]");
			}

			// Status 409 maps to the username-taken event; any other status of 400 or more is
			// reported as a general failure.
			if (response.status == USERNAME_ALREADY_USE_ERROR)
			{
				OnDSPManagerEvent(DSPManagerEventType.RegistrationFailureUsernameAlreadyUsed);
			}
			else
			{
				OnDSPManagerEvent(DSPManagerEventType.RegistrationFailureGeneral);
			}
		} 
		else 
		{
			DisplayLog(this.name + " [REGISTRATION] Success!");
			OnDSPManagerEvent(DSPManagerEventType.RegistrationSuccess);
		}
	}

	public void HideLogInButtons()
	{
		OnDSPManagerEvent(DSPManagerEventType.HideLoginButton);
	}

	public void HideLogOutButtons()
	{
		// Despite its name, this raises ShowLoginButton, and LogoutResponseHandler calls it after
		// logging out.
		OnDSPManagerEvent(DSPManagerEventType.ShowLoginButton);
	}
}
