/*
 * Drives the parent zone's in-app purchase screen with the store the game picks, its simulated
 * one, and with English texts from the shipped language bundle. The constructor starts a
 * ShopSession, grants the first launch's items and extracts the language bundle, a zip, into a
 * temp resource root. It then clears Localizer's loaded flag and loads again so those texts are
 * used, and Dispose reverses each step. ShowLoaded and Buy wait for the screen's loading indicator
 * to go away. Row and Shown read back what each list row displays.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using allalor.localization.driver;
using BelmeZa;
using com.garrarel.dinotrux.config.@global;
using com.garrarel.prehistorik;
using com.garrarel.snowstorm.template;
using UnityEngine;
using Xunit;

/// <summary>
/// The parent zone's in-app purchase screen on the store the game selects (its simulated store), with the English
/// texts of the shipped language bundle loaded.
/// </summary>
public class InAppPurchaseTests : IDisposable
{
	private readonly string m_Texts = Path.Combine(Path.GetTempPath(), "iap-texts-" + Guid.NewGuid().ToString("N"));

	public InAppPurchaseTests()
	{
		ShopSession.Start();
		// The first launch's grants, which leave out what the store sells.
		TContentCreationConfigHelper.UnlockItems();
		// The bundle file is read as a zip archive, and its contents become a resource root that
		// Localizer.Load can read.
		ZipFile.ExtractToDirectory(Path.Combine(BootTests.CdnFolder(), "bundles", "V1", "lang_en"), m_Texts);
		StandInEngine.ResourceRoots.Add(m_Texts);
		ForgetTexts();
		Localizer.Load();
	}

	public void Dispose()
	{
		ShopSession.End();
		ForgetTexts();
		StandInEngine.ResourceRoots.Remove(m_Texts);
		Directory.Delete(m_Texts, true);
	}

	private static void ForgetTexts()
	{
		// Resets a private static flag through reflection so Load reads the texts again instead of
		// keeping the state an earlier test left.
		typeof(Localizer).GetField("m_IsLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		LocalizationDriver.Instance.Reset();
	}

	private static InAppPurchaseScreen ShowLoaded()
	{
		InAppPurchaseScreen screen = ShopSession.Show<InAppPurchaseScreen>(EScreen.InAppPurchaseScreen);
		screen.Init();
		// The loading indicator must be on right after Init, and one more step after it goes lets
		// the rows draw.
		Assert.True(screen.m_LoadingGO.activeSelf);
		Assert.True(StandInEngine.RunUntil(() => !screen.m_LoadingGO.activeSelf, 100));
		StandInEngine.Step();
		return screen;
	}

	private static InAppPurchaseItemScroll Row(InAppPurchaseScreen aScreen, int aIndex)
	{
		// The cast throws if the child's model is not an InAppPurchaseItemScroll row.
		return (InAppPurchaseItemScroll)aScreen.m_Scroll.Children[aIndex].m_Model;
	}

	private static (string, string, bool, bool, bool) Shown(InAppPurchaseItemScroll aRow)
	{
		// Order: title, price, sale icon, new icon, owned icon.
		return (aRow.m_TitleLable.text, aRow.m_PriceLable.text, aRow.m_SaleIcon.activeSelf, aRow.m_NewIcon.activeSelf, aRow.m_PurchasedIcon.activeSelf);
	}

	private static void Buy(InAppPurchaseScreen aScreen, InAppPurchaseItemScroll aRow)
	{
		ShopSession.Tap(aRow, "Buy");
		// A purchase shows the loading indicator at once and clears it within 100 frames whether
		// it succeeds or not.
		Assert.True(aScreen.m_LoadingGO.activeSelf);
		Assert.True(StandInEngine.RunUntil(() => !aScreen.m_LoadingGO.activeSelf, 100));
	}

	[Fact]
	public void TheListShowsPriceSaleNewAndOwnedFromTheSimulatedStoreAndABoughtItemShowsOwnedAndStaysUnlocked()
	{
		InAppPurchaseScreen screen = ShowLoaded();

		Assert.Equal(("Tower decor", "$1.99", false, false, false), Shown(Row(screen, 0)));
		Assert.False(Unlocks.Instance.IsPropUnlocked("Tower"));
		Assert.Equal(("Pump decor", "$0.99", true, true, false), Shown(Row(screen, 1)));
		Assert.Equal("-25%", Row(screen, 1).m_SaleLabel.text);
		Assert.True(screen.m_RestorePurchaseGO.activeSelf);
		Assert.False(Unlocks.Instance.IsPropUnlocked("Pump"));

		Buy(screen, Row(screen, 1));

		// The price label turns to "Owned" and the owned icon shows, while the sale and new flags
		// stay as they were.
		Assert.Equal(("Pump decor", "Owned", true, true, true), Shown(Row(screen, 1)));
		// Restarting the GameSession proves the unlock persisted and was not only held in memory.
		GameSession.End();
		GameSession.Start();
		Assert.True(Unlocks.Instance.IsPropUnlocked("Pump"));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void RestoreGivesBackEveryProductAndShowsTheListAgain()
	{
		InAppPurchaseScreen screen = ShowLoaded();

		ShopSession.Tap(screen, "Restore");
		// Restore gets 200 frames, twice what a single purchase gets.
		Assert.True(StandInEngine.RunUntil(() => !screen.m_LoadingGO.activeSelf, 200));
		StandInEngine.Step();

		Assert.True(Unlocks.Instance.IsPropUnlocked("Pump"));
		Assert.Equal(("Pump decor", "Owned", true, true, true), Shown(Row(screen, 1)));
		Assert.Empty(StandInEngine.Errors);
	}

	private static string Popup()
	{
		DefaultMessagePopupSceen popup = ShopSession.Shown<DefaultMessagePopupSceen>();
		return popup == null ? null : popup.m_TitleLabel.text + ": " + popup.m_TextLabel.text;
	}

	[Fact]
	public void NothingCanBeBoughtBeforeTheListHasLoadedAndAnErrorShowsTheMessagePopupWithItsNumber()
	{
		InAppPurchaseErrorType? error = null;
		InAppPurchaseManager.Instance.OnErrorInAppPurchase += aError => error = aError;

		// Before the list has loaded, buying, restoring and listing all return null, and buying
		// raises NEED_TO_LOAD_CONTENT_FROM_SHOP.
		Assert.Null(InAppPurchaseManager.Instance.BuyItemClick("dinotrux_decor_pump"));
		Assert.Equal(InAppPurchaseErrorType.NEED_TO_LOAD_CONTENT_FROM_SHOP, error);
		Assert.Null(InAppPurchaseManager.Instance.RestorePurchase());
		Assert.Null(InAppPurchaseManager.Instance.GetListContent());
		StandInEngine.RunFrames(60);
		Assert.False(Unlocks.Instance.IsPropUnlocked("Pump"));

		// The store takes longer to answer a purchase than the client waits.
		InAppPurchaseScreen screen = ShowLoaded();
		// The timeout is shortened in the cached global config, so the client gives up before the
		// store answers.
		TemplateManager.Instance.TemplateCache.Get<TGlobalConfig>("global_config").serverTimeoutDelay = 0.5f;
		Buy(screen, Row(screen, 1));
		StandInEngine.RunFrames(60);

		// The timeout shows error 1 in the message popup, the price stays shown, the prop stays
		// locked, and OK closes the popup within one step.
		Assert.Equal("Store: The store could not answer (error 1).", Popup());
		Assert.Equal("$0.99", Row(screen, 1).m_PriceLable.text);
		Assert.False(Unlocks.Instance.IsPropUnlocked("Pump"));
		ShopSession.Tap(ShopSession.Shown<DefaultMessagePopupSceen>(), "OK");
		StandInEngine.Step();
		Assert.Null(Popup());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void WithTheSimulatedStoreCheatOffTheGoogleStoreLoadsNothingSoTheListIsEmptyAndNothingCanBeBought()
	{
		CheatModule cheats = CheatModule.Instance;
		InAppPurchaseManager store = InAppPurchaseManager.Instance;
		// Steps through the cheat sections until Miscellaneous, then runs the cheat by its title.
		while (cheats.ActiveCheatSection.Section != ECheatSection.Miscellaneous)
			cheats.GoToNextCheatSection();
		cheats.ActiveCheatSection.CheatList.Single(aCheat => aCheat.Title == "Force Debug In App Purchase").Execute();
		StandInEngine.Step();
		// One step is enough to swap the store component to InAppPurchaseGoogle.
		Assert.IsType<InAppPurchaseGoogle>(store.GetComponent<InAppPurchaseBase>());

		InAppPurchaseScreen screen = ShopSession.Show<InAppPurchaseScreen>(EScreen.InAppPurchaseScreen);
		screen.Init();
		StandInEngine.RunFrames(5);

		// With that store, loading fails as error 0: the "Empty" child shows, while the list and
		// the restore button stay hidden.
		Assert.Equal("Store: The store could not answer (error 0).", Popup());
		Assert.Equal((true, false, false), (GameSession.Child(screen, "Empty").activeSelf, screen.m_Scroll.gameObject.activeSelf, screen.m_RestorePurchaseGO.activeSelf));
		Assert.Null(store.BuyItemClick("dinotrux_decor_pump"));
		StandInEngine.RunFrames(60);
		Assert.False(Unlocks.Instance.IsPropUnlocked("Pump"));
		Assert.Empty(StandInEngine.Errors);
	}
}
