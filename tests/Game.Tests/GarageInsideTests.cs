/*
 * Boots the game from the first scene against the shipped CDN folder, served by a loopback
 * FolderServer, and stops at the title screen with the tutorial switched off. Garage's constructor
 * does this; Enter then changes to the garage interior and waits for its HUD. The static helpers
 * look up the level, screens, buttons and character cards, and send NGUI-style events to them.
 * Each GarageInsideTests fact boots its own Garage in a using block. Dispose quits, stops the
 * server, puts the static CDN template back and clears the census and template caches, because
 * those singletons outlive the fixture.
 */
using System;
using System.IO;
using System.Reflection;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.versioning.census;
using UnityEngine;
using Xunit;

/// <summary>
/// The game booted against the shipped cdn/ (served on loopback) and taken to the garage interior, the scene the host's
/// builder makes, the way the title's Play does; the tutorial is switched off (TutorialTests drive it).
/// </summary>
public sealed class Garage : IDisposable
{
	/// <summary>
	/// Upper bound for every RunUntil wait; RunUntil returns false when the bound is hit, which
	/// fails the surrounding Assert.True.
	/// </summary>
	public const int MAX_FRAMES = 3000;

	private readonly string m_Root = Path.Combine(Path.GetTempPath(), "garage-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// m_CDNTemplate is static and shared by every test, so the shipped value is kept here and
	/// restored in Dispose.
	/// </summary>
	private readonly string m_ShippedCdn;
	private readonly BootTests.FolderServer m_Server;

	public Garage()
	{
		m_ShippedCdn = BootTests.Cdn.m_CDNTemplate;
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(m_Root, "persistent");
		// Builders are registered before any load, so LoadScene can build the first scene and
		// later the garage interior.
		StandInEngine.SceneBuilders[Program.FIRST_SCENE] = Program.BuildFirstScene;
		StandInEngine.SceneBuilders[Program.GARAGE_INTERIOR_SCENE] = Program.BuildGarageInterior;
		// Clears a private static config through reflection, so each boot starts without one left
		// behind by an earlier boot.
		typeof(AppVersionVerificator).GetField("m_AppVersionConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		m_Server = new BootTests.FolderServer(BootTests.CdnFolder());
		// The template is pointed at the loopback server before the first scene loads, so the boot
		// reads from it.
		BootTests.Cdn.m_CDNTemplate = m_Server.Url;
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		TutorialTests.SwitchOff();
		// The constructor fails right away if the title screen is not reached within MAX_FRAMES.
		Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", MAX_FRAMES));
	}

	public void Dispose()
	{
		// Quit comes first, before the server it may still be talking to is disposed.
		BootTests.Quit();
		m_Server.Dispose();
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_INTERIOR_SCENE);
		BootTests.Cdn.m_CDNTemplate = m_ShippedCdn;
		CensusCache.Instance.Clear();
		TemplateManager.Instance.TemplateCache.Clear();
		Directory.Delete(m_Root, true);
	}

	/// <summary>Changes to the garage interior as the title's Play does, and waits for the HUD's first screen.</summary>
	public void Enter()
	{
		// The scene is given by name with an empty path, the same way the title's Play changes
		// scene.
		MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(new RData(string.Empty, Program.GARAGE_INTERIOR_SCENE, typeof(UnityEngine.Object)));
		// All three conditions are needed: the controller exists, it has a HudFlow, and that HUD
		// is no longer in its showing animation.
		Assert.True(StandInEngine.RunUntil(() => GarageInteriorLevelController.IsInstantiated && Hud != null && !Hud.m_IsShowing, MAX_FRAMES));
	}

	public static GarageInsideHudFlow Hud
	{
		// Returns null until the level controller exists, so wait conditions can poll it safely
		// before the scene is built.
		get { return GarageInteriorLevelController.IsInstantiated ? GarageInteriorLevelController.Instance.HudFlow : null; }
	}

	public static T Screen<T>() where T : UIScreen
	{
		// Returns the first active screen of that type under the ScreenManager, or null when there
		// is none, which is what tests check to see that a screen has closed.
		return ScreenManager.Instance.GetComponentInChildren<T>();
	}

	public static GarageInteriorLevelController Level
	{
		get { return GarageInteriorLevelController.Instance; }
	}

	public static UIButton Button(Component aScreen, string aName)
	{
		// Inactive buttons are searched too; a name with no match gives null, and Tap then throws.
		return Array.Find(aScreen.GetComponentsInChildren<UIButton>(true), aButton => aButton.name == aName);
	}

	/// <summary>Taps a button of a screen through NGUI's event entry.</summary>
	public static void Tap(Component aScreen, string aButton)
	{
		UICamera.Notify(Button(aScreen, aButton).gameObject, "OnClick", null);
	}

	/// <summary>The carousel's card of a character.</summary>
	public static ContentCharacterSelectionScroll Card(string aCharacter)
	{
		// Cards whose Character is null are skipped, so the name comparison never dereferences
		// null.
		return Array.Find(Screen<CharacterSelectionScreen>().GetComponentsInChildren<ContentCharacterSelectionScroll>(), aCard => aCard.Character != null && aCard.Character.Name == aCharacter);
	}

	/// <summary>Taps a character's card, then waits until its care screen is open and its greeting is over.</summary>
	public static GarageInsideInteraction Play(string aCharacter)
	{
		// Waits for the card to exist, then clicks its first trigger object instead of the card
		// itself.
		Assert.True(StandInEngine.RunUntil(() => Card(aCharacter) != null, MAX_FRAMES));
		UICamera.Notify(Card(aCharacter).m_ColliderTriggerGO[0], "OnClick", null);
		return WaitForCare();
	}

	public static GarageInsideInteraction WaitForCare()
	{
		// The Back button becoming enabled is what marks the greeting as over.
		Assert.True(StandInEngine.RunUntil(() => Screen<GarageInsideInteraction>() != null && Button(Screen<GarageInsideInteraction>(), "Back").isEnabled, MAX_FRAMES));
		return Screen<GarageInsideInteraction>();
	}
}

public class GarageInsideTests
{
	// The body part displays the status screen made (copies of the loaded prefab).
	private static BodyPartLevelDisplay[] BodyParts()
	{
		// FindObjectsOfTypeAll also returns prefab assets and inactive objects, so only names
		// ending in "(Clone)" are kept, which leaves the instantiated copies.
		return Array.FindAll(Resources.FindObjectsOfTypeAll<BodyPartLevelDisplay>(), aDisplay => aDisplay.name.EndsWith("(Clone)"));
	}

