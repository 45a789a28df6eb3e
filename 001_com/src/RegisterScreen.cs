/*
 * Handles the registration form. Each input change revalidates its own field and colours its
 * background. The join button revalidates all five fields, subscribes to the DSP manager's events,
 * sends the registration with the parsed age and starts a client-side timeout. The first
 * registration result or the timeout runs StopListenDSP and then a popup. The entered age picks
 * between normal and parent wording, both for the email label and for the success message. Closing
 * the success popup raises OnCloseClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class RegisterScreen : UIScreen
{
	/// <summary>
	/// Ages below this value get the parent-email label and the parent success text.
	/// </summary>
	private const int COPPA_AGE = 13;
	public Action OnCloseClick = () => {};
	public UIInput m_UserName;
	public UIInput m_Password;
	public UIInput m_PasswordConfirmation;
	public UIInput m_Age;
	public UIInput m_Email;
	public UISprite m_UserNameBackground;
	public UISprite m_AgeBackground;
	public UISprite m_EmailBackground;
	public UISprite m_PasswordBackground;
	public UISprite m_PasswordConfirmationBackground;
	/// <summary>
	/// Becomes true the first time the confirmation is validated. After that, editing the password
	/// also rechecks the confirmation, but a confirmation the user has not touched is not turned
	/// red early.
	/// </summary>
	private bool checkPasswordConfimation = false;
	public List<GameObject> m_LoadingGO;
	/// <summary>
	/// Stays non-null while a request is pending, which also blocks a second submission.
	/// </summary>
	private IEnumerator m_TimeoutCouroutine;

	public void OnCloseButtonClick()
	{
		OnCloseClick();
	}

	public void OnJoinButtonClick ()
	{
		if(ValidateAll() && m_TimeoutCouroutine == null)
		{
			SetActiveLoadingGo(true);
			int intAge = 0;
			// ValidateAll has already passed, so the age parses here; the 0 default is only a
			// fallback.
			int.TryParse(m_Age.value, out intAge);
			MonoSingleton<DSPManagerIxlevia>.Instance.OnDSPManagerEvent += OnDSPEvent;
			MonoSingleton<DSPManagerIxlevia>.Instance.Register(m_UserName.value, m_Password.value, m_PasswordConfirmation.value, intAge, m_Email.value);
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
			case DSPManagerEventType.RegistrationSuccess:
				StopListenDSP();
				ShowRegisterSuccessPopup();
				break;
			case DSPManagerEventType.RegistrationFailureGeneral:
				StopListenDSP();
				ShowRegisterFailedPopup();
				break;
			// A username that is already taken gets its own popup; the other failures share the
			// general one.
			case DSPManagerEventType.RegistrationFailureUsernameAlreadyUsed:
				StopListenDSP();
				ShowRegisterFailedUsernameUsedPopup();
				break;
			case DSPManagerEventType.TimeOutFromClient:
				StopListenDSP();
				ShowTimeOutPopup();
				break;
			// Other event types, such as login results, are ignored while the request keeps
			// waiting.
			default:
				break;
		}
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

	public void OnChangeAgeInput ()
	{
		ValidateAge();
	}

	public void OnChangeEmailInput ()
	{
		ValidateEmail();
	}

	public void OnChangePasswordInput ()
	{
		ValidatePassword();
		if(checkPasswordConfimation)
		{
			ValidatePasswordConfirmation();
		}
	}

	public void OnChangePasswordConfirmationInput ()
	{
		ValidatePasswordConfirmation();
	}

	private bool ValidateAll()
	{
		bool validation = true;
		// None of the checks short-circuit, so every field is coloured on a join attempt.
		if(!ValidateUserName())
		{
			validation = false;
		}
		if(!ValidateAge())
		{
			validation = false;
		}
		if(!ValidateEmail())
		{
			validation = false;
		}
		if(!ValidatePassword())
		{
			validation = false;
		}
		if(!ValidatePasswordConfirmation())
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
		bool validation = m_UserName.value.Length >= 4;

		SetValidationColorUISprite(m_UserNameBackground,validation);

		return validation;
	}

	private bool ValidateAge()
	{
		int intAge = 0;
		// A failed parse leaves intAge at 0, so the range check also fails. For example, "12" is
		// valid, while "0", "200" and "abc" are not.
		bool validation = int.TryParse(m_Age.value, out intAge);
		validation &= intAge > 0;
		validation &= intAge < 200;

		SetValidationColorUISprite(m_AgeBackground,validation);

		// The label is changed only while the email is empty. An unparsable age counts as 0, so it
		// shows the parent prompt.
		if(String.IsNullOrEmpty(m_Email.value))
		{
			if(intAge < COPPA_AGE)
			{
				m_Email.label.text = Localizer.GetString(LocalizationContent_UI.REGISTER_SCREEN_PARENT_EMAIL);
			}
			else
			{
				m_Email.label.text = Localizer.GetString(LocalizationContent_UI.REGISTER_SCREEN_EMAIL);
			}
		}

		return validation;
	}

	private bool ValidateEmail()
	{
		bool validation = MonoSingleton<DSPManagerIxlevia>.Instance.EmailValidation(m_Email.value);

		SetValidationColorUISprite(m_EmailBackground,validation);

		return validation;
	}

	private bool ValidatePassword()
	{
		bool validation = MonoSingleton<DSPManagerIxlevia>.Instance.PasswordValidation(m_Password.value);

		SetValidationColorUISprite(m_PasswordBackground,validation);

		return validation;
	}

	private bool ValidatePasswordConfirmation()
	{
		checkPasswordConfimation = true;
		// Both checks must pass. For example, "secret1" confirmed as "secret2" fails even if each
		// is a valid password.
		bool validation = (m_Password.value == m_PasswordConfirmation.value) && MonoSingleton<DSPManagerIxlevia>.Instance.PasswordValidation(m_PasswordConfirmation.value);

		SetValidationColorUISprite(m_PasswordConfirmationBackground,validation);

		return validation;
	}

	private void ShowRegisterSuccessPopup()
	{
		int intAge = 0;
		int.TryParse(m_Age.value, out intAge);

		LocalizationContent messageLocalized = LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TEXT;
		// For example, age 12 gets the parent text and age 13 gets the normal one.
		if(intAge < COPPA_AGE)
		{
			messageLocalized = LocalizationContent_UI.POPUP_REGISTER_SUCCESS_PARENT_TEXT;
		}

		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_TITLE)
			, Localizer.GetString(messageLocalized)
			, Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_SUCCESS_BUTTON)
			, OnPopupRegisterSuccessClose);
	}
	
	private void OnPopupRegisterSuccessClose(object[] aParams)
	{
		// Closing the success popup raises the same event as the close button.
		OnCloseClick();
	}
	
	private void ShowRegisterFailedPopup()
	{
		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_TITLE)
			, Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_TEXT)
			, Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_BUTTON)
			, OnPopupRegisterFailedClose);
	}
	
	/// <summary>
	/// Closing does nothing, so the form stays filled in for another attempt.
	/// </summary>
	private void OnPopupRegisterFailedClose(object[] aParams)
	{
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

	private void ShowRegisterFailedUsernameUsedPopup()
	{
		MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TITLE)
			, Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_TEXT)
			, Localizer.GetString(LocalizationContent_UI.POPUP_REGISTER_FAILED_USERNAME_ALREADY_TAKEN_BUTTON)
			, OnPopupRegisterFailedUserNameClose);
	}

	private void OnPopupRegisterFailedUserNameClose(object[] aParams)
	{
	}
}
