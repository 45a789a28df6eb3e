using System;
using System.Linq;
using BelmeZa;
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
	}

	void IDisposable.Dispose()
	{
		Dispose();
		StandInEngine.SceneBuilders.Remove(Program.GARAGE_INTERIOR_SCENE);
	}

	/// <summary>
	/// Switches the tutorial off for a test of another part, as the cheat "Tutorial Enabled" does, once the boot has
	/// made the manager.
	/// </summary>
	public static void SwitchOff()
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

	[Fact]
	public void AFreshPlayerIsLedThroughTheTutorialStepByStep()
	{
		StandInEngine.LoadScene(Program.FIRST_SCENE);
		AtStep("Step01");
		MainMenu menu = Shown<MainMenu>();
		Assert.Equal((true, true, false, false, false), (Child(menu, "Play").activeSelf, Child(menu, "Glow").activeSelf, Child(menu, "Options").activeSelf, Child(menu, "Parent").activeSelf, Child(menu, "Banner").activeSelf));
		Assert.True(StandInEngine.RunUntil(() => menu.OnPlayButtonClick.GetInvocationList().Length > 1, 30));
		Tap(menu, "Play");
		AtStep("Step02");
		CharacterSelectionScreen choice = Shown<CharacterSelectionScreen>();
		Assert.True(Manager.IsLoadingRevvit);
		StandInEngine.Step();
		Assert.Equal((false, false, true), (Child(choice, "MoreInfo").activeSelf, Child(choice, "NextSkin").activeSelf, TutorialUI.m_Blocker.gameObject.activeSelf));
		Assert.True(StandInEngine.RunUntil(() => !TutorialUI.m_Blocker.gameObject.activeSelf, 300));
		UICamera.Notify(Garage.Card("Tyrux").m_ColliderTriggerGO[0], "OnClick", null);

		AtStep("Step03");
		GarageInsideInteraction care = Shown<GarageInsideInteraction>();
		SelectionPartGlow glow = null;
		Assert.True(StandInEngine.RunUntil(() => (glow = Dino.GetComponentInChildren<SelectionPartGlow>()) != null && glow.m_GlowingActive, 600));
		foreach (Exception e in StandInEngine.Errors) Console.Error.WriteLine("DBG " + e);
		Assert.Equal(EBodyPartType.HEAD, glow.m_CurrentGlowingBodyPart);
		UICamera.Notify(Dino.m_ActorBundleLoader.GetColliderByName("Head").gameObject, "OnClick", null);
		Dino.m_ActorBundleLoader.CurrentAnimator.GetComponent<AnimEventListener>().AnimationEnd("HeadTouch");

		AtStep("Step04");
		UIButton feed = Garage.Button(care, "Feed");
		Assert.Equal((1, true, false), (PlayerProfile.Instance.GetCurrentOreQuantity(), Child(care, "Glow").activeSelf, feed.isEnabled));
		Assert.True(StandInEngine.RunUntil(() => feed.isEnabled, 300));
		Garage.Tap(care, "Feed");
		StandInEngine.Step();
		Dino.m_ActorBundleLoader.CurrentAnimator.GetComponent<AnimEventListener>().AnimationTrigger("EatTrigger");
		StandInEngine.Step();
		Dino.m_ActorBundleLoader.CurrentAnimator.GetComponent<AnimEventListener>().AnimationEnd("EatEnd");

		AtStep("Step05");
		Assert.Equal(0, PlayerProfile.Instance.GetCurrentOreQuantity());
		UIButton outside = Garage.Button(care, "PlayArea");
		Assert.True(StandInEngine.RunUntil(() => outside.isEnabled, 300));
		Garage.Tap(care, "PlayArea");
		AtStep("Step06");
		foreach (Exception e in StandInEngine.Errors) Console.Error.WriteLine("DBG " + e);
		Assert.Empty(StandInEngine.Errors);
		Assert.Empty(StandInEngine.Errors);
	}
}
