/*
 * Handles the reset-password form, which takes a username and an email. The reset button validates
 * both fields, subscribes to the DSP manager's events, sends the reset request and starts a
 * client-side timeout. The first matching result event or the timeout runs StopListenDSP, which
 * stops the timer, unsubscribes and hides the loading objects, and then a popup is shown. Closing
 * the success popup raises OnCloseClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class ResetPasswordScreen : UIScreen
{
	public Action OnCloseClick = () => {};
	public UIInput m_UserName;
	public UIInput m_Email;
	public UISprite m_UserNameBackground;
	public UISprite m_EmailBackground;
	public List<GameObject> m_LoadingGO;
	/// <summary>
	/// Stays non-null while a request is pending, which also blocks a second reset.
	/// </summary>
	private IEnumerator m_TimeoutCouroutine;

	public void OnCloseButtonClick()
	{
		OnCloseClick();
	}

	public void OnResetPasswordButtonClick ()
	{
		// ValidateAll runs first, so both fields are coloured even while a request is pending.
		if(ValidateAll() && m_TimeoutCouroutine == null)
		{
			SetActiveLoadingGo(true);
			MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent += OnDSPEvent;
			MonoSingleton<DSPManagerIxlevia>.Instance.ResetPassword(m_UserName.value, m_Email.value);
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

	private void SetActiveLoadingGo(bool aIsActive)
	{
		foreach(GameObject go in m_LoadingGO)
		{
			go.SetActive(aIsActive);
		}
	}
	
	public void OnChangeUserNameInput ()
	{
		ValidateUserName();
	}

	public void OnChangeEmailInput ()
	{
		ValidateEmail();
	}

	private bool ValidateAll()
	{
		bool validation = true;
		// Neither check short-circuits, so both backgrounds get their colour.
		if(!ValidateUserName())
		{
			validation = false;
		}
		if(!ValidateEmail())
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

	private bool ValidateEmail()
	{
		bool validation = MonoSingleton<DSPManagerIxlevia>.Instance.EmailValidation(m_Email.value);

		SetValidationColorUISprite(m_EmailBackground,validation);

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
	
	private void OnDSPEvent(DSPManagerEventType aType)
	{
		switch(aType)
		{
			case DSPManagerEventType.PasswordResetSuccess:
				StopListenDSP();
				ShowResetPasswordSuccessPopup();
				break;
			case DSPManagerEventType.PasswordResetFailure:
				StopListenDSP();
				ShowResetPasswordFailedPopup();
				break;
			// This failure shows the same popup as the general reset failure.
			case DSPManagerEventType.PasswordResetFailureCoppaAtempted:
				StopListenDSP();
				ShowResetPasswordFailedPopup();
				break;
			case DSPManagerEventType.TimeOutFromClient:
				StopListenDSP();
				ShowTimeOutPopup();
				break;
			// Other event types, such as login or registration results, are ignored and the
			// timeout keeps running.
			default:
				break;
		}
	}
	
	private void ShowResetPasswordSuccessPopup()
	{
		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_TITLE)
			, Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_TEXT)
			, Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_SUCCESS_BUTTON)
			, OnPopupResetPasswordSuccessClose);
	}
	
	private void OnPopupResetPasswordSuccessClose(object[] aParams)
	{
		// Closing the success popup raises the same event as the close button.
		OnCloseClick();
	}

	private void ShowTimeOutPopup()
	{
		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_TITLE)
			, Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_TEXT)
			, Localizer.GetString(LocalizationContent_UI.POPUP_DSP_TIME_OUT_FROM_CLIENT_BUTTON)
			, OnPopupOnTimeoutFromClientClose);
	}
	
	private void OnPopupOnTimeoutFromClientClose(object[] aParams)
	{
	}
	
	private void ShowResetPasswordFailedPopup()
	{
		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_FAILED_TITLE)
			, Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_FAILED_TEXT)
			, Localizer.GetString(LocalizationContent_UI.POPUP_RESET_PASSWORD_FAILED_BUTTON)
			, OnPopupResetPasswordFailedClose);
	}
	
	/// <summary>
	/// Closing does nothing, so the form stays open for another attempt.
	/// </summary>
	private void OnPopupResetPasswordFailedClose(object[] aParams)
	{
	}
}
