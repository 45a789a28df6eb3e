/*
 * Parent area screen that opens the real shop, in-app purchase, news and login flow as child
 * screens, each only when a connection is available. m_Loading blocks starting a second child
 * while one is loading: each Show coroutine sets it and clears it when done, and every Hide method
 * clears it too. Marketing info passed through InitInfos lets Init open news or in-app purchase
 * straight away.
 */
using System;
using System.Collections;
using com.garrarel.dinotrux.marketing;
using BelmeZa;
using UnityEngine;

public class ParentZoneScreen : UIScreen
{
	public Action OnCloseClick = delegate
	{
	};

	public UILabel m_LoginButtonTitleLabel;

	public GameObject m_LoginButtonGO;

	public RData m_DspFlowRef;

	private OptionMenu m_OptionMenu;

	private RealShopScreen m_RealShopScreen;

	private InAppPurchaseScreen m_InAppPurchaseScreen;

	private NewsScreen m_NewsScreen;

	private DspHudFlow m_DspUiFlow;

	private bool m_Loading;

	private ParentZoneMarketingInfo m_MarketingInfo;

	public override void InitInfos(object a_Infos)
	{
		base.InitInfos(a_Infos);
		// Any other kind of info, or none, clears the marketing info, so Init opens no child
		// screen.
		if (a_Infos != null && a_Infos is ParentZoneMarketingInfo)
		{
			m_MarketingInfo = (ParentZoneMarketingInfo)a_Infos;
		}
		else
		{
			m_MarketingInfo = null;
		}
	}

	public void Init()
	{
		SetDisplayLoginButton();
		// Marketing types other than news and in-app purchase open nothing.
		if (m_MarketingInfo != null)
		{
			if (m_MarketingInfo.m_Marketing is TMarketingNews)
			{
				OnNewsButtonClick();
			}
			else if (m_MarketingInfo.m_Marketing is TMarketingInAppPurchase)
			{
				OnInAppPurchaseButtonClick();
			}
		}
	}

	private void SetDisplayLoginButton()
	{
		UIButton[] componentsInChildren = m_LoginButtonGO.GetComponentsInChildren<UIButton>();
		// Login buttons are enabled only while the player is not logged in, and the label text
		// follows the same state.
		bool isEnabled = !MonoSingleton<PlayerProfile>.Instance.GetIsLogged();
		foreach (UIButton uIButton in componentsInChildren)
		{
			uIButton.isEnabled = isEnabled;
		}
		if (m_LoginButtonTitleLabel != null)
		{
			if (isEnabled)
			{
				m_LoginButtonTitleLabel.text = Localizer.GetString(LocalizationSection.dino_ui, "PARENT_ZONE_LOGIN_BUTTON_TITLE");
			}
			else
			{
				m_LoginButtonTitleLabel.text = Localizer.GetString(LocalizationSection.dino_ui, "PARENT_ZONE_ALREADY_SIGNED_IN_BUTTON_TITLE");
			}
		}
	}

	public void OnBackButtonClick()
	{
		// Ignored while a child screen loads, so the parent can't close mid-load.
		if (!m_Loading)
		{
			OnCloseClick();
		}
	}

	public void Dispose()
	{
		// Stopping coroutines first keeps an interrupted Show from finishing after the Hide calls.
		// Each Hide also clears the m_Loading flag that the interrupted coroutine left set.
		StopAllCoroutines();
		HideRealShop();
		HideNewsScreen();
		HideDspFlow();
	}

