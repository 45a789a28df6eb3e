/*
 * GameTemplates loads templates into the template cache through the real TemplateLoader, serving
 * the JSON from memory. The helper tests then read the values back through the static config
 * helpers. Each Load replaces the whole cache, so a test sees only what it loaded last.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.config.spawnable;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.level;
using Xunit;

/// <summary>Puts game templates in an emptied template cache through the real template loader.</summary>
public static class GameTemplates
{
	/// <summary>
	/// Called with no arguments, it only empties the cache. The experience test uses this to see
	/// behaviour with no config.
	/// </summary>
	public static void Load(params (string id, Type type, string json)[] aTemplates)
	{
		TemplateManager.Instance.TemplateCache.Clear();
		MemoryJsonLoader loader = new MemoryJsonLoader();
		List<CensusItem> items = new List<CensusItem>();
		foreach (var t in aTemplates)
		{
			// The id is spliced in as the first key, so the JSON must start with "{" and hold at
			// least one key. For example, ("xp", type, "{\"a\":1}") becomes {"id":"xp","a":1}.
			loader.Files[t.id + ".json"] = "{\"id\":\"" + t.id + "\"," + t.json.Substring(1);
			// The item's path is the same id + ".json" key, and the class name is the type's full
			// name, which the loader uses to pick the class.
			items.Add(allalor.common.json.JSON.FromJson<CensusItem>("{\"id\":\"" + t.id + "\",\"path\":\"" + t.id + ".json\",\"version\":1,\"canonicalName\":\"" + t.type.FullName + "\",\"type\":\"TEMPLATE\"}"));
		}
		CensusItemLoader<Template>.ILoadingState done = null;
		new TemplateLoader(1).Load(items, loader, state => done = state, (item, template) => { });
		// If any template failed to load, the calling test fails here.
		Assert.True(done.Success);
	}
}

public class TemplateHelperTests
{
	[Fact]
	public void ExperienceBonusMultipliesOrAddsByTheSatisfactionLevel()
	{
		GameTemplates.Load();
		// With no experience config loaded, the bonus leaves 7 unchanged.
		Assert.Equal(7, TExperienceConfigHelper.ProcessBonusExperiece(7, ESatisfactionLevel.SATISFIED));

		GameTemplates.Load(("xp", typeof(TExperienceConfig), "{\"dinoHitRockExperience\":10,\"satisfactionLevelBonus\":[" +
			"{\"satisfactionLevel\":2,\"isMultiplier\":true,\"bonusExperience\":1.5}," +
			"{\"satisfactionLevel\":0,\"isMultiplier\":false,\"bonusExperience\":-4}]}"));

		// SATISFIED takes the multiplier entry, 10 × 1.5 = 15. UNSATISFIED adds −4, giving 6.
		// NEUTRAL has no entry and stays at 10, as the entries for levels 2 and 0 are expected to
		// work.
		Assert.Equal(15, TExperienceConfigHelper.GetExperienceDinoHitRock(ESatisfactionLevel.SATISFIED));
		Assert.Equal(6, TExperienceConfigHelper.GetExperienceDinoHitRock(ESatisfactionLevel.UNSATISFIED));
		Assert.Equal(10, TExperienceConfigHelper.GetExperienceDinoHitRock(ESatisfactionLevel.NEUTRAL));
	}

	[Fact]
	public void RockCrackIsTheLowestStageAtOrAboveTheHealthLeft()
	{
		// The stages are listed out of order. The lookup picks the lowest percentageHealth at or
		// above the health left: 0.9 matches none, 0.75 gets 0.3, 0.3 gets the 0.5 stage (0.6),
		// and 0 gets the 0.25 stage (1).
		GameTemplates.Load(("rockconfig", typeof(TSpawnableRockConfig), "{\"rockCracks\":[" +
			"{\"percentageHealth\":0.75,\"value\":0.3},{\"percentageHealth\":0.25,\"value\":1},{\"percentageHealth\":0.5,\"value\":0.6}]}"));

		Assert.Null(TSpawnableRockConfigHelper.GetRockCrackByPercentage(0.9f));
		Assert.Equal(0.3f, TSpawnableRockConfigHelper.GetRockCrackByPercentage(0.75f).value);
		Assert.Equal(0.6f, TSpawnableRockConfigHelper.GetRockCrackByPercentage(0.3f).value);
		Assert.Equal(1f, TSpawnableRockConfigHelper.GetRockCrackByPercentage(0f).value);
	}

	[Fact]
	public void NeedValuesStayWithinBoundsOnACopyOfTheTemplate()
	{
		GameTemplates.Load(("hunger", typeof(TNeeds), "{\"need\":1,\"currentValue\":50,\"minValue\":0,\"maxValue\":100}"));
		TNeeds template = NeedsUtil.GetNeedsById("hunger");
		// AddValue works on the clone and clamps to the bounds: 50 + 80 gives 100, then 100 − 130
		// gives 0. The cached template keeps 50, and the clone keeps the Id.
		TNeeds need = NeedsUtil.Clone(template);

		NeedsUtil.AddValue(80, need);
		Assert.Equal(100, need.currentValue);
		NeedsUtil.AddValue(-130, need);
		Assert.Equal(0, need.currentValue);
		Assert.Equal(50, template.currentValue);
		Assert.Equal("hunger", need.Id);
	}
}