	[Fact]
	public void PlayingACharacterLoadsItAndOpensItsCareAndBackUnloadsItAndReturnsToTheChoice()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInteriorLevelController level = Garage.Level;
			// The camera's view before any character is picked; the test expects it back 60 frames
			// after leaving care.
			Vector3 defaultView = level.m_MainCamera.transform.position;
			Assert.Equal("TyruxDefault", Garage.Card("Tyrux").Actor.Name);

			GarageInsideInteraction care = Garage.Play("Tyrux");
			ActorLogic dino = level.m_DinoLoader;
			ActorBundleLoader loader = dino.m_ActorBundleLoader;
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Equal("10", care.m_QuantityOreLabel.text);
			Assert.True(Garage.Button(care, "Feed").isEnabled);
			// Opening care moves the camera to this fixed position.
			Assert.Equal(new Vector3(0f, 2f, -6f), level.m_MainCamera.transform.position);
			Assert.True(level.m_DinoLoader.IsActorLoaded);
			Assert.Equal("Revvit", level.m_ReptoolLoader.CharacterName);
			Assert.False(level.m_DinoLoader.InteractStarter.enabled);
			// The current dino is saved to the player profile as soon as the character is played.
			Assert.Equal("Tyrux", PlayerProfile.Instance.GetCurrentDino());
			// The character's mesh with its own copy of the skin, its animator, voice and care.
			Material body = loader.DataMesh.m_MeshRenderer.materials[0];
			// Reading renderer.materials hands back a per-renderer copy, so the material must
			// differ from the loaded asset while keeping the name "Body".
			Assert.NotSame(Resources.Load<Material>("Character/Dinotrux/Tyrux/Materials/Body"), body);
			Assert.Equal("Body", body.name);
			Assert.Same(Resources.Load<RuntimeAnimatorController>("Character/Dinotrux/Tyrux/Animations/GarageInteriorController"), loader.CurrentAnimator.runtimeAnimatorController);
			Assert.True(AudioController.IsValidAudioID("VO_Tyrux_MoreInfo"));
			Assert.Equal(new[] { 0f, 90f, 180f, 270f }, dino.Rotator.m_ValidAngles);
			// The dino gets one interaction more than its template lists.
			Assert.Equal(dino.TemplateActor.interactions.Count + 1, dino.GetInteractions().Count);
			Assert.NotNull(level.m_ReptoolLoader.GetComponentInChildren<ReptoolRepairBehavior>());