	public void OnRealShopButtonClick()
	{
		// Here and in OnDspButtonClick the connection is checked before m_Loading, so the popup
		// can appear during a load. The in-app and news handlers check m_Loading first.
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishRealShopButtonClick);
		}
		else if (!m_Loading)
		{
			StartCoroutine(ShowRealShopMenu());
		}
	}

	private void InternetConnectionRestablishRealShopButtonClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			// On success the click runs again, including a fresh connection check.
			OnRealShopButtonClick();
		}
	}

	private IEnumerator ShowRealShopMenu()
	{
		m_Loading = true;
		Coroutine<UIScreen> uiScreenLoader = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.RealShop].m_Screen, EScreenMap.Value[EScreen.RealShop].m_Layer);
		yield return uiScreenLoader.coroutine;
		m_RealShopScreen = (RealShopScreen)uiScreenLoader.Value;
		m_RealShopScreen.Init(ERealShopContentType.SHOP, null);
		m_RealShopScreen.OnCloseClick += HideRealShop;
		m_Loading = false;
	}

	private void HideRealShop()
	{
		// A null field means no shop is open, and then only m_Loading is reset.
		if (m_RealShopScreen != null)
		{
			m_RealShopScreen.Dispose();
			m_RealShopScreen.OnCloseClick -= HideRealShop;
			ScreenManager.Instance.HideScreen(m_RealShopScreen);
			m_RealShopScreen = null;
		}
		m_Loading = false;
	}

	public void OnInAppPurchaseButtonClick()
	{
		if (m_Loading)
		{
			return;
		}
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishInAppPurchase);
		}
		else
		{
			StartCoroutine(ShowInAppPurchaseMenu());
		}
	}

	private void InternetConnectionRestablishInAppPurchase(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			OnInAppPurchaseButtonClick();
		}
	}

	private IEnumerator ShowInAppPurchaseMenu()
	{
		m_Loading = true;
		Coroutine<UIScreen> uiScreenLoader = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.InAppPurchaseScreen].m_Screen, m_MarketingInfo, EScreenMap.Value[EScreen.InAppPurchaseScreen].m_Layer);
		// Cleared right after being passed, so the marketing context reaches the purchase screen
		// only once and later clicks open it without info.
		m_MarketingInfo = null;
		yield return uiScreenLoader.coroutine;
		m_InAppPurchaseScreen = (InAppPurchaseScreen)uiScreenLoader.Value;
		// Close is subscribed before Init is awaited, so closing during Init hides the screen
		// through HideInAppPurchaseScreen.
		m_InAppPurchaseScreen.OnCloseClick += HideInAppPurchaseScreen;
		yield return m_InAppPurchaseScreen.Init();
		m_Loading = false;
	}

	private void HideInAppPurchaseScreen()
	{
		if (m_InAppPurchaseScreen != null)
		{
			m_InAppPurchaseScreen.Dispose();
			m_InAppPurchaseScreen.OnCloseClick -= HideInAppPurchaseScreen;
			ScreenManager.Instance.HideScreen(m_InAppPurchaseScreen);
			m_InAppPurchaseScreen = null;
		}
		m_Loading = false;
	}

	public void OnNewsButtonClick()
	{
		if (m_Loading)
		{
			return;
		}
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishNews);
		}
		else
		{
			StartCoroutine(ShowNewsMenu());
		}
	}

	private void InternetConnectionRestablishNews(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			OnNewsButtonClick();
		}
	}

	public IEnumerator ShowNewsMenu()
	{
		m_Loading = true;
		// m_MarketingInfo is not cleared here, so later news openings pass the same info again.
		Coroutine<UIScreen> uiScreenLoader = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.News].m_Screen, m_MarketingInfo, EScreenMap.Value[EScreen.News].m_Layer);
		yield return uiScreenLoader.coroutine;
		m_NewsScreen = (NewsScreen)uiScreenLoader.Value;
		yield return m_NewsScreen.Init();
		// The close handler is attached only after Init finishes.
		m_NewsScreen.OnCloseClick += HideNewsScreen;
		m_Loading = false;
	}

	private void HideNewsScreen()
	{
		if (m_NewsScreen != null)
		{
			m_NewsScreen.OnCloseClick -= HideNewsScreen;
			ScreenManager.Instance.HideScreen(m_NewsScreen);
			m_NewsScreen.Dispose();
			m_NewsScreen = null;
		}
		m_Loading = false;
	}

	public void OnDspButtonClick()
	{
		if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
		{
			MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishDspButtonClick);
		}
		else if (!m_Loading)
		{
			StartCoroutine(ShowDspFlow());
		}
	}

	private void InternetConnectionRestablishDspButtonClick(bool aSuccess, object[] aParam)
	{
		if (aSuccess)
		{
			OnDspButtonClick();
		}
	}

	public IEnumerator ShowDspFlow()
	{
		m_Loading = true;
		// Load is awaited before target is read, and Dispose is called only after the instance has
		// been created and parented under this screen.
		yield return m_DspFlowRef.Load();
		GameObject newGO = (GameObject)UnityEngine.Object.Instantiate(m_DspFlowRef.target);
		newGO.transform.SetParent(base.transform);
		m_DspUiFlow = newGO.GetComponent<DspHudFlow>();
		m_DspUiFlow.OnCloseDspFlow += OnCloseDspFlow;
		m_DspFlowRef.Dispose();
		m_Loading = false;
	}

	private void OnCloseDspFlow(bool aIsLogged)
	{
		if (aIsLogged)
		{
			// The login is saved to the profile before the logged-in items and skins are unlocked
			// and the unlocks saved.
			MonoSingleton<PlayerProfile>.Instance.SetIsLogged(aIsLogged);
			MonoSingleton<PlayerProfile>.Instance.SaveAll();
			TContentCreationConfigHelper.UnlockLoggedItems();
			TContentCreationConfigHelper.UnlockLoggedSkins();
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		// Runs for both outcomes, so the button state matches the profile after any close.
		SetDisplayLoginButton();
		HideDspFlow();
	}

	private void HideDspFlow()
	{
		if (m_DspUiFlow != null)
		{
			// Passes the DspHudFlow component to Object.Destroy and drops the reference.
			UnityEngine.Object.Destroy(m_DspUiFlow);
			m_DspUiFlow = null;
		}
		m_Loading = false;
	}
}
