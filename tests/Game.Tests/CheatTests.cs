/*
 * Tests the cheat console on a fully booted game. Each test boots from the first scene against a
 * local FolderServer that serves the shipped cdn folder, waits for the title screen, and opens the
 * console. Tests press IMGUI buttons by label with GUI.Press and read GUI.Drawn, the labels drawn
 * in the last frame. In GUI.Drawn the first three labels are the section title and the two arrows,
 * and the rest are rows. The constructor points the census CDN template at the server and clears a
 * static version config; Dispose puts back the language, the static cheat flags and the CDN
 * template, clears the caches and stops the server, because statics outlive a test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelmeZa;
using com.garrarel.prehistorik;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.versioning.census;
using UnityEngine;
using Xunit;

/// <summary>
/// The cheat console of a game booted with the shipped cdn/ (served on loopback): opened by the editor's context menu
/// item, as the code has it, and driven by pressing its IMGUI buttons through the stand-in's GUI.Press.
/// </summary>
public class CheatTests : IDisposable
{
	/// <summary>
	/// Built by the field initializer, which runs before the constructor body, so Url is ready when
	/// the CDN template is swapped.
	/// </summary>
	private readonly BootTests.FolderServer m_Server = new BootTests.FolderServer(BootTests.CdnFolder());
	private readonly string m_ShippedCdn;
	private readonly string m_Language;

	public CheatTests()
	{
		GameSession.FreshDevice("cheat-tests");
		// Registers Program.BuildFirstScene as the builder of the first scene, so that LoadScene
		// can build it.
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		Program.AddDebugScenes();
		// Puts the private static m_AppVersionConfig back to null through reflection, so state an
		// earlier boot left in that static does not carry into this boot.
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// Keeps the shipped template so that Dispose can restore it for the next test class.
		m_ShippedCdn = Cdn.m_CDNTemplate;
		Cdn.m_CDNTemplate = m_Server.Url;
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		// The boot is given up to 3000 frames to reach the title screen.
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", 3000));
		// Saved because the language test switches the language, and Dispose restores it.
		m_Language = Localizer.CurrentLanguage;
		CheatModule.Instance.ToggleCheatConsole();
	}

	public void Dispose()
	{
		Localizer.SetLanguage(m_Language);
		// These flags are static, so a toggle pressed in one test would still be set in the next
		// without this reset.
		CheatModule.m_IsDisplayAiOdds = CheatModule.m_IsDisplayAiMoodChange = ConsolePlusScreen.ShowConsole = false;
		GameSession.End();
		Cdn.m_CDNTemplate = m_ShippedCdn;
		CensusCache.Instance.Clear();
		TemplateManager.Instance.TemplateCache.Clear();
		m_Server.Dispose();
	}

	private static CensusInfo Cdn
	{
		// The first census entry of the first server connection; its m_CDNTemplate is the URL
		// template the boot loads from.
		get { return ServerConnectionsAcess.Instance.m_Servers[0].m_Server.m_CensusInfo[0]; }
	}

	// A frame in which the console's button (on the row of aRow, when given) is pressed.
	internal static void Press(string aButton, string aRow = null)
	{
		// GUI.Press marks the labelled button, optionally on a named row, and Step runs one frame
		// so the console's GUI code sees the press.
		GUI.Press(aButton, aRow);
		StandInEngine.Step();
	}

	internal static void Open(ECheatSection aSection)
	{
		// Presses >> until the wanted section is active, at most 20 times, so a section that never
		// comes up fails the assertion instead of looping forever.
		for (int i = 0; i < 20 && CheatModule.Instance.ActiveCheatSection.Section != aSection; i++)
			Press(">>");
		// One more frame draws the section that was reached, so that Drawn[0] is its title.
		StandInEngine.Step();
		Assert.Equal(aSection.ToString(), GUI.Drawn[0]);
	}

	internal static string[] Rows()
	{
		// Skips the title and the two arrows; the trim removes padding such as the spaces in " >>
		// ".
		return GUI.Drawn.Skip(3).Select(aText => aText.Trim()).ToArray();
	}

	[Fact]
	public void TheEditorMenuItemOpensTheConsoleItsArrowsTurnThePagesBothWaysAndTheItemClosesIt()
	{
		StandInEngine.Step();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<CheatConsole>());
		Assert.Equal(new[] { "Application", " << ", " >> " }, GUI.Drawn.Take(3));
		Assert.Equal(new[] { "Snapshot Memory Usage", "GO", "Restart App", "GO", "Remove Date Limitation", "OFF", "Force Logout", "GO", "Reset Server Connection", "GO", "Toggle Log Console", "OFF" }, Rows());

		// Going back from Application reaches Tutorial, so the pages wrap backwards.
		Press("<<");
		StandInEngine.Step();
		Assert.Equal("Tutorial", GUI.Drawn[0]);
		Press(">>");
		Press(">>");
		StandInEngine.Step();
		// This Miscellaneous list has no in-app purchase row, because that row only appears after
		// the store has started, as the next but one test shows.
		Assert.Equal(new[] { "Miscellaneous", "Add 1 Ore", "GO", "Log AI Odds", "OFF", "Log AI Mood Change", "OFF" }, GUI.Drawn.Take(1).Concat(Rows()));

		CheatModule.Instance.ToggleCheatConsole();
		StandInEngine.RunFrames(2);
		Assert.Null(UnityEngine.Object.FindObjectOfType<CheatConsole>());
		Assert.Empty(GUI.Drawn);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void LockAndUnlockCheatsActOnEveryCharacterReptoolAndDecorOfTheTemplatesAndAreSaved()
	{
		Open(ECheatSection.LockUnlock);
		Press("GO", "Lock All Dinotrux");
		Press("GO", "Unlock All Reptools");
		Press("GO", "Lock All Decors");
		// The tuple reads: Tyrux unlocked, Revvit unlocked, Crane unlocked, Tower unlocked.
		Assert.Equal((false, true, false, false), (Unlocks.Instance.IsDinoUnlocked("Tyrux"), Unlocks.Instance.IsReptoolUnlocked("Revvit"), Unlocks.Instance.IsPropUnlocked("Crane"), Unlocks.Instance.IsPropUnlocked("Tower")));
		Press("GO", "Unlock All Dinotrux");
		Press("GO", "Lock All Reptools");
		Press("GO", "Unlock All Decors");

		// What they changed is saved: the profiles read it back at the next start.
		GameSession.End();
		GameSession.Start();
		Assert.Equal((true, false, true, true), (Unlocks.Instance.IsDinoUnlocked("Tyrux"), Unlocks.Instance.IsReptoolUnlocked("Revvit"), Unlocks.Instance.IsPropUnlocked("Crane"), Unlocks.Instance.IsPropUnlocked("Tower")));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void MiscellaneousCheatsAddOreSwitchTheAiLogsAndTheInAppPurchaseStore()
	{
		// The parent zone's purchase screen starts the store; it adds its cheat, on the debug store.
		InAppPurchaseManager store = InAppPurchaseManager.Instance;
		Open(ECheatSection.Miscellaneous);
		Assert.Equal(new[] { "Add 1 Ore", "GO", "Log AI Odds", "OFF", "Log AI Mood Change", "OFF", "Force Debug In App Purchase", "ON" }, Rows());
		Assert.IsType<InAppPurchaseDebug>(store.GetComponent<InAppPurchaseBase>());

		Press("GO", "Add 1 Ore");
		Press("OFF", "Log AI Odds");
		Press("OFF", "Log AI Mood Change");
		Press("ON", "Force Debug In App Purchase");
		StandInEngine.Step();

		// The single press adds one ore, and the count reads 11.
		Assert.Equal(11, PlayerProfile.Instance.GetCurrentOreQuantity());
		Assert.True(CheatModule.m_IsDisplayAiOdds && CheatModule.m_IsDisplayAiMoodChange);
		// The ON row swaps the store's InAppPurchaseBase component from the debug store to the
		// other one; each row label then shows its new state.
		Assert.IsType<InAppPurchaseGoogle>(store.GetComponent<InAppPurchaseBase>());
		Assert.Equal(new[] { "Add 1 Ore", "GO", "Log AI Odds", "ON", "Log AI Mood Change", "ON", "Force Debug In App Purchase", "OFF" }, Rows());

		Press("ON", "Log AI Odds");
		Press("ON", "Log AI Mood Change");
		Press("OFF", "Force Debug In App Purchase");
		StandInEngine.Step();
		Assert.False(CheatModule.m_IsDisplayAiOdds || CheatModule.m_IsDisplayAiMoodChange);
		Assert.IsType<InAppPurchaseDebug>(store.GetComponent<InAppPurchaseBase>());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ApplicationCheatsLiftTheDateLimitLogOutResetTheServerOnceAndShowTheLog()
	{
		// A date so far ahead that IsDatePassed is true only while the date limitation is removed.
		DateTime later = new DateTime(2100, 1, 1);
		// The player is marked as logged in first, so that the logout has something to change.
		PlayerProfile.Instance.SetIsLogged(true);

		Press("OFF", "Remove Date Limitation");
		Assert.True(TimeProfile.Instance.IsDatePassed(later));
		Press("ON", "Remove Date Limitation");
		Assert.False(TimeProfile.Instance.IsDatePassed(later));

		Press("GO", "Force Logout");
		Assert.False(PlayerProfile.Instance.GetIsLogged());

		Press("OFF", "Toggle Log Console");
		Assert.True(ConsolePlusScreen.ShowConsole);
		Press("ON", "Toggle Log Console");
		Assert.False(ConsolePlusScreen.ShowConsole);

		// The reset takes its own entry away once done.
		Press("GO", "Reset Server Connection");
		// One more frame redraws the console without the row the reset removed.
		StandInEngine.Step();
		Assert.DoesNotContain("Reset Server Connection", Rows());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void RestartAppRunsTheBootAgainAndTheLanguagesAreListedOnce()
	{
		Press("GO", "Restart App");
		// Restart first goes back to the first scene within 100 frames, then boots to the title
		// screen again.
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == Program.FIRST_SCENE, 100));
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", 3000));

		// The console is toggled again after the restart before its pages are read.
		CheatModule.Instance.ToggleCheatConsole();
		Open(ECheatSection.GameLanguages);
		// The templates load in parallel, so the languages come in the order they arrived.
		Assert.Equal(new[] { "GO", "GO", "Set Language en", "Set Language fr" }, Rows().OrderBy(aRow => aRow, StringComparer.Ordinal));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void SetLanguageSwitchesTheGamesTextsToThatLanguagesShippedTexts()
	{
		Open(ECheatSection.GameLanguages);
		Press("GO", "Set Language fr");

		Assert.Equal("fr", Localizer.CurrentLanguage);
		Assert.Equal("Réservé aux parents", Localizer.GetString(LocalizationSection.dino_parent, "PARENT_POPUP_TITLE"));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void StartDebugSceneLoadsThatSceneWhoseCheatsOfEachKindWorkInTheConsole()
	{
		Open(ECheatSection.DebugScene);
		// Nine, eight and seven entries over three sections make 24 scenes, the same count
		// DebugSceneTests checks against the manager prefab's list.
		Assert.Equal(9, Rows().Count(aText => aText.StartsWith("Start Debug Scene: ")));
		Open(ECheatSection.DebugScene2);
		Assert.Equal(8, Rows().Count(aText => aText.StartsWith("Start Debug Scene: ")));
		Open(ECheatSection.DebugScene3);
		Assert.Equal(7, Rows().Count(aText => aText.StartsWith("Start Debug Scene: ")));
		Open(ECheatSection.DebugScene);

		Press("GO", "Start Debug Scene: CheatDebug");
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "CheatDebug", 100));
		// One frame lets the loaded scene add its cheats before the console is toggled to show
		// them.
		StandInEngine.Step();
		CheatModule.Instance.ToggleCheatConsole();
		Open(ECheatSection.Application);
		Assert.Contains("Application - CheatCallback", Rows());
		Press("GO", "Application - CheatCallback");

		Open(ECheatSection.User);
		Assert.Equal(new[] { "User CheatInput", "10", "GO", "Application CheatNumericValue", "-", "50", "+" }, Rows());
		Press("GO", "User CheatInput");
		// Each press moves the value by 100: 50 + 100 + 100 - 100 = 150.
		Press("+", "Application CheatNumericValue");
		Press("+", "Application CheatNumericValue");
		Press("-", "Application CheatNumericValue");
		StandInEngine.Step();
		Assert.Equal(new[] { "User CheatInput", "10", "GO", "Application CheatNumericValue", "-", "150", "+" }, Rows());

		Open(ECheatSection.Miscellaneous);
		Press("ON", "Miscellaneous CheatToggle");
		StandInEngine.Step();
		// The row's label after the press is read as the element that follows the row title.
		Assert.Equal("OFF", Rows().SkipWhile(aText => aText != "Miscellaneous CheatToggle").ElementAt(1));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ADebugCameraTunesItsCameraFromTheConsoleAndTakesItsCheatsAwayWithIt()
	{
		// The camera is built while inactive and then activated, so DebugCamera is activated with
		// its Camera already attached.
		GameObject view = new GameObject("Camera");
		view.SetActive(false);
		Camera camera = view.AddComponent<Camera>();
		view.AddComponent<DebugCamera>();
		view.SetActive(true);

		Open(ECheatSection.DebugCamera);
		Press("+", "Camera FOV");
		Press("-", "Camera Pos - Y");
		// One + press raises the field of view from 60 to 61, and one - press on Y moves the
		// position from 0 to -1.
		Assert.Equal((61f, -1f), (camera.fieldOfView, view.transform.position.y));

		UnityEngine.Object.Destroy(view);
		StandInEngine.RunFrames(2);
		// Destroying the camera object removes the cheats it added, so the DebugCamera section has
		// no rows left.
		Assert.Empty(Rows());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ACheatAddedTwiceShowsOnceARemovedOneGoesAndADisplayTextRowShowsItsLatestText()
	{
		CheatDisplayText status = CheatDisplayText.Create("Rocks: 0");
		CheatModule.Instance.AddCheat(ECheatSection.User, status);
		// The same cheat added twice gives a single row, and removing a cheat that was never added
		// must not raise an error.
		CheatModule.Instance.AddCheat(ECheatSection.User, status);
		CheatModule.Instance.RemoveCheat(CheatCallback.Create("Never added", () => { }));
		Open(ECheatSection.User);
		Assert.Equal(new[] { "Rocks: 0" }, Rows());

		// ChangeText shows in the row on the next frame.
		status.ChangeText("Rocks: 3");
		StandInEngine.Step();
		Assert.Equal(new[] { "Rocks: 3" }, Rows());
		CheatModule.Instance.RemoveCheat(status);
		StandInEngine.Step();
		Assert.Empty(Rows());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheConsoleOpensOnceAndClearingTheAccountCheatsClosesIt()
	{
		CheatModule cheats = CheatModule.Instance;
		// The console is already open from the constructor, so ShowConsole must not open a second
		// one; a single " >> " label proves there is one console.
		cheats.ShowConsole();
		StandInEngine.Step();
		Assert.Single(GUI.Drawn, " >> ");

		// Clearing the account-bound cheats also closes the console, so nothing is drawn two
		// frames later.
		cheats.ClearAccountBoundCheats();
		StandInEngine.RunFrames(2);
		Assert.Empty(GUI.Drawn);
		Assert.Empty(StandInEngine.Errors);
	}
}
