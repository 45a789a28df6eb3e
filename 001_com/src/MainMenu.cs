/*
 * Main menu screen that routes button and marketing-banner clicks. Start subscribes to the banner
 * and decides whether the video button shows. A video click plays the localized main-menu video
 * full screen. Without a connection it first shows a popup that retries through a callback. News
 * and in-app purchase banners open the parent zone screen with the clicked template as focus info.
 * Character and video banners store the template in MarketingInfo and act as a play click. The
 * option menu and the parent zone screen are shown through ScreenManager and hidden again from
 * their close events.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.marketing;
using com.garrarel.dinotrux.shop.realshop;
using BelmeZa;
using UnityEngine;

public class MainMenu : UIScreen
{
    public EScreen m_ParentZoneScreen;
    public System.Action OnPlayButtonClick = () => {};
    public EScreen m_OptionMenu;

    public MarketingBannerDisplay m_MarketingBanner;
    /// <summary>
    /// Set by a news or in-app purchase banner click and passed to the parent zone screen; a plain
    /// parent click reuses whatever was last stored, or null.
    /// </summary>
    private TMarketingBase m_CurrentMarketingTemplate;

    public void Start()
    {
        if (m_MarketingBanner != null)
        {
            m_MarketingBanner.OnBannerItemClick += OnBannerItemClick;
        }

        SetVideo();
    }

    public GameObject m_VideoGo;
    private TRealShop m_RealShopVideoItem;

    private void SetVideo()
    {
        // Only the first date-valid main-menu video entry is used, and the button shows only if it
        // has content for the current language.
        List<TRealShop> realShops = TRealShopHelper.GetAllDateValidRealShop(ERealShopContentType.VIDEO_MAIN_MENU);

        bool videoIsSet = false;

        if (realShops.Count > 0)
        {
            m_RealShopVideoItem = realShops[0];

            RealShopContent realShopContent = TRealShopHelper.GetContentByLanguage(m_RealShopVideoItem, Localizer.CurrentLanguage);

            videoIsSet = realShopContent != null;
        }

        m_VideoGo.SetActive(videoIsSet);
    }

    protected override void OnDestroy()
    {
        if (m_MarketingBanner != null)
        {
            m_MarketingBanner.OnBannerItemClick -= OnBannerItemClick;
        }
        base.OnDestroy();
    }

    public void OnVideoClick()
    {
        RealShopContent realShopContent = TRealShopHelper.GetContentByLanguage(m_RealShopVideoItem, Localizer.CurrentLanguage);
        // Relies on the button being active only when SetVideo found an entry; otherwise
        // m_RealShopVideoItem stays null.
        VideoStreamingClick(m_RealShopVideoItem.Name, realShopContent);
    }

    private void VideoStreamingClick(string aVideoName, RealShopContent aContent)
    {
        if (!MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
        {
            // Name and content go into the popup parameters so
            // InternetConnectionRestablishedPlayVideo can retry the same call.
            object[] parm = { aVideoName, aContent };
            MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(InternetConnectionRestablishedPlayVideo, parm);
            return;
        }

        // With no URL, nothing is reported or played.
        if (!string.IsNullOrEmpty(aContent.urlLoadAtClick))
        {
            AnalyticsUtils.ReportPlayVideoMainMenu(aVideoName);
            Handheld.PlayFullScreenMovie(aContent.urlLoadAtClick);
        }
    }

    private void InternetConnectionRestablishedPlayVideo(bool aSuccess, object[] aParm)
    {
        if (aSuccess)
        {
            VideoStreamingClick((string) aParm[0], (RealShopContent) aParm[1]);
        }
    }

    private void OnBannerItemClick(TMarketingBase aMarketingBase)
    {
        if (aMarketingBase is TMarketingNews || aMarketingBase is TMarketingInAppPurchase)
        {
            m_CurrentMarketingTemplate = aMarketingBase;
            Parent_OnClick();
        }
        else if (aMarketingBase is TMarketingCharacter || aMarketingBase is TMarketingVideo)
        {
            MarketingInfo.Marketing = aMarketingBase;
            Play_OnClick();
        }
    }

    public void Play_OnClick()
    {
        OnPlayButtonClick();
    }

    public void Parent_OnClick()
    {
        ParentZoneMarketingInfo info = new ParentZoneMarketingInfo();
        info.m_Marketing = m_CurrentMarketingTemplate;
        StartCoroutine(ShowParentZoneScreen(info));
    }

    public void OnOptionClickButton()
    {
        ShowOptionMenu();
    }

    private void ShowOptionMenu()
    {
        StartCoroutine(ShowOptionMenuCoroutine());
    }

    private IEnumerator ShowOptionMenuCoroutine()
    {
        Coroutine<UIScreen> uiScreen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[m_OptionMenu].m_Screen);
        
        yield return uiScreen.coroutine;
        
        OptionMenu optionMenu = (OptionMenu)uiScreen.Value;
        
        // The menu is read and hooked only after its show coroutine has finished, since
        // uiScreen.Value is used here.
        optionMenu.OnOptionClosed += OnOptionClosed;
    }

    private void OnOptionClosed()
    {
        HideOptionMenu();
    }

    private void HideOptionMenu()
    {
        OptionMenu optionMenu = (OptionMenu)ScreenManager.Instance.GetScreen(EScreenMap.Value[m_OptionMenu].m_Screen);
        
        if (optionMenu != null)
        {
            // Removes the handler added in ShowOptionMenuCoroutine before hiding, so it is not
            // left on the screen.
            optionMenu.OnOptionClosed -= OnOptionClosed;
            ScreenManager.Instance.HideScreen(optionMenu);
        }
    }

    private IEnumerator ShowParentZoneScreen(ParentZoneMarketingInfo aInfo)
    {
        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[m_ParentZoneScreen].m_Screen, aInfo);
        yield return screen.coroutine;
        ParentZoneScreen screenTyped = (ParentZoneScreen)screen.Value;
        screenTyped.Init();
        screenTyped.OnCloseClick += OnParentZoneScreenClosed;
    }

    private void OnParentZoneScreenClosed()
    {
        ScreenManager.Instance.HideScreen(EScreenMap.Value[m_ParentZoneScreen].m_Screen);
    }
}
