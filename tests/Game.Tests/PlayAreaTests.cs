/*
 * Drives the play area end to end through the game's own inputs. PlayArea boots the garage, walks
 * through the interior to the play area and waits until every spawner is ready. Its static helpers
 * tap buttons, spawn rocks, send collision messages and drive the decor list, so each test reads
 * as a sequence of player actions. Each test opens a PlayArea in a using block, so Dispose
 * unregisters the scene builder and ends the garage even when an assertion throws. The helpers
 * read singletons such as the level controller, screen manager, rock and ore managers, so they
 * only work while a PlayArea is alive.
 */
using System;
using System.Linq;
using BelmeZa;
using com.garrarel.prehistorik;
using UnityEngine;
using Xunit;

/// <summary>
/// The game booted against the shipped cdn/ and taken out to the play area the way the player goes: title, Play,
/// the interior's choice of Tyrux, then its Play Area button; the scene is the one the host's builder makes.
/// </summary>
public sealed class PlayArea : IDisposable
{
	/// <summary>
	/// The garage session the play area runs on. The constructor enters it and Dispose ends it, so
	/// it lives exactly as long as the PlayArea.
	/// </summary>
	private readonly Garage m_Garage = new Garage();

	/// <param name="aInside">What the player does first on the interior's choice of characters.</param>
	public PlayArea(Action aInside = null)
	{
		// The builder is registered before anything loads the play area scene, so that scene is
		// built by Program.BuildGaragePlayArea. The dictionary is static, which is why Dispose
		// removes the entry again.
		StandInEngine.SceneBuilders[Program.GARAGE_PLAY_AREA_SCENE] = Program.BuildGaragePlayArea;
		m_Garage.Enter();
		// Runs while the interior's character choice is on screen, before Play, so a test can
		// change something first. The automatic rival test turns an option on here.
		if (aInside != null)
			aInside();
		// Garage.Play picks Tyrux, and tapping PlayArea on that screen leaves for the play area
		// scene.
		Garage.Tap(Garage.Play("Tyrux"), "PlayArea");
		// Boot is done only when the main screen is up, the HUD transition is over, the dino is
		// loaded, a decor is known, the rival ore spawner and rock pool are initialised, and no
		// loading transition runs. On timeout, the message joins the engine errors so a failed
		// boot says why.
		Assert.True(StandInEngine.RunUntil(() => Main != null && !Hud.m_IsShowing && Level.m_DinoSpawner.IsActorLoaded && Level.m_DecorSpawner.DecorType != EDecorType.Unknown
			&& Level.m_RivalOreSpawner.IsInit && Rocks.IsInit && !LoadingTransitionManager.Instance.IsInLoading, Garage.MAX_FRAMES), string.Join("\n", StandInEngine.Errors));
		// One extra step, so every test starts on a frame after the last of these conditions
		// became true.
		StandInEngine.Step();
	}