			string despawned = null;
			// Subscribed just before Back, so the handler only sees this despawn.
			dino.OnActorDespawned += aName => despawned = aName;
			Garage.Tap(care, "Back");
			// A single step is enough to unload the mesh and remove every BaseInteraction
			// component.
			StandInEngine.Step();
			Assert.Equal("Tyrux", despawned);
			Assert.Null(loader.DataMesh);
			Assert.Empty(dino.GetComponents<BaseInteraction>());
			// The choice screen has to return and its HUD finish showing before the loader counts
			// as no longer initialised.
			Assert.True(StandInEngine.RunUntil(() => Garage.Screen<CharacterSelectionScreen>() != null && !Garage.Hud.m_IsShowing, Garage.MAX_FRAMES));
			Assert.False(level.m_DinoLoader.IsInit);
			StandInEngine.RunFrames(60);
			Assert.Equal(defaultView, level.m_MainCamera.transform.position);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void ThePlayAreaButtonTakesTheDinoOutAndComingBackOpensItsCareAtOnce()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");
			ActorLogic dino = Garage.Level.m_DinoLoader;
			// Pressing and releasing the body collider turns the dino a quarter turn, which the
			// wait below confirms.
			GameObject body = dino.m_ActorBundleLoader.GetColliderByName("Body").gameObject;
			UICamera.Notify(body, "OnPress", true);
			StandInEngine.Step();
			UICamera.Notify(body, "OnPress", false);
			Assert.True(StandInEngine.RunUntil(() => dino.Rotator.CurrentAngle == 90f && !dino.Rotator.IsRotating, Garage.MAX_FRAMES));

