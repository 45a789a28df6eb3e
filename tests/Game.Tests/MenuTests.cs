/*
 * Drives the booted game through its title, main menu, options, parent zone, loading transitions,
 * touch overlay and boot failure screen. The MenuGame constructor resets the engine and registers
 * the scene builders. It points the CDN template at a loopback folder server holding the shipped
 * content and clears the recorded URLs and movies. Dispose quits the game, restores the shipped
 * CDN template and clears the census and template caches so the next test boots afresh. Tests find
 * screens through Title, Shown and WaitFor and press buttons with Tap. Most end by asserting that
 * nothing was logged as an error.
 */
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
	/// <summary>
	/// Each test instance gets its own temporary root for persistent data, deleted recursively in
	/// Dispose.
	/// </summary>
	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// The shipped template is captured before the constructor replaces it, so Dispose can put it
	/// back.
	/// </summary>
	private readonly string m_ShippedCdn = BootTests.Cdn.m_CDNTemplate;
	private protected readonly BootTests.FolderServer m_Server = new BootTests.FolderServer(BootTests.CdnFolder());

	protected MenuGame()
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		// Registering the builders lets LoadScene construct the first and title scenes by name.
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		StandInEngine.SceneBuilders[Program.TITLE_SCENE] = Program.BuildTitleScene;
		// The cached app version config is a static field, so it is nulled here to make each boot
		// start without it.
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		BootTests.Cdn.m_CDNTemplate = m_Server.Url;
		Online(true);
		// These recordings are static and the tests assert their exact contents, so they start
		// empty.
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
		// More than one handler on Play means something besides the menu itself is listening,
		// which is the readiness the tests need. The wait allows up to 3000 frames.
		Assert.True(StandInEngine.RunUntil(() => (menu = Shown<MainMenu>()) != null && menu.OnPlayButtonClick.GetInvocationList().Length > 1, 3000));
		return menu;
	}

	// The shown screen of that type, null when none is.
	protected static T Shown<T>() where T : UIScreen
	{
		// ContainsScreen excludes screen components that exist in the hierarchy but are not shown.
		// Null is returned before the screen manager exists.
		return ScreenManager.IsInstantiated ? ScreenManager.Instance.GetComponentsInChildren<T>().FirstOrDefault(aScreen => ScreenManager.Instance.ContainsScreen(aScreen)) : null;
	}

	protected static T WaitFor<T>() where T : UIScreen
	{
		T screen = null;
		Assert.True(StandInEngine.RunUntil(() => (screen = Shown<T>()) != null, 30));
		return screen;
	}

	// Taps the button of that name on the screen, then lets the frame that takes the touch and the next run.
	protected static void Tap(Component aScreen, string aButton)
	{
		// Sends NGUI's OnClick to the named child; the two frames let the click be handled and its
		// effects run.
		UICamera.Notify(GameSession.Child(aScreen, aButton), "OnClick", null);
		StandInEngine.RunFrames(2);
	}
}

