using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using com.garrarel.prehistorik;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial of the ApplicationManager prefab's TutorialManager (Tutorial01 and its steps), played on a fresh device
/// booted with the shipped cdn/ content through the title, the garage interior and the play area, driven by the game's
/// own handlers (NGUI's click entry, the characters' touches); its saved state, reset and cheats.
/// </summary>
public class TutorialTests : MenuGame, IDisposable
{
	public TutorialTests()
	{
		StandInEngine.SceneBuilders[Program.GARAGE_INTERIOR_SCENE] = Program.BuildGarageInterior;
		StandInEngine.SceneBuilders[Program.GARAGE_PLAY_AREA_SCENE] = Program.BuildGaragePlayArea;
	}

	void IDisposable.Dispose()
	{
		Dispose();
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_INTERIOR_SCENE);
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_PLAY_AREA_SCENE);
	}

	/// <summary>
	/// Switches the tutorial off for a test of another part, as the cheat "Tutorial Enabled" does, once the boot has
	/// made the manager.
	/// </summary>
	internal static void SwitchOff()
	{
		Assert.True(StandInEngine.RunUntil(() => TutorialManager.IsInstantiated, 10));
		TutorialManager.Instance.m_EnabledDebug = false;
	}

	private static TutorialManager Manager
	{
		get { return TutorialManager.Instance; }
	}

	// The tutorial's step of that id (the instance the tutorial made of its prefab).
	private static TutorialStep Step(string aStep)
	{
		return Resources.FindObjectsOfTypeAll<TutorialStep>().Single(aStepIt => aStepIt.m_StepId == aStep && aStepIt.name.EndsWith("(Clone)"));
	}

	// Runs until the tutorial has started that step.
	private static void AtStep(string aStep, int aFrames = 3000)
	{
		Assert.True(StandInEngine.RunUntil(() => Manager.CurrentTutorialStepId == aStep && Step(aStep).IsStarted, aFrames), aStep + " (at " + Manager.CurrentTutorialStepId + ")");
	}

	private static ActorLogic Dino
	{
		get { return Garage.Level.m_DinoLoader; }
	}

	private static TutorialUI TutorialUI
	{
		get { return ScreenManager.Instance.GetComponentInChildren<TutorialUI>(); }
	}

	private static GameObject Child(Component aScreen, string aName)
	{
		return GameSession.Child(aScreen, aName);
	}

	// The guide's loader while it is loaded, null otherwise.
	private static ActorBundleLoader Revvit()
	{
		return Resources.FindObjectsOfTypeAll<ActorBundleLoader>().FirstOrDefault(aLoader => aLoader.name == "RevvitSpawner(Clone)" && aLoader.IsLoaded);
	}

	[Fact]
	public void AFreshPlayerIsLedThroughTheTutorialStepByStep()
	{
		// The title: only Play, glowing.
		MainMenu menu = Boot();
		AtStep("Step01");
		Assert.Equal((true, true, false, false, false), (Child(menu, "Play").activeSelf, Child(menu, "Glow").activeSelf, Child(menu, "Options").activeSelf, Child(menu, "Parent").activeSelf, Child(menu, "Banner").activeSelf));
		Tap(menu, "Play");

		// The choice: the guide, on the overlay, talks behind the blocker, then only a character's card is there.
		AtStep("Step02");
		CharacterSelectionScreen choice = Shown<CharacterSelectionScreen>();
		Assert.True(StandInEngine.RunUntil(() => Revvit() != null, 30));
		Assert.Same(TutorialUI.RevvitAnchor.transform, Revvit().transform.parent);
		Assert.Equal((false, false, true, true), (Child(choice, "MoreInfo").activeSelf, Child(choice, "NextSkin").activeSelf, TutorialUI.m_Blocker.gameObject.activeSelf, TutorialUI.m_Bubble.activeSelf));
		Assert.True(AudioController.IsPlaying(EVoiceOver.VO_Revvit_Tutorial_Step02.ToString()));
		Assert.Null(Garage.Card("Revvit"));
		Assert.True(StandInEngine.RunUntil(() => !TutorialUI.m_Blocker.gameObject.activeSelf, 300));
		UICamera.Notify(Garage.Card("Tyrux").m_ColliderTriggerGO[0], "OnClick", null);

		// The care screen: the guide beside the dino; only the glowing head ends the step.
		AtStep("Step03");
		GarageInsideInteraction care = Shown<GarageInsideInteraction>();
		SelectionPartGlow glow = null;
		Assert.True(StandInEngine.RunUntil(() => (glow = Dino.GetComponentInChildren<SelectionPartGlow>()) != null && glow.m_GlowingActive, 600));
		Assert.Equal((EBodyPartType.HEAD, false, false), (glow.m_CurrentGlowingBodyPart, Child(care, "Back").activeSelf, Child(care, "BackgroundMic").activeSelf));
		Assert.Equal(Manager.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR).transform, Revvit().transform.parent);
		// Another part does nothing; the guide says one of its hints again 9 seconds on.
		UICamera.Notify(Dino.m_ActorBundleLoader.GetColliderByName("Tail").gameObject, "OnClick", null);
		Assert.True(StandInEngine.RunUntil(() => Enumerable.Range(1, 7).Any(aHint => AudioController.IsPlaying("VO_Revvit_Tutorial_Step03_Extra00" + aHint)), 400));
		Assert.True(Step("Step03").IsStarted);
		UICamera.Notify(Dino.m_ActorBundleLoader.GetColliderByName("Head").gameObject, "OnClick", null);

		// Feed with the one ore it gives, once the guide has said so.
		AtStep("Step04");
		UIButton feed = Garage.Button(care, "Feed");
		Assert.Equal((1, true, false), (PlayerProfile.Instance.GetCurrentOreQuantity(), Child(care, "Glow").activeSelf, feed.isEnabled));
		Assert.True(StandInEngine.RunUntil(() => feed.isEnabled, 300));
		Garage.Tap(care, "Feed");

		// Out, with no ore (the ore comes back after the step).
		AtStep("Step05");
		Assert.Equal(0, PlayerProfile.Instance.GetCurrentOreQuantity());
		UIButton outside = Garage.Button(care, "PlayArea");
		Assert.False(outside.isEnabled);
		Assert.True(StandInEngine.RunUntil(() => outside.isEnabled, 300));
		Garage.Tap(care, "PlayArea");

		// The play area: the status glows while the guide talks, then a rock, the decor, the rival.
		AtStep("Step06");
		Assert.True(StandInEngine.RunUntil(() => PlayArea.Main != null && PlayArea.Main.m_StatusDisplay != null && PlayArea.Main.m_StatusDisplay.m_IconStatusGlow.activeSelf, 600));
		Assert.Equal(10, PlayerProfile.Instance.GetCurrentOreQuantity());
		GarageOutsideMainScreen outdoors = PlayArea.Main;
		Assert.False(Child(outdoors, "Back").activeSelf || Child(outdoors, "Decor").activeSelf || Child(outdoors, "SpawnRock").activeSelf || Child(outdoors, "SpawnRival").activeSelf);
		AtStep("Step07");
		Assert.True(StandInEngine.RunUntil(() => Child(outdoors, "SpawnRock").activeSelf, 300));
		PlayArea.SpawnRock();
		AtStep("Step08");
		PlayArea.Tap("Decor");
		AtStep("Step09");
		// The picker in its tutorial mode: the tutorial's decor alone, glowing, and neither tab nor Close.
		Assert.Equal(new[] { "Crane" }, PlayArea.Items().Select(aItem => aItem.m_UniqueName));
		Assert.True(PlayArea.Row("Crane").m_Glow.activeSelf);
		GarageOutsideDecorSelection picker = Garage.Screen<GarageOutsideDecorSelection>();
		Assert.False(Garage.Button(picker, "Close").isEnabled || Garage.Button(picker, "TabDecor").isEnabled || Garage.Button(picker, "TabReptool").isEnabled);
		PlayArea.Choose("Crane");
		AtStep("Step10");
		Assert.True(StandInEngine.RunUntil(() => Garage.Button(Garage.Screen<GarageOutsideDecorSelection>(), "Close").isEnabled, 30));
		PlayArea.Tap("Close", Garage.Screen<GarageOutsideDecorSelection>());
		AtStep("Step11");
		Assert.True(StandInEngine.RunUntil(() => Child(PlayArea.Main, "SpawnRival").activeSelf, 300));
		PlayArea.Tap("SpawnRival");
		// The step ends when the rival leaves, by itself.
		AtStep("Step12");
		Assert.True(StandInEngine.RunUntil(() => ActorManager.Instance.GetRivalActor() != null, 300));
		AtStep("Step13");
		Assert.Null(ActorManager.Instance.GetRivalActor());
		Assert.True(StandInEngine.RunUntil(() => PlayArea.Main != null && Child(PlayArea.Main, "Back").activeSelf, 300));
		PlayArea.Tap("Back");

		// Back inside: wash and repair, in either order, then Back.
		AtStep("Step14");
		care = null;
		Assert.True(StandInEngine.RunUntil(() => (care = Shown<GarageInsideInteraction>()) != null && Garage.Button(care, "Wash").isEnabled && Garage.Button(care, "Repair").isEnabled, 600));
		Garage.Tap(care, "Repair");
		StandInEngine.RunFrames(90);
		Assert.True(Step("Step14").IsStarted);
		Assert.True(StandInEngine.RunUntil(() => !Dino.IsInteracting && Garage.Button(care, "Wash").isEnabled, 600));
		Garage.Tap(care, "Wash");
		AtStep("Step15", 600);
		Assert.True(StandInEngine.RunUntil(() => Child(care, "Back").activeSelf, 300));
		Tap(care, "Back");
		Assert.True(PlayerProfile.Instance.IsTutorialDone("Tutorial01"));
		Assert.False(Manager.IsTutorialActive());
		Assert.Contains("TUTORIAL:Tutorial01:Step15:COMPLETE", GA.API.Design.Sent.Select(aEvent => aEvent.EventName));
		Assert.Empty(StandInEngine.Errors);

		// Done for good: the next start's menu is free.
		BootTests.Quit();
		menu = Boot();
		Assert.True(Child(menu, "Options").activeSelf);
		Assert.Null(Manager.CurrentTutorialId);
	}

	// Boots, with a device that may already have a save, until the title's main menu is up and listening to its Play.
	private static MainMenu Boot()
	{
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		return Menu();
	}

	private static MainMenu Menu()
	{
		MainMenu menu = null;
		Assert.True(StandInEngine.RunUntil(() => (menu = Shown<MainMenu>()) != null && menu.OnPlayButtonClick.GetInvocationList().Length > 1, 3000));
		StandInEngine.RunFrames(5);
		return menu;
	}

	// The cheat console at its tutorial page; a press runs a frame.
	private static void Cheats()
	{
		CheatModule.Instance.ToggleCheatConsole();
		StandInEngine.Step();
		for (int i = 0; i < 20 && CheatModule.Instance.ActiveCheatSection.Section != ECheatSection.Tutorial; i++)
			Press("<<");
		StandInEngine.Step();
	}

	private static void Press(string aButton, string aRow = null)
	{
		GUI.Press(aButton, aRow);
		StandInEngine.Step();
	}

	[Fact]
	public void SkippedTheTutorialStaysDoneAtTheNextStartUntilTheOptionsResetItAndThenRunsAgain()
	{
		Boot();
		AtStep("Step01");
		Cheats();
		Press("GO", "Skip All tutorials");
		Assert.True(PlayerProfile.Instance.IsTutorialDone("Tutorial01"));

		BootTests.Quit();
		MainMenu menu = Boot();
		StandInEngine.RunFrames(30);
		Assert.False(Manager.IsTutorialActive());
		Assert.True(Child(menu, "Options").activeSelf && Child(menu, "Parent").activeSelf);

		Tap(menu, "Options");
		OptionMenu options = WaitFor<OptionMenu>();
		Tap(options, "ResetTutorial");
		Assert.False(options.m_TutorialButton.isEnabled);
		Assert.Null(Shown<OptionMenu>());
		AtStep("Step01", 10);
		Assert.False(Child(menu, "Options").activeSelf);

		// The reset was saved: the next start runs the tutorial from its first step.
		BootTests.Quit();
		Boot();
		AtStep("Step01");
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheCheatsShowTheStepStopTheTutorialWithoutDoneAndResetItOnlyWhenNoneRuns()
	{
		MainMenu menu = Boot();
		AtStep("Step01");
		// A toggle's button reads its state; a press flips it.
		Cheats();
		Press("OFF", "Show tutorial Debug");
		StandInEngine.Step();
		Assert.Equal((true, "Tutorial01", "Step01"), (TutorialUI.m_TutorialDebug.activeSelf, TutorialUI.m_TutorialNameDebug.text, TutorialUI.m_TutorialStepNameDebug.text));

		// Ignored while a tutorial runs: the title is not reloaded.
		Press("GO", "Reset tutorial save (you need to restart the app)");
		StandInEngine.RunFrames(30);
		Assert.True(menu != null && Step("Step01").IsStarted);

		// Switched off in the interior, the tutorial stops there, unfinished, and the game goes back to the title.
		Tap(menu, "Play");
		AtStep("Step02");
		Cheats();
		Press("ON", "Tutorial Enabled");
		menu = Menu();
		Assert.False(Manager.IsTutorialActive() || Step("Step02").IsStarted || PlayerProfile.Instance.IsTutorialDone("Tutorial01"));
		Assert.True(Child(menu, "Options").activeSelf);
		Assert.False(TutorialUI.m_TutorialDebug.activeSelf);

		// With none running, the reset cheat reloads the title; switched on again, the tutorial starts from its first step.
		Cheats();
		Press("GO", "Reset tutorial save (you need to restart the app)");
		Assert.True(StandInEngine.RunUntil(() => menu == null, 300));
		menu = Menu();
		Cheats();
		Press("OFF", "Tutorial Enabled");
		AtStep("Step01", 30);
		Assert.False(Child(menu, "Options").activeSelf);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheTestTutorialsSpeakInTheSideBubblesAndFinishOneAfterTheOther()
	{
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		Manager.m_TutorialsRData = new List<RData> { new RData("Tutorials", "TutorialTest1", typeof(GameObject)), new RData("Tutorials", "TutorialTest2", typeof(GameObject)) };
		MainMenu menu = Menu();
		Assert.Equal("TutorialTest1", Manager.CurrentTutorialId);
		Assert.True(StandInEngine.RunUntil(() => TutorialUI.m_RevvitBubbleRight.gameObject.activeSelf, 30));
		Assert.Equal(("TUTORIAL PLACEHOLDER\nClick on the play button.", false, false), (TutorialUI.m_RevvitBubbleRight.m_Message.text, TutorialUI.m_RevvitBubbleLeft.gameObject.activeSelf, Garage.Button(menu, "Options").isEnabled));
		Assert.True(StandInEngine.RunUntil(() => !TutorialUI.m_RevvitBubbleRight.gameObject.activeSelf, 90));
		Tap(menu, "Play");
		Assert.True(PlayerProfile.Instance.IsTutorialDone("TutorialTest1"));

		Assert.True(StandInEngine.RunUntil(() => Shown<CharacterSelectionScreen>() != null, 300));
		Garage.Play("Tyrux");
		Assert.True(StandInEngine.RunUntil(() => TutorialUI.m_RevvitBubbleLeft.gameObject.activeSelf, 300));
		Assert.Equal("TUTORIAL PLACEHOLDER\nThis is my friend, Tyrux!", TutorialUI.m_RevvitBubbleLeft.m_Message.text);
		Assert.True(StandInEngine.RunUntil(() => PlayerProfile.Instance.IsTutorialDone("TutorialTest2"), 90));
		Assert.False(TutorialUI.m_RevvitBubbleLeft.gameObject.activeSelf);
		Assert.Empty(StandInEngine.Errors);
	}
}