			// Turned, the dino first faces the way out, then walks.
			Garage.Tap(care, "PlayArea");
			// After the tap, the dino first turns back to face 0 degrees, within one degree, with
			// MoveBool still false; only then does it start walking towards positive z.
			StandInEngine.RunFrames(5);
			Assert.True(dino.Rotator.IsRotating);
			Assert.False(dino.m_ActorBundleLoader.CurrentAnimator.GetBool("MoveBool"));
			Assert.True(StandInEngine.RunUntil(() => dino.m_ActorBundleLoader.CurrentAnimator.GetBool("MoveBool"), 60));
			Assert.Equal(0f, dino.transform.rotation.eulerAngles.y, 1);
			StandInEngine.RunFrames(5);
			Assert.True(dino.transform.position.z > 0f);
			Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "GaragePlayArea", Garage.MAX_FRAMES));

			// The play area's way back: the flag, then the same scene change.
			ChangeSceneInfo.IsChangeFromPlayArea = true;
			// With IsChangeFromPlayArea set, the same Enter skips the character choice and opens
			// care for the dino that left.
			garage.Enter();
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Garage.WaitForCare();
			Assert.Equal("Tyrux", Garage.Level.m_DinoLoader.CharacterName);
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void OptionsOpenOverTheChoiceAndCloseLeavesForTheTitle()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			CharacterSelectionScreen choice = Garage.Screen<CharacterSelectionScreen>();
			// Options open over the choice screen, and Back closes them within two frames while
			// the choice stays.
			Garage.Tap(choice, "Option");
			Assert.True(StandInEngine.RunUntil(() => Garage.Screen<OptionMenu>() != null, Garage.MAX_FRAMES));
			Garage.Tap(Garage.Screen<OptionMenu>(), "Back");
			StandInEngine.RunFrames(2);
			Assert.Null(Garage.Screen<OptionMenu>());

			// Close on the choice screen leaves the garage for the title scene and removes the
			// choice screen.
			Garage.Tap(choice, "Close");
			Assert.True(StandInEngine.RunUntil(() => StandInEngine.LoadedScene == "TitleScreen", Garage.MAX_FRAMES));
			Assert.Null(Garage.Screen<CharacterSelectionScreen>());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void XpLevelsTheDinoUpTheMostCaredPartGetsThePointAndTheStatusScreenShowsIt()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			GarageInsideInteraction care = Garage.Play("Tyrux");
			StatusDisplay panel = care.m_StatusDisplay;
			// Before any XP the panel reads level "0" with an empty bar.
			Assert.Equal(("0", 0f), (panel.m_LevelLabel.text, panel.m_LevelProgressBar.value));

			// Care chooses the part: the jaw is held twice, the head touched once.
			GameObject jaw = Garage.Level.m_DinoLoader.m_ActorBundleLoader.GetColliderByName("Jaw").gameObject;
			// Each jaw hold lasts 8 frames; two holds against one tap on the head make the jaw the
			// most cared-for part.
			for (int i = 0; i < 2; i++)
			{
				UICamera.Notify(jaw, "OnPress", true);
				StandInEngine.RunFrames(8);
				UICamera.Notify(jaw, "OnPress", false);
				StandInEngine.Step();
			}
			UICamera.Notify(Garage.Level.m_DinoLoader.m_ActorBundleLoader.GetColliderByName("Head").gameObject, "OnClick", null);
			Assert.True(StandInEngine.RunUntil(() => Garage.Button(care, "Back").isEnabled, 60));

			// The XP of three of the play area's rock hits (PlayAreaTests), each worth the satisfied dino's double: 60
			// passes the first 50.
			int xp = TExperienceConfigHelper.GetExperienceDinoHitRock(ESatisfactionLevel.SATISFIED);
			// Three additions of 20 give 60 XP, shown in the profile after one step; the jaw gets
			// the point (level 2) and the head stays at 1.
			Assert.Equal(20, xp);
			for (int i = 0; i < 3; i++)
				CharacterLevelManager.Instance.AddXp("Tyrux", xp);
			StandInEngine.Step();
			Assert.Equal(60, CharacterProfiles.Instance.GetCharacterXP("Tyrux"));
			Assert.Equal(2, CharacterProfiles.Instance.GetCharacterBodyPartLevel("Tyrux", ((int)EBodyPartType.JAW).ToString()));
			Assert.Equal(1, CharacterProfiles.Instance.GetCharacterBodyPartLevel("Tyrux", ((int)EBodyPartType.HEAD).ToString()));

			// The panel's bar fills up, plays the level-up, then shows the new level's progress.
			Assert.Equal(1f, panel.m_LevelProgressBar.value);
			// The bar first sits full while the level-up plays, then the label turns to "1" and
			// the bar shows the XP left over past the first level as 0.1.
			Assert.True(StandInEngine.RunUntil(() => panel.m_LevelLabel.text == "1", 300));
			Assert.Equal(0.1f, panel.m_LevelProgressBar.value, 3);

			// The status screen: one display per body part, the jaw at level 2.
			UICamera.Notify(Garage.Button(panel, "Panel").gameObject, "OnClick", null);
			GarageOutsideStatus status = null;
			// The assignment inside the condition captures the status screen as soon as it
			// appears, and the wait also needs the HUD to finish showing.
			Assert.True(StandInEngine.RunUntil(() => (status = Garage.Screen<GarageOutsideStatus>()) != null && !Garage.Hud.m_IsShowing, Garage.MAX_FRAMES));
			StandInEngine.RunFrames(2);
			Assert.Equal("Ty Rux", status.m_NameLabel.text);
			BodyPartLevelDisplay[] parts = BodyParts();
			Assert.Equal(4, parts.Length);
			// The displays come in FindObjectsOfTypeAll order; only the fourth has its first
			// progression mark active, and its background sits at the screen's fourth body-part
			// slot.
			Assert.Equal(new[] { false, false, false, true }, Array.ConvertAll(parts, p => p.m_Progress.m_ListLevelProgression[0].activeSelf));
			Assert.Equal(status.m_PositionBodyPart[3].position, parts[3].m_Background.transform.position);

			Garage.Tap(status, "Back");
			Garage.WaitForCare();
			StandInEngine.Step();
			// After Back and one step, every cloned display has been destroyed.
			Assert.Empty(BodyParts());
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void AnEmoteBubbleFollowsItsCharacterAndATimedOneGoesByItself()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			Garage.Play("Tyrux");
			ActorLogic dino = Garage.Level.m_DinoLoader;
			EmoteDisplay bubble = UnityEngine.Object.FindObjectOfType<EmoteDisplay>();
			UIRoot root = bubble.GetComponentInParent<UIRoot>();
			Transform anchor = dino.m_ActorBundleLoader.DataMesh.GetComponent<EmoteViewer>().m_EmoteAnchor;

			// An unknown emote id leaves the bubble's background hidden, and nothing is logged as
			// an error.
			dino.ShowEmote("NO_SUCH_EMOTE");
			Assert.False(bubble.m_Background.gameObject.activeSelf);
			// Shown for 1 second: after 10 frames it is visible at full alpha and placed at the
			// screen position of the anchor.
			dino.ShowEmote("TEmote_LISTENING", 1f);
			StandInEngine.RunFrames(10);
			Assert.Equal((true, "EmoteListening", 1f), (bubble.m_Background.gameObject.activeSelf, bubble.m_Emote.spriteName, bubble.m_Background.alpha));
			Vector3 shown = bubble.transform.localPosition;
			Assert.Equal(UIScreenPosition.GetScreenPosition(root, anchor.position), shown);

			// Moving the dino right moves the bubble right within one step, because the bubble
			// follows the anchor.
			dino.transform.position += new Vector3(2f, 0f, 0f);
			StandInEngine.Step();
			Assert.True(bubble.transform.localPosition.x > shown.x);
			Assert.Equal(UIScreenPosition.GetScreenPosition(root, anchor.position), bubble.transform.localPosition);

			// Thirty more frames take the timed emote past its duration, and it fades to alpha 0
			// on its own.
			StandInEngine.RunFrames(30);
			Assert.Equal(0f, bubble.m_Background.alpha);
			Assert.Empty(StandInEngine.Errors);
		}
	}
}