/// <summary>
/// The title, the main menu, the options, the parent zone, the scene transitions, the touch overlay and the boot
/// failure screen's retry.
/// </summary>
public class MenuTests : MenuGame
{
	[Fact]
	public void TheTitlePlaysTheIntroShowsTheMainMenuAndPlayOpensTheInteriorBehindTheLoadingScreen()
	{
		MainMenu menu = Title();
		Assert.True(AudioController.IsPlaying("Music_MainMenu_Intro"));
		Assert.False(LoadingTransitionManager.Instance.IsInLoading);
		List<string> loads = new List<string>();
		// Records, at the moment a scene loads, its name, the transition state and whether the
		// loading screen is shown.
		Action<string> loaded = aScene => loads.Add(aScene + " " + LoadingTransitionManager.Instance.State + " " + ScreenManager.Instance.ContainsScreen(EScreenMap.Value[EScreen.Loading].m_Screen));
		StandInEngine.SceneLoaded += loaded;
		try
		{
			Tap(menu, "Play");
			Assert.True(StandInEngine.RunUntil(() => loads.Count > 0, 300));
		}
		finally
		{
			// The handler is removed in finally so the static event does not keep it for later
			// tests.
			StandInEngine.SceneLoaded -= loaded;
		}
		// The interior is loaded while the transition is still LOADING and the loading screen is
		// up, so the screen covers the scene change.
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
		// After part 1 the transition waits in LOADING_OUT_WAITING, still counted as loading, with
		// the 3D animation hidden.
		Assert.True(StandInEngine.RunUntil(() => transition.State == LoadingState.LOADING_OUT_WAITING, 120));
		Assert.True(transition.IsInLoading);
		Assert.False(animation.gameObject.activeSelf);
		transition.HideLoadingTransitionPart2();
		Assert.True(StandInEngine.RunUntil(() => transition.State == LoadingState.NO_LOADING, 120));
		StandInEngine.Step();
		Assert.False(transition.IsInLoading);
		Assert.Null(Shown<LoadingUIScreen>());
		// Comparing a Unity object to null with == is true once it is destroyed.
		Assert.True(animation == null);

		// Back to the title: the title hides it at once when its menu is up.
		transition.ChangeScene(new RData(string.Empty, Program.TITLE_SCENE, typeof(UnityEngine.Object)));
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == Program.TITLE_SCENE, 300));
		// Returning to the title needs no calls from the test: the state must reach NO_LOADING on
		// its own once the menu is shown.
		Assert.True(StandInEngine.RunUntil(() => Shown<MainMenu>() != null && transition.State == LoadingState.NO_LOADING && Shown<LoadingUIScreen>() == null, 300));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheMainMenuVideoPlaysTheShippedVideoAndOfflineWaitsForARetryOnline()
	{
		MainMenu menu = Title();
		Assert.True(menu.m_VideoGo.activeSelf);
		Online(false);
		Tap(menu, "Video");
		// Offline, the video tap opens the popup and plays nothing.
		InternetConnectionNotAvailablePopupScreen popup = WaitFor<InternetConnectionNotAvailablePopupScreen>();
		Assert.Empty(Handheld.PlayedMovies);

		Online(true);
		Tap(popup, "Retry");
		// The retry online plays the video from the server's URL.
		Assert.Equal(new[] { m_Server.Url + "videos/main_menu.mp4" }, Handheld.PlayedMovies);
		Assert.Null(Shown<InternetConnectionNotAvailablePopupScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheBannerTurnsThroughTheShippedItemsAndOpensTheParentZoneOnItsNewsOrPurchaseOrPlaysItsVideoOnceInFocus()
	{
		MainMenu menu = Title();
		GameObject banner = GameSession.Child(menu, "Banner");
		// A banner item counts as in focus when its label sits at local position zero.
		Func<string, bool> centred = aText => menu.GetComponentsInChildren<UILabel>().Any(aLabel => aLabel.text == aText && aLabel.transform.localPosition == Vector3.zero);
		Assert.True(StandInEngine.RunUntil(() => centred("News from the garage!"), 300));
		UICamera.Notify(banner, "OnClick", null);
		NewsScreen news = WaitFor<NewsScreen>();
		StandInEngine.RunFrames(40);
		// The centred news entry is identified by the last path segment of its click URL.
		Assert.Equal("news_welcome", ((com.garrarel.dinotrux.news.NewsContent)news.m_Scroll.Children[news.m_Scroll.IndexCenter].m_DataModel.m_InfoModel).urlLoadAtClick.Split('/').Last());
		Tap(Shown<ParentZoneScreen>(), "Back");

		// The purchase item's picture downloads from the CDN; its screen opens on the product the item names.
		UITexture picture = null;
		// The purchase item is in focus once a picture sits at the centre; its texture must have
		// downloaded.
		Assert.True(StandInEngine.RunUntil(() => (picture = menu.GetComponentsInChildren<UITexture>().FirstOrDefault(aPicture => aPicture.transform.localPosition == Vector3.zero)) != null, 300));
		Assert.NotNull(picture.mainTexture);
		UICamera.Notify(banner, "OnClick", null);
		InAppPurchaseScreen purchases = WaitFor<InAppPurchaseScreen>();
		StandInEngine.RunFrames(40);
		Assert.Equal("dinotrux_decor_pump", ((InAppPurchaseContentDisplay)purchases.m_Scroll.Children[purchases.m_Scroll.IndexCenter].m_DataModel.m_InfoModel).m_UniqueIdentifier);
		Tap(Shown<ParentZoneScreen>(), "Back");

		// The video item plays only once it is in focus, through the play path.
		Assert.True(StandInEngine.RunUntil(() => menu.GetComponentsInChildren<UILabel>().Any(aLabel => aLabel.text == "Watch the trailer!"), 300));
		UICamera.Notify(banner, "OnClick", null);
		// A click before the video item is centred sets no marketing entry.
		Assert.Null(MarketingInfo.Marketing);
		Assert.True(StandInEngine.RunUntil(() => centred("Watch the trailer!"), 300));
		// Once the video item is centred, a click records the marketing entry and goes on to load
		// the interior.
		UICamera.Notify(banner, "OnClick", null);
		Assert.Equal("marketing_video", MarketingInfo.Marketing.Id);
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "GarageInterior", 300));
		Assert.Empty(StandInEngine.Errors);
	}

	private string TERMS { get { return m_Server.Url + "legal/terms_of_use.html"; } }
	private string PRIVACY { get { return m_Server.Url + "legal/privacy.html"; } }

	[Fact]
	public void TheOptionsSetTheAutomaticRivalKeptAtTheNextStartOpenTheLinksAndTheParentZoneAndBackCloses()
	{
		Tap(Title(), "Options");
		OptionMenu options = WaitFor<OptionMenu>();
		// The automatic rival setting starts off on a fresh device.
		Assert.False(options.m_AutoDestruct.value);

		Tap(options, "AutoDStruct");
		Tap(options, "TermsOfUse");
		Tap(options, "Privacy");
		Assert.True(PlayerProfile.Instance.GetAutoDStruct());
		// Links open in tap order, recorded in the URL list.
		Assert.Equal(new[] { TERMS, PRIVACY }, Application.OpenedURLs);

		Tap(options, "ParentZone");
		Tap(WaitFor<ParentZoneScreen>(), "Back");
		Assert.Null(Shown<ParentZoneScreen>());
		Assert.NotNull(Shown<OptionMenu>());

		Tap(options, "Back");
		Assert.Null(Shown<OptionMenu>());
		Assert.Empty(StandInEngine.Errors);

		BootTests.Quit();
		// Title boots again without resetting the persistent path, so the setting must have been
		// saved.
		Title();
		Assert.True(PlayerProfile.Instance.GetAutoDStruct());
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
		// A retry while still offline keeps the popup open.
		Assert.NotNull(Shown<InternetConnectionNotAvailablePopupScreen>());
		// The retry button rests for 3 seconds after a retry that found nothing.
		Online(true);
		Tap(popup, "Retry");
		// This retry falls in the rest period that follows the failed one, so nothing opens even
		// though the connection is back.
		Assert.Empty(Application.OpenedURLs);
		// 90 frames outlast the rest period, so the next retry opens the link.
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
		// The shop is closed through its handler directly rather than by a tap.
		shop.OnCloseButtonClick();
		StandInEngine.RunFrames(2);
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
		// Before signing in, the login button is enabled and titled "Sign in".
		Assert.Equal((true, "Sign in"), (zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled, zone.m_LoginButtonTitleLabel.text));
		Tap(zone, "Back");

		PlayerProfile.Instance.SetIsLogged(true);
		Tap(menu, "Parent");
		zone = WaitFor<ParentZoneScreen>();
		Assert.Equal((false, "Signed in"), (zone.m_LoginButtonGO.GetComponent<UIButton>().isEnabled, zone.m_LoginButtonTitleLabel.text));
		Tap(zone, "Account");
		// Signed in, Account opens no account flow.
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
			WaitFor<InternetConnectionNotAvailablePopupScreen>();
		}
		StandInEngine.Step();
		// Four offline taps leave a single popup, so a new popup does not stack on one already
		// shown.
		Assert.Single(ScreenManager.Instance.GetComponentsInChildren<InternetConnectionNotAvailablePopupScreen>());
		Tap(Shown<InternetConnectionNotAvailablePopupScreen>(), "Cancel");
		StandInEngine.RunFrames(3);
		Assert.Null(Shown<RealShopScreen>());
		Assert.Null(Shown<NewsScreen>());
		Assert.Null(Shown<InAppPurchaseScreen>());
		Assert.Null(zone.GetComponentInChildren<DspHudFlow>());

		Tap(zone, "RealShop");
		Online(true);
		// A retry made after the connection returns carries out the tap that opened the popup.
		Tap(WaitFor<InternetConnectionNotAvailablePopupScreen>(), "Retry");
		WaitFor<RealShopScreen>();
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
		// A touch at (512, 384) lands at local (0, 0), so local position is the touch minus (512,
		// 384), at depth -10.
		Assert.Equal(new Vector3(0, 0, -10), trail.localPosition);

		Input.Touches = new[] { new Touch { fingerId = 3, position = new Vector2(768, 576) } };
		StandInEngine.Step();
		// (768, 576) minus (512, 384) gives (256, 192).
		Assert.Equal(new Vector3(256, 192, -10), trail.localPosition);

		Input.Touches = new Touch[0];
		StandInEngine.Step();
		// When the finger lifts, the touch icon is moved to the last trail position and starts its
		// fade.
		Assert.Equal(new Vector3(256, 192, -10), overlay.m_TouchIcon.transform.localPosition);
		Assert.True(overlay.m_TouchIcon.GetComponent<AutoAlphaUI>().IsRunning);
		Assert.True(StandInEngine.RunUntil(() => !trail.gameObject.activeSelf, 30));

		Input.Touches = new[] { new Touch { fingerId = 4, position = new Vector2(0, 0) } };
		StandInEngine.Step();
		// A new finger reuses the same pooled trail, reactivated at (0, 0) minus (512, 384) =
		// (-512, -384).
		Assert.Equal((true, new Vector3(-512, -384, -10)), (trail.gameObject.activeSelf, trail.localPosition));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void NothingAnsweringEndsOnTheFailureScreenWithItsCodeAndItsRetryRunsTheBootAgain()
	{
		// A free port has nothing listening, so the CDN cannot answer and the boot fails.
		BootTests.Cdn.m_CDNTemplate = "http://127.0.0.1:" + BootTests.FolderServer.FreePort() + "/";
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		FirstLoadingFailed failed = null;
		Assert.True(StandInEngine.RunUntil(() => (failed = Shown<FirstLoadingFailed>()) != null, 3000));
		StandInEngine.RunFrames(2);
		// The failure label ends with the numeric error code in parentheses.
		Assert.EndsWith("(" + (int)PreloaderErrorCodes.NO_TEMPLATE_AND_OFFLINE + ")", failed.m_Label.text);

		BootTests.Cdn.m_CDNTemplate = m_Server.Url;
		// With the server restored, the retry runs the boot again through to the main menu.
		UICamera.Notify(GameSession.Child(failed, "Retry"), "OnClick", null);
		Assert.True(StandInEngine.RunUntil(() => Shown<MainMenu>() != null, 3000));
		Assert.Null(Shown<FirstLoadingFailed>());
		Assert.Empty(StandInEngine.Errors);
	}
}
