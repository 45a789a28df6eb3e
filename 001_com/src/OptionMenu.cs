/*
 * Options screen that shows the audio, auto-destruct and notification settings of PlayerProfile in
 * sliders and toggles, writes each change back as it happens, and saves the profile when closed.
 * The terms of use and privacy links need a connection; the no-connection popup re-runs the same
 * click when it reports success. It also opens the parent zone screen over itself and hides it
 * when that screen raises its close event.
 */
using System;
using System.Collections;
using BelmeZa;
using UnityEngine;

public class OptionMenu : UIScreen
{
	public UISlider m_Music;

	public UISlider m_SFX;

	public UISlider m_VO;

	public UIToggle m_AutoDestruct;

	public UIToggle m_Notification;

	public UIButton m_TutorialButton;

	public EScreen m_ParentZoneScreen;

	public Action OnOptionClosed = delegate
	{
	};

	private void Start()
	{
		// Controls are filled from the profile once, when Unity starts the component.
		m_Music.value = MonoSingleton<PlayerProfile>.Instance.GetMusicVolume();
		m_SFX.value = MonoSingleton<PlayerProfile>.Instance.GetSFXVolume();
		m_VO.value = MonoSingleton<PlayerProfile>.Instance.GetVOVolume();
		m_AutoDestruct.value = MonoSingleton<PlayerProfile>.Instance.GetAutoDStruct();
		m_Notification.value = MonoSingleton<PlayerProfile>.Instance.GetNotification();
	}

	public void Back_OnClick()
	{
		// Saving comes before OnOptionClosed, so listeners run after the values are persisted.
		MonoSingleton<PlayerProfile>.Instance.SaveAll();
		OnOptionClosed();
		ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.Option].m_Screen);
	}

	public void ResetTutorial_OnClick()
	{
		MonoSingleton<PlayerProfile>.Instance.ResetTutorialDone();
		// Tutorial buttons are disabled before closing so the reset can't be clicked again while
		// the screen hides.
		UIButton[] componentsInChildren = m_TutorialButton.gameObject.GetComponentsInChildren<UIButton>();
		foreach (UIButton uIButton in componentsInChildren)
		{
			uIButton.isEnabled = false;
		}
		// Back_OnClick saves the cleared tutorial flags before TutorialManager restarts the
		// tutorial.
		Back_OnClick();
		MonoSingleton<TutorialManager>.Instance.ResetTutorial();
	}

	public void TermOfUse_OnClick()
	{
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishTermOfUseClick);
		}
		else
		{
			ShowUrl(TGlobalConfigHelper.GetTermOfUsePath());
		}
	}

	public void Privacy_OnClick()
	{
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishPrivacyClick);
		}
		else
		{
			ShowUrl(TGlobalConfigHelper.GetPrivacyPath());
		}
	}

	private void ShowUrl(string aPath)
	{
		// A null or empty path opens nothing.
		if (!string.IsNullOrEmpty(aPath))
		{
			Application.OpenURL(aPath);
		}
	}

	private void InternetConnectionRestablishTermOfUseClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			// The click handler checks the connection again, so if the connection is still missing
			// the popup appears again.
			TermOfUse_OnClick();
		}
	}

	private void InternetConnectionRestablishPrivacyClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			Privacy_OnClick();
		}
	}

	public void MusicVolume_OnSlide()
	{
		MonoSingleton<PlayerProfile>.Instance.SetMusicVolume(m_Music.value);
	}

	public void SFXVolume_OnSlide()
	{
		MonoSingleton<PlayerProfile>.Instance.SetSFXVolume(m_SFX.value);
	}

	public void VOVolume_OnSlide()
	{
		MonoSingleton<PlayerProfile>.Instance.SetVOVolume(m_VO.value);
	}

	public void AutoDStruct_OnClick()
	{
		MonoSingleton<PlayerProfile>.Instance.SetAutoDStruct(m_AutoDestruct.value);
	}

	public void Notifications_OnClick()
	{
		MonoSingleton<PlayerProfile>.Instance.SetNotification(m_Notification.value);
	}

	public void ParentButton_OnClick()
	{
		StartCoroutine(ShowParentZoneScreen());
	}

	private IEnumerator ShowParentZoneScreen()
	{
		Coroutine<UIScreen> value = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[m_ParentZoneScreen].m_Screen);
		yield return value.coroutine;
		// The screen mapped to m_ParentZoneScreen must be a ParentZoneScreen, or this cast throws.
		ParentZoneScreen screenTyped = (ParentZoneScreen)value.Value;
		screenTyped.Init();
		screenTyped.OnCloseClick += OnParentZoneScreenClosed;
	}

	private void OnParentZoneScreenClosed()
	{
		HideParentZoneScreen();
	}

	private void HideParentZoneScreen()
	{
		// The screen is looked up again through ScreenManager. The close handler is removed so
		// that a later opening doesn't add a second subscription.
		ParentZoneScreen parentZoneScreen = (ParentZoneScreen)ScreenManager.Instance.GetScreen(EScreenMap.Value[m_ParentZoneScreen].m_Screen);
		parentZoneScreen.OnCloseClick -= OnParentZoneScreenClosed;
		ScreenManager.Instance.HideScreen(parentZoneScreen);
	}
}
