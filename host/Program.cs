using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelmeZa;
using com.garrarel.prehistorik;
using UnityEngine;

/// <summary>
/// Does Unity's part in starting the game: loads the first scene, "Starter" (the boot object with Starter and the
/// values the scene gives it), and runs frames of the stand-in engine at 30 a second until Ctrl+C, or until HOST_FRAMES
/// frames when that is set. The device's screen, touch and keyboard: each level loaded and each screen shown prints
/// once (a screen, or another UI object with controls, with its texts, buttons, input fields, sliders and toggles), and
/// so does each object of the scene that a finger can touch; a line typed in names a button or toggle to tap or an
/// object to touch ("hold NAME", "drag NAME DX DY"), and a line "Field=text" types the text into that input field (or
/// sets that slider). The debug scenes that the cheat console's "Start
/// Debug Scene" loads are built here too; the editor's context menu item "ToggleCheatConsole" is typed in as such, the
/// texts the debug GUI draws print as "[gui]", and a typed line presses its button ("label > button" for the button on
/// that label's row).
/// </summary>
public static class Program
{
	public const string FIRST_SCENE = "Starter";
	public const string TITLE_SCENE = "TitleScreen";
	public const string GARAGE_INTERIOR_SCENE = "GarageInterior";
	public const string GARAGE_PLAY_AREA_SCENE = "GaragePlayArea";

