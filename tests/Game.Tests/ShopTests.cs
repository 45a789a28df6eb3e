/*
 * ShopSession boots the game with the CDN folder served by a BootTests.FolderServer and loads the
 * shipped census templates, with their content addresses rewritten to that server. ShopTests uses
 * it to drive the real shop, the image viewer, video items, the news screen and the main-menu
 * marketing banner. Start must run first: it sets Cdn, fixes the server clock that the date
 * windows are judged against, and clears the recorded URLs and movies. Tests either keep the
 * shipped templates or call Templates with JSON built by Shop, Content, News and Marketing. Each
 * ShopTests instance calls End in Dispose, which ends the session and closes the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BelmeZa;
using com.garrarel.dinotrux.marketing;
using com.garrarel.snowstorm.template;
using UnityEngine;
using Xunit;

/// <summary>
/// A run of the game past its boot: the ApplicationManager prefab as the boot scene instantiates it, the server
/// clock set, and the shipped CDN templates in the template cache, their content addresses pointing at the session's
/// loopback server of cdn/ in place of the CDN stand-in's.
/// </summary>
public static class ShopSession
{
	/// <summary>
	/// This is the address written in the shipped template files. Shipped replaces it with the
	/// given Url, and as the default it leaves the files unchanged for AiTests.
	/// </summary>
	public const string SHIPPED_CDN = "http://127.0.0.1:8765/";

	/// <summary>The CDN's content served on loopback for the session.</summary>
	internal static BootTests.FolderServer Cdn;

	public static void Start()
	{
		GameSession.FreshDevice("shop-tests");
		// Cdn must exist before the templates load, since its Url is written into them.
		Cdn = new BootTests.FolderServer(BootTests.CdnFolder());
		GameSession.Start();
		// A fixed server clock decides which templates fall inside their start and end dates.
		TimeProfile.Instance.SetServerTime(new DateTime(2016, 3, 1));
		GameTemplates.Load(Shipped(Cdn.Url).ToArray());
		// These recorded lists are reached statically, so they are cleared to hold only what this
		// test causes.
		Application.OpenedURLs.Clear();
		Handheld.PlayedMovies.Clear();
	}

	/// <summary>The TEMPLATE elements of the shipped census, their content addresses pointing at the given server.</summary>
	public static List<(string id, Type type, string json)> Shipped(string aCdnUrl = SHIPPED_CDN)
	{
		List<(string, Type, string)> templates = new List<(string, Type, string)>();
		// Only census lines containing "TEMPLATE" are read, one JSON object per line.
		foreach (string line in File.ReadAllLines(Path.Combine(BootTests.CdnFolder(), "census", "3", "census.json")).Where(aLine => aLine.Contains("\"TEMPLATE\"")))
		{
			// The comma that follows an array entry is trimmed so the line parses on its own.
			CensusLine element = Newtonsoft.Json.JsonConvert.DeserializeObject<CensusLine>(line.TrimEnd(','));
			string json = File.ReadAllText(Path.Combine(BootTests.CdnFolder(), element.path)).Replace(SHIPPED_CDN, aCdnUrl);
			// The type is looked up by canonicalName in Template's assembly; a name that is not
			// there gives a null Type.
			templates.Add((element.id, typeof(Template).Assembly.GetType(element.canonicalName), json));
		}
		return templates;
	}

	/// <summary>Puts only the shipped languages and the given templates in the template cache.</summary>
	public static void Templates(params (string id, Type type, string json)[] aTemplates)
	{
		List<(string, Type, string)> templates = new List<(string, Type, string)>();
		// The two languages are always loaded, so a call with no arguments leaves only them, which
		// the news test uses for its empty case.
		foreach (string language in new[] { "language_en", "language_fr" })
			templates.Add((language, typeof(com.garrarel.dinotrux.language.TGameLanguage), File.ReadAllText(Path.Combine(BootTests.CdnFolder(), "templates", language + ".json"))));
		GameTemplates.Load(templates.Concat(aTemplates).ToArray());
	}

	private class CensusLine
	{
		/// <summary>
		/// JsonConvert fills these fields from the census line's keys of the same names.
		/// </summary>
		public string id, path, canonicalName;
	}

	public static T Show<T>(EScreen aScreen) where T : UIScreen
	{
		// The screen is found through the EScreenMap entry's m_Screen and shown as a coroutine;
		// its Value is read after one step and cast to T, and the cast throws if the screen is of
		// another type.
		Coroutine<UIScreen> show = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[aScreen].m_Screen);
		StandInEngine.Step();
		return (T)show.Value;
	}

	public static T Shown<T>() where T : UIScreen
	{
		// Gives null when no such screen is under the ScreenManager, which tests use to check that
		// a popup or viewer has closed.
		return ScreenManager.Instance.GetComponentInChildren<T>();
	}

	public static void Tap(Component aRoot, string aName)
	{
		// Sends OnClick to the named child of aRoot, as a tap on it would.
		UICamera.Notify(GameSession.Child(aRoot, aName), "OnClick", null);
	}

	public static void End()
	{
		GameSession.End();
		// Cdn is null if Start never ran.
		if (Cdn != null)
			Cdn.Dispose();
	}
}

public class ShopTests : IDisposable
{
	public void Dispose()
	{
		ShopSession.End();
	}

	private static string[] Titles(UIScrollList aScroll)
	{
		// Only labels active in the hierarchy count, so hidden slots in a row are left out.
		return aScroll.GetComponentsInChildren<UILabel>().Where(aLabel => aLabel.gameObject.activeInHierarchy).Select(aLabel => aLabel.text).ToArray();
	}

	[Fact]
	public void TheShopShowsTheFeaturedRowThenTheNormalRowsAndAShopItemOpensItsLinkOnceTheLeaveIsConfirmed()
	{
		ShopSession.Start();
		RealShopScreen shop = ShopSession.Show<RealShopScreen>(EScreen.RealShop);
		// Init chooses the content type, and three frames let the rows build.
		shop.Init(ERealShopContentType.SHOP);
		StandInEngine.RunFrames(3);

		Assert.Equal(new[] { "Dinotrux toys", "Dinotrux books", "Dinotrux games" }, Titles(shop.m_Scroll));
		// The shipped SHOP content gives a featured row and one normal row.
		Assert.Equal(2, shop.m_Scroll.Children.Count);
		Click(shop.m_Scroll.GetComponentInChildren<RealShopFeaturedScroll>());
		StandInEngine.Step();
		LeaveAppConfirmationPopup leave = ShopSession.Shown<LeaveAppConfirmationPopup>();
		// The featured click only brings up the leave popup; no link is opened yet.
		Assert.Empty(Application.OpenedURLs);

		ShopSession.Tap(leave, "Confirm");
		StandInEngine.Step();

		// The link is on the session's server because Shipped rewrote the address.
		Assert.Equal(new[] { ShopSession.Cdn.Url + "shop/realshop_toys" }, Application.OpenedURLs);
		Assert.Null(ShopSession.Shown<LeaveAppConfirmationPopup>());
		Assert.Empty(StandInEngine.Errors);
	}

	private static string[] Pictures()
	{
		// Gives the image paths the server has served, without the placeholder.
		return ShopSession.Cdn.Images.Where(aPath => aPath != "/images/placeholder.png").ToArray();
	}

	private static void Click(ScrollableRenderer aRow, string aItem = null)
	{
		// With no item the row itself is clicked, as for featured rows; otherwise its named child.
		UICamera.Notify(aItem == null ? aRow.gameObject : GameSession.Child(aRow, aItem), "OnClick", null);
	}

	[Fact]
	public void AnImageItemOpensTheViewerWhichDownloadsEachImageFromItsAddressWrapsRoundAndCloses()
	{
		ShopSession.Start();
		RealShopScreen shop = ShopSession.Show<RealShopScreen>(EScreen.RealShop);
		shop.Init(ERealShopContentType.IMAGE);
		StandInEngine.RunFrames(3);

		Click(shop.m_Scroll.GetComponentInChildren<RealShopNormalScroll>(), "A");
		ShowImageScreen viewer = null;
		// The viewer is captured while waiting, up to 100 frames, for it to appear and its loading
		// icon to hide.
		Assert.True(StandInEngine.RunUntil(() => (viewer = ShopSession.Shown<ShowImageScreen>()) != null && !viewer.m_LoadingIcon.activeSelf, 100));
		Assert.NotNull(viewer.m_ImageTexture.mainTexture);
		// With several images, every arrow is shown.
		Assert.True(viewer.m_ArrowHide.TrueForAll(aArrow => aArrow.activeSelf));
		// With two images, Next, Next and Previous go tyrux, revvit, back to tyrux and then
		// revvit, and each move downloads its image again, which gives the four paths below.
		foreach (string arrow in new[] { "Next", "Next", "Previous" })
		{
			ShopSession.Tap(viewer, arrow);
			Assert.True(StandInEngine.RunUntil(() => !viewer.m_LoadingIcon.activeSelf, 100));
		}
		Assert.Equal(new[] { "/images/tyrux.png", "/images/revvit.png", "/images/tyrux.png", "/images/revvit.png" }, Pictures());

		ShopSession.Tap(viewer, "Close");
		StandInEngine.Step();
		Assert.Null(ShopSession.Shown<ShowImageScreen>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AVideoItemPlaysFullScreen()
	{
		ShopSession.Start();
		RealShopScreen shop = ShopSession.Show<RealShopScreen>(EScreen.RealShop);
		shop.Init(ERealShopContentType.VIDEO_STREAMING);
		StandInEngine.RunFrames(3);

		Click(shop.m_Scroll.GetComponentInChildren<RealShopFeaturedScroll>());

		// The video plays at once with no leave popup, as the next assert shows.
		Assert.Equal(new[] { ShopSession.Cdn.Url + "videos/trailer.mp4" }, Handheld.PlayedMovies);
		Assert.Null(ShopSession.Shown<LeaveAppConfirmationPopup>());
		Assert.Empty(StandInEngine.Errors);
	}

	private static bool[] Dots(NewsScreen aNews)
	{
		// One bool per dot, true where that dot's selected sprite is enabled.
		return aNews.m_DotScrollBar.GetComponentsInChildren<DotItem>().Select(aDot => aDot.m_SpriteSelected.enabled).ToArray();
	}

	[Fact]
	public void TheNewsShowTheMostRecentFirstStepWithTheArrowsAndDotsAndANewsOpensItsLinkStraightAway()
	{
		ShopSession.Start();
		NewsScreen news = ShopSession.Show<NewsScreen>(EScreen.News);
		int closed = 0;
		// Counts the OnCloseClick events, which Close must raise once.
		news.OnCloseClick += () => closed++;
		news.Init();
		StandInEngine.RunFrames(3);

		Assert.Equal(new[] { true, false }, Dots(news));
		// On the first of the two shipped news items, Previous is hidden and Next is shown.
		Assert.Equal((false, true), (news.m_PreviousBtn.gameObject.activeSelf, news.m_NextBtn.gameObject.activeSelf));
		ShopSession.Tap(news, "Next");
		// Ten frames let the scroll settle on index 1, where the buttons swap.
		StandInEngine.RunFrames(10);
		Assert.Equal(new[] { false, true }, Dots(news));
		Assert.Equal((1, true, false), (news.m_Scroll.IndexCenter, news.m_PreviousBtn.gameObject.activeSelf, news.m_NextBtn.gameObject.activeSelf));
		// Clicking dot 0 scrolls back to the first news item.
		UICamera.Notify(news.m_DotScrollBar.GetComponentsInChildren<DotItem>()[0].gameObject, "OnClick", null);
		StandInEngine.RunFrames(10);
		Assert.Equal(new[] { true, false }, Dots(news));

		// Clicking a news item opens its link directly, with no leave popup as the shop has.
		Click(news.m_Scroll.Children[0].m_Model);
		ShopSession.Tap(news, "Close");

		Assert.Equal(new[] { ShopSession.Cdn.Url + "news/news_pump" }, Application.OpenedURLs);
		Assert.Equal(1, closed);
		Assert.Empty(StandInEngine.Errors);
	}

	private static (string, Type, string) Shop(string aId, ERealShopContentType aType, int aOrder, bool aFeatured, string aContents, string aStart = "2015-01-01", string aEnd = "2099-01-01")
	{
		// Dates are midnight, contentType is the enum's int and the bool is lower-cased to a JSON
		// literal; the default window spans the session's clock.
		return (aId, typeof(com.garrarel.dinotrux.shop.realshop.TRealShop), "{\"displayOrder\":" + aOrder + ",\"startDate\":\"" + aStart + "T00:00:00\",\"endDate\":\"" + aEnd + "T00:00:00\",\"isFeatured\":" + aFeatured.ToString().ToLower() + ",\"contentType\":" + (int)aType + ",\"realShopContents\":[" + aContents + "]}");
	}

	private static string Content(string aText, string aFilters = null, string aLanguage = "language_en", string aLink = "link")
	{
		// With aFilters null, no dinotruxFilters key is written.
		return "{\"language\":\"" + aLanguage + "\",\"displayText\":\"" + aText + "\",\"urlLoadAtClick\":\"" + aLink + "\"" + (aFilters == null ? "" : ",\"dinotruxFilters\":[" + aFilters + "]") + "}";
	}

	private static string[] Texts(List<com.garrarel.dinotrux.shop.realshop.RealShopContent> aContents)
	{
		return aContents.Select(aContent => aContent.displayText).ToArray();
	}

	[Fact]
	public void ShopContentIsOfTheTypeInItsDateWindowInTheLanguageAndFilterInDisplayOrderAnOddItemHasARowOfItsOwnAndAVideoBannerFocusesItsRow()
	{
		ShopSession.Start();
		// The ended and soon windows lie on either side of the session's clock, image is another
		// type, and B has a French copy as well.
		ShopSession.Templates(
			Shop("b", ERealShopContentType.SHOP, 2, false, Content("B") + "," + Content("B fr", aLanguage: "language_fr")),
			Shop("a", ERealShopContentType.SHOP, 1, false, Content("A")),
			Shop("tyrux", ERealShopContentType.SHOP, 3, false, Content("Tyrux", "{\"filter\":1}")),
			Shop("all", ERealShopContentType.SHOP, 4, false, Content("All", "{\"filter\":0}")),
			Shop("ended", ERealShopContentType.SHOP, 0, false, Content("Ended"), aEnd: "2016-01-01"),
			Shop("soon", ERealShopContentType.SHOP, 0, false, Content("Soon"), aStart: "2017-01-01"),
			Shop("image", ERealShopContentType.IMAGE, 0, false, Content("Image")),
			Shop("featured", ERealShopContentType.SHOP, 9, true, Content("Featured")));
		RealShopScreen shop = ShopSession.Show<RealShopScreen>(EScreen.RealShop);
		shop.Init(ERealShopContentType.SHOP);
		StandInEngine.RunFrames(3);

		// Featured comes first, then A, B and All in display order. Ended and soon are out of
		// their windows, image is of another type, French B is in another language, and Tyrux,
		// having a filter, is not shown on the screen.
		Assert.Equal(new[] { "Featured", "A", "B", "All" }, Titles(shop.m_Scroll));
		// The rows are featured, then A with B, then All on its own, being the odd item.
		Assert.Equal(3, shop.m_Scroll.Children.Count);
		// In All's row the second slot, B, is inactive.
		Assert.False(GameSession.Child(shop.m_Scroll.Children[2].m_Model, "B").activeSelf);
		List<com.garrarel.dinotrux.shop.realshop.RealShopDinotruxFilter> tyrux = new List<com.garrarel.dinotrux.shop.realshop.RealShopDinotruxFilter> { new com.garrarel.dinotrux.shop.realshop.RealShopDinotruxFilter { filter = (int)ERealShopDinotruxFilter.TYRUX } };
		// With a Tyrux filter, the Tyrux content joins. All, whose filter is 0, matches this
		// filter and Dozer below, while A and B have no filter and are always kept.
		Assert.Equal(new[] { "A", "B", "Tyrux", "All" }, Texts(TRealShopHelper.GetRealShopContentOrdered(ERealShopContentType.SHOP, "en", tyrux).m_ListNormal));
		tyrux[0].filter = (int)ERealShopDinotruxFilter.DOZER;
		Assert.Equal(new[] { "A", "B", "All" }, Texts(TRealShopHelper.GetRealShopContentOrdered(ERealShopContentType.SHOP, "en", tyrux).m_ListNormal));

		// A video banner's item, handed on through MarketingInfo, puts its row in front, first or second of the row.
		foreach (string video in new[] { "a", "b" })
		{
			MarketingInfo.Marketing = new TMarketingVideo { video = video };
			shop.Init(ERealShopContentType.SHOP);
			// A is first and B second in row 1, and either video puts that row in the centre.
			Assert.Equal(1, shop.m_Scroll.IndexCenter);
		}

		shop.Init(ERealShopContentType.VIDEO_STREAMING);
		// No VIDEO_STREAMING template is loaded, so the Empty view shows and the scroll hides.
		Assert.Equal((true, false), (GameSession.Child(shop, "Empty").activeSelf, shop.m_Scroll.gameObject.activeSelf));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void AnItemWithoutALinkAsksNothingACancelledLeaveOpensNothingAndALoneImageHasNoArrows()
	{
		ShopSession.Start();
		ShopSession.Templates(
			Shop("shop", ERealShopContentType.SHOP, 1, false, Content("No link", aLink: "") + "," + Content("Link")),
			Shop("video", ERealShopContentType.VIDEO_STREAMING, 1, true, Content("No video", aLink: "")),
			Shop("image", ERealShopContentType.IMAGE, 1, true, Content("Image", aLink: ShopSession.Cdn.Url + "images/tyrux.png")));
		RealShopScreen shop = ShopSession.Show<RealShopScreen>(EScreen.RealShop);
		shop.Init(ERealShopContentType.SHOP);
		StandInEngine.RunFrames(3);
		RealShopNormalScroll row = shop.m_Scroll.GetComponentInChildren<RealShopNormalScroll>();

		Click(row, "A");
		StandInEngine.Step();
		// An item with an empty link raises no popup.
		Assert.Null(ShopSession.Shown<LeaveAppConfirmationPopup>());
		Click(row, "B");
		StandInEngine.Step();
		// Cancel closes the popup, and OpenedURLs below shows that nothing was opened.
		ShopSession.Tap(ShopSession.Shown<LeaveAppConfirmationPopup>(), "Cancel");
		StandInEngine.Step();
		Assert.Null(ShopSession.Shown<LeaveAppConfirmationPopup>());
		shop.Init(ERealShopContentType.VIDEO_STREAMING);
		StandInEngine.RunFrames(3);
		// A video with an empty link opens nothing and plays nothing.
		Click(shop.m_Scroll.GetComponentInChildren<RealShopFeaturedScroll>());
		Assert.Empty(Application.OpenedURLs);
		Assert.Empty(Handheld.PlayedMovies);

		shop.Init(ERealShopContentType.IMAGE);
		StandInEngine.RunFrames(3);
		Click(shop.m_Scroll.GetComponentInChildren<RealShopFeaturedScroll>());
		ShowImageScreen viewer = null;
		Assert.True(StandInEngine.RunUntil(() => (viewer = ShopSession.Shown<ShowImageScreen>()) != null && !viewer.m_LoadingIcon.activeSelf, 100));
		// A lone image hides every arrow.
		Assert.True(viewer.m_ArrowHide.TrueForAll(aArrow => !aArrow.activeSelf));
		Assert.Empty(StandInEngine.Errors);
	}

	private static (string, Type, string) News(string aId, string aStart, string aLanguage = "language_en", string aEnd = "2099-01-01")
	{
		// urlLoadAtClick is set to the id so that the order can be read back by id.
		return (aId, typeof(com.garrarel.dinotrux.news.TNews), "{\"startDate\":\"" + aStart + "T00:00:00\",\"endDate\":\"" + aEnd + "T00:00:00\",\"newsContent\":[{\"language\":\"" + aLanguage + "\",\"urlLoadAtClick\":\"" + aId + "\"}]}");
	}

	[Fact]
	public void TheNewsAreTheFiveMostRecentInTheLanguageInTheirDateWindowADotScrollsStraightToItsNewsAndNoNewsShowsTheEmptyView()
	{
		ShopSession.Start();
		ShopSession.Templates(
			News("jan", "2016-01-01"), News("feb", "2016-02-01"), News("oct", "2015-10-01"), News("nov", "2015-11-01"),
			News("dec", "2015-12-01"), News("sep", "2015-09-01"), News("french", "2016-02-15", "language_fr"),
			News("ended", "2016-02-20", aEnd: "2016-02-25"), News("soon", "2016-04-01"));
		NewsScreen news = ShopSession.Show<NewsScreen>(EScreen.News);
		news.Init();
		StandInEngine.RunFrames(3);

		// These are the five newest English items whose windows hold the session's clock. The
		// older sep is the sixth and is dropped, french is in another language, and ended and soon
		// fall outside their windows.
		Assert.Equal(new[] { "feb", "jan", "dec", "nov", "oct" }, news.m_Scroll.Children.Select(aChild => ((com.garrarel.dinotrux.news.NewsContent)aChild.m_DataModel.m_InfoModel).urlLoadAtClick));
		news.OnPreviousButtonClick();
		StandInEngine.RunFrames(10);
		// Previous on the first item stays at index 0.
		Assert.Equal(0, news.m_Scroll.IndexCenter);
		UICamera.Notify(news.m_DotScrollBar.GetComponentsInChildren<DotItem>()[4].gameObject, "OnClick", null);
		StandInEngine.RunFrames(10);
		// Dot 4 scrolls straight to the fifth item.
		Assert.Equal(4, news.m_Scroll.IndexCenter);
		Assert.Equal(new[] { false, false, false, false, true }, Dots(news));

		news.Dispose();
		// Only the languages stay loaded, so the next Init finds no news.
		ShopSession.Templates();
		news.Init();
		StandInEngine.Step();
		Assert.Equal((true, false, false), (GameSession.Child(news, "Empty").activeSelf, news.m_Scroll.gameObject.activeSelf, news.m_DotScrollBar.gameObject.activeSelf));
		Assert.Empty(StandInEngine.Errors);
	}

	private static (string, Type, string) Marketing(string aId, Type aType, string aContents, string aEnd = "2099-01-01")
	{
		// Every item gets display order 1 and one second of show time; aEnd sets the window end.
		return (aId, aType, "{\"displayOrder\":1,\"timeShowInSeconds\":1,\"startDate\":\"2015-01-01T00:00:00\",\"endDate\":\"" + aEnd + "T00:00:00\",\"marketingContents\":[" + aContents + "]}");
	}

	[Fact]
	public void TheBannerKeepsTheItemsInTheirDateWindowWithTheLanguageAndAPictureThatDownloads()
	{
		ShopSession.Start();
		// Of the five templates, only shown is ever displayed or clicked below, and missing is the
		// only one whose picture is requested.
		ShopSession.Templates(
			Marketing("shown", typeof(TMarketingMessage), "{\"language\":\"language_en\",\"displayText\":\"Shown\"}"),
			Marketing("ended", typeof(TMarketingMessage), "{\"language\":\"language_en\",\"displayText\":\"Ended\"}", "2016-01-01"),
			Marketing("french", typeof(TMarketingCharacter), "{\"language\":\"language_fr\",\"displayText\":\"Francais\"}"),
			Marketing("unnamed", typeof(TMarketingVideo), "{\"language\":\"\"},{\"language\":\"language_en\",\"displayText\":\"Unnamed\"}"),
			Marketing("missing", typeof(TMarketingInAppPurchase), "{\"language\":\"language_en\",\"displayBannerURL\":\"" + ShopSession.Cdn.Url + "images/missing.png\"}"));
		TutorialTests.SwitchOff();
		MainMenu menu = ShopSession.Show<MainMenu>(EScreen.MainMenu);
		List<string> clicked = new List<string>();
		// Records the id of each banner item clicked.
		menu.m_MarketingBanner.OnBannerItemClick += aItem => clicked.Add(aItem.Id);
		UILabel text = GameSession.Child(menu, "Text1").GetComponent<UILabel>();
		// A pool of one label: the one item enters again in it, and never slides out.
		menu.m_MarketingBanner.m_MessageLabels.Remove(GameSession.Child(menu, "Text2").GetComponent<UILabel>());

		Assert.True(StandInEngine.RunUntil(() => text.gameObject.activeSelf, 100));
		// By the time the label is shown, the one picture requested is missing's.
		Assert.Equal(new[] { "/images/missing.png" }, ShopSession.Cdn.Images);
		for (int i = 0; i < 90; i++)
		{
			StandInEngine.Step();
			// For 90 frames the label keeps Shown at x ≥ 0 and no UITexture appears, so the
			// picture that did not download is never shown.
			Assert.Equal(("Shown", 0, true), (text.text, menu.GetComponentsInChildren<UITexture>().Length, text.transform.localPosition.x >= 0f));
		}
		UICamera.Notify(menu.m_MarketingBanner.gameObject, "OnClick", null);
		// A click on the banner reports the item on show.
		Assert.Equal(new[] { "shown" }, clicked);
		Assert.Empty(StandInEngine.Errors);
	}
}
