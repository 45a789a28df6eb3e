/*
 * Runs the login, register and reset-password screens as one flow, with one of them on screen at a
 * time. Each Show method sets m_IsShowing and starts a coroutine. The coroutine hides the current
 * screen through HideScreenInternal, asks the screen manager for the new one, waits for it to load
 * and then attaches its event handlers. The register and reset screens close back to login. The
 * login screen's close is forwarded to OnCloseDspFlow.
 */
using UnityEngine;
using System;
using System.Collections;

public class DspHudFlow : MonoBehaviour 
{
	/// <summary>
	/// HideScreenInternal compares m_CurrentScreen against these three keys to choose which
	/// handlers to detach.
	/// </summary>
	public EScreen m_LoginScreen;
	public EScreen m_RegisterScreen;
	public EScreen m_ResetPasswordScreen;
	/// <summary>
	/// Stays true from a Show call until that screen has loaded and its handlers are attached; any
	/// Show call made in between is dropped, not queued.
	/// </summary>
	public bool m_IsShowing;
	
	/// <summary>
	/// Receives true when the login screen closes from its success popup and false when its close
	/// button is used.
	/// </summary>
	public Action<bool> OnCloseDspFlow = (bool a) => {};

	/// <summary>
	/// Null means no screen is shown, and HideScreenInternal then does nothing.
	/// </summary>
	private BelmeZa.Coroutine<BelmeZa.UIScreen> m_CurrentScreenDisplay;
	private EScreen m_CurrentScreen;
	
	private void Start()
	{
		ShowLoginScreen();
	}
	
	private void OnDestroy()
	{
		HideScreenInternal();
	}

	public void ShowLoginScreen()
	{
		if(!m_IsShowing)
		{
			m_IsShowing = true;
			StartCoroutine(ShowLoginScreenCoroutine());
		}
	}

		
	public void ShowRegisterScreen ()
	{
		if(!m_IsShowing)
		{
			m_IsShowing = true;
			StartCoroutine(ShowRegisterScreenCoroutine());
		}
	}

	public void ShowResetPasswordScreen ()
	{
		if(!m_IsShowing)
		{
			m_IsShowing = true;
			StartCoroutine(ShowResetPasswordScreenCoroutine());
		}
	}

	private void ShowScreenInternal(EScreen aScreenToShow)
	{
		// Hiding first detaches the old screen's handlers, so the old screen can no longer trigger
		// navigation.
		HideScreenInternal();
		
		// The EScreen key is turned into a screen resource through EScreenMap before it is handed
		// to the screen manager.
		m_CurrentScreenDisplay = BelmeZa.ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[aScreenToShow].m_Screen);
		m_CurrentScreen = aScreenToShow;
	}

	private void HideScreenInternal()
	{
		if(m_CurrentScreenDisplay != null)
		{
			if(m_CurrentScreen == m_LoginScreen)
			{
				HideLoginScreen();
			}
			else if(m_CurrentScreen == m_RegisterScreen)
			{
				HideRegisterScreen();
			}
			else if(m_CurrentScreen == m_ResetPasswordScreen)
			{
				HideResetPasswordScreen();
			}

			BelmeZa.ScreenManager.Instance.HideScreen(m_CurrentScreenDisplay.Value);		
			
			// With the handle cleared, a later call such as the one from OnDestroy does nothing.
			m_CurrentScreenDisplay = null;
		}
	}

	private void ChangeLevel(BelmeZa.RData aLevelToLoad)
	{
		HideScreenInternal();
		
		BelmeZa.MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(aLevelToLoad);
	}
	#region LoginScreen
	private IEnumerator ShowLoginScreenCoroutine()
	{
		ShowScreenInternal(m_LoginScreen);		
		// Handlers can only be attached once the manager's coroutine has produced the screen
		// instance.
		yield return m_CurrentScreenDisplay.coroutine;
		
		LoginScreen screenTyped = (LoginScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick += OnLoginScreenBackClick;
		screenTyped.OnRegisterClick += OnRegisterClick;
		screenTyped.OnResetPasswordClick += OnResetPasswordClick;
		m_IsShowing = false;
	}

	private void HideLoginScreen()
	{
		StopCoroutine("ShowLoginScreenCoroutine");
		LoginScreen screenTyped = (LoginScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick -= OnLoginScreenBackClick;
		screenTyped.OnRegisterClick -= OnRegisterClick;
		screenTyped.OnResetPasswordClick -= OnResetPasswordClick;
	}

	private void OnLoginScreenBackClick(bool aIsLoginSuccessfull)
	{
		OnCloseDspFlow(aIsLoginSuccessfull);
	}

	private void OnRegisterClick()
	{
		ShowRegisterScreen();
	}

	private void OnResetPasswordClick()
	{
		ShowResetPasswordScreen();
	}
	#endregion LoginScreen

	#region RegisterScreen
	private IEnumerator ShowRegisterScreenCoroutine()
	{
		ShowScreenInternal(m_RegisterScreen);		
		yield return m_CurrentScreenDisplay.coroutine;
		
		RegisterScreen screenTyped = (RegisterScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick += OnRegisterScreenBack;
		
		m_IsShowing = false;
	}

	private void HideRegisterScreen()
	{
		StopCoroutine("ShowRegisterScreenCoroutine");
		RegisterScreen screenTyped = (RegisterScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick -= OnRegisterScreenBack;
	}

	private void OnRegisterScreenBack()
	{
		// Going back to login hides this screen through ShowScreenInternal.
		ShowLoginScreen();
	}
	#endregion RegisterScreen

	#region ResetPasswordScreen
	private IEnumerator ShowResetPasswordScreenCoroutine()
	{
		ShowScreenInternal(m_ResetPasswordScreen);		
		yield return m_CurrentScreenDisplay.coroutine;
		
		ResetPasswordScreen screenTyped = (ResetPasswordScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick += OnResetPasswordScreenBackClick;
		
		m_IsShowing = false;
	}

	private void HideResetPasswordScreen()
	{
		StopCoroutine("ShowResetPasswordScreenCoroutine");
		ResetPasswordScreen screenTyped = (ResetPasswordScreen) m_CurrentScreenDisplay.Value;
		screenTyped.OnCloseClick -= OnResetPasswordScreenBackClick;
	}

	private void OnResetPasswordScreenBackClick()
	{
		ShowLoginScreen();
	}
	#endregion ResetPasswordScreen
}