	public static void Main()
	{
		int maxFrames;
		if (!int.TryParse(Environment.GetEnvironmentVariable("HOST_FRAMES"), out maxFrames))
			maxFrames = -1;
		bool quit = false;
		Console.CancelKeyPress += (aSender, aArgs) => { aArgs.Cancel = true; quit = true; };
		ConcurrentQueue<string> taps = new ConcurrentQueue<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) if (line.Trim().Length > 0) taps.Enqueue(line.Trim()); }) { IsBackground = true }.Start();

		StandInEngine.SceneBuilders[FIRST_SCENE] = BuildFirstScene;
		AddDebugScenes();
		StandInEngine.SceneBuilders[TITLE_SCENE] = BuildTitleScene;
		StandInEngine.SceneBuilders[GARAGE_INTERIOR_SCENE] = BuildGarageInterior;
		StandInEngine.SceneBuilders[GARAGE_PLAY_AREA_SCENE] = BuildGaragePlayArea;
		StandInEngine.SceneLoaded += aScene => Console.WriteLine("[scene] " + aScene + " loaded");
		StandInEngine.LoadScene(FIRST_SCENE);
		Stopwatch clock = Stopwatch.StartNew();
		HashSet<string> shown = new HashSet<string>();
		string gui = string.Empty;
		for (int frame = 1; !quit && (maxFrames < 0 || frame <= maxFrames); frame++)
		{
			StandInEngine.Step();
			string tap;
			while (taps.TryDequeue(out tap))
				Tap(tap);
			Finger();
			Show(shown);
			string drawn = string.Join(" | ", GUI.Drawn);
			if (drawn != gui && (gui = drawn).Length > 0)
				Console.WriteLine("[gui] " + gui);
			int wait = (int)(frame * StandInEngine.FrameDelta * 1000f - clock.ElapsedMilliseconds);
			if (wait > 0)
				Thread.Sleep(wait);
		}
	}

	/// <summary>
	/// The first scene: the boot object, with the values the scene gives Starter.
	/// </summary>
	public static void BuildFirstScene()
	{
		GameObject boot = new GameObject("Starter");
		boot.SetActive(false);
		Starter starter = boot.AddComponent<Starter>();
		starter.m_ApplicationManager = Resources.Load<GameObject>("ApplicationManager");
		starter.m_TitleScreenScene = new RData(string.Empty, "TitleScreen", typeof(UnityEngine.Object));
		starter.m_SnowstormLogLevel = allalor.common.log.LogLevel.INFO;
		starter.m_UpdateTitleText = Texts("New version", "Nouvelle version");
		starter.m_UpdateDescriptionText = Texts("Version {1} of the game is out (you have {0}).\\nUpdate it to get the newest things!",
			"La version {1} du jeu est sortie (tu as la {0}).\\nMets-la à jour pour avoir les nouveautés !");
		starter.m_UpdateButtonText = Texts("Update", "Mettre à jour");
		starter.m_LoadTemplate = true;
		boot.SetActive(true);
	}

	/// <summary>
	/// The debug scenes listed in the cheat console (the ApplicationManager prefab's m_ListDebugSceneName), each with
	/// the objects and inspector values that scene holds.
	/// </summary>
	public static void AddDebugScenes()
	{
		StandInEngine.SceneBuilders["CheatDebug"] = () => DebugScene<CheatDebug>();
		StandInEngine.SceneBuilders["AnalyticsDebug"] = () => DebugScene<AnalyticsDebug>();
		StandInEngine.SceneBuilders["DSPDebug"] = () => DebugScene<DSPDebug>();
		StandInEngine.SceneBuilders["DSPDebugIxlevia"] = () => DebugScene<DSPDebugIxlevia>();
		StandInEngine.SceneBuilders["LocalizationDebug"] = () => DebugScene<LocalizationDebug>();
		StandInEngine.SceneBuilders["VODebug"] = () => DebugScene<VODebug>(aScene =>
		{
			aScene.m_DataVOToLoad = new RData("Sounds/VO", "GlobalVO", typeof(GameObject));
			aScene.m_ListVo = new List<string> { "OreAdded" };
		});
		StandInEngine.SceneBuilders["RdataCacheDebug"] = () => DebugScene<RdataCacheDebug>(aScene =>
		{
			aScene.m_MonoRdataCacheDebug = aScene.gameObject.AddComponent<MonoRdataCacheDebug>();
			aScene.m_DebugRdatas = new List<RData> { new RData("Prefabs", "CheatConsole", typeof(GameObject)), new RData("Prefabs", "LoadingAnimation", typeof(GameObject)) };
		});
		StandInEngine.SceneBuilders["NotificationDebug"] = () => DebugScene<NotificationDebug>();
		StandInEngine.SceneBuilders["PopupDebug"] = () => DebugScene<PopupDebug>(aScene => aScene.m_ListGameObjectDeactivate = new List<GameObject>());
		StandInEngine.SceneBuilders["NewsDebug"] = () => DebugScene<NewsDebug>(aScene => aScene.m_NewDisplay = new GameObject("News").AddComponent<UITexture>());
		StandInEngine.SceneBuilders["RealShopDebug"] = () => DebugScene<RealShopDebug>(aScene => aScene.m_NewDisplay = new GameObject("RealShop").AddComponent<UITexture>());
		StandInEngine.SceneBuilders["TouchUIDebug"] = () => DebugScene<TouchUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = new List<GameObject> { new GameObject("TouchTrail") };
			aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_ListGameObjectActivate[0].SetActive(false);
		});
		StandInEngine.SceneBuilders["GarageInsideDebug"] = () => DebugScene<GarageInsideDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_FlowToLoad = new RData("Prefabs/GarageInterior", "GarageInsideHudFlow", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["GarageOutsideDebug"] = () => DebugScene<GarageOutsideDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_FlowToLoad = new RData("Prefabs/GaragePlayArea", "GarageOutsideHudFlow", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["DecorDebug"] = () => DebugScene<DecorDebug>(DecorDebugScene);
		StandInEngine.SceneBuilders["ParentalZoneUIDebug"] = () => DebugScene<ParentalZoneUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIToLoad = new RData("Screens", "ParentalZone", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["RealShopUIDebug"] = () => DebugScene<RealShopUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIToLoad = new RData("Screens", "RealShop", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["InAppPurchaseUIDebug"] = () => DebugScene<InAppPurchaseUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIToLoad = new RData("Screens", "InAppPurchaseScreen", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["NewsUIDebug"] = () => DebugScene<NewsUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIToLoad = new RData("Screens", "News", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["DspUIDebug"] = () => DebugScene<DspUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_FlowToLoad = new RData("Prefabs", "DspHudFlow", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["CharacterSelectionUIDebug"] = () => DebugScene<CharacterSelectionUIDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIToLoad = new RData("Screens", "CharacterSelection", typeof(GameObject));
			aScene.m_ScreenshotMask = new GameObject("ScreenshotMask");
			aScene.m_ScreenshotMask.SetActive(false);
		});
		StandInEngine.SceneBuilders["ItemSelectionScrollDebug"] = () => DebugScene<ItemSelectionScrollDebug>(aScene =>
		{
			aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_UIScrollList = new RData("Screens", "ItemSelectionScrollList", typeof(GameObject));
		});
		StandInEngine.SceneBuilders["ActorBundleLoaderDebug"] = () => DebugScene<ActorBundleLoaderDebug>(ActorBundleLoaderDebugScene);
		StandInEngine.SceneBuilders["OptionMenuDebug"] = () => DebugScene<OptionMenuDebug>(aScene =>
		{
			aScene.m_ListGameObjectActivate = aScene.m_ListGameObjectDeactivate = new List<GameObject>();
			aScene.m_FlowToLoad = new RData("Screens", "Option", typeof(GameObject));
		});
	}

	// The scene's starter object, with the ApplicationManager prefab that a scene started on its own launches.
	private static void DebugScene<T>(Action<T> aValues = null) where T : SceneStarterBase
	{
		GameObject scene = new GameObject(typeof(T).Name);
		scene.SetActive(false);
		T starter = scene.AddComponent<T>();
		starter.m_ApplicationManager = Resources.Load<GameObject>("ApplicationManager");
		if (aValues != null)
			aValues(starter);
		scene.SetActive(true);
	}

	// The decor debug scene: the main camera with its shake and the drag spring joint that the rocks look up, the
	// decor's place and the pooled rocks it spawns. Its floor (m_Floor) is left out: only the editor's context menu item
	// "Update Floor Position" reads it.
	private static void DecorDebugScene(DecorDebug aScene)
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 6f, -14f);
		camera.AddComponent<Camera>();
		camera.AddComponent<Shaker>();
		DragJoint drag = new GameObject("DragSpringJoint").AddComponent<DragJoint>();
		drag.m_RootJoint = Child(drag, "Root").gameObject.AddComponent<SpringJoint>();
		drag.m_AnchorJoint = Child(drag, "Anchor").gameObject.AddComponent<SpringJoint>();
		aScene.m_DecorLogic = new GameObject("Decor").AddComponent<DecorLogic>();
		Pool("RockSpawner", PoolGroupName.ROCK, new Vector3(0f, 4f, 0f));
	}

	// The actor debug scene: the loader the actors load into, the voice-over it plays and the animator's parameters
	// each level's buttons set.
	private static void ActorBundleLoaderDebugScene(ActorBundleLoaderDebug aScene)
	{
		aScene.m_ActorBundleLoader = Child(aScene, "Actor").gameObject.AddComponent<ActorBundleLoader>();
		aScene.m_TestDebugVO = "VO_Tyrux_MoreInfo";
		aScene.m_ListAnimInterior = AnimButtons("HelloTrigger", "HeadTouchTrigger", "EatTrigger", "IsRubbed", "MoveBool");
		aScene.m_ListAnimPlayArea = AnimButtons("IsPickedTrigger", "IsFallingTrigger", "IsLandingTrigger", "HasRockGrab",
			"MoveBool");
	}

	// A trigger button for a name ending in "Trigger", else a bool's toggle.
	private static List<ActorBundleLoaderDebugButton> AnimButtons(params string[] aParameters)
	{
		List<ActorBundleLoaderDebugButton> buttons = new List<ActorBundleLoaderDebugButton>();
		foreach (string parameter in aParameters)
		{
			ActorBundleLoaderDebugButtonType type = parameter.EndsWith("Trigger") ? ActorBundleLoaderDebugButtonType.TRIGGER : ActorBundleLoaderDebugButtonType.BOOL;
			buttons.Add(new ActorBundleLoaderDebugButton { m_TriggerName = parameter, m_Type = type });
		}
		return buttons;
	}

	/// <summary>
	/// The title scene: its controller, with the garage-interior level that Play opens.
	/// </summary>
	public static void BuildTitleScene()
	{
		new GameObject("TitleScreen").AddComponent<TitleScreen>().m_PlayScene = new RData(string.Empty, "GarageInterior", typeof(UnityEngine.Object));
	}

	/// <summary>
	/// The garage interior: the main camera (its UI camera is on while a character is viewed) and the level controller
	/// with the inspector values the scene gives it: the HUD flow, washing baby tortools, camera spots and ore giver
	/// prefabs, the play area level, and the dino and reptool spawners (ActorLogic with its bundle loader) where the
	/// characters stand; and the tutorial's anchor beside the dino, where its guide stands and talks.
	/// </summary>
	public static void BuildGarageInterior()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 4f, -12f);
		camera.AddComponent<Camera>();
		UICamera characterTouch = camera.AddComponent<UICamera>();
		camera.AddComponent<DebugCamera>();

		GameObject level = new GameObject("GarageInteriorLevelController");
		level.SetActive(false);
		GarageInteriorLevelController controller = level.AddComponent<GarageInteriorLevelController>();
		const string prefabs = "Prefabs/GarageInterior";
		controller.m_HudFlow = new RData(prefabs, "GarageInsideHudFlow", typeof(GameObject));
		controller.m_WashingBabyTortools = new RData(prefabs, "WashingBabyTortools", typeof(GameObject));
		controller.m_CameraPositionRef = new RData(prefabs, "CameraPosition", typeof(GameObject));
		controller.m_OreGiverRef = new RData(prefabs, "OreGiver", typeof(GameObject));
		controller.m_GaragePlayAreaLevel = new RData(string.Empty, "GaragePlayArea", typeof(UnityEngine.Object));
		controller.m_DinoLoader = Spawner("DinoSpawner", Vector3.zero);
		controller.m_ReptoolLoader = Spawner("ReptoolSpawner", new Vector3(3f, 0f, 1f));
		controller.m_MainCamera = camera.GetComponent<Camera>();
		controller.m_MainCameraUICam = characterTouch;
		level.SetActive(true);
		TutorialSpot(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR, new Vector3(-2.5f, 0f, 1f));
	}

	// A spot where the tutorial's guide stands and talks, with its speech bubble's anchor above it.
	private static void TutorialSpot(ETutorialAnchorId aId, Vector3 aPosition)
	{
		TutorialAnchor spot = new GameObject(aId.ToString()).AddComponent<TutorialAnchor>();
		spot.transform.position = aPosition;
		spot.m_Id = aId;
		spot.m_BubbleAnchor = Child(spot, "Bubble", new Vector3(0f, 2.5f, 0f)).gameObject;
	}

	private static ActorLogic Spawner(string aName, Vector3 aPosition)
	{
		GameObject spawner = new GameObject(aName);
		spawner.transform.position = aPosition;
		ActorLogic logic = spawner.AddComponent<ActorLogic>();
		logic.m_ActorBundleLoader = spawner.AddComponent<ActorBundleLoader>();
		logic.m_RivalNavmeshName = "Rival";
		logic.m_GaragePathNavmeshName = "GaragePath";
		return logic;
	}

	/// <summary>
	/// The play area: the project's physics layers, the main camera (shake, dolly and pan), the drag spring joint that
	/// holds what the finger carries, the floor with its pool hole and the kill zone under it, the pooled spawners of
	/// rocks, rock effects, ore and effects, the rock cheats, and the level controller with the inspector values the
	/// scene gives it: the HUD flow, the dino (with its way out), reptool and rival spawners, the decor, the time pass,
	/// the pause spots and the volcano; and the tutorial's two spots where its guide stands and talks.
	/// </summary>
	public static void BuildGaragePlayArea()
	{
		string[] layers = { "Environment", "Rocks", "RocksNoActorInteraction", "ActorInteractionAndOreCollision", "PoolFloor" };
		for (int i = 0; i < layers.Length; i++)
			LayerMask.Layers[layers[i]] = 8 + i;

		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 6f, -14f);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		camera.AddComponent<Shaker>();
		camera.AddComponent<HorizontalPanCamera>();
		camera.AddComponent<DollyCamera>();
		camera.AddComponent<DebugCamera>();

		DragJoint drag = new GameObject("DragSpringJoint").AddComponent<DragJoint>();
		drag.m_RootJoint = Child(drag, "Root").gameObject.AddComponent<SpringJoint>();
		GameObject anchor = Child(drag, "Anchor").gameObject;
		anchor.AddComponent<Rigidbody>().isKinematic = true;
		drag.m_AnchorJoint = anchor.AddComponent<SpringJoint>();
		drag.m_AnchorJointCollider = anchor.AddComponent<Collider>();
		drag.m_AnchorJointCollider.enabled = false;

		GameObject level = new GameObject("GaragePlayAreaLevelController");
		level.SetActive(false);
		GaragePlayAreaLevelController controller = level.AddComponent<GaragePlayAreaLevelController>();
		controller.m_HudFlow = new RData("Prefabs/GaragePlayArea", "GarageOutsideHudFlow", typeof(GameObject));
		controller.m_DinoSpawner = Spawner("DinoSpawner", new Vector3(-2f, 0f, 0f));
		controller.m_ReptoolSpawner = Spawner("ReptoolSpawner", new Vector3(2f, 0f, 0f));
		controller.m_RivalSpawner = Spawner("RivalSpawner", new Vector3(8f, 0f, 4f));
		OutroBehavior outro = controller.m_DinoSpawner.gameObject.AddComponent<OutroBehavior>();
		outro.m_OutroMoveTo = new GameObject("GarageDoor").transform;
		outro.m_OutroMoveTo.position = new Vector3(-9f, 0f, -6f);
		outro.m_GaragePathNavmeshLayerName = "GaragePath";
		controller.m_DecorSpawner = new GameObject("Decor").AddComponent<DecorLogic>();
		controller.m_DecorSpawner.m_IsActivateSelectionMode = true;
		controller.m_TimePassHandler = level.AddComponent<TimePassHandler>();
		controller.m_DinotruxPausePosition = Child(level, "DinotruxPause", new Vector3(-3f, 0f, -3f));
		controller.m_ReptoolPausePosition = Child(level, "ReptoolPause", new Vector3(3f, 0f, -3f));
		controller.m_RivalPausePosition = Child(level, "RivalPause", new Vector3(8f, 0f, 2f));
		controller.m_VolcanoGameObject = Child(level, "Volcano", new Vector3(8f, 0f, 6f)).gameObject;
		controller.m_VolcanoGameObject.SetActive(false);
		controller.m_RockSpawner = Pool("RockSpawner", PoolGroupName.ROCK, new Vector3(0f, 4f, 0f));
		Pool("RockFXSpawner", PoolGroupName.ROCK_FX, Vector3.zero);
		controller.m_RivalOreSpawner = Pool("OreSpawner", PoolGroupName.ORE, new Vector3(7f, 1f, 5f));
		controller.m_RivalOreSpawner.transform.rotation = Quaternion.Euler(0f, 200f, 0f);
		Pool("FXSpawner", PoolGroupName.FX, Vector3.zero).m_FxTypeLimitation = FxTypeLimitation.PLAY_AREA;

		FloorPlayArea floor = new GameObject("Floor").AddComponent<FloorPlayArea>();
		floor.m_SizeFloor = new Vector2(24f, 14f);
		floor.m_ForceLiquidOffsetY = -0.5f;
		floor.m_DecorLogic = controller.m_DecorSpawner;
		floor.m_FloorLeft = FloorPart(floor, "Left");
		floor.m_FloorRight = FloorPart(floor, "Right");
		floor.m_FloorTop = FloorPart(floor, "Top");
		floor.m_FloorBottom = FloorPart(floor, "Bottom");
		floor.m_FloorCenter = Child(floor, "Center");
		floor.m_FloorCenterController = floor.m_FloorCenter.gameObject.AddComponent<FloorPlayAreaCenter>();
		floor.m_FloorCenterController.m_NormalCollider = FloorPart(floor.m_FloorCenter, "Normal").gameObject;
		floor.m_FloorCenterController.m_PoolCollider = Child(floor.m_FloorCenter, "Pool").gameObject;
		floor.m_FloorCenterController.m_PoolCollider.AddComponent<Collider>().isTrigger = true;
		floor.m_FloorCenterController.m_PoolSinkTrigger = floor.m_FloorCenterController.m_PoolCollider.AddComponent<LiquidPoolSinkRockTrigger>();
		floor.m_FloorCenterController.m_NormalLayerName = "Environment";
		floor.m_FloorCenterController.m_PoolActiveLayerName = "PoolFloor";
		GameObject killZone = Child(floor, "KillZone", new Vector3(0f, -10f, 0f)).gameObject;
		killZone.AddComponent<Collider>().isTrigger = true;
		killZone.AddComponent<DestructOnContact>();

		RockGameplayLevelCheats cheats = new GameObject("RockGameplayLevelCheats").AddComponent<RockGameplayLevelCheats>();
		cheats.m_RoomRoot = floor.gameObject;
		cheats.m_RockPhysicMat = new PhysicMaterial();
		cheats.m_RoomPhysicMat = new PhysicMaterial();
		cheats.m_Tyrux = controller.m_DinoSpawner.gameObject;
		cheats.m_CheatSpawner = controller.m_RockSpawner;
		cheats.m_RockAName = "RockBig";
		cheats.m_RockBName = "RockSmall";
		cheats.m_RockCName = "RockBig";
		level.SetActive(true);
		TutorialSpot(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR, new Vector3(-5f, 0f, -3f));
		TutorialSpot(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR_2, new Vector3(5f, 0f, -4f));
	}

	private static Transform Child(Component aParent, string aName, Vector3 aPosition = default(Vector3))
	{
		Transform child = new GameObject(aName).transform;
		child.SetParent(aParent.transform, false);
		child.localPosition = aPosition;
		return child;
	}

	private static Transform Child(GameObject aParent, string aName, Vector3 aPosition)
	{
		return Child(aParent.transform, aName, aPosition);
	}

	// A floor collider the dino lands on.
	private static Transform FloorPart(Component aFloor, string aName)
	{
		Transform part = Child(aFloor, aName);
		part.gameObject.AddComponent<Collider>();
		part.gameObject.tag = "FloorCollider";
		part.gameObject.layer = LayerMask.NameToLayer("Environment");
		return part;
	}

	private static ObjectSpawner Pool(string aName, PoolGroupName aGroup, Vector3 aPosition)
	{
		GameObject spawner = new GameObject(aName);
		spawner.transform.position = aPosition;
		ObjectSpawner pool = spawner.AddComponent<ObjectSpawner>();
		pool.m_PoolGroupName = aGroup;
		return pool;
	}

	private static List<FirstLoadingContent> Texts(string aEnglish, string aFrench)
	{
		return new List<FirstLoadingContent>
		{
			new FirstLoadingContent { m_SystemLanguage = SystemLanguage.English, m_Text = aEnglish },
			new FirstLoadingContent { m_SystemLanguage = SystemLanguage.French, m_Text = aFrench },
		};
	}

	private static IEnumerable<UIScreen> ShownScreens()
	{
		return ScreenManager.IsInstantiated ? ScreenManager.Instance.GetComponentsInChildren<UIScreen>() : new UIScreen[0];
	}

	/// <summary>
	/// Prints each screen (and each other UI object with controls) once when it shows: its texts, then the buttons to
	/// tap, the fields to type in, the sliders to set and the toggles to flip; and each object of the scene that a finger
	/// can touch when it appears and when it goes.
	/// </summary>
	public static void Show(HashSet<string> aShown)
	{
		HashSet<string> now = new HashSet<string>();
		Dictionary<Component, string> buttons = Named(UnityEngine.Object.FindObjectsOfType<UIButton>(), ButtonText);
		// Each control with its screen, else with the root of its UI object.
		ILookup<Component, Component> controls = buttons.Keys.Concat(UnityEngine.Object.FindObjectsOfType<UIInput>()).Concat(UnityEngine.Object.FindObjectsOfType<UISlider>())
			.Concat(UnityEngine.Object.FindObjectsOfType<UIToggle>()).ToLookup(aControl => (Component)aControl.GetComponentInParent<UIScreen>() ?? aControl.transform.root);
		foreach (Component ui in ShownScreens().Cast<Component>().Union(controls.Select(aOwned => aOwned.Key)))
		{
			List<string> texts = new List<string>();
			foreach (UILabel label in ui.GetComponentsInChildren<UILabel>())
				if (!string.IsNullOrEmpty(label.text))
					texts.Add(label.text.Replace("\n", " "));
			string line = "[screen] " + ui.name + ": " + string.Join(" | ", texts) + Controls("tap", controls[ui].OfType<UIButton>().Select(aButton => buttons[aButton]))
				+ Controls("type", controls[ui].OfType<UIInput>().Select(aField => aField.name))
				+ Controls("slide", controls[ui].OfType<UISlider>().Select(aSlider => aSlider.name + "=" + aSlider.value.ToString("0.##", CultureInfo.InvariantCulture)))
				+ Controls("toggle", controls[ui].OfType<UIToggle>().Select(aToggle => aToggle.name + (aToggle.value ? " on" : " off")));
			now.Add(line);
			if (!aShown.Contains(line))
				Console.WriteLine(line);
		}
		foreach (string name in World(buttons).Values)
			if (now.Add("[world] " + name) && !aShown.Contains("[world] " + name))
				Console.WriteLine("[world] " + name);
		foreach (string line in aShown)
			if (line.StartsWith("[world] ") && !now.Contains(line))
				Console.WriteLine(line + " gone");
		aShown.Clear();
		aShown.UnionWith(now);
	}

	/// <summary>
	/// A typed line: "Field=text" types into that field ("Slider=0.3" sets that slider), "ToggleCheatConsole" is the
	/// editor's menu item, a text of the debug GUI presses its button, a button's or toggle's name taps it, and an
	/// object's name touches it with a finger ("hold NAME" holds it past the tap-or-grab delay, "drag NAME DX DY" drags
	/// it by that many pixels).
	/// </summary>
	public static void Tap(string aButton)
	{
		int typed = aButton.IndexOf('=');
		float value;
		if (typed > 0)
		{
			string name = aButton.Substring(0, typed);
			foreach (UIInput field in UnityEngine.Object.FindObjectsOfType<UIInput>())
				if (field.name == name)
				{
					field.value = aButton.Substring(typed + 1);
					return;
				}
			foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>())
				if (slider.name == name && float.TryParse(aButton.Substring(typed + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					slider.value = value;
					return;
				}
		}
		if (aButton == "ToggleCheatConsole" && CheatModule.IsInstantiated)
		{
			CheatModule.Instance.ToggleCheatConsole();
			return;
		}
		string[] row = aButton.Split(" > ");
		if (GUI.Drawn.Exists(aText => aText.Trim() == row[row.Length - 1]))
		{
			GUI.Press(row[row.Length - 1], row.Length > 1 ? row[0] : null);
			return;
		}
		Dictionary<Component, string> buttons = Named(UnityEngine.Object.FindObjectsOfType<UIButton>(), ButtonText);
		Dictionary<string, Component> touchable = new Dictionary<string, Component>();
		foreach (KeyValuePair<Component, string> named in buttons.Concat(World(buttons)))
			touchable[named.Value] = named.Key;
		foreach (UIToggle toggle in UnityEngine.Object.FindObjectsOfType<UIToggle>())
			touchable[toggle.name] = toggle;
		string[] words = aButton.Split(' ');
		float dy;
		Component target;
		if (aButton.StartsWith("hold ") && touchable.TryGetValue(aButton.Substring(5), out target))
			Touch(target.gameObject, (int)(TGlobalConfigHelper.GetTapOrGrabDelay() / Mathf.Min(Time.fixedDeltaTime, StandInEngine.FrameDelta)) + 2, Vector2.zero);
		else if (aButton.StartsWith("drag ") && words.Length > 3 && float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
			&& float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy) && touchable.TryGetValue(string.Join(" ", words, 1, words.Length - 3), out target))
			Touch(target.gameObject, 0, new Vector2(value, dy));
		else if (touchable.TryGetValue(aButton, out target) && target is Collider)
			Touch(target.gameObject, 0, Vector2.zero);
		else if (target != null)
			UICamera.Notify(target.gameObject, "OnClick", null);
		else
			Console.WriteLine("[touch] nothing named " + aButton + " to touch");
	}

	// What the finger does, one step a frame.
	private static readonly Queue<Action> s_Finger = new Queue<Action>();

	/// <summary>
	/// The finger's step of this frame (a touch that a typed line started goes on over the next frames).
	/// </summary>
	public static void Finger()
	{
		if (s_Finger.Count > 0)
			s_Finger.Dequeue()();
	}

	// A finger on the object through NGUI's event entry: the press where the object is on the screen, held some frames,
	// then the release and the click; or, with a move, the drag in five steps, then the release.
	private static void Touch(GameObject aObject, int aFrames, Vector2 aMove)
	{
		const int steps = 5;
		s_Finger.Enqueue(() =>
		{
			UICamera.lastWorldPosition = aObject.transform.position;
			UICamera.lastHit = new RaycastHit { point = aObject.transform.position };
			if (Camera.main != null)
				UICamera.lastTouchPosition = Camera.main.WorldToScreenPoint(aObject.transform.position);
			UICamera.Notify(aObject, "OnPress", true);
		});
		for (int i = 0; i < aFrames; i++)
			s_Finger.Enqueue(() => { });
		if (aMove != Vector2.zero)
		{
			s_Finger.Enqueue(() =>
			{
				UICamera.Notify(aObject, "OnDragStart", null);
				UICamera.Notify(aObject, "OnDragOver", aObject);
			});
			for (int i = 0; i < steps; i++)
				s_Finger.Enqueue(() =>
				{
					UICamera.lastTouchPosition += aMove * (1f / steps);
					UICamera.Notify(aObject, "OnDrag", aMove * (1f / steps));
				});
		}
		s_Finger.Enqueue(() =>
		{
			if (aMove != Vector2.zero)
			{
				UICamera.Notify(aObject, "OnDragOut", aObject);
				UICamera.Notify(aObject, "OnDragEnd", null);
			}
			UICamera.Notify(aObject, "OnPress", false);
			if (aMove == Vector2.zero)
				UICamera.Notify(aObject, "OnClick", null);
		});
	}

	private static string Controls(string aKind, IEnumerable<string> aNames)
	{
		string names = string.Join(", ", aNames);
		return names.Length > 0 ? "  [" + aKind + ": " + names + "]" : string.Empty;
	}

	// The objects of the scene that a finger can touch, by name: the active colliders that a script listens on through
	// NGUI (a UIEventListener with a handler, or an OnClick, OnPress or OnDrag message), the UI's buttons and toggles
	// aside; each with its owner's name in front where a button has its name.
	private static Dictionary<Component, string> World(Dictionary<Component, string> aButtons)
	{
		const BindingFlags messages = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		Dictionary<Component, string> world = Named(UnityEngine.Object.FindObjectsOfType<Collider>().Where(aCollider => aCollider.enabled && aCollider.GetComponent<UIButton>() == null
			&& aCollider.GetComponent<UIToggle>() == null && aCollider.GetComponents<MonoBehaviour>().Any(aScript => aScript is UIEventListener
				? typeof(UIEventListener).GetFields().Any(aHandler => aHandler.GetValue(aScript) != null)
				: new[] { "OnClick", "OnPress", "OnDrag" }.Any(aMessage => aScript.GetType().GetMember(aMessage, MemberTypes.Method, messages).Length > 0))), WorldOwner);
		foreach (Component item in world.Keys.ToList())
			if (aButtons.Keys.Any(aButton => aButton.name == world[item]))
				world[item] = WorldOwner(item);
		return world;
	}

	// An object with its character's name (else its root's) in front.
	private static string WorldOwner(Component aObject)
	{
		ActorLogic actor = aObject.GetComponentInParent<ActorLogic>();
		return (actor != null && !string.IsNullOrEmpty(actor.CharacterName) ? actor.CharacterName : aObject.transform.root.name) + "/" + aObject.name;
	}

	// A button with its text after it.
	private static string ButtonText(Component aButton)
	{
		UILabel label = aButton.GetComponentInChildren<UILabel>();
		return aButton.name + "#" + (label != null ? label.text : string.Empty);
	}

	// Names the objects apart: each by its own name where it is alone, else by its longer name where that tells it
	// apart, else with #1, #2... after it.
	private static Dictionary<Component, string> Named<T>(IEnumerable<T> aObjects, Func<Component, string> aLonger) where T : Component
	{
		List<Component> all = aObjects.Cast<Component>().ToList();
		Dictionary<Component, string> names = new Dictionary<Component, string>();
		foreach (Component item in all)
		{
			List<Component> same = all.FindAll(aOther => aOther.name == item.name);
			string longer = aLonger(item);
			names[item] = same.Count == 1 ? item.name : same.Count(aOther => aLonger(aOther) == longer) == 1 ? longer : item.name + "#" + (same.IndexOf(item) + 1);
		}
		return names;
	}
}
