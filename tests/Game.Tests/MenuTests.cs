using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelmeZa;
using com.garrarel.dinotrux.marketing;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.versioning.census;
using UnityEngine;
using Xunit;

/// <summary>
/// A run of the game booted to its title scene with the shipped cdn/ content (served on loopback), and what its
/// tests drive it with: taps on the buttons of the screens shown, through NGUI's event entry.
/// </summary>
public abstract class MenuGame : IDisposable
{
	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));
	private readonly string m_ShippedCdn = BootTests.Cdn.m_CDNTemplate;
	private protected readonly BootTests.FolderServer m_Server = new BootTests.FolderServer(BootTests.CdnFolder());

	protected MenuGame()
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		StandInEngine.SceneBuilders[Program.TITLE_SCENE] = Program.BuildTitleScene;
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		BootTests.Cdn.m_CDNTemplate = m_Server.Url;
		Online(true);
		Application.OpenedURLs.Clear();
		Handheld.PlayedMovies.Clear();
	}

	public void Dispose()
	{
		BootTests.Quit();
		Online(true);
		m_Server.Dispose();
		BootTests.Cdn.m_CDNTemplate = m_ShippedCdn;
		CensusCache.Instance.Clear();
		TemplateManager.Instance.TemplateCache.Clear();
		Directory.Delete(m_Root, true);
	}

	protected static void Online(bool aOnline)
	{
		Application.internetReachability = aOnline ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
	}

	// Boots to the title scene, with the tutorial switched off, and waits until its main menu is up, with the title
	// listening to its Play.
	protected static MainMenu Title()
	{
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		TutorialTests.SwitchOff();
		MainMenu menu = null;
		Assert.True(StandInEngine.RunUntil(() => (menu = Shown<MainMenu>()) != null && menu.OnPlayButtonClick.GetInvocationList().Length > 1, 3000));
		return menu;
	}

	// The shown screen of that type, null when none is.
	protected static T Shown<T>() where T : UIScreen
	{
		return ScreenManager.IsInstantiated ? ScreenManager.Instance.GetComponentsInChildren<T>().FirstOrDefault(aScreen => ScreenManager.Instance.ContainsScreen(aScreen)) : null;
	}

	protected static T WaitFor<T>() where T : UIScreen
	{
		T screen = null;
		Assert.True(StandInEngine.RunUntil(() => (screen = Shown<T>()) != null, 30));
		return screen;
	}

	// Taps the button of that name on the screen, then lets a frame run.
	protected static void Tap(Component aScreen, string aButton)
	{
		UICamera.Notify(GameSession.Child(aScreen, aButton), "OnClick", null);
		StandInEngine.Step();
	}
}

/// <summary>
/// The title, the main menu, the options, the parent zone, the scene transitions, the touch overlay and the boot
/// failure screen's retry.
/// </summary>
public class MenuTests : MenuGame
{
	// A marketing item of the banner, shown in English from 2015 to 2099.
	private static T Marketing<T>(string aId, int aOrder, string aMore) where T : TMarketingBase
	{
		return allalor.common.json.JSON.FromJson<T>("{\"id\":\"" + aId + "\",\"displayOrder\":" + aOrder + ",\"timeShowInSeconds\":1,\"startDate\":\"2015-01-01T00:00:00\",\"endDate\":\"2099-01-01T00:00:00\"," +
			"\"marketingContents\":[{\"language\":\"language_en\",\"displayText\":\"" + aId + "\"}]," + aMore + "}");
	}

