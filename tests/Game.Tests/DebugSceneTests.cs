/*
 * Tests the debug scenes named in the cheat console's list. Each scene is loaded on its own after
 * the game session has ended, so the scene must launch the managers itself before its own probe
 * turns true. A second load with the managers already up must start at once and must not create a
 * second ApplicationManager. Other tests press the RdataCacheDebug buttons and check the
 * frame-rate overlay, putting back the shared StandInEngine frame delta afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelmeZa;
using com.garrarel.prehistorik;
using com.garrarel.dinotrux.news;
using com.garrarel.dinotrux.shop.realshop;
using com.garrarel.snowstorm.template;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug scenes of the cheat console's list, each built by the host's builder as that scene holds it and started
/// on its own (so it launches the managers), their IMGUI buttons pressed through the stand-in's GUI.Press; and the
/// debug overlay.
/// </summary>
public class DebugSceneTests : IDisposable
{
	public DebugSceneTests()
	{
		GameSession.FreshDevice("debug-scene-tests");
		// Registers the debug scene builders so that StandInEngine.LoadScene can build each scene
		// by name.
		Program.AddDebugScenes();
	}

	public void Dispose()
	{
		// Ends any shop session a test started, and clears the cached templates so the next test
		// loads them again.
		ShopSession.End();
		TemplateManager.Instance.TemplateCache.Clear();
	}

	private static bool Shown<T>() where T : UIScreen
	{
		// IsInstantiated is checked first, so the probe never reaches Instance while no
		// ScreenManager exists.
		return ScreenManager.IsInstantiated && ScreenManager.Instance.GetComponentInChildren<T>() != null;
	}

	private static void Press(string aButton)
	{
		GUI.Press(aButton);
		StandInEngine.Step();
	}

	[Fact]
	public void EveryListedDebugSceneStartsOnceTheManagersItBringsAreLaunchedAndAgainAtOnceWhenTheyAre()
	{
		// The shipped templates, as the boot loads them.
		ShopSession.Start();
		// Maps each scene to a probe that turns true only once that scene is running, read from
		// drawn labels, cheat titles or shown screens.
		Dictionary<string, Func<bool>> started = new Dictionary<string, Func<bool>>
		{
			{ "CheatDebug", () => CheatModule.Instance.ActiveCheatSection.CheatList.Exists(aCheat => aCheat.Title == "Application - CheatCallback") },
			{ "AnalyticsDebug", () => GUI.Drawn.Contains("SystemLanguage") },
			{ "DSPDebug", () => GUI.Drawn.Contains("CheckInternet") },
			{ "DSPDebugIxlevia", () => GUI.Drawn.Contains("Register") },
			{ "LocalizationDebug", () => GUI.Drawn.Contains("Display") },
			{ "VODebug", () => GUI.Drawn.Contains("OreAdded") },
			{ "RdataCacheDebug", () => GUI.Drawn.Contains("Stop All Loading") },
			{ "NotificationDebug", () => GUI.Drawn.Contains("Passive Notification") },
			{ "PopupDebug", () => GUI.Drawn.Contains("Leave App Confirmation") },
			{ "NewsDebug", () => GUI.Drawn.Contains("Welcome") },
			{ "RealShopDebug", () => GUI.Drawn.Contains("Toys") },
			{ "TouchUIDebug", () => UnityEngine.Object.FindObjectOfType<TouchUIDebug>().m_ListGameObjectActivate[0].activeSelf },
			{ "GarageInsideDebug", () => Shown<CharacterSelectionScreen>() },
			{ "GarageOutsideDebug", () => Shown<GarageOutsideMainScreen>() && GUI.Drawn.Contains("Give 5 xp") },
			{ "DecorDebug", () => GUI.Drawn.Contains("Crusher") },
			{ "ParentalZoneUIDebug", () => Shown<ParentZoneScreen>() },
			{ "RealShopUIDebug", () => Shown<RealShopScreen>() && GUI.Drawn.Contains("VIDEO_STREAMING") },
			{ "InAppPurchaseUIDebug", () => Shown<InAppPurchaseScreen>() },
			{ "NewsUIDebug", () => Shown<NewsScreen>() },
			{ "DspUIDebug", () => Shown<LoginScreen>() },
			{ "CharacterSelectionUIDebug", () => Shown<CharacterSelectionScreen>() && GUI.Drawn.Contains("Take ScreenShot") },
			{ "ItemSelectionScrollDebug", () => GUI.Drawn.Contains("Display Decors Left") },
			{ "ActorBundleLoaderDebug", () => GUI.Drawn.Contains("TyruxDefault") },
			{ "OptionMenuDebug", () => Shown<OptionMenu>() },
		};
		List<RData> listed = Resources.Load<GameObject>("ApplicationManager").GetComponent<CheatModule>().m_ListDebugSceneName;
		// The keys must equal, in the same order, the scene list on the CheatModule of the
		// ApplicationManager prefab.
		Assert.Equal(started.Keys, listed.Select(aScene => aScene.name));

		foreach (string scene in started.Keys)
		{
			// Ending the session first means each scene starts with no managers.
			GameSession.End();
			StandInEngine.LoadScene(scene);
			Assert.True(ManagerLauncher.IsInstantiated && !ManagerLauncher.Instance.IsInit, scene);
			// Just after the load, the launcher exists but is not initialised, and the scene must
			// not count as started yet.
			Assert.False(started[scene](), scene);

			// The managers get up to 30 frames to come up and the scene to start.
			Assert.True(StandInEngine.RunUntil(() => ManagerLauncher.Instance.IsInit && started[scene](), 30), scene);
			Assert.True(PopupManager.IsInstantiated, scene);
			ApplicationManager managers = UnityEngine.Object.FindObjectOfType<ApplicationManager>();

			// Loaded again with the managers up: it starts at once, and the managers stay one.
			StandInEngine.LoadScene(scene);
			Assert.True(StandInEngine.RunUntil(() => started[scene](), 5), scene);
			// The same ApplicationManager object must survive the second load.
			Assert.Same(managers, UnityEngine.Object.FindObjectOfType<ApplicationManager>());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void RdataCacheDebugLoadsItsResourcesThroughTheCacheAndStopAllLetsThemGo()
	{
		StandInEngine.LoadScene("RdataCacheDebug");
		StandInEngine.Step();
		List<RData> resources = UnityEngine.Object.FindObjectOfType<RdataCacheDebug>().m_DebugRdatas;
		// The private m_Target field is read through reflection and taken as the sign that an
		// RData resource is loaded.
		FieldInfo loaded = typeof(RData).GetField("m_Target", BindingFlags.NonPublic | BindingFlags.Instance);

		Press("Inject All Rdata");
		// Inject All Rdata fills every target, and Stop All Loading clears them all again.
		Assert.All(resources, aData => Assert.NotNull(loaded.GetValue(aData)));
		Press("Stop All Loading");
		Assert.All(resources, aData => Assert.Null(loaded.GetValue(aData)));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheDebugOverlayShowsTheAppVersionTheServerAndTheFrameRateInItsColour()
	{
		GameSession.Start();
		StandInEngine.RunFrames(2);
		// ShowAndGetScreen returns a coroutine whose Value stays null until the screen has been
		// shown.
		Coroutine<UIScreen> show = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.DebugUI].m_Screen);
		Assert.True(StandInEngine.RunUntil(() => show.Value != null, 10));
		DebugUI overlay = (DebugUI)show.Value;
		// The frame delta is global to StandInEngine, so it is restored in the finally block even
		// when an assertion fails.
		float frame = StandInEngine.FrameDelta;
		try
		{
			StandInEngine.FrameDelta = 1f / 60f;
			StandInEngine.RunFrames(40);
			// At 1/60 of a second per frame the overlay reads 60.00 FPS in green; at 0.2 seconds
			// per frame it reads 1 / 0.2 = 5.00 FPS in red.
			Assert.Equal(("v.1.0.0", "LIVE_2", "60.00 FPS", Color.green), (overlay.m_VersionLabel.text, overlay.m_ServerConnected.text, overlay.m_FPSLabel.text, overlay.m_FPSLabel.color));
			StandInEngine.FrameDelta = 0.2f;
			StandInEngine.RunFrames(5);
			Assert.Equal(("5.00 FPS", Color.red), (overlay.m_FPSLabel.text, overlay.m_FPSLabel.color));
		}
		finally
		{
			StandInEngine.FrameDelta = frame;
		}
		Assert.Empty(StandInEngine.Errors);
	}
}