	public void Dispose()
	{
		// The builder entry goes first, then the garage, so no later test finds this builder
		// registered.
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_PLAY_AREA_SCENE);
		m_Garage.Dispose();
	}

	public static GaragePlayAreaLevelController Level { get { return GaragePlayAreaLevelController.Instance; } }

	/// <summary>
	/// Returns null while no level controller is instantiated, instead of reaching through a
	/// missing singleton.
	/// </summary>
	public static GarageOutsideHudFlow Hud { get { return GaragePlayAreaLevelController.IsInstantiated ? Level.GetComponentInChildren<GarageOutsideHudFlow>() : null; } }

	/// <summary>
	/// Null while no screen manager exists or while another screen is shown; the status test relies
	/// on this when it asserts Main is null.
	/// </summary>
	public static GarageOutsideMainScreen Main { get { return ScreenManager.IsInstantiated ? Garage.Screen<GarageOutsideMainScreen>() : null; } }

	/// <summary>
	/// The spawner the rock button's rocks are parented under. Its IsInit is one of the boot
	/// conditions.
	/// </summary>
	public static ObjectSpawner Rocks { get { return Level.m_RockSpawner; } }

	/// <summary>Taps a button of the main screen (or of the screen given), and lets the frame end.</summary>
	public static void Tap(string aButton, UIScreen aScreen = null)
	{
		// Without a screen, the tap goes to the main screen.
		Garage.Tap(aScreen ?? Main, aButton);
		// One step, so the button's handler has run before the caller asserts.
		StandInEngine.Step();
	}

	/// <summary>The rock button's rock.</summary>
	public static RockHealth SpawnRock()
	{
		// The helper asserts exactly one new rock, so it cannot be used once the maximum is
		// reached. The cap test calls the button directly at that point.
		int before = RockManager.Instance.ExistingRocks.Count;
		Tap("SpawnRock");
		Assert.Equal(before + 1, RockManager.Instance.ExistingRocks.Count);
		// The newest rock is the last entry of ExistingRocks. A pooled rock handed out again also
		// comes back at the end, as the cap test checks with Assert.Same.
		return RockManager.Instance.ExistingRocks.Last().GetComponent<RockHealth>();
	}

	/// <summary>A hit as the physics engine reports it to the object: straight along the normal at that speed.</summary>
	public static void Hit(Component aHit, GameObject aBy, float aSpeed, Collider aOwnCollider = null)
	{
		// The Collision is built by hand. relativeVelocity is aSpeed along y and the one contact's
		// normal is up, so the full speed lies along the normal. thisCollider defaults to the hit
		// object's first collider in its children. A test passes its own collider when a
		// particular one, such as the jaw, must be the one struck. The message goes only to aHit's
		// object.
		StandInEngine.SendContact(aHit.gameObject, "OnCollisionEnter", new Collision { gameObject = aBy, rigidbody = aBy.GetComponentInParent<Rigidbody>(), relativeVelocity = new Vector3(0f, aSpeed, 0f),
			contacts = new[] { new ContactPoint { normal = Vector3.up, thisCollider = aOwnCollider ?? aHit.GetComponentInChildren<Collider>(), otherCollider = aBy.GetComponentInChildren<Collider>() } } });
	}

	/// <summary>The ore lying in the play area.</summary>
	public static Ore[] Ores()
	{
		// Maps each ExistingOre entry to the Ore beneath it, keeping the manager's order.
		// Collected ore drops out of this list, as the tests assert.
		return OreManager.Instance.ExistingOre.Select(aOre => aOre.GetComponentInChildren<Ore>()).ToArray();
	}

	/// <summary>Waits for the item list of the decor screen and gives its entries in order.</summary>
	public static ItemSelectionDataContent[] Items()
	{
		ItemSelectionScrollList list = null;
		// Polls until the HUD transition is over, the list screen exists with an initialised
		// scroll, and no row still shows its loading icon. The list variable is assigned inside
		// the lambda so the screen it found is kept.
		Assert.True(StandInEngine.RunUntil(() => !Hud.m_IsShowing && (list = Garage.Screen<ItemSelectionScrollList>()) != null && list.m_Scroll.IsInited
			&& !list.GetComponentsInChildren<ContentItemSelectionScrollList>().Any(aRow => aRow.m_IconLoading.activeSelf), Garage.MAX_FRAMES));
		// Each child's data model holds the item's info model, cast here. The order is the
		// scroll's own.
		return list.m_Scroll.Children.Select(aChild => (ItemSelectionDataContent)aChild.m_DataModel.m_InfoModel).ToArray();
	}

	/// <summary>Drags the list until the item's row is in the middle, and gives the row once its icon is loaded.</summary>
	public static ContentItemSelectionScrollList Row(string aItem)
	{
		UIScrollList scroll = Garage.Screen<ItemSelectionScrollList>().m_Scroll;
		// The index is the item's position in list order; an item missing from the list gives -1.
		int index = Array.FindIndex(Items(), aEntry => aEntry.m_UniqueName == aItem);
		UICamera.Notify(scroll.gameObject, "OnPress", true);
		// The drag distance is the number of rows between the centred row and the target, times
		// the row spacing. For example, centre 1, target 5 and spacing 100 give (1 - 5) * 100 =
		// -400.
		UICamera.Notify(scroll.gameObject, "OnDrag", new Vector2((scroll.IndexCenter - index) * scroll.m_ItemSpacing, 0f));
		UICamera.Notify(scroll.gameObject, "OnPress", false);
		StandInEngine.Step();
		// Items() again waits for the rows shown after the drag to finish loading their icons, so
		// the returned row has its icon.
		Items();
		// Children keep list order, so the index found above names the row, and its m_Model is the
		// row component.
		return (ContentItemSelectionScrollList)scroll.Children[index].m_Model;
	}

	/// <summary>Taps the row of that item.</summary>
	public static void Choose(string aItem)
	{
		// Row centres the item first, so the click lands on a row that is in view and loaded.
		UICamera.Notify(Row(aItem).gameObject, "OnClick", null);
		StandInEngine.Step();
	}

	public static bool Playing(EMusic aMusic)
	{
		// The audio controller is asked by the enum's name, so each EMusic name has to be the
		// audio item's name.
		return AudioController.IsPlaying(aMusic.ToString());
	}
}

