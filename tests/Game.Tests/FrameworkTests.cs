/*
 * Tests the framework layer through small test-only components: a launcher-tagged application
 * object, a manager singleton that counts its Init calls, and a screen, a loading screen and a
 * scroll row that each record what they were given. xUnit builds a new FrameworkTests for every
 * fact. Its constructor resets StandInEngine, sends persistent data into a temp folder unique to
 * that instance, and puts that folder first among ResourceRoots with a screen view and a GUID
 * table. Tests move time forward with Step, RunFrames and RunUntil, then read the statics the
 * components fill. Each test clears those statics itself because they outlive the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

using Object = UnityEngine.Object;

/// <summary>The application manager of the tests' scenes (the class the manager launcher looks for).</summary>
[AllalorManagerLauncher]
public class FrameworkTestApplication : MonoBehaviour
{
	private void Awake()
	{
		// Keeping the application object across LoadScene is what lets the launch test find the
		// same single manager on it after "Second" loads.
		DontDestroyOnLoad(gameObject);
	}
}

/// <summary>A manager that the launcher starts; counts its Init calls.</summary>
[AllalorManager]
public class FrameworkTestManager : MonoSingleton<FrameworkTestManager>
{
	/// <summary>
	/// Shared by every instance and every test, so tests set it to 0 first; a singleton made again
	/// after a destroy shows up here as 2.
	/// </summary>
	public static int s_Inits;

	protected override void Init()
	{
		s_Inits++;
	}
}

/// <summary>A screen view that keeps the infos it was shown with.</summary>
public class FrameworkTestScreen : UIScreen
{
	public object m_Infos;

	public override void InitInfos(object aInfos)
	{
		base.InitInfos(aInfos);
		// Recorded after the base call, purely for the screen test, which expects the string
		// "infos" it passed to ShowAndGetScreen.
		m_Infos = aInfos;
	}
}

/// <summary>
/// Empty on purpose: it exists only to host StartCoroutine for LoadBoth and Run.
/// </summary>
public class FrameworkTestRunner : MonoBehaviour
{
}

/// <summary>A loading screen that notes the levels it goes between and ends its loading after its intro.</summary>
public class FrameworkTestLoading : UIScreenLoading
{
	/// <summary>
	/// Static, so it gathers entries from every loading screen instance; the level test clears it
	/// and expects one "previous &gt; next" entry per ChangeLevel.
	/// </summary>
	public static List<string> s_Seen = new List<string>();

	protected override void OnAnimationDoneCall(bool aIsIntro)
	{
		base.OnAnimationDoneCall(aIsIntro);
		// Only the intro's end records and ends the loading, so the outro's end does nothing
		// beyond the base handling; on the first change there is no previous screen, which gives
		// "none > FrameworkTestLevel".
		if (aIsIntro)
		{
			s_Seen.Add((m_PreviousScreen == null ? "none" : m_PreviousScreen.name) + " > " + m_NextScreen.name);
			EndLoading();
		}
	}
}

/// <summary>A scroll list row that keeps the info it shows.</summary>
public class FrameworkTestRow : ScrollableRenderer
{
	public object m_Info;

	public override void OnUnPool(object aDataModel)
	{
		base.OnUnPool(aDataModel);
		// The object stored here is what the scroll test compares with the integers 0 to 4 it gave
		// each DataModelScroll.
		m_Info = aDataModel;
	}

	public override void OnPool()
	{
		base.OnPool();
		// Cleared on pooling, so a row returned to the pool reads as null instead of showing its
		// last model.
		m_Info = null;
	}
}

public class FrameworkTests : IDisposable
{
	/// <summary>
	/// Keys of the GUID table written in the constructor: ViewGuid leads to Views/TestView and
	/// LevelGuid to Scenes/FrameworkTestLevel.
	/// </summary>
	private const string ViewGuid = "0f1e2d3c4b5a69788796a5b4c3d2e1f0";
	private const string LevelGuid = "1a2b3c4d5e6f708192a3b4c5d6e7f801";
	/// <summary>
	/// A fresh folder per instance keeps tests from seeing each other's files; Dispose deletes it
	/// with everything under it.
	/// </summary>
	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));

	// A fresh engine, and a resource root (first in line) holding a screen view and the GUID table.
	public FrameworkTests()
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		// The screen's m_DefaultLayer names "Popups", which the screen test checks as the name of
		// the shown screen's parent.
		WriteResource("Views/TestView", "{\"name\": \"TestView\", \"components\": [{\"type\": \"FrameworkTestScreen\", \"fields\": {\"m_DefaultLayer\": {\"m_LayerName\": \"Popups\"}}}]}");
		// An RData built from a GUID alone finds its path through these entries, which is how new
		// RData(ViewGuid) reaches Views/TestView.
		WriteResource("RDataGuids", "{\"type\": \"RDataGuids\", \"fields\": {\"m_Entries\": [" +
			"{\"m_GUID\": \"" + ViewGuid + "\", \"m_Path\": \"Views/TestView\"}, {\"m_GUID\": \"" + LevelGuid + "\", \"m_Path\": \"Scenes/FrameworkTestLevel\"}]}}");
		StandInEngine.ResourceRoots.Insert(0, m_Root);
	}

	public void Dispose()
	{
		// The reset runs before the root is removed, so nothing is left pointing into the folder
		// that is deleted afterwards.
		StandInEngine.Reset();
		StandInEngine.ResourceRoots.Remove(m_Root);
		StandInEngine.SceneBuilders.Remove("FrameworkTestLevel");
		Directory.Delete(m_Root, true);
	}

	private void WriteResource(string aPath, string aJson)
	{
		// Resource paths are given without an extension and saved as .json under the root; the
		// directory is created first because paths such as Views/Row are nested, and an existing
		// file is overwritten.
		string file = Path.Combine(m_Root, aPath + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, aJson);
	}

	[Fact]
	public void ManagerLaunchStartsEachTaggedManagerOnceAndASecondSceneDoesNotLaunchAgain()
	{
		FrameworkTestManager.s_Inits = 0;
		int launches = 0;
		// The event is static, so the handler is removed in finally; otherwise it would keep
		// counting in later tests.
		Action onLaunched = () => launches++;
		ManagerLauncher.OnManagersLaunched += onLaunched;
		try
		{
			GameObject application = new GameObject("Application", typeof(FrameworkTestApplication));
			// Creating the tagged object does not launch anything at once; the launch happens
			// during the two frames that follow.
			Assert.False(ManagerLauncher.Instance.IsInit);

			StandInEngine.RunFrames(2);

			Assert.True(ManagerLauncher.Instance.IsInit);
			Assert.Equal(1, launches);
			Assert.Equal(1, FrameworkTestManager.s_Inits);
			// The manager is added to the tagged application object and no separate object is made
			// for it.
			Assert.Same(application, FrameworkTestManager.Instance.gameObject);

			// After a second scene loads, the launcher is still initialised and the two extra
			// frames must not raise the event or call Init again.
			StandInEngine.LoadScene("Second");
			Assert.True(ManagerLauncher.IsInstantiated);
			Assert.True(ManagerLauncher.Instance.IsInit);
			StandInEngine.RunFrames(2);

			Assert.Equal(1, launches);
			Assert.Equal(1, FrameworkTestManager.s_Inits);
			Assert.Single(application.GetComponents<FrameworkTestManager>());
			Assert.Empty(StandInEngine.Errors);
		}
		finally
		{
			ManagerLauncher.OnManagersLaunched -= onLaunched;
		}
	}

	[Fact]
	public void SingletonIsMadeWhenMissingAndForgottenOnceDestroyed()
	{
		FrameworkTestManager.s_Inits = 0;
		Assert.False(FrameworkTestManager.IsInstantiated);

		// With no instance yet, Instance creates a GameObject named after the type and runs Init
		// once.
		FrameworkTestManager made = FrameworkTestManager.Instance;

		Assert.Equal("FrameworkTestManager", made.gameObject.name);
		Assert.Same(made, FrameworkTestManager.Instance);
		Assert.Equal(1, FrameworkTestManager.s_Inits);

		Object.Destroy(made.gameObject);
		// Object.Destroy only takes effect at the next step, so IsInstantiated is checked after
		// it.
		StandInEngine.Step();

		Assert.False(FrameworkTestManager.IsInstantiated);
		// Once the old object is gone, Instance makes a new one, which is why Init has now run
		// twice.
		Assert.NotSame(made, FrameworkTestManager.Instance);
		Assert.Equal(2, FrameworkTestManager.s_Inits);
	}

	[Fact]
	public void ScreenShowsOnItsLayerIsFoundAndHidingItRaisesScreenDestroyed()
	{
		RData view = new RData(ViewGuid);
		RData destroyedData = null;
		UIScreen destroyedScreen = null;
		Action<RData, UIScreen> onDestroyed = (d, s) => { destroyedData = d; destroyedScreen = s; };
		ScreenManager.OnScreenDestroyed += onDestroyed;
		try
		{
			// The shown screen is not available when the call returns; Value is read after one
			// step.
			Coroutine<UIScreen> show = ScreenManager.Instance.ShowAndGetScreen(view, "infos");
			StandInEngine.Step();

			FrameworkTestScreen screen = Assert.IsType<FrameworkTestScreen>(show.Value);
			Assert.Equal("infos", screen.m_Infos);
			Assert.Equal("Popups", screen.transform.parent.name);
			// Expected hierarchy: screen, then its "Popups" layer object, then the ScreenManager's
			// own transform.
			Assert.Same(ScreenManager.Instance.transform, screen.transform.parent.parent);
			Assert.True(screen.m_DefaultLayer == ScreenManager.Instance.GetLayerByName("Popups"));
			// A path-built RData finds the screen shown through the GUID-built one, so both forms
			// of RData compare as the same key.
			Assert.Same(screen, ScreenManager.Instance.GetScreen(new RData("Views", "TestView", typeof(GameObject))));

			ScreenManager.Instance.HideScreen(view);

			// HideScreen takes the screen off the list at once, but OnScreenDestroyed has not
			// fired yet.
			Assert.False(ScreenManager.Instance.ContainsScreen(view));
			Assert.Null(destroyedScreen);
			StandInEngine.Step();
			// Unity's == reports a destroyed object as null; the event then carries that screen
			// and the exact RData it was hidden with.
			Assert.True(screen == null);
			Assert.Same(screen, destroyedScreen);
			Assert.Same(view, destroyedData);
			Assert.Empty(StandInEngine.Errors);
		}
		finally
		{
			ScreenManager.OnScreenDestroyed -= onDestroyed;
		}
	}

	[Fact]
	public void ChangeLevelWithALoadingScreenShowsItBetweenTheLevelsUntilItsLoadingEnds()
	{
		// 0.1-second intro and outro, so the 20-frame limits below leave room for both animations
		// and the scene load.
		WriteResource("Views/Loading", "{\"name\": \"Loading\", \"components\": [{\"type\": \"FrameworkTestLoading\", \"fields\": {\"m_IntroDuration\": 0.1, \"m_OutroDuration\": 0.1}}]}");
		FrameworkTestLoading.s_Seen.Clear();
		RData loading = new RData("Views", "Loading", typeof(GameObject));
		ScreenManager.Instance.m_LoadingScreen = loading;

		ScreenManager.Instance.ChangeLevel(new RData(LevelGuid));
		// The loading screen shows at once and the scene is not loaded yet; RunUntil returns false
		// if the screen is still there after 20 frames.
		Assert.True(ScreenManager.Instance.ContainsScreen(loading));
		Assert.Null(StandInEngine.LoadedScene);
		Assert.True(StandInEngine.RunUntil(() => !ScreenManager.Instance.ContainsScreen(loading), 20));
		Assert.Equal("FrameworkTestLevel", StandInEngine.LoadedScene);

		// The second change goes by path instead of GUID and must record FrameworkTestLevel as the
		// screen it left.
		ScreenManager.Instance.ChangeLevel(new RData("Scenes", "Second", typeof(Object)));
		Assert.True(StandInEngine.RunUntil(() => !ScreenManager.Instance.ContainsScreen(loading), 20));

		Assert.Equal(new[] { "none > FrameworkTestLevel", "FrameworkTestLevel > Second" }, FrameworkTestLoading.s_Seen);
		Assert.Equal("Second", StandInEngine.LoadedScene);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void RDataByGuidAndByPathLoadTheSameResource()
	{
		RData byGuid = new RData(ViewGuid);
		RData byPath = new RData("Views", "TestView", typeof(GameObject));
		FrameworkTestRunner runner = new GameObject("Runner").AddComponent<FrameworkTestRunner>();
		// The assertions come without a step in between, so they depend on both loads finishing
		// inside this StartCoroutine call.
		runner.StartCoroutine(LoadBoth(byGuid, byPath));

		GameObject target = Assert.IsType<GameObject>(byGuid.target);
		Assert.Equal("TestView", target.name);
		Assert.Same(target, byPath.target);
		// Loading fills each RData from the GUID table in both directions: the GUID-built one
		// gains a path and name, the path-built one gains the GUID.
		Assert.Equal("Views", byGuid.path);
		Assert.Equal("TestView", byGuid.name);
		Assert.Equal(ViewGuid, byPath.GUID);
		// Used as dictionary keys, the two forms agree on both hash and equality.
		Assert.Equal("found", new Dictionary<RData, string> { { byGuid, "found" } }[byPath]);
		Assert.True(RData.IsNullOrEmpty(null));
		Assert.True(RData.IsNullOrEmpty(new RData()));
		Assert.False(RData.IsNullOrEmpty(byPath));
		// A path that no resource backs counts as empty, just like null and a default RData.
		Assert.True(RData.IsNullOrEmpty(new RData("Views", "Missing", typeof(GameObject))));
		Assert.True(RData.IsNullOrEmpty(new RData("00000000000000000000000000000000")));
	}

	private static IEnumerator LoadBoth(RData aFirst, RData aSecond)
	{
		// Yielding each Load inside one routine runs the loads one after another.
		yield return aFirst.Load();
		yield return aSecond.Load();
	}

	[Fact]
	public void ScrollListShowsRenderersAroundTheCentreAndReusesThemWhenScrolled()
	{
		// The row prefab carries only FrameworkTestRow, so every pooled renderer can be cast to it
		// below.
		WriteResource("Views/Row", "{\"name\": \"Row\", \"components\": [{\"type\": \"FrameworkTestRow\"}]}");
		UIScrollList list = new GameObject("List").AddComponent<UIScrollList>();
		List<DataModelScroll> models = new List<DataModelScroll>();
		for (int i = 0; i < 5; i++)
			models.Add(new DataModelScroll(new RData("Views", "Row", typeof(GameObject)), i));
		int centre = -1;
		// Set to -1 first, so the check after init shows the event did not fire during
		// InitScrollList.
		list.OnCenterIndexChanged += i => centre = i;

		// With the arguments 1 and 3 and five models, the list ends up with five child slots, of
		// which only indices 0 to 2 hold a row, and the first sits at x = -300.
		list.InitScrollList(1, 3, models);
		StandInEngine.Step();

		Assert.True(list.IsInited);
		Assert.Equal(new object[] { 0, 1, 2, null, null }, list.Children.ConvertAll(c => c.m_Model == null ? null : ((FrameworkTestRow)c.m_Model).m_Info));
		Assert.Equal(-300f, list.Children[0].m_Model.transform.localPosition.x);
		Assert.Equal(-1, centre);

		list.ScrollTo(4, 0f);
		StandInEngine.Step();

		Assert.Equal(4, centre);
		// After ScrollTo(4, 0f) and one step, only slots 3 and 4 hold rows, yet the total count of
		// row components, inactive ones included, is still 3: rows go back to the pool and are
		// reused, not created again.
		Assert.Equal(new object[] { null, null, null, 3, 4 }, list.Children.ConvertAll(c => c.m_Model == null ? null : ((FrameworkTestRow)c.m_Model).m_Info));
		Assert.Equal(3, list.GetComponentsInChildren<FrameworkTestRow>(true).Length);

		// While FreezeDrag is set, a drag leaves IndexCenter at 4; the same 300-unit drag to the
		// right with the freeze off moves the centre back to 3.
		list.FreezeDrag = true;
		UICamera.Notify(list.gameObject, "OnDrag", new Vector2(300f, 0f));
		StandInEngine.Step();
		Assert.Equal(4, list.IndexCenter);
		list.FreezeDrag = false;
		UICamera.Notify(list.gameObject, "OnDrag", new Vector2(300f, 0f));
		StandInEngine.Step();
		Assert.Equal(3, centre);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void BundleUpdateDownloadsTheIncludedChangedBundlesAndRecordsTheVersion()
	{
		string cdn = Path.Combine(m_Root, "cdn");
		Directory.CreateDirectory(cdn);
		// The manifest lists version 3 with ui_HD (size 4) and ui_SD (size 5), but only ui_HD is
		// written to the folder, so any download of ui_SD fails.
		File.WriteAllText(Path.Combine(cdn, "bundles.json"), "{\"version\": 3, \"bundles\": [" +
			"{\"name\": \"ui_HD\", \"size\": 4, \"hash\": \"a\"}, {\"name\": \"ui_SD\", \"size\": 5, \"hash\": \"b\"}]}");
		File.WriteAllText(Path.Combine(cdn, "ui_HD"), "HD!!");
		AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
		// A file URI ending in "/" so that bundle and manifest names can be appended to it.
		settings.m_AssetsBundleRoot = new Uri(cdn).AbsoluteUri + "/";
		settings.m_AssetsBundleName = "bundles.json";
		// Only names matching "_HD$" are included, so the first update counts 4 bytes and never
		// fetches ui_SD.
		settings.m_IncludedAssetbundles = new List<string> { "_HD$" };
		List<string> errors = new List<string>();
		Action<ResourcesLoader.AssetBundleError, string, string> onError = (e, file, text) => errors.Add(e + " " + file);
		ResourcesLoader.OnAssetBundleError += onError;
		try
		{
			ResourcesLoader loader = ResourcesLoader.Instance;
			loader.LoadConfig();
			// LoadConfig before any update gives version 0; after the update the manifest's 3 is
			// recorded.
			Assert.Equal(0, loader.AssetBundleVersion);
			Assert.True(Run(UpdateBundles(loader, settings)));

			Assert.Equal(3, loader.AssetBundleVersion);
			Assert.Equal(4, loader.UpdateSize);
			Assert.Equal("HD!!", File.ReadAllText(Path.Combine(StandInEngine.PersistentDataPath, "AssetBundles", "ui_HD")));
			Assert.False(File.Exists(Path.Combine(StandInEngine.PersistentDataPath, "AssetBundles", "ui_SD")));
			WWW opened = loader.OpenBundle("ui_HD");
			Assert.True(StandInEngine.RunUntil(() => opened.isDone, 10));
			Assert.Equal("HD!!", opened.text);

			// Once there, a bundle is not downloaded again; one missing on the CDN is an error.
			settings.m_IncludedAssetbundles = new List<string>();
			// With the filter emptied, ui_HD is already stored and is skipped, so only ui_SD's 5
			// bytes count and its download raises DownloadFailed.
			loader.LoadConfig();
			Assert.True(Run(UpdateBundles(loader, settings)));
			Assert.Equal(5, loader.UpdateSize);
			Assert.Equal(new[] { "DownloadFailed ui_SD" }, errors);
		}
		finally
		{
			ResourcesLoader.OnAssetBundleError -= onError;
		}
	}

	private static IEnumerator UpdateBundles(ResourcesLoader aLoader, AssetBundleSettings aSettings)
	{
		// Order matters: the catalogue is updated first, CheckForUpdates then sets UpdateSize, and
		// the download runs only when that size is above zero.
		yield return aLoader.UpdateRData(aSettings);
		yield return aLoader.CheckForUpdates(aSettings);
		if (aLoader.UpdateSize > 0)
			yield return aLoader.UpdateAllBundle();
	}

	// Runs the routine to its end; false if it did not end within 30 frames.
	private static bool Run(IEnumerator aRoutine)
	{
		bool done = false;
		// Then flags completion, and each call adds a new Runner object to host the coroutine.
		new GameObject("Runner").AddComponent<FrameworkTestRunner>().StartCoroutine(Then(aRoutine, () => done = true));
		return StandInEngine.RunUntil(() => done, 30);
	}

	private static IEnumerator Then(IEnumerator aRoutine, Action aDone)
	{
		// Yielding the enumerator nests it, so aDone runs only after the whole routine has
		// finished.
		yield return aRoutine;
		aDone();
	}

	private enum TestStates
	{
		Idle,
		Moving,
		Falling,
	}

	[Fact]
	public void StateMachineRunsTheActionsOfTheStatesItMovesThrough()
	{
		List<string> calls = new List<string>();
		StateMachine machine = new StateMachine();
		// Idle gets no actions and Falling is never added, so neither may add calls; SetState
		// still moves the machine into Falling.
		machine.AddStates(TestStates.Idle);
		machine.AddState(TestStates.Moving, StateMachine.TypeActionState.OnEnter, () => calls.Add("enter moving"));
		machine.AddState(TestStates.Moving, StateMachine.TypeActionState.Update, () => calls.Add("update moving"));
		machine.AddState(TestStates.Moving, StateMachine.TypeActionState.FixedUpdate, () => calls.Add("fixed moving"));
		// The exit action reads NextState, which already holds Falling while Moving's OnExit runs.
		machine.AddState(TestStates.Moving, StateMachine.TypeActionState.OnExit, () => calls.Add("exit moving to " + (TestStates)machine.NextState));

		// Traced: Idle's update adds nothing, entering Moving runs OnEnter, one update and one
		// fixed update each run once, and leaving for Falling runs OnExit.
		machine.SetState(TestStates.Idle);
		machine.SMUpdate();
		machine.SetState(TestStates.Moving);
		machine.SMUpdate();
		machine.SMFixedUpdate();
		machine.SetState(TestStates.Falling);
		machine.SMUpdate();

		Assert.Equal(new[] { "enter moving", "update moving", "fixed moving", "exit moving to Falling" }, calls);
		Assert.Equal((int)TestStates.Falling, machine.CurrentState);
	}
}
