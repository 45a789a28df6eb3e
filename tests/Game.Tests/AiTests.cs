using System;
using System.Collections.Generic;
using System.IO;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;
using com.garrarel.dinotrux.ai.reaction;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.interaction;
using com.garrarel.dinotrux.config.@global;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using UnityEngine;
using Xunit;

/// <summary>
/// The characters' AI (needs, moods, behaviour trees, reactions, dirt and repair) on actors loaded by the
/// game's ActorLogic, with the shipped AI templates of cdn/templates/ai.
/// </summary>
public class AiTests
{
	// The canonical class of each shipped AI template, by the prefix of its id.
	private static readonly (string prefix, Type type)[] s_AiTypes =
	{
		("anim_", typeof(TAnimationBool)), ("animbehavior_", typeof(TAnimationBehavior)),
		("animbodypart_", typeof(TAnimationBoolBodyPartAssociation)), ("need_", typeof(TNeeds)), ("mood_", typeof(TMoods)),
		("behavior_", typeof(TBehavior)), ("reaction_", typeof(TReactionToItem)),
		("stimuli_", typeof(TStimuli)), ("fn_", typeof(TBehaviorTreeFunction)), ("bt_", typeof(TBehaviorTree)),
		("root_", typeof(TBehaviorTreeRoot)), ("select_", typeof(TBehaviorTreeSelect)), ("seq_", typeof(TBehaviorTreeSequence)),
		("calc_", typeof(TBehaviorTreeCalculator)), ("act_", typeof(TBehaviorTreeActuator)),
	};

	// The character data (not AI content) the tests add: Tyrux the dinotrux, Revvit the reptool, the global config.
	private static readonly (string id, Type type, string json)[] s_GameTemplates =
	{
		("tyrux", typeof(TCharacter), "{\"name\":\"Tyrux\",\"typeItem\":0,\"moveSpeed\":3,\"actors\":[\"tyrux_default\"],\"grabbableRocks\":[],\"landingExplosionForce\":\"land\"}"),
		("tyrux_default", typeof(TActor), "{\"name\":\"TyruxDefault\",\"modelName\":\"Tyrux\",\"animationBehavior\":\"animbehavior_default\",\"interactions\":[\"tyrux_feed\"],\"maxDirtyPercentage\":1,\"rotationAngles\":[]}"),
		("revvit", typeof(TCharacter), "{\"name\":\"Revvit\",\"typeItem\":1,\"moveSpeed\":3,\"actors\":[\"revvit_default\"],\"grabbableRocks\":[],\"landingExplosionForce\":\"land\"}"),
		("revvit_default", typeof(TActor), "{\"name\":\"RevvitDefault\",\"modelName\":\"Revvit\",\"animationBehavior\":\"animbehavior_default\",\"interactions\":[],\"maxDirtyPercentage\":1,\"rotationAngles\":[]}"),
		("tyrux_feed", typeof(TInteractionFeed), "{\"colliderName\":\"Mouth\",\"feedTriggerName\":\"EatTrigger\"}"),
		("land", typeof(com.garrarel.dinotrux.common.TExplosionForce), "{\"radius\":2,\"power\":5}"),
		("global", typeof(TGlobalConfig), "{\"stimuliTimePass\":\"stimuli_time_pass\",\"waitStimuliTime\":1,\"hungerRemovePerFeed\":40}"),
	};

	// The repo's cdn/templates/ai, found from this source file.
	private static string AiFolder([System.Runtime.CompilerServices.CallerFilePath] string aSource = "")
	{
		return Path.Combine(Path.GetDirectoryName(aSource), "..", "..", "cdn", "templates", "ai");
	}