public class PlayAreaTests
{
	[Fact]
	public void ThePlayAreaStartsWithTheChosenDinoReptoolAndDecorAndBackTakesTheDinoInside()
	{
		using (new PlayArea())
		{
			GaragePlayAreaLevelController level = PlayArea.Level;
			// Tyrux was picked in the interior; Revvit and Crane are the reptool and decor the
			// profile holds here.
			Assert.Equal(("Tyrux", "Revvit", "Crane"), (level.m_DinoSpawner.CharacterName, level.m_ReptoolSpawner.CharacterName, level.m_DecorSpawner.Decor.Name));
			Assert.NotNull(level.m_DinoSpawner.GetComponent<Actor>());
			// The Crane decor is built as a mesh-collider decor. Choosing Mixer in the decor test
			// gives an animated one instead.
			Assert.IsType<DecorDataMeshCollider>(level.m_DecorSpawner.GetComponentInChildren<DecorDataMeshBase>());
			Assert.NotNull(Garage.Screen<EmoteScreen>());
			Assert.True(PlayArea.Playing(EMusic.Music_General_Terrain));
			Assert.True(level.m_TimePassHandler.IsTimePass);
			Assert.True(PlayArea.Hud.IsInMainScreen);

			// Back first plays the dino's outro. WaitForCare then waits for the interior, where
			// the same dino is loaded again.
			Garage.Tap(PlayArea.Main, "Back");
			Assert.True(level.m_DinoSpawner.GetComponent<OutroBehavior>().IsPlayingOutro);
			Garage.WaitForCare();
			Assert.Equal("GarageInterior", StandInEngine.LoadedScene);
			Assert.Equal("Tyrux", Garage.Level.m_DinoLoader.CharacterName);
			// Every test ends by asserting that nothing was logged to the engine's error list
			// during it.
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TheRockButtonSpawnsPooledRocksUpToTheMaximumAndIsOffPastIt()
	{
		using (new PlayArea())
		{
			Assert.True(Garage.Button(PlayArea.Main, "SpawnRock").isEnabled);
			// Three spawns reach the maximum. All three come from the rock pool, named RockBig,
			// under the rock spawner.
			RockHealth[] rocks = { PlayArea.SpawnRock(), PlayArea.SpawnRock(), PlayArea.SpawnRock() };
			Assert.All(rocks, aRock => Assert.Equal(("RockBig", PlayArea.Rocks.transform), (aRock.name, aRock.transform.parent)));
			// Past the maximum the button is off. Neither a click on it nor a direct call of its
			// handler adds a fourth rock.
			Assert.False(Garage.Button(PlayArea.Main, "SpawnRock").isEnabled);
			UICamera.Notify(Garage.Button(PlayArea.Main, "SpawnRock").gameObject, "OnClick", null);
			PlayArea.Main.OnSpawnRockButton();
			Assert.Equal(3, RockManager.Instance.ExistingRocks.Count);

			// Destroying one rock deactivates it and frees a place under the maximum. The button
			// comes back on, and the next spawn hands out that same pooled object.
			rocks[0].DestroyRock(false);
			Assert.False(rocks[0].gameObject.activeSelf);
			Assert.True(Garage.Button(PlayArea.Main, "SpawnRock").isEnabled);
			Assert.Same(rocks[0], PlayArea.SpawnRock());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	// The crack amount the rock's shader is given.
	private static float Crack(RockHealth aRock)
	{
		// Reads the w component of the material's _CrackSettings vector; an untouched rock reads
		// 0.
		return aRock.GetComponent<Renderer>().material.GetVector("_CrackSettings").w;
	}

	[Fact]
	public void AHitRockCracksThenBreaksIntoFragmentsAndOreAndTheDinosJawHitGivesItExperience()
	{
		using (new PlayArea())
		{
			RockHealth rock = PlayArea.SpawnRock();
			RockHealth other = PlayArea.SpawnRock();
			GameObject ground = PlayArea.Level.m_DinoSpawner.gameObject;

			// A throw against the ground: (speed 20 x mass 2) - threshold 5 = 35 damage of 100; under 75 % the first crack shows.
			PlayArea.Hit(rock, ground, 20f);
			// Only the struck rock takes the damage. 35 of 100 gives a crack of 0.3, while the
			// other rock stays at 0.
			Assert.Equal((0.3f, 0f), (Crack(rock), Crack(other)));
			PlayArea.Hit(rock, ground, 20f);
			// The second hit brings the damage to 70, and the crack shows 0.7.
			Assert.Equal(0.7f, Crack(rock));
			// The third brings it to 105, past the rock's 100, so it breaks. The step lets the
			// fragments and the ore appear.
			PlayArea.Hit(rock, ground, 20f);
			StandInEngine.Step();
			Assert.False(rock.gameObject.activeSelf);
			// The untouched big rock stays first in the list, followed by the two small fragments
			// of the broken one.
			Assert.Equal(new[] { "RockBig", "RockSmall", "RockSmall" }, RockManager.Instance.ExistingRocks.Select(aRock => aRock.name));
			Assert.Equal(new[] { "OreSmall" }, PlayArea.Ores().Select(aOre => aOre.transform.parent.name));
			// The new fragments and the untouched rock all read a crack of 0.
			Assert.True(RockManager.Instance.ExistingRocks.All(aRock => Crack(aRock.GetComponent<RockHealth>()) == 0f));

			// A fragment held past the tap-or-grab delay, dragged and let go makes the dino want to hit rocks: its hit-rock
			// mood swings the jaw, which breaks the rock at once, gives the jaw the credit and ends the mood.
			ActorLogic dino = PlayArea.Level.m_DinoSpawner;
			NeedSystem ai = dino.GetComponent<NeedSystem>();
			// Index 1 is the first fragment, after the untouched big rock.
			GameObject fragment = RockManager.Instance.ExistingRocks[1];
			Collider jaw = dino.m_ActorBundleLoader.GetColliderByName("JawHit");
			Assert.Equal(ENeedType.HANG_OUT, (ENeedType)ai.CurrentMoods.need);
			UICamera.Notify(fragment, "OnPress", true);
			// The mood switches to hit-rock within 15 frames of the press, before any drag.
			Assert.True(StandInEngine.RunUntil(() => (ENeedType)ai.CurrentMoods.need == ENeedType.HIT_ROCK, 15));
			for (int i = 0; i < 5; i++)
			{
				// lastTouchPosition moves with each drag delta, so the drag handler sees a finger
				// that really moves: 40 pixels a frame, 200 over five frames.
				UICamera.lastTouchPosition += new Vector2(0f, 40f);
				UICamera.Notify(fragment, "OnDrag", new Vector2(0f, 40f));
				StandInEngine.Step();
			}
			UICamera.Notify(fragment, "OnPress", false);
			// Waits for the hit-rock mood to swing the jaw, whose hit collider turns active for
			// the swing.
			Assert.True(StandInEngine.RunUntil(() => jaw.gameObject.activeSelf, 30));
			// The expected XP is read before the hit, from the satisfaction level at that moment.
			int xp = TExperienceConfigHelper.GetExperienceDinoHitRock(ai.CurrentSatisfactionLevel);
			// At speed 0 the jaw still breaks the fragment. Passing jaw as the own collider makes
			// it the struck collider, which is how the credit goes to the jaw.
			PlayArea.Hit(jaw, fragment, 0f, jaw);
			Assert.False(fragment.activeSelf);
			Assert.Equal(1, CharacterProfiles.Instance.GetCharacterBodyPartInteractionCount("Tyrux", EBodyPartType.JAW.ToString()));
			// Ten frames let the XP and the end of the mood come through before both are checked.
			StandInEngine.RunFrames(10);
			Assert.Equal(xp, CharacterProfiles.Instance.GetCharacterXP("Tyrux"));
			Assert.Equal(ENeedType.HANG_OUT, (ENeedType)ai.CurrentMoods.need);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void OreTheDinoCollectsFliesToTheCounterAndAFragmentsNuggetCollectsItself()
	{
		using (new PlayArea())
		{
			// Ore is counted relative to the profile's amount at the start.
			int ore = PlayerProfile.Instance.GetCurrentOreQuantity();
			// ExplodeRock breaks the rock without any hits, and one step lets its fragments and
			// single ore appear.
			PlayArea.SpawnRock().ExplodeRock();
			StandInEngine.Step();
			Ore small = PlayArea.Ores().Single();

			// The dino's tree walks it to the ore and collects it.
			BlackBoardProject board = PlayArea.Level.m_DinoSpawner.GetComponent<NeedSystem>().CurrentBlackBoard;
			// Instead of waiting for the AI, the ore is put in the blackboard as the focus ore,
			// and the tree's collect action is run directly.
			board.Add(EBlackboardInformation.FOCUS_ORE, new FocusRockInfo(small.gameObject, true));
			new Focus(board).CollectFocusOre();
			Assert.Equal(ore + 1, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.False(small.gameObject.activeInHierarchy);
			Assert.Empty(PlayArea.Ores());
			// The collect effect is spawned into the FX pool group under a name starting with
			// OreDeath.
			Assert.Contains(RockManager.Instance.GetPoolGroup(PoolGroupName.FX).GetComponentsInChildren<AutoDespawnFX>(), aFx => aFx.name.StartsWith("OreDeath"));

			// Its effect grows on the ore's place, rises and fades, then goes.
			GameObject feedback = PlayArea.Main.m_PlayingOreFeedback.Single();
			StandInEngine.RunFrames(8);
			// The height is sampled after 8 frames and again 10 frames later; the second must be
			// higher, showing the rise.
			float shown = feedback.transform.localPosition.y;
			StandInEngine.RunFrames(10);
			Assert.True(feedback.transform.localPosition.y > shown);
			Assert.True(StandInEngine.RunUntil(() => PlayArea.Main.m_PlayingOreFeedback.Count == 0, 60));
			// Once the list is empty the feedback object has been destroyed, which Unity's == null
			// reports.
			Assert.True(feedback == null);

			// The nugget a fragment drops is collected by itself after its delay.
			RockManager.Instance.ExistingRocks[0].GetComponent<RockHealth>().DestroyRock(true);
			StandInEngine.RunFrames(50);
			// After 50 frames nothing is counted yet, but after 65 the nugget is, so its delay
			// falls between the two.
			Assert.Equal(ore + 1, PlayerProfile.Instance.GetCurrentOreQuantity());
			StandInEngine.RunFrames(15);
			Assert.Equal(ore + 2, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TheRivalButtonRaisesTheVolcanoThrowsOreAndTheRivalWhoTakesItsChosenOreForNothingThenLeaves()
	{
		using (new PlayArea())
		{
			// Left alone with the automatic rival option off, no rival comes.
			GaragePlayAreaLevelController level = PlayArea.Level;
			// With the option off, 45 * 30 = 1350 frames bring no rival.
			StandInEngine.RunFrames(45 * 30);
			Assert.False(level.m_RivalSpawner.IsInit);

			PlayArea.Tap("SpawnRival");
			Assert.True(PlayArea.Playing(EMusic.Music_General_Dstrucks));
			Assert.True(level.m_VolcanoGameObject.activeSelf);
			// The first object the rival button turns on shows while the rival comes and stays.
			Assert.True(PlayArea.Main.m_RivalButton.m_GoToEnable[0].activeSelf);
			Assert.True(StandInEngine.RunUntil(() => level.m_RivalSpawner.IsActorLoaded, 60));
			Assert.Equal("DStructs", level.m_RivalSpawner.CharacterName);
			Assert.NotNull(level.m_RivalSpawner.GetComponent<RivalActor>());
			Ore[] thrown = PlayArea.Ores();
			Assert.Equal(3, thrown.Length);
			// All three thrown ores are faceoff ore, and one of them is the selected one.
			Assert.All(thrown, aOre => Assert.True(aOre.IsRivalFaceoffOre));
			Assert.Contains(OreManager.Instance.SelectedOreFaceoff, thrown.Select(aOre => aOre.gameObject));
			// A second tap while the rival is there throws no more: still three ores after 40
			// frames.
			PlayArea.Tap("SpawnRival");
			StandInEngine.RunFrames(40);
			Assert.Equal(3, PlayArea.Ores().Length);

			// The rival's tree takes the chosen ore: nothing for the player, and another ore is chosen.
			int ore = PlayerProfile.Instance.GetCurrentOreQuantity();
			StandInEngine.Step();
			BlackBoardProject board = level.m_RivalSpawner.GetComponent<NeedSystem>().CurrentBlackBoard;
			GameObject chosen = OreManager.Instance.SelectedOreFaceoff;
			// The chosen ore is given to the rival as its attributed ore, and the tree's collect
			// action runs on it directly.
			board.Add(EBlackboardInformation.ATTRIBUTED_ORE, chosen);
			new Focus(board).CollectAttributedOre();
			// The player's count is unchanged, the taken ore is gone, and the selection moves to
			// one of the two left.
			Assert.Equal(ore, PlayerProfile.Instance.GetCurrentOreQuantity());
			Assert.Equal(2, PlayArea.Ores().Length);
			Assert.Contains(OreManager.Instance.SelectedOreFaceoff, PlayArea.Ores().Select(aOre => aOre.gameObject));

			// After its stay its tree takes it away: the terrain music comes back and the siren slides away.
			Assert.True(StandInEngine.RunUntil(() => !level.m_RivalSpawner.IsInit, 25 * 30));
			Assert.True(PlayArea.Playing(EMusic.Music_General_Terrain));
			StandInEngine.RunFrames(15);
			// The indicator goes off only some frames after the rival leaves, while it slides
			// away.
			Assert.False(PlayArea.Main.m_RivalButton.m_GoToEnable[0].activeSelf);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TappingTheDecorListsDecorsWithTheirLocksAndAChoiceIsSavedAndShownInItsPlace()
	{
		using (new PlayArea())
		{
			GaragePlayAreaLevelController level = PlayArea.Level;
			Collider dinoTouch = level.m_DinoSpawner.m_ActorBundleLoader.GetColliderByName("InteractionStarter");
			UICamera.Notify(level.m_DecorSpawner.GetComponentInChildren<DecorSelectionMesh>().m_ColliderClick, "OnClick", null);
			ItemSelectionDataContent[] items = PlayArea.Items();
			// The entry with an empty name is the choice of no item, as the reptool tab uses
			// below.
			Assert.Equal(new[] { "", "Crane", "Tower", "Mixer", "Dumpster", "Crusher", "Pump", "Scaffolding" }, items.Select(aItem => aItem.m_UniqueName));
			Assert.Equal(new[] { false, true, false, false, false, false, false, false }, items.Select(aItem => aItem.IsSelected));
			Assert.Equal(new[] { true, true, false, true, true, true, false, false }, items.Select(aItem => aItem.m_IsUnlocked));
			ContentItemSelectionScrollList crane = PlayArea.Row("Crane");
			Assert.True(crane.m_FrameSelected.activeSelf && crane.m_Icon.mainTexture != null && !crane.m_IconLocked.activeSelf);
			Assert.True(PlayArea.Row("Pump").m_IconLocked.activeSelf);
			// While the list is open, the dino's touch has no press handler, so the dino can't be
			// grabbed. Closing the list gives it back.
			Assert.Null(UIEventListener.Get(dinoTouch.gameObject).onPress);

			// A locked decor is not taken; an open one is saved, framed and put in the play area instead.
			PlayArea.Choose("Pump");
			// Choosing the locked Pump leaves Crane as the current decor.
			Assert.Equal("Crane", PlayerProfile.Instance.GetCurrentDecorLeft());
			// The profile's single save file under the persistent data path. Its write time shows
			// whether a choice was saved.
			string save = System.IO.Directory.GetFiles(StandInEngine.PersistentDataPath, "PlayerProfile*", System.IO.SearchOption.AllDirectories).Single();
			DateTime saved = System.IO.File.GetLastWriteTimeUtc(save);
			PlayArea.Choose("Mixer");
			Assert.Equal("Mixer", PlayerProfile.Instance.GetCurrentDecorLeft());
			Assert.True(System.IO.File.GetLastWriteTimeUtc(save) > saved);
			// The entries read earlier follow the choice: only Mixer, the fourth, is selected now.
			Assert.Equal(new[] { false, false, false, true }, items.Take(4).Select(aItem => aItem.IsSelected));
			Assert.True(PlayArea.Row("Mixer").m_FrameSelected.activeSelf);
			// The new decor is loaded over a few frames, and its type turns to animation.
			Assert.True(StandInEngine.RunUntil(() => level.m_DecorSpawner.DecorType == EDecorType.Animation, 30));
			Assert.Equal("Mixer", level.m_DecorSpawner.Decor.Name);
			Assert.IsType<DecorDataMeshAnimation>(level.m_DecorSpawner.GetComponentInChildren<DecorDataMeshBase>());

			// The reptool tab: no reptool takes Revvit away.
			PlayArea.Tap("TabReptool", Garage.Screen<GarageOutsideDecorSelection>());
			Assert.Equal(new[] { "", "Revvit" }, PlayArea.Items().Select(aItem => aItem.m_UniqueName));
			// Choosing the empty entry clears the reptool and takes Revvit out of the play area.
			PlayArea.Choose("");
			Assert.Equal(string.Empty, PlayerProfile.Instance.GetCurrentReptool());
			Assert.False(level.m_ReptoolSpawner.IsInit);

			PlayArea.Tap("Close", Garage.Screen<GarageOutsideDecorSelection>());
			Assert.True(StandInEngine.RunUntil(() => PlayArea.Main != null && !PlayArea.Hud.m_IsShowing, Garage.MAX_FRAMES));
			Assert.Null(Garage.Screen<ItemSelectionScrollList>());
			// With the list closed, the dino's touch has its press handler again.
			Assert.NotNull(UIEventListener.Get(dinoTouch.gameObject).onPress);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void HeldTheDinoHangsOnTheSpringFollowsTheFingerFallsWhenLetGoBreakingRocksAndLandsOnTheFloor()
	{
		using (new PlayArea())
		{
			ActorLogic dino = PlayArea.Level.m_DinoSpawner;
			GameObject touch = dino.m_ActorBundleLoader.GetColliderByName("InteractionStarter").gameObject;
			DragJoint spring = GameObject.Find("DragSpringJoint").GetComponent<DragJoint>();
			Rigidbody body = dino.GetComponent<Rigidbody>();
			NavMeshAgent agent = dino.GetComponent<NavMeshAgent>();

			// A tap is no grab.
			UICamera.Notify(touch, "OnPress", true);
			StandInEngine.Step();
			UICamera.Notify(touch, "OnPress", false);
			StandInEngine.Step();
			// A press and release one frame apart does not connect the dino to the spring.
			Assert.Null(spring.m_AnchorJoint.connectedBody);

			// A hold past the tap-or-grab delay hangs it on the spring, out of the AI's hands.
			UICamera.lastTouchPosition = new Vector2(300f, 300f);
			UICamera.Notify(touch, "OnPress", true);
			// Twelve frames of holding pass the tap-or-grab delay.
			StandInEngine.RunFrames(12);
			Assert.Same(body, spring.m_AnchorJoint.connectedBody);
			Assert.True(dino.GetComponent<Actor>().IsPlayerInteracting);
			// The agent is off and the body is neither kinematic nor under gravity, so only the
			// spring moves it.
			Assert.False(agent.enabled || body.isKinematic || body.useGravity);
			Vector3 held = spring.m_RootJoint.transform.position;
			UICamera.lastTouchPosition = new Vector2(600f, 300f);
			StandInEngine.Step();
			Assert.True(spring.m_RootJoint.transform.position.x > held.x);

			// Let go, it falls: a rock it falls on breaks, the floor lands it, and after the landing the AI has it again.
			UICamera.Notify(touch, "OnPress", false);
			StandInEngine.Step();
			Assert.Null(spring.m_AnchorJoint.connectedBody);
			Assert.True(body.useGravity);
			RockHealth rock = PlayArea.SpawnRock();
			StandInEngine.Step();
			// Falling onto the rock at speed 5 breaks it, and the rock drops one ore.
			PlayArea.Hit(dino, rock.gameObject, 5f);
			Assert.False(rock.gameObject.activeSelf);
			Assert.Single(PlayArea.Ores());
			// Hitting the dino's own object does not land it; only the floor does.
			PlayArea.Hit(dino, PlayArea.Level.GetComponent<GaragePlayAreaLevelController>().m_DinoSpawner.gameObject, 5f);
			StandInEngine.Step();
			Assert.False(body.isKinematic);
			PlayArea.Hit(dino, GameObject.Find("Floor").GetComponent<FloorPlayArea>().m_FloorLeft.gameObject, 5f);
			StandInEngine.Step();
			// The floor hit makes the body kinematic, and a while later the agent is back on and
			// the player no longer holds it.
			Assert.True(body.isKinematic);
			Assert.True(StandInEngine.RunUntil(() => agent.enabled, 60));
			Assert.False(dino.GetComponent<Actor>().IsPlayerInteracting);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TheStatusPanelOpensTheDinosStatusAndBackReturnsToThePlayArea()
	{
		using (new PlayArea())
		{
			UICamera.Notify(Garage.Button(PlayArea.Main.m_StatusDisplay, "Panel").gameObject, "OnClick", null);
			GarageOutsideStatus status = null;
			Assert.True(StandInEngine.RunUntil(() => (status = Garage.Screen<GarageOutsideStatus>()) != null && !PlayArea.Hud.m_IsShowing, Garage.MAX_FRAMES));
			StandInEngine.RunFrames(2);
			// Two more frames, after which the main screen is no longer the one shown.
			Assert.Null(PlayArea.Main);
			// The status screen shows the dino's display name, spelled apart.
			Assert.Equal("Ty Rux", status.m_NameLabel.text);
			PlayArea.Tap("Back", status);
			Assert.True(StandInEngine.RunUntil(() => PlayArea.Main != null && !PlayArea.Hud.m_IsShowing, Garage.MAX_FRAMES));
			Assert.True(PlayArea.Hud.IsInMainScreen);
			Assert.Null(Garage.Screen<GarageOutsideStatus>());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ThePlayAreaCheatsGiveXpSpawnTheRivalAndRocksAndGoWithTheScene()
	{
		using (new PlayArea())
		{
			CheatModule.Instance.ToggleCheatConsole();
			StandInEngine.Step();
			CheatTests.Open(ECheatSection.Miscellaneous);
			// Only the XP rows and the spawn row are compared, so other Miscellaneous rows don't
			// matter.
			Assert.Equal(new[] { "Add 5 Xp", "Add 25 Xp", "Add 100 Xp", "Add 500 Xp", "Spawn DStructs" }, CheatTests.Rows().Where(aText => aText.StartsWith("Add ") && aText.EndsWith("Xp") || aText.StartsWith("Spawn ")));
			CheatTests.Press("GO", "Add 25 Xp");
			// Tyrux has no XP before this, so the profile reads exactly the cheat's 25.
			Assert.Equal(25, CharacterProfiles.Instance.GetCharacterXP("Tyrux"));
			CheatTests.Press("GO", "Spawn DStructs");
			Assert.True(StandInEngine.RunUntil(() => PlayArea.Level.m_RivalSpawner.IsActorLoaded, 60));

			CheatTests.Open(ECheatSection.RockSpawn);
			// The cheat spawns a single rock, which comes from the same pool as the button's.
			CheatTests.Press("GO", "Spawn Rock A (scale x2)");
			Assert.Equal(new[] { "RockBig" }, RockManager.Instance.ExistingRocks.Select(aRock => aRock.name));
			CheatTests.Press("GO", "Remove all rocks");
			Assert.Empty(RockManager.Instance.ExistingRocks);
			CheatTests.Open(ECheatSection.RockRoom);
			Assert.Contains("Room - Size X", CheatTests.Rows());
			CheatTests.Open(ECheatSection.CameraPan);
			Assert.Contains("Enable Camera panning", CheatTests.Rows());

			PlayArea.Tap("Back");
			Garage.WaitForCare();
			CheatModule.Instance.ToggleCheatConsole();
			StandInEngine.Step();
			CheatTests.Open(ECheatSection.Miscellaneous);
			// Back in the interior, the play area's cheat rows are gone from the console.
			Assert.DoesNotContain("Add 5 Xp", CheatTests.Rows());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void WithTheAutomaticRivalOptionOnTheRivalComesByItselfAgainAfterEachButNotWhileTheHudIsAway()
	{
		using (new PlayArea(() =>
		{
			PlayArea.Tap("Option", Garage.Screen<CharacterSelectionScreen>());
			Assert.True(StandInEngine.RunUntil(() => Garage.Screen<OptionMenu>() != null, Garage.MAX_FRAMES));
			// Toggles the automatic rival option in the interior's option menu before Play.
			UICamera.Notify(GameSession.Child(Garage.Screen<OptionMenu>(), "AutoDStruct"), "OnClick", null);
			PlayArea.Tap("Back", Garage.Screen<OptionMenu>());
		}))
		{
			GaragePlayAreaLevelController level = PlayArea.Level;
			// With the option on, the rival comes by itself within 41 * 30 frames.
			Assert.True(StandInEngine.RunUntil(() => level.m_RivalSpawner.IsActorLoaded, 41 * 30));
			Assert.True(PlayArea.Playing(EMusic.Music_General_Dstrucks));

			// It leaves while the decor choice is open: the countdown starts again, but the rival waits while the choice is open.
			PlayArea.Tap("Decor");
			PlayArea.Items();
			// The rival leaves while the decor choice is open. Another 41 * 30 frames with the
			// choice open bring none.
			Assert.True(StandInEngine.RunUntil(() => !level.m_RivalSpawner.IsInit, 25 * 30));
			StandInEngine.RunFrames(41 * 30);
			Assert.False(level.m_RivalSpawner.IsInit);
			PlayArea.Tap("Close", Garage.Screen<GarageOutsideDecorSelection>());
			// After closing, it comes within 3 * 30 frames, because its countdown had already run
			// out.
			Assert.True(StandInEngine.RunUntil(() => level.m_RivalSpawner.IsActorLoaded, 3 * 30));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void WhatFallsOffThePlayAreaIsTakenByTheKillZoneAndAFastRockHurtsTheDino()
	{
		using (new PlayArea())
		{
			DestructOnContact killZone = UnityEngine.Object.FindObjectOfType<DestructOnContact>();
			int ore = PlayerProfile.Instance.GetCurrentOreQuantity();
			RockHealth rock = PlayArea.SpawnRock();
			rock.ExplodeRock();
			StandInEngine.Step();
			Ore small = PlayArea.Ores().Single();

			// A rock falling off goes back to its pool with nothing; ore falling off counts as collected.
			RockHealth fragment = RockManager.Instance.ExistingRocks[0].GetComponent<RockHealth>();
			// The kill zone is sent the fragment's collider as a trigger: the fragment goes
			// inactive and the ore count is unchanged.
			StandInEngine.SendContact(killZone.gameObject, "OnTriggerEnter", fragment.GetComponent<Collider>());
			Assert.False(fragment.gameObject.activeSelf);
			Assert.Single(PlayArea.Ores());
			StandInEngine.SendContact(killZone.gameObject, "OnTriggerEnter", small.GetComponent<Collider>());
			Assert.Empty(PlayArea.Ores());
			// Ore that falls off is removed and counted as collected.
			Assert.Equal(ore + 1, PlayerProfile.Instance.GetCurrentOreQuantity());

			// A rock flying at more than 20 m/s hurts the dino; a slow one does not.
			ActorLogic dino = PlayArea.Level.m_DinoSpawner;
			RockHealth thrown = RockManager.Instance.ExistingRocks[0].GetComponent<RockHealth>();
			// The rock's own velocity and the collision's speed are set alike, 10 then 25, so both
			// lie on the same side of the threshold.
			thrown.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
			PlayArea.Hit(dino, thrown.gameObject, 10f);
			Assert.False(dino.GetComponent<NeedSystem>().CurrentBlackBoard.ContainsKey(EBlackboardInformation.HIT_BY_ROCK));
			thrown.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 25f);
			PlayArea.Hit(dino, thrown.gameObject, 25f);
			Assert.True(dino.GetComponent<NeedSystem>().CurrentBlackBoard.ContainsKey(EBlackboardInformation.HIT_BY_ROCK));
			StandInEngine.Step();
			// On the next frame, layer 1 of the dino's animator is in its Hurt state.
			Assert.True(dino.m_ActorBundleLoader.CurrentAnimator.GetCurrentAnimatorStateInfo(1).IsName("Hurt"));
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
