/*
 * Handles the login form. The login button validates both fields, subscribes to the DSP manager's
 * events, sends the login and starts a client-side timeout. Whichever comes first, a login result
 * event or the timeout, ends the request through StopListenDSP. StopListenDSP stops the timer,
 * unsubscribes and hides the loading objects, and a popup follows. Closing the success popup
 * raises OnCloseClick(true).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class LoginScreen : UIScreen
{
	public UIInput m_UserName;
	public UIInput m_Password;
	public UISprite m_UserNameBackground;
	public UISprite m_PasswordBackground;
	public List<GameObject> m_LoadingGO;
	/// <summary>
	/// Stays non-null while a request is pending, which also blocks a second login from being sent.
	/// </summary>
	private IEnumerator m_TimeoutCouroutine;
	public Action<bool> OnCloseClick = (bool a) => {};
	public Action OnRegisterClick = () => {};
	public Action OnResetPasswordClick = () => {};

	public void OnCloseButtonClick()
	{
		OnCloseClick(false);
	}

	public void OnRegisterButtonClick()
	{
		OnRegisterClick();
	}

	public void OnResetPasswordButtonClick()
	{
		OnResetPasswordClick();
	}

	public void OnLoginButtonClick ()
	{
		// ValidateAll runs first, so both fields are coloured even when a request is already
		// pending.
		if(ValidateAll() && m_TimeoutCouroutine == null)
		{
			SetActiveLoadingGo(true);
			MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent += OnDSPEvent;
			MonoSingleton<DSPManagerIxlevia>.Instance.LogIn(m_UserName.value, m_Password.value);
			m_TimeoutCouroutine = TimeOutDspCall();
			StartCoroutine(m_TimeoutCouroutine);
		}
	}

	private IEnumerator TimeOutDspCall()
	{
		yield return new WaitForSeconds(TGlobalConfigHelper.GetServerTimeoutDelay());
		// The timeout goes through OnDSPEvent so that it uses the same cleanup path as a server
		// answer.
		OnDSPEvent(DSPManagerEventType.TimeOutFromClient);

		m_TimeoutCouroutine = null;
	}

	public void OnChangeUserNameInput ()
	{
		ValidateUserName();
	}

	public void OnChangePasswordInput ()
	{
		ValidatePassword();
	}

	private bool ValidateAll()
	{
		bool validation = true;
		// Both checks run without short-circuiting, so each background gets its colour.
		if(!ValidateUserName())
		{
			validation = false;
		}
		if(!ValidatePassword())
		{
			validation = false;
		}

		return validation;
	}

	private void SetValidationColorUISprite(UISprite aSprite, bool aIsValid)
	{
		if(aIsValid)
		{
			aSprite.color = Color.white;
		}
		else
		{
			aSprite.color = Color.red;
		}
	}

	private bool ValidateUserName()
	{
		// For example, "abc" fails and "abcd" passes.
		bool validation = m_UserName.value.Length >= 4;

		SetValidationColorUISprite(m_UserNameBackground,validation);

		return validation;
	}

	private bool ValidatePassword()
	{
		bool validation = MonoSingleton<DSPManagerIxlevia>.Instance.PasswordValidation(m_Password.value);

		SetValidationColorUISprite(m_PasswordBackground,validation);

		return validation;
	}

	private void StopListenDSP()
	{
		if(m_TimeoutCouroutine != null)
		{
			StopCoroutine(m_TimeoutCouroutine);
			m_TimeoutCouroutine = null;
		}
		// Unsubscribing stops the manager from calling back into this screen once the request ends
		// or the screen is destroyed.
		MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent -= OnDSPEvent;
		SetActiveLoadingGo(false);
	}

	protected override void OnDestroy()
	{
		StopListenDSP();
		base.OnDestroy();
	}

	private void SetActiveLoadingGo(bool aIsActive)
	{
		foreach(GameObject go in m_LoadingGO)
		{
			go.SetActive(aIsActive);
		}
	}
	
	private void OnDSPEvent(DSPManagerEventType aType)
	{
		switch(aType)
		{
			case DSPManagerEventType.LogInSuccess:
				StopListenDSP();
				ShowLoginSuccessPopup();
				break;
			case DSPManagerEventType.LogInFailure:
				StopListenDSP();
				ShowLoginFailedPopup();
				break;
			case DSPManagerEventType.TimeOutFromClient:
				StopListenDSP();
				ShowTimeOutPopup();
				break;
			// Other event types, such as registration results, are ignored and the timeout keeps
			// running.
			default:
				break;
		}
	}

	private void ShowLoginSuccessPopup()
		{
			MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TITLE)
				, Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_TEXT)
				, Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_SUCCESS_BUTTON)
				, OnPopupLoginSuccessClose);
		}
		
		private void OnPopupLoginSuccessClose(object[] aParams)
		{
			OnCloseClick(true);
		}

		private void ShowTimeOutPopup()
		{
			MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_TITLE)
				, Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_TEXT)
				, Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_BUTTON)
				, OnPopupOnTimeoutFromClientClose);
		}
		
		/// <summary>
		/// Closing does nothing, so the form stays open for another attempt.
		/// </summary>
		private void OnPopupOnTimeoutFromClientClose(object[] aParams)
		{
		}
		
		private void ShowLoginFailedPopup()
		{
			MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_FAILED_TITLE)
				, Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_FAILED_TEXT)
				, Localizer.GetString(LocalizationContent_UI.POPUP_LOGIN_FAILED_BUTTON)
				, OnPopupLoginFailedClose);
		}
		
		private void OnPopupLoginFailedClose(object[] aParams)
		{
		}
}
