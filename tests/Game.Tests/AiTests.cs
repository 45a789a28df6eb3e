/*
 * Drives the characters' AI either through the PlayArea and Garage helpers or through a bare
 * spawner built by Rules and Tyrux, stepping frames with StandInEngine and reading needs, moods,
 * blackboards and animator parameters. Rules must run before Tyrux: it starts a session, loads the
 * shipped templates with the test's overrides, and creates the DragSpringJoint object. Dispose
 * ends the session after each test, so a test that needs two setups ends the first one itself.
 * Every test ends by asserting that StandInEngine logged no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;
using UnityEngine;
using Xunit;

/// <summary>
/// The characters' AI (needs, moods, behaviour trees, reactions, dirt and repair): what it does in the play area and the
/// garage the program builds, and its rules on actors loaded by the game's ActorLogic, all with the shipped templates.
/// </summary>
public class AiTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so the session never
	/// carries over to the next test.
	/// </summary>
	public void Dispose()
	{
		GameSession.End();
	}

	/// <summary>The shipped ApplicationManager prefab, the shipped templates with the rule's own in their place, and the
	/// play area's spring that the actors look up.</summary>
	private static void Rules(params (string id, Type type, string json)[] aOwn)
	{
		// The fresh device comes before Start so the session begins from it.
		GameSession.FreshDevice("ai-tests");
		GameSession.Start();
		// A shipped template whose id matches an entry in aOwn is dropped and aOwn is appended, so
		// each override replaces its shipped template by id; an aOwn id that is not shipped is
		// simply added.
		GameTemplates.Load(ShopSession.Shipped().Where(t => !aOwn.Any(o => o.id == t.id)).Concat(aOwn).ToArray());
		// Nothing keeps this reference; only the object's name and its DragJoint component matter.
		new GameObject("DragSpringJoint").AddComponent<DragJoint>();
	}

	/// <summary>Applies the time-pass stimulus to every need system as the TimePassHandler does, then runs the frames that show it.</summary>
	private static void TimePasses(int aTimes)
	{
		// Each pass applies the time-pass stimulus at once to all need systems. For example,
		// Tyrux's hunger goes 10 + 2 × 30 = 70 in the Activate case, and four passes from 0 reach
		// 100, not 120.
		for (int i = 0; i < aTimes; i++)
			NeedSystem.ApplyStimulusToAllNeedSystem(TGlobalConfigHelper.GetTimePassStimuli());
		// Two frames let the need systems, moods and trees act on the raised values.
		StandInEngine.RunFrames(2);
	}

	/// <summary>A spawner as the play area holds it (ActorLogic with its bundle loader), loading Tyrux.</summary>
	private static ActorLogic Tyrux()
	{
		GameObject spawner = new GameObject("DinoSpawner");
		ActorLogic logic = spawner.AddComponent<ActorLogic>();
		// The loader is attached by hand before Init because AnimatorOf, Dirt and IsActorLoaded
		// all read through this field.
		logic.m_ActorBundleLoader = spawner.AddComponent<ActorBundleLoader>();
		logic.Init("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		// Fails the test if the bundle does not load within 10 frames.
		Assert.True(StandInEngine.RunUntil(() => logic.IsActorLoaded, 10));
		// One further frame after loading before the caller reads the actor.
		StandInEngine.Step();
		return logic;
	}

	private static Animator AnimatorOf(ActorLogic aLogic) { return aLogic.m_ActorBundleLoader.CurrentAnimator; }

	private static NeedSystem NeedsOf(ActorLogic aLogic) { return aLogic.GetComponent<NeedSystem>(); }

	/// <summary>
	/// Needs are matched on the int value of the ENeedType.
	/// </summary>
	private static int Need(ActorLogic aLogic, ENeedType aType) { return NeedsOf(aLogic).NeedsList.Find(n => n.need == (int)aType).currentValue; }

	/// <summary>
	/// Reads the dirt blend from the data mesh's first material. The first tests expect log10(wash
	/// / 100 × 9 + 1): wash 0 gives 0, wash 60 gives log10(6.4) ≈ 0.806, and wash 100 gives 1.
	/// </summary>
	private static float Dirt(ActorLogic aLogic) { return aLogic.m_ActorBundleLoader.DataMesh.m_MeshRenderer.materials[0].GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND); }

	[Fact]
	public void NeedsRiseWithTimeTheMoodsTreePlaysItsAnimationThenPausesAndTheSatisfactionFollows()
	{
		// The level's spawner already holds a loaded Tyrux when the constructor returns.
		using (new PlayArea())
		{
			ActorLogic tyrux = PlayArea.Level.m_DinoSpawner;
			NeedSystem needs = NeedsOf(tyrux);
			Assert.Equal(ESatisfactionLevel.SATISFIED, needs.CurrentSatisfactionLevel);
			Assert.False(AnimatorOf(tyrux).GetBool("IsHungry"));

			// global_config's time pass: every 30 s, hunger and dirt +30, damage +10.
			Assert.True(StandInEngine.RunUntil(() => Need(tyrux, ENeedType.EAT) > 0, 31 * 30));
			// One more frame so the mood and the tree react before they are read.
			StandInEngine.Step();
			Assert.Equal((30, 30, 10), (Need(tyrux, ENeedType.EAT), Need(tyrux, ENeedType.WASH), Need(tyrux, ENeedType.REPAIR)));
			Assert.Equal("mood_hungry", needs.CurrentMoods.Id);
			// The board is kept so that the local Pause function reads this same blackboard
			// throughout.
			BlackBoardProject board = needs.CurrentBlackBoard;
			Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

			// The clip's end event (1.5 s); then the tree pauses for its blackboard's $hungryPause (2 s) and starts over.
			float? Pause() { return board.ContainsKey(EBlackboardInformation.START_WAITING_TIME) ? (float)board.GetValue(EBlackboardInformation.START_WAITING_TIME) : null; }
			// 30 frames is 1 s, before the 1.5 s clip end, so no wait has started yet.
			StandInEngine.RunFrames(30);
			Assert.Null(Pause());
			Assert.True(StandInEngine.RunUntil(() => Pause() != null, 30));
			float pauseStart = Pause().Value;
			// The next wait starts once the 2 s pause has run and the tree has played again; 90
			// frames covers the 60 frames of the pause.
			Assert.True(StandInEngine.RunUntil(() => Pause() > pauseStart, 90));
			// The range allows for the pause ending on a frame boundary.
			Assert.InRange(Pause().Value - pauseStart, 2f, 2.1f);

			// Most needs in the middle band, then in the top one.
			Assert.True(StandInEngine.RunUntil(() => needs.CurrentSatisfactionLevel != ESatisfactionLevel.SATISFIED, 31 * 30));
			// After the second pass hunger, wash and repair are 60, 60 and 20, which gives
			// NEUTRAL.
			Assert.Equal((60, ESatisfactionLevel.NEUTRAL), (Need(tyrux, ENeedType.EAT), needs.CurrentSatisfactionLevel));
			Assert.True(StandInEngine.RunUntil(() => needs.CurrentSatisfactionLevel != ESatisfactionLevel.NEUTRAL, 31 * 30));
			// After the third pass they are 90, 90 and 30, which gives UNSATISFIED.
			Assert.Equal((90, ESatisfactionLevel.UNSATISFIED), (Need(tyrux, ENeedType.EAT), needs.CurrentSatisfactionLevel));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void DirtAndDamageShowTheWashAndRepairNeedsAndCareInTheGarageChangesTheNeedsTheNextPlayStartsFrom()
	{
		using (new PlayArea())
		{
			ActorLogic tyrux = PlayArea.Level.m_DinoSpawner;
			Assert.Equal(0f, Dirt(tyrux));
			// Waits for the second pass, when wash reaches 60.
			Assert.True(StandInEngine.RunUntil(() => Need(tyrux, ENeedType.WASH) == 60, 61 * 30));
			StandInEngine.Step();
			// Wash 60 gives log10(0.6 × 9 + 1) ≈ 0.806, and repair 20 gives a repair float of 20 /
			// 100 = 0.2; both are compared to 4 decimals.
			Assert.Equal(Mathf.Log10(0.6f * 9f + 1f), Dirt(tyrux), 4);
			Assert.Equal(0.2f, AnimatorOf(tyrux).GetFloat(BTAnimController.NEED_REPAIR_FLOAT), 4);

			// Inside, the handlers show the needs kept by character name, and a feed lowers the hunger.
			PlayArea.Tap("Back");
			// WaitForCare returns the garage's care interaction once it is up.
			GarageInsideInteraction care = Garage.WaitForCare();
			ActorLogic inside = Garage.Level.m_DinoLoader;
			// The garage's own loader shows the same values because it reads the needs kept under
			// the name Tyrux.
			Assert.Equal(Mathf.Log10(0.6f * 9f + 1f), Dirt(inside), 4);
			Assert.Equal(0.2f, AnimatorOf(inside).GetFloat(BTAnimController.NEED_REPAIR_FLOAT), 4);
			Garage.Tap(care, "Feed");
			StandInEngine.Step();
			// The feed lowered the kept hunger from 60 to 20.
			Assert.Equal(20, CharacterStateManager.Instance.GetCharacterNeed("Tyrux", ENeedType.EAT).currentValue);

			// Tapping is only meaningful once the button is enabled.
			Assert.True(StandInEngine.RunUntil(() => Garage.Button(care, "PlayArea").isEnabled, 60));
			Garage.Tap(care, "PlayArea");
			Assert.True(StandInEngine.RunUntil(() => GaragePlayAreaLevelController.IsInstantiated && PlayArea.Level.m_DinoSpawner.IsActorLoaded, Garage.MAX_FRAMES));
			StandInEngine.Step();
			// The spawner is read again because the play area is a new level with a newly loaded
			// actor.
			tyrux = PlayArea.Level.m_DinoSpawner;
			// The new actor starts from the kept values. With hunger and repair low the level is
			// SATISFIED, although hunger still sets mood_hungry.
			Assert.Equal((20, 60, 20), (Need(tyrux, ENeedType.EAT), Need(tyrux, ENeedType.WASH), Need(tyrux, ENeedType.REPAIR)));
			Assert.Equal("mood_hungry", NeedsOf(tyrux).CurrentMoods.Id);
			Assert.Equal(ESatisfactionLevel.SATISFIED, NeedsOf(tyrux).CurrentSatisfactionLevel);
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void TheDinoReactsToTheReptoolArrivingAndLooksAtTheItemSelectionWhileItIsOpen()
	{
		using (new PlayArea())
		{
			// Revvit comes after the dino has seen the decor: reaction_tyrux's happy clip plays until its end, then the
			// dino idles; the reptool staying is no new change.
			ActorLogic tyrux = PlayArea.Level.m_DinoSpawner;
			Animator animator = AnimatorOf(tyrux);
			// IsHappy is already set when the play area is ready; within 30 frames it clears at
			// the clip's end, and the next 30 frames show it is not set again.
			Assert.True(animator.GetBool("IsHappy"));
			Assert.True(StandInEngine.RunUntil(() => !animator.GetBool("IsHappy"), 30));
			StandInEngine.RunFrames(30);
			Assert.False(animator.GetBool("IsHappy"));
			// The tree keeps the animator parameter it drives under STATE, here IsIdle.
			Assert.Equal("IsIdle", NeedsOf(tyrux).CurrentBlackBoard.GetValue(EBlackboardInformation.STATE));

			PlayArea.Tap("Decor");
			PlayArea.Items();
			// Opening Decor and its item list makes the dino curious.
			Assert.Equal("mood_curious", NeedsOf(tyrux).CurrentMoods.Id);
			Assert.True(animator.GetBool("IsCurious"));
			// The Close button belongs to the decor selection screen, not to the play area.
			PlayArea.Tap("Close", Garage.Screen<GarageOutsideDecorSelection>());
			StandInEngine.RunFrames(2);
			// Within two frames of closing, the mood falls back to hang-out and IsCurious is
			// cleared.
			Assert.Equal("mood_hang_out", NeedsOf(tyrux).CurrentMoods.Id);
			Assert.False(animator.GetBool("IsCurious"));
			Assert.Empty(StandInEngine.Errors);
		}
	}

	[Fact]
	public void StimuliFollowTheirCharacterListWaitWhileTheAiIsOffAndANeedThatDoesNotPersistIsKeptAtZero()
	{
		// Both stimuli raise need 1 by 10, each for one character listed in lower case; need 1 is
		// the one read back as EAT below.
		Rules(("stimuli_revvit_only", typeof(TStimuli), "{\"name\":\"REVVIT_ONLY\",\"stimulus\":[{\"need\":1,\"value\":10,\"applyAllCharacter\":false,\"character\":[\"revvit\"]}]}"),
			("stimuli_tyrux_only", typeof(TStimuli), "{\"name\":\"TYRUX_ONLY\",\"stimulus\":[{\"need\":1,\"value\":10,\"applyAllCharacter\":false,\"character\":[\"tyrux\"]}]}"));
		ActorLogic tyrux = Tyrux();
		NeedSystem needs = NeedsOf(tyrux);

		// REVVIT_ONLY names another character and NO_SUCH_STIMULI has no template, so neither
		// moves Tyrux, and neither logs an error, as the last assert checks.
		tyrux.ApplyStimuli("REVVIT_ONLY");
		tyrux.ApplyStimuli("NO_SUCH_STIMULI");
		StandInEngine.Step();
		Assert.Equal(0, Need(tyrux, ENeedType.EAT));

		// Paused, the needs and the mood move on but the tree does not run until the AI resumes.
		needs.PauseAI();
		tyrux.ApplyStimuli("TYRUX_ONLY");
		StandInEngine.RunFrames(2);
		Assert.Equal(10, Need(tyrux, ENeedType.EAT));
		Assert.Equal("mood_hungry", needs.CurrentMoods.Id);
		// With the tree not run, it has written no STATE to the blackboard.
		Assert.False(needs.CurrentBlackBoard.ContainsKey(EBlackboardInformation.STATE));
		needs.ResumeAI();
		StandInEngine.RunFrames(2);
		// Two frames after ResumeAI the hungry tree has set IsHungry.
		Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

		// Turned off, the stimuli wait and apply together once it is on again.
		needs.Deactivate();
		TimePasses(2);
		Assert.Equal(10, Need(tyrux, ENeedType.EAT));
		needs.Activate();
		StandInEngine.Step();
		// The two held passes land on the single step after Activate: 10 + 2 × 30 = 70.
		Assert.Equal(70, Need(tyrux, ENeedType.EAT));

		// Gone, its needs are kept by character name, but not the one that does not persist.
		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.Step();
		// The item-selection stimulus raises its need to 100.
		Assert.Equal(100, Need(tyrux, ENeedType.REACT_TO_ITEM_SELECTION));
		UnityEngine.Object.Destroy(tyrux.gameObject);
		// Unity carries out Destroy at the end of the frame, so one step is needed before the kept
		// state is read.
		StandInEngine.Step();
		Assert.Equal((70, 0), (CharacterStateManager.Instance.GetCharacterNeed("Tyrux", ENeedType.EAT).currentValue, CharacterStateManager.Instance.GetCharacterNeed("Tyrux", ENeedType.REACT_TO_ITEM_SELECTION).currentValue));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ATieKeepsTheMoodAndAMoodWithoutItsTreeKeepsTheTreeThatRuns()
	{
		// mood_hang_out is overridden to need 0 and a tree id that has no template; the actor
		// still starts in it, without a blackboard.
		Rules(("mood_hang_out", typeof(TMoods), "{\"need\":0,\"behaviorTree\":\"bt_missing\"}"));
		ActorLogic tyrux = Tyrux();
		NeedSystem needs = NeedsOf(tyrux);
		Assert.Equal("mood_hang_out", needs.CurrentMoods.Id);
		Assert.Null(needs.CurrentBlackBoard);

		TimePasses(4);
		// Four passes of +30 hunger end at 100, and the hungry tree drives IsHungry.
		Assert.Equal(100, Need(tyrux, ENeedType.EAT));
		Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

		// This raises the reaction need to 100 too; tied with hunger at 100, the mood stays
		// mood_hungry.
		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_hungry", needs.CurrentMoods.Id);

		// The session is ended here because Dispose only runs once, at the end of the test.
		GameSession.End();
		// This time it is mood_curious that points at the tree that has no template.
		Rules(("mood_curious", typeof(TMoods), "{\"need\":8,\"behaviorTree\":\"bt_missing\"}"));
		tyrux = Tyrux();
		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_curious", NeedsOf(tyrux).CurrentMoods.Id);
		// The mood changes, but root_hang_out keeps running because the curious mood's tree cannot
		// be found.
		Assert.Equal("root_hang_out", NeedsOf(tyrux).CurrentBehaviorRootDebug.DisplayName);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void SatisfactionIsTheLevelMostNeedsAreIn()
	{
		// Only templates are loaded, with no session; NeedsUtil reads need_eat and need_hang_out
		// from them.
		GameTemplates.Load(ShopSession.Shipped().ToArray());
		List<TNeeds> Needs(params int[] aValues)
		{
			List<TNeeds> list = new List<TNeeds>();
			foreach (int value in aValues)
			{
				// Each value is set on a Clone taken from need_eat.
				TNeeds need = NeedsUtil.Clone(NeedsUtil.GetNeedsById("need_eat"));
				need.currentValue = value;
				list.Add(need);
			}
			return list;
		}

		// A null list counts as SATISFIED.
		Assert.Equal(ESatisfactionLevel.SATISFIED, SatisfactionLevelUtil.ComputeSatisfactionLevel(null));
		// need_hang_out on its own, at its template value, gives NEUTRAL.
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(new List<TNeeds> { NeedsUtil.GetNeedsById("need_hang_out") }));
		// Worked cases: 80, 90, 10 give UNSATISFIED, while 0, 100, 50 and 50, 60, 0 both give
		// NEUTRAL.
		Assert.Equal(ESatisfactionLevel.UNSATISFIED, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(80, 90, 10)));
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(0, 100, 50)));
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(50, 60, 0)));
	}

	[Fact]
	public void LeavesTriggerStimuliAndAMissingTemplateFailsTheLeaf()
	{
		// fn_trigger_stimuli calls TriggerStimuli in StimuliFunction with the template name that
		// the actuator passes in. act_close_selection passes the close stimulus, act_no_anim sets
		// a state from a template id that has none, and root_curious runs the shipped curious
		// set-state leaf first.
		Rules(("fn_trigger_stimuli", typeof(TBehaviorTreeFunction), "{\"location\":\"StimuliFunction\",\"functionName\":\"TriggerStimuli\",\"parameters\":[\"stimuliTemplateName\"]}"),
			("act_close_selection", typeof(TBehaviorTreeActuator), "{\"function\":\"fn_trigger_stimuli\",\"parameters\":[{\"paramName\":\"stimuliTemplateName\",\"paramValue\":\"STIMULI-CLOSE_ITEM_SELECTION\"}]}"),
			("act_no_anim", typeof(TBehaviorTreeActuator), "{\"function\":\"fn_set_state\",\"parameters\":[{\"paramName\":\"state\",\"isTemplate\":true,\"templateId\":\"anim_missing\"}]}"),
			("root_curious", typeof(TBehaviorTreeRoot), "{\"name\":\"root_curious\",\"childNode\":[\"act_set_state_curious\",\"act_close_selection\",\"act_no_anim\"]}"));
		ActorLogic tyrux = Tyrux();

		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.Step();
		BehaviorRoot root = NeedsOf(tyrux).CurrentBehaviorRootDebug;
		// After one step the first two leaves have succeeded and the leaf whose template is absent
		// has failed, which fails the root.
		Assert.Equal(new[] { EBehaviorStatus.SUCCESS, EBehaviorStatus.SUCCESS, EBehaviorStatus.FAILURE }, root.ListChildDebug.ConvertAll(n => n.Status));
		Assert.Equal(EBehaviorStatus.FAILURE, root.Status);

		StandInEngine.Step();
		// On the next step the close stimulus triggered by the leaf has reset the reaction need to
		// 0, and the mood is back to hang-out.
		Assert.Equal(0, Need(tyrux, ENeedType.REACT_TO_ITEM_SELECTION));
		Assert.Equal("mood_hang_out", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.Empty(StandInEngine.Errors);
	}
}