	/// <summary>Resets the engine and loads the shipped AI templates with the test characters, then the extra ones.</summary>
	private static void Load(params (string id, Type type, string json)[] aExtra)
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Directory.CreateTempSubdirectory("ai").FullName;
		TemplateManager.Instance.TemplateCache.Clear();
		MemoryJsonLoader loader = new MemoryJsonLoader();
		List<CensusItem> items = new List<CensusItem>();
		void Add(string aId, Type aType, string aJson)
		{
			loader.Files[aId + ".json"] = aJson;
			items.Add(allalor.common.json.JSON.FromJson<CensusItem>("{\"id\":\"" + aId + "\",\"path\":\"" + aId + ".json\",\"version\":1,\"canonicalName\":\"" + aType.FullName + "\",\"type\":\"TEMPLATE\"}"));
		}
		foreach (string file in Directory.GetFiles(AiFolder(), "*.json"))
		{
			string id = Path.GetFileNameWithoutExtension(file);
			Add(id, Array.Find(s_AiTypes, p => id.StartsWith(p.prefix)).type, File.ReadAllText(file));
		}
		foreach (var t in s_GameTemplates)
			Add(t.id, t.type, "{\"id\":\"" + t.id + "\"," + t.json.Substring(1));
		foreach (var t in aExtra)
			Add(t.id, t.type, "{\"id\":\"" + t.id + "\"," + t.json.Substring(1));
		CensusItemLoader<Template>.ILoadingState done = null;
		new TemplateLoader(1).Load(items, loader, state => done = state, (item, template) => { });
		Assert.True(done.Success);
	}

	/// <summary>The play area's objects the actors look up, and the kept application manager holding the needs and the profile.</summary>
	private static void PlayArea()
	{
		if (!CharacterStateManager.IsInstantiated)
		{
			GameObject app = new GameObject("ApplicationManager");
			app.AddComponent<ApplicationManager>();
			app.AddComponent<CharacterStateManager>();
			app.AddComponent<PlayerProfile>();
		}
		new GameObject("DragSpringJoint").AddComponent<DragJoint>();
	}

	/// <summary>Applies the time-pass stimulus to every need system, then runs the frames that show it.</summary>
	private static void TimePasses(int aTimes)
	{
		for (int i = 0; i < aTimes; i++)
			NeedSystem.ApplyStimulusToAllNeedSystem("STIMULI-TIME_PASS");
		StandInEngine.RunFrames(2);
	}

	/// <summary>A spawner as the level holds it (ActorLogic with its bundle loader), loading a character.</summary>
	private static ActorLogic Spawn(string aCharacter, string aActor, ELevelType aLevel)
	{
		GameObject spawner = new GameObject(aCharacter + "Spawner");
		ActorLogic logic = spawner.AddComponent<ActorLogic>();
		logic.m_ActorBundleLoader = spawner.AddComponent<ActorBundleLoader>();
		logic.m_RivalNavmeshName = "Rival";
		logic.m_GaragePathNavmeshName = "GaragePath";
		logic.Init(aCharacter, aActor, aLevel);
		Assert.True(StandInEngine.RunUntil(() => logic.IsActorLoaded, 10));
		StandInEngine.Step();
		return logic;
	}

	private static Animator AnimatorOf(ActorLogic aLogic) { return aLogic.m_ActorBundleLoader.CurrentAnimator; }

	private static NeedSystem NeedsOf(ActorLogic aLogic) { return aLogic.GetComponent<NeedSystem>(); }

	private static int Need(ActorLogic aLogic, ENeedType aType) { return NeedsOf(aLogic).NeedsList.Find(n => n.need == (int)aType).currentValue; }

	[Fact]
	public void NeedsRiseWithTimeAndTheMoodAndSatisfactionFollow()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		NeedSystem needs = NeedsOf(tyrux);
		TimePassHandler timePass = new GameObject("TimePass").AddComponent<TimePassHandler>();
		timePass.Init();
		timePass.StartTimePass();
		int statusChanges = 0;
		Action counter = () => statusChanges++;
		TStatusIconConfigHelper.OnStatusChanged += counter;
		try
		{
			Assert.Equal("mood_hang_out", needs.CurrentMoods.Id);
			Assert.Equal(ESatisfactionLevel.SATISFIED, needs.CurrentSatisfactionLevel);

			StandInEngine.RunFrames(35);
			Assert.Equal((30, 30, 10), (Need(tyrux, ENeedType.EAT), Need(tyrux, ENeedType.WASH), Need(tyrux, ENeedType.REPAIR)));
			Assert.Equal("mood_hungry", needs.CurrentMoods.Id);
			Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

			StandInEngine.RunFrames(30);
			Assert.Equal(ESatisfactionLevel.NEUTRAL, needs.CurrentSatisfactionLevel);
			StandInEngine.RunFrames(30);
			Assert.Equal(ESatisfactionLevel.UNSATISFIED, needs.CurrentSatisfactionLevel);
			Assert.Equal(2, statusChanges);
		}
		finally
		{
			TStatusIconConfigHelper.OnStatusChanged -= counter;
		}
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheTreeOfTheMoodPlaysItsAnimationThenPauses()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		Animator animator = AnimatorOf(tyrux);
		Assert.False(animator.GetBool("IsHungry"));

		TimePasses(1);
		BlackBoardProject board = NeedsOf(tyrux).CurrentBlackBoard;
		Assert.Equal("IsHungry", board.GetValue(EBlackboardInformation.STATE));
		Assert.True(animator.GetBool("IsHungry"));
		StandInEngine.RunFrames(30);
		Assert.False(board.ContainsKey(EBlackboardInformation.WAITING));

		// The clip's end event; then the tree pauses for its blackboard's $hungryPause (2 s) and starts over.
		Assert.True(StandInEngine.RunUntil(() => board.ContainsKey(EBlackboardInformation.START_WAITING_TIME), 30));
		float pauseStart = (float)board.GetValue(EBlackboardInformation.START_WAITING_TIME);
		StandInEngine.RunFrames(55);
		Assert.Equal(pauseStart, (float)board.GetValue(EBlackboardInformation.START_WAITING_TIME));
		StandInEngine.RunFrames(10);
		Assert.True((float)board.GetValue(EBlackboardInformation.START_WAITING_TIME) >= pauseStart + 2f);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void CareInTheGarageChangesTheNeedsTheNextPlayStartsFrom()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		TimePasses(2);
		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.Step();
		Assert.Equal(100, Need(tyrux, ENeedType.REACT_TO_ITEM_SELECTION));

		// Leaving the level keeps the needs in the character state; a need that does not persist is kept at 0.
		StandInEngine.LoadScene("GarageInterior");
		StandInEngine.Step();
		CharacterStateManager state = CharacterStateManager.Instance;
		Assert.Equal(0, state.GetCharacterNeed("Tyrux", ENeedType.REACT_TO_ITEM_SELECTION).currentValue);

		ActorLogic inside = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_INTERIOR);
		inside.FeedInteract.TriggerFeedInteraction();
		StandInEngine.Step();
		Assert.Equal(20, state.GetCharacterNeed("Tyrux", ENeedType.EAT).currentValue);
		Assert.True(AnimatorOf(inside).GetCurrentAnimatorStateInfo(0).IsName("Eat"));

		StandInEngine.LoadScene("GaragePlayArea");
		PlayArea();
		tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		Assert.Equal((20, 60, 20, 0), (Need(tyrux, ENeedType.EAT), Need(tyrux, ENeedType.WASH), Need(tyrux, ENeedType.REPAIR), Need(tyrux, ENeedType.REACT_TO_ITEM_SELECTION)));
		Assert.Equal("mood_hungry", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.Equal(ESatisfactionLevel.SATISFIED, NeedsOf(tyrux).CurrentSatisfactionLevel);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheDinoReactsToTheReptoolArriving()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		Animator animator = AnimatorOf(tyrux);
		StandInEngine.RunFrames(2);
		Assert.False(animator.GetBool("IsHappy"));

		Spawn("Revvit", "RevvitDefault", ELevelType.GARAGE_PLAY_AREA);
		StandInEngine.RunFrames(2);
		Assert.True(animator.GetBool("IsHappy"));

		// The reaction lasts until its clip ends, then the dino idles; the reptool staying is no new change.
		StandInEngine.RunFrames(10);
		Assert.True(animator.GetBool("IsHappy"));
		Assert.True(StandInEngine.RunUntil(() => !animator.GetBool("IsHappy"), 30));
		Assert.Equal("IsIdle", NeedsOf(tyrux).CurrentBlackBoard.GetValue(EBlackboardInformation.STATE));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void TheDinoLooksAtTheItemSelectionWhileItIsOpen()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		Animator animator = AnimatorOf(tyrux);

		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_curious", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.True(animator.GetBool("IsCurious"));

		tyrux.ApplyStimuli("STIMULI-CLOSE_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_hang_out", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.False(animator.GetBool("IsCurious"));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void DirtAndDamageShowTheWashAndRepairNeeds()
	{
		Load();
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		Material body = tyrux.m_ActorBundleLoader.DataMesh.m_MeshRenderer.materials[0];
		Assert.Equal(0f, body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND));

		TimePasses(2);
		Assert.Equal(Mathf.Log10(0.6f * 9f + 1f), body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND), 4);
		Assert.Equal(0.2f, AnimatorOf(tyrux).GetFloat(BTAnimController.NEED_REPAIR_FLOAT), 4);

		// In the garage the handlers read the needs kept by character name.
		StandInEngine.LoadScene("GarageInterior");
		ActorLogic inside = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_INTERIOR);
		StandInEngine.Step();
		body = inside.m_ActorBundleLoader.DataMesh.m_MeshRenderer.materials[0];
		Assert.Equal(Mathf.Log10(0.6f * 9f + 1f), body.GetFloat(ActorBundleLoader.DIRTY_TEXTURE_BLEND), 4);
		Assert.Equal(0.2f, AnimatorOf(inside).GetFloat(BTAnimController.NEED_REPAIR_FLOAT), 4);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void StimuliFollowTheirCharacterListAndWaitWhileTheAiIsOff()
	{
		Load(("stimuli_revvit_only", typeof(TStimuli), "{\"name\":\"REVVIT_ONLY\",\"stimulus\":[{\"need\":1,\"value\":10,\"applyAllCharacter\":false,\"character\":[\"revvit\"]}]}"),
			("stimuli_tyrux_only", typeof(TStimuli), "{\"name\":\"TYRUX_ONLY\",\"stimulus\":[{\"need\":1,\"value\":10,\"applyAllCharacter\":false,\"character\":[\"tyrux\"]}]}"));
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		NeedSystem needs = NeedsOf(tyrux);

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
		Assert.False(needs.CurrentBlackBoard.ContainsKey(EBlackboardInformation.STATE));
		needs.ResumeAI();
		StandInEngine.RunFrames(2);
		Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

		// Turned off, the stimuli wait and apply together once it is on again.
		needs.Deactivate();
		TimePasses(2);
		Assert.Equal(10, Need(tyrux, ENeedType.EAT));
		needs.Activate();
		StandInEngine.Step();
		Assert.Equal(70, Need(tyrux, ENeedType.EAT));
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ATieKeepsTheMoodAndAMoodWithoutItsTreeKeepsTheTreeThatRuns()
	{
		Load(("mood_hang_out", typeof(TMoods), "{\"need\":0,\"behaviorTree\":\"bt_missing\"}"));
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		NeedSystem needs = NeedsOf(tyrux);
		Assert.Equal("mood_hang_out", needs.CurrentMoods.Id);
		Assert.Null(needs.CurrentBlackBoard);

		TimePasses(4);
		Assert.Equal(100, Need(tyrux, ENeedType.EAT));
		Assert.True(AnimatorOf(tyrux).GetBool("IsHungry"));

		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_hungry", needs.CurrentMoods.Id);

		Load(("mood_hang_out", typeof(TMoods), "{\"need\":0,\"behaviorTree\":\"bt_hang_out\"}"),
			("mood_curious", typeof(TMoods), "{\"need\":8,\"behaviorTree\":\"bt_missing\"}"));
		PlayArea();
		tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);
		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.RunFrames(2);
		Assert.Equal("mood_curious", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.Equal("root_hang_out", NeedsOf(tyrux).CurrentBehaviorRootDebug.DisplayName);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void SatisfactionIsTheLevelMostNeedsAreIn()
	{
		Load();
		List<TNeeds> Needs(params int[] aValues)
		{
			List<TNeeds> list = new List<TNeeds>();
			foreach (int value in aValues)
			{
				TNeeds need = NeedsUtil.Clone(NeedsUtil.GetNeedsById("need_eat"));
				need.currentValue = value;
				list.Add(need);
			}
			return list;
		}

		Assert.Equal(ESatisfactionLevel.SATISFIED, SatisfactionLevelUtil.ComputeSatisfactionLevel(null));
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(new List<TNeeds> { NeedsUtil.GetNeedsById("need_hang_out") }));
		Assert.Equal(ESatisfactionLevel.UNSATISFIED, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(80, 90, 10)));
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(0, 100, 50)));
		Assert.Equal(ESatisfactionLevel.NEUTRAL, SatisfactionLevelUtil.ComputeSatisfactionLevel(Needs(50, 60, 0)));
	}

	[Fact]
	public void LeavesTriggerStimuliAndAMissingTemplateFailsTheLeaf()
	{
		Load(("fn_trigger_stimuli", typeof(TBehaviorTreeFunction), "{\"location\":\"StimuliFunction\",\"functionName\":\"TriggerStimuli\",\"parameters\":[\"stimuliTemplateName\"]}"),
			("act_close_selection", typeof(TBehaviorTreeActuator), "{\"function\":\"fn_trigger_stimuli\",\"parameters\":[{\"paramName\":\"stimuliTemplateName\",\"paramValue\":\"STIMULI-CLOSE_ITEM_SELECTION\"}]}"),
			("act_no_anim", typeof(TBehaviorTreeActuator), "{\"function\":\"fn_set_state\",\"parameters\":[{\"paramName\":\"state\",\"isTemplate\":true,\"templateId\":\"anim_missing\"}]}"),
			("root_curious", typeof(TBehaviorTreeRoot), "{\"name\":\"root_curious\",\"childNode\":[\"act_set_state_curious\",\"act_close_selection\",\"act_no_anim\"]}"));
		PlayArea();
		ActorLogic tyrux = Spawn("Tyrux", "TyruxDefault", ELevelType.GARAGE_PLAY_AREA);

		tyrux.ApplyStimuli("STIMULI-OPEN_ITEM_SELECTION");
		StandInEngine.Step();
		BehaviorRoot root = NeedsOf(tyrux).CurrentBehaviorRootDebug;
		Assert.Equal(new[] { EBehaviorStatus.SUCCESS, EBehaviorStatus.SUCCESS, EBehaviorStatus.FAILURE }, root.ListChildDebug.ConvertAll(n => n.Status));
		Assert.Equal(EBehaviorStatus.FAILURE, root.Status);

		StandInEngine.Step();
		Assert.Equal(0, Need(tyrux, ENeedType.REACT_TO_ITEM_SELECTION));
		Assert.Equal("mood_hang_out", NeedsOf(tyrux).CurrentMoods.Id);
		Assert.Empty(StandInEngine.Errors);
	}
}