	[Fact]
	public void TheTitlePlaysTheIntroShowsTheMainMenuAndPlayOpensTheInteriorBehindTheLoadingScreen()
	{
		MainMenu menu = Title();
		Assert.True(AudioController.IsPlaying("Music_MainMenu_Intro"));
		Assert.False(LoadingTransitionManager.Instance.IsInLoading);
		List<string> loads = new List<string>();
		Action<string> loaded = aScene => loads.Add(aScene + " " + LoadingTransitionManager.Instance.State + " " + ScreenManager.Instance.ContainsScreen(EScreenMap.Value[EScreen.Loading].m_Screen));
		StandInEngine.SceneLoaded += loaded;
		try
		{
			Tap(menu, "Play");
			Assert.True(StandInEngine.RunUntil(() => loads.Count > 0, 300));
		}
		finally
		{
			StandInEngine.SceneLoaded -= loaded;
		}
		Assert.Equal(new[] { "GarageInterior LOADING True" }, loads);
		StandInEngine.Step();
		Assert.Null(Shown<MainMenu>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheNextSceneHidesTheLoadingScreenInTwoPartsOrAtOnce()
	{
		Tap(Title(), "Play");
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "GarageInterior", 300));
		LoadingTransitionManager transition = LoadingTransitionManager.Instance;
		Loading3dAnimation animation = Resources.FindObjectsOfTypeAll<Loading3dAnimation>().Single(aAnimation => aAnimation != null && aAnimation.gameObject.activeInHierarchy);

		// The interior hides it as its controller does: the background first, then the rest.
		transition.HideLoadingTransitionPart1();
		Assert.True(StandInEngine.RunUntil(() => transition.State == LoadingState.LOADING_OUT_WAITING, 120));
		Assert.True(transition.IsInLoading);
		Assert.False(animation.gameObject.activeSelf);
		transition.HideLoadingTransitionPart2();
		Assert.True(StandInEngine.RunUntil(() => transition.State == LoadingState.NO_LOADING, 120));
		StandInEngine.Step();
		Assert.False(transition.IsInLoading);
		Assert.Null(Shown<LoadingUIScreen>());
		Assert.True(animation == null);

		// Back to the title: the title hides it at once when its menu is up.
		transition.ChangeScene(new RData(string.Empty, Program.TITLE_SCENE, typeof(UnityEngine.Object)));
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == Program.TITLE_SCENE, 300));
		Assert.True(StandInEngine.RunUntil(() => Shown<MainMenu>() != null && transition.State == LoadingState.NO_LOADING && Shown<LoadingUIScreen>() == null, 300));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheMainMenuOpensTheOptionsAndTheParentZoneAndBackClosesEach()
	{
		MainMenu menu = Title();
		Tap(menu, "Options");
		Tap(WaitFor<OptionMenu>(), "Back");
		Assert.Null(Shown<OptionMenu>());

		Tap(menu, "Parent");
		ParentZoneScreen zone = WaitFor<ParentZoneScreen>();
		Assert.Null(Shown<NewsScreen>());
		Tap(zone, "Back");
		Assert.Null(Shown<ParentZoneScreen>());
		Assert.NotNull(Shown<MainMenu>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheMainMenuVideoPlaysTheShippedVideoAndOfflineWaitsForARetryOnline()
	{
		MainMenu menu = Title();
		Assert.True(menu.m_VideoGo.activeSelf);
		Online(false);
		Tap(menu, "Video");
		InternetConnectionNotAvailablePopupScreen popup = WaitFor<InternetConnectionNotAvailablePopupScreen>();
		Assert.Empty(Handheld.PlayedMovies);

		Online(true);
		Tap(popup, "Retry");
		Assert.Equal(new[] { "http://127.0.0.1:8765/videos/main_menu.mp4" }, Handheld.PlayedMovies);
		Assert.Null(Shown<InternetConnectionNotAvailablePopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ABannerOpensTheParentZoneOnItsNewsOrPlaysForItsCharacter()
	{
		Title();
		TemplateManager.Instance.TemplateCache.Cache.Upsert(Marketing<TMarketingNews>("banner_news", -2, "\"news\":\"news_welcome\""), Marketing<TMarketingCharacter>("banner_character", -1, "\"character\":\"tyrux\""));
		StandInEngine.LoadScene(Program.TITLE_SCENE);
		MainMenu menu = null;
		Assert.True(StandInEngine.RunUntil(() => (menu = Shown<MainMenu>()) != null && menu.OnPlayButtonClick.GetInvocationList().Length > 1, 30));
		GameObject banner = GameSession.Child(menu, "Banner");
		Func<string, bool> centred = aText => menu.GetComponentsInChildren<UILabel>().Any(aLabel => aLabel.text == aText && aLabel.transform.localPosition == Vector3.zero);
		Assert.True(StandInEngine.RunUntil(() => centred("banner_news"), 30));

		UICamera.Notify(banner, "OnClick", null);
		Assert.NotNull(WaitFor<NewsScreen>());
		Assert.NotNull(Shown<ParentZoneScreen>());
		Tap(Shown<ParentZoneScreen>(), "Back");

		// The next item comes in once the first has been shown for its second.
		Assert.True(StandInEngine.RunUntil(() => centred("banner_character"), 90));
		UICamera.Notify(banner, "OnClick", null);
		Assert.Equal("banner_character", MarketingInfo.Marketing.Id);
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "GarageInterior", 300));
		Assert.Empty(StandInEngine.Errors);
	}

	private const string TERMS = "http://127.0.0.1:8765/legal/terms_of_use.html";
	private const string PRIVACY = "http://127.0.0.1:8765/legal/privacy.html";

	[Fact]
	public void TheOptionsSetTheAutomaticRivalOpenTheLinksAndTheParentZoneAndResetTheTutorial()
	{
		Tap(Title(), "Options");
		OptionMenu options = WaitFor<OptionMenu>();
		PlayerProfile.Instance.AddTutorialDone("Tutorial01");
		Assert.False(options.m_AutoDestruct.value);

		Tap(options, "AutoDStruct");
		Tap(options, "TermsOfUse");
		Tap(options, "Privacy");
		Assert.True(PlayerProfile.Instance.GetAutoDStruct());
		Assert.Equal(new[] { TERMS, PRIVACY }, Application.OpenedURLs);

		Tap(options, "ParentZone");
		Tap(WaitFor<ParentZoneScreen>(), "Back");
		Assert.Null(Shown<ParentZoneScreen>());
		Assert.NotNull(Shown<OptionMenu>());

		// The reset reaches the tutorial manager (switched off here: TutorialTests play the tutorial it restarts).
		UICamera.Notify(GameSession.Child(options, "ResetTutorial"), "OnClick", null);
		Assert.False(PlayerProfile.Instance.IsTutorialDone("Tutorial01"));
		Assert.False(options.m_TutorialButton.isEnabled);
		Assert.Null(Shown<OptionMenu>());
		Assert.True(TutorialManager.IsInstantiated);
		Assert.Empty(StandInEngine.Errors);

		BootTests.Quit();
		Title();
		Assert.True(PlayerProfile.Instance.GetAutoDStruct());
		Assert.False(PlayerProfile.Instance.IsTutorialDone("Tutorial01"));
	}

	[Fact]
	public void OfflineTheLinksAskForTheConnectionAndOpenOnlyWhenARetryFindsIt()
	{
		Tap(Title(), "Options");
		OptionMenu options = WaitFor<OptionMenu>();
		Online(false);
		Tap(options, "TermsOfUse");
		Tap(WaitFor<InternetConnectionNotAvailablePopupScreen>(), "Cancel");
		Assert.Null(Shown<InternetConnectionNotAvailablePopupScreen>());

		Tap(options, "Privacy");
		InternetConnectionNotAvailablePopupScreen popup = WaitFor<InternetConnectionNotAvailablePopupScreen>();
		Tap(popup, "Retry");
		Assert.NotNull(Shown<InternetConnectionNotAvailablePopupScreen>());
		// The retry button rests for 3 seconds after a retry that found nothing.
		Online(true);
		Tap(popup, "Retry");
		Assert.Empty(Application.OpenedURLs);
		StandInEngine.RunFrames(90);
		Tap(popup, "Retry");
		Assert.Equal(new[] { PRIVACY }, Application.OpenedURLs);
		Assert.Null(Shown<InternetConnectionNotAvailablePopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheParentZoneOpensTheShopAndTheNewsThroughTheScreenMap()
	{
		Tap(Title(), "Parent");
		ParentZoneScreen zone = WaitFor<ParentZoneScreen>();
		Tap(zone, "RealShop");
		RealShopScreen shop = WaitFor<RealShopScreen>();
		Assert.True(ScreenManager.Instance.ContainsScreen(EScreenMap.Value[EScreen.RealShop].m_Screen));
		shop.OnCloseButtonClick();
		StandInEngine.Step();
		Assert.Null(Shown<RealShopScreen>());

		Tap(zone, "News");
		Assert.True(ScreenManager.Instance.ContainsScreen(EScreenMap.Value[EScreen.News].m_Screen));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheAccountButtonIsOffOnceSignedIn()
	{
		MainMenu menu = Title();
		Tap(menu, "Parent");
		ParentZoneScreen zone = WaitFor<ParentZoneScreen>();
		Assert.Equal((true, "Sign in"), (zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled, zone.m_LoginButtonTitleLabel.text));
		Tap(zone, "Back");

		PlayerProfile.Instance.SetIsLogged(true);
		Tap(menu, "Parent");
		zone = WaitFor<ParentZoneScreen>();
		Assert.Equal((false, "Signed in"), (zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled, zone.m_LoginButtonTitleLabel.text));
		Tap(zone, "Account");
		Assert.Null(zone.GetComponentInChildren<DspHudFlow>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void OfflineEachParentZoneButtonShowsTheNoInternetPopupAndOpensNothing()
	{
		Tap(Title(), "Parent");
		ParentZoneScreen zone = WaitFor<ParentZoneScreen>();
		Online(false);
		foreach (string button in new[] { "RealShop", "InAppPurchase", "News", "Account" })
		{
			Tap(zone, button);
			Assert.NotNull(WaitFor<InternetConnectionNotAvailablePopupScreen>());
		}
		StandInEngine.Step();
		Assert.Single(ScreenManager.Instance.GetComponentsInChildren<InternetConnectionNotAvailablePopupScreen>());
		Tap(Shown<InternetConnectionNotAvailablePopupScreen>(), "Cancel");
		StandInEngine.RunFrames(3);
		Assert.Null(Shown<RealShopScreen>());
		Assert.Null(Shown<NewsScreen>());
		Assert.Null(Shown<InAppPurchaseScreen>());
		Assert.Null(zone.GetComponentInChildren<DspHudFlow>());

		Tap(zone, "RealShop");
		Online(true);
		Tap(WaitFor<InternetConnectionNotAvailablePopupScreen>(), "Retry");
		Assert.NotNull(WaitFor<RealShopScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ATrailFollowsTheFingerTheTouchIconPulsesWhereItLiftsAndTheTrailGoesBackToItsPool()
	{
		Title();
		TouchScreen overlay = Shown<TouchScreen>();
		Transform trails = overlay.m_TrailContainer;
		Input.Touches = new[] { new Touch { fingerId = 3, position = new Vector2(512, 384) } };
		StandInEngine.Step();
		Transform trail = trails.GetComponentsInChildren<SwipePool>().Single().transform;
		Assert.Equal(new Vector3(0, 0, -10), trail.localPosition);

		Input.Touches = new[] { new Touch { fingerId = 3, position = new Vector2(768, 576) } };
		StandInEngine.Step();
		Assert.Equal(new Vector3(256, 192, -10), trail.localPosition);

		Input.Touches = new Touch[0];
		StandInEngine.Step();
		Assert.Equal(new Vector3(256, 192, -10), overlay.m_TouchIcon.transform.localPosition);
		Assert.True(overlay.m_TouchIcon.GetComponent<AutoAlphaUI>().IsRunning);
		Assert.True(StandInEngine.RunUntil(() => !trail.gameObject.activeSelf, 30));

		Input.Touches = new[] { new Touch { fingerId = 4, position = new Vector2(0, 0) } };
		StandInEngine.Step();
		Assert.Equal((true, new Vector3(-512, -384, -10)), (trail.gameObject.activeSelf, trail.localPosition));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheFailureScreensRetryRunsTheBootAgain()
	{
		BootTests.Cdn.m_CDNTemplate = "http://127.0.0.1:" + BootTests.FolderServer.FreePort() + "/";
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		FirstLoadingFailed failed = null;
		Assert.True(StandInEngine.RunUntil(() => (failed = Shown<FirstLoadingFailed>()) != null, 3000));
		StandInEngine.RunFrames(2);

		BootTests.Cdn.m_CDNTemplate = m_Server.Url;
		UICamera.Notify(GameSession.Child(failed, "Retry"), "OnClick", null);
		Assert.True(StandInEngine.RunUntil(() => Shown<MainMenu>() != null, 3000));
		Assert.Null(Shown<FirstLoadingFailed>());
		Assert.Empty(StandInEngine.Errors);
	}
}
