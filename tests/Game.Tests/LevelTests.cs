/*
 * Checks that experience added to a character raises its level as thresholds are passed, and that
 * each level gained gives one body-part point. Templates are loaded for one character, two body
 * parts with three levels each, and a level table. The profiles singleton is created and a frame
 * is stepped before the level manager is fetched. The manager's two events are recorded in lists,
 * which the asserts compare after each AddXp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.bodypart;
using com.garrarel.dinotrux.character.level;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void AddXpCrossesLevelsAtTheThresholdsAndHandsOutBodyPartPoints()
	{
		StandInEngine.Reset();
		StandInEngine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "level-tests-" + Guid.NewGuid().ToString("N"));
		// The level entries are listed out of order (3, 1, 2, 4), so the expected level-ups hold
		// only if each entry is found by its level field rather than its position; level 4, the
		// last, carries -1.
		GameTemplates.Load(
			("ty", typeof(TCharacter), "{\"name\":\"Ty\"}"),
			("jaw", typeof(TBodyPart), "{\"bodyPartType\":3,\"bodyPartLevelStats\":[{\"level\":1},{\"level\":2},{\"level\":3}]}"),
			("tail", typeof(TBodyPart), "{\"bodyPartType\":2,\"bodyPartLevelStats\":[{\"level\":1},{\"level\":2},{\"level\":3}]}"),
			("tylevels", typeof(TCharacterLevel), "{\"characterId\":\"ty\",\"bodyParts\":[\"jaw\",\"tail\"],\"characterLevelInfo\":[" +
				"{\"level\":3,\"xpToUnlockNextLevel\":300},{\"level\":1,\"xpToUnlockNextLevel\":100},{\"level\":2,\"xpToUnlockNextLevel\":200},{\"level\":4,\"xpToUnlockNextLevel\":-1}]}"));
		CharacterProfiles profiles = MonoSingleton<CharacterProfiles>.Instance;
		// Stepping a frame lets the profiles object finish starting up before the level manager
		// that works with it is created.
		StandInEngine.Step();
		CharacterLevelManager manager = MonoSingleton<CharacterLevelManager>.Instance;
		List<int> levelUps = new List<int>();
		List<(EBodyPartType, int)> points = new List<(EBodyPartType, int)>();
		manager.OnCharacterLevelUp += (aName, aLevel) => levelUps.Add(aLevel);
		manager.OnBodyPartLevelUp += (aName, aPart, aLevel) => points.Add((aPart, aLevel));
		// Three interactions make the jaw the most used part, so it receives the points first.
		profiles.IncreaseCharacterBodyPartInteractionCount("Ty", EBodyPartType.JAW.ToString(), 3);

		// 99 stays under the first threshold of 100, so no event fires.
		manager.AddXp("Ty", 99);
		Assert.Empty(levelUps);

		// 300 XP passes the 100 and 200 thresholds at once: one event, one point per level gained,
		// both to the most used part.
		manager.AddXp("Ty", 201);
		Assert.Equal(new[] { 3 }, levelUps);
		// Each point is recorded as the part and the level it reaches: the jaw goes to 2, then to
		// 3.
		Assert.Equal(new[] { (EBodyPartType.JAW, 2), (EBodyPartType.JAW, 3) }, points);

		// The jaw is at its last level, so the next point goes to the tail.
		manager.AddXp("Ty", 300);
		Assert.Equal(new[] { 3, 4 }, levelUps);
		// The jaw has only three levels and is now at 3, so the fourth level's point raises the
		// tail to 2.
		Assert.Equal((EBodyPartType.TAIL, 2), points[2]);
		// XP accumulates across calls: 99 + 201 + 300 = 600.
		Assert.Equal(600, profiles.GetCharacterXP("Ty"));
		Assert.Empty(StandInEngine.Errors);
	}
}
