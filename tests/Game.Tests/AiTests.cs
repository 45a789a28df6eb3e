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
		("anim_", typeof(TAnimationBool)), ("animbehavior_", typeof(TAnimationBehavior)), ("need_", typeof(TNeeds)),
		("mood_", typeof(TMoods)), ("behavior_", typeof(TBehavior)), ("reaction_", typeof(TReactionToItem)),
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

	/// <summary>The play area's objects the actors look up.</summary>
	private static void PlayArea()
	{
		new GameObject("DragSpringJoint").AddComponent<DragJoint>();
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
}
