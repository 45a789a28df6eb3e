/*
 * Answers questions about the body parts in a character's level template: which body part types it
 * has, the stat entry for a level, how many consecutive levels are configured, and a stat's
 * effective value. Templates are reached through CharacterLevelUtil.GetCharacterLevelTemplate and
 * then TBodyPartConfigHelper. TryGetStatValue combines a base stat template with the per-level
 * stat template for the body part level saved in CharacterProfiles. GetBodyPartMaxLevel sorts the
 * template's level list in place, so it reorders shared template data each time it is called.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BelmeZa;
using com.garrarel.dinotrux.character.bodypart;
using com.garrarel.dinotrux.character.level;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;

public class BodyPartLevelUtil
{
    #region CHARACTER LEVEL

    /// <summary>
    /// Returns the distinct bodyPartType values in first-seen order. For example, parts with types
    /// 2, 5 and 2 give [2, 5]. Returns an empty list when the template or its bodyParts is missing.
    /// </summary>
    public static List<int> GetBodyPartTypeForCharacter(string aCharacterUniqueName)
    {
        List<int> tResult = new List<int>();

        TCharacterLevel tCharacterLevel = CharacterLevelUtil.GetCharacterLevelTemplate(aCharacterUniqueName);

        if (tCharacterLevel != null && tCharacterLevel.bodyParts != null)
        {
            foreach (string tBodyPartId in tCharacterLevel.bodyParts)
            {
                TBodyPart tBodyPart = TBodyPartConfigHelper.GetBodyPartById(tBodyPartId);

                if (!tResult.Contains(tBodyPart.bodyPartType))
                {
                    tResult.Add(tBodyPart.bodyPartType);
                }
            }
        }

        return tResult;
    }

    /// <summary>
    /// Needs an exact level match. Returns null when the body part template or that level's entry
    /// is missing.
    /// </summary>
    public static BodyPartLevelStat GetBodyPartLevelStat(string aCharacterUniqueName, EBodyPartType aBodyPartType, int aLevel)
    {
        TBodyPart tBodyPartTemplate = GetBodyPartTemplate(aCharacterUniqueName, aBodyPartType);

        if (tBodyPartTemplate == null)
        {
            return null;
        }

        BodyPartLevelStat tBodyPartLevelStat = tBodyPartTemplate.bodyPartLevelStats.Find(x => 
            x.level == aLevel
        );

        if (tBodyPartLevelStat == null)
        {
            return null;
        }

        return tBodyPartLevelStat;
    }

    /// <summary>
    /// Returns -1 when there is no template. Otherwise it counts consecutive levels from 1. Sorted
    /// levels [1,2,3,5] give 3, because 5 is not the expected 4. Levels [2,3] give 1, and an empty
    /// list also gives 1.
    /// </summary>
    public static int GetBodyPartMaxLevel(string aCharacterUniqueName, EBodyPartType aBodyPartType)
    {
        TBodyPart tBodyPartTemplate = GetBodyPartTemplate(aCharacterUniqueName, aBodyPartType);

        if (tBodyPartTemplate == null)
        {
            return -1;
        }

        // Sort stats by level, ascending
        tBodyPartTemplate.bodyPartLevelStats.Sort(SortBodyPartLevel);

        // Should start at 1, so we can fail if list is corrupted
        // The real per level bodypart config should start at level 1 
        int maxLevel = 1; 
        int expectedLevel = 1;

        foreach (BodyPartLevelStat aStat in tBodyPartTemplate.bodyPartLevelStats)
        {
            if (aStat.level == expectedLevel)
            {
                maxLevel = expectedLevel;

                expectedLevel += 1;
            }
            else
            {
                // If there is too much level defined
                // Return the highest level before the break in list
                return maxLevel;
            }
        }

        return maxLevel;
    }

    /// <summary>
    /// Returns the first body part in the character's level template whose type equals aBodyPart,
    /// or null when the character has no template or no such part.
    /// </summary>
    public static TBodyPart GetBodyPartTemplate(string aCharacterUniqueName, EBodyPartType aBodyPart)
    {
        TCharacterLevel tLevel = CharacterLevelUtil.GetCharacterLevelTemplate(aCharacterUniqueName);

        if (tLevel == null)
        {
            return null;
        }

        List<TBodyPart> tListBodyPart = TBodyPartConfigHelper.GetListBodyPartById(tLevel.bodyParts);

        TBodyPart tResult = tListBodyPart.Find(x => (x.bodyPartType == (int)aBodyPart));

        if (tResult == null)
        {
            return null;
        }

        return tResult;
    }

    private static int SortBodyPartLevel(BodyPartLevelStat a, BodyPartLevelStat b)
    {
        return a.level.CompareTo(b.level);
    }

    /// <summary>
    /// Returns false, leaving aValue untouched, when the template, the base stat template, the base
    /// stat entry or the level entry is missing. Each matching level entry is applied to the base
    /// value, never to a previous result, and the last match wins. With base 10: ADD 5 gives 15,
    /// MULTIPLE 1.5 gives 15, SET 7 gives 7. When a level template exists but has no entry of the
    /// stat type, it returns true and aValue is unchanged.
    /// </summary>
    public static bool TryGetStatValue(string aCharacterUniqueName, EBodyPartType aBodyPartType, EBodyPartStatType aBodyPartStatType, ref float aValue)
    {
        float defaultValue = 0;

        var tBodyPart = GetBodyPartTemplate(aCharacterUniqueName, aBodyPartType);
        if (tBodyPart == null)
        {
            return false;
        }

        var tBodyPartBaseStatTemplate = (TBodyPartStat)TemplateManager.Instance.TemplateCache.Get(tBodyPart.bodyPartBaseStats);
        if (tBodyPartBaseStatTemplate == null)
        {
            return false;
        }

        var tBaseBodyPartStat = tBodyPartBaseStatTemplate.bodyPartStat.Find(x =>
            x.statType == (int)aBodyPartStatType
        );
        if (tBaseBodyPartStat == null)
        {
            return false;
        }
        defaultValue = tBaseBodyPartStat.value;

        // The level is looked up with the enum's numeric value as a string, the same key that
        // CharacterLevelManager uses when it saves levels.
        int tCharacterBodyPartLevel = CharacterProfiles.Instance.GetCharacterBodyPartLevel(aCharacterUniqueName, ((int)aBodyPartType).ToString());
        if (tCharacterBodyPartLevel == 0) // If the player do not have a character, fallback to level 1
        {
            tCharacterBodyPartLevel = 1;
        }
        BodyPartLevelStat tBodyPartLevelStat = GetBodyPartLevelStat(aCharacterUniqueName, aBodyPartType, tCharacterBodyPartLevel);
        if (tBodyPartLevelStat == null)
        {
            return false;
        }

        var tBodyPartStatTemplate = (TBodyPartStat)TemplateManager.Instance.TemplateCache.Get(tBodyPartLevelStat.bodyPartStat);
        // With no per-level stat template, the base value is used as is and the call still
        // succeeds.
        if (tBodyPartStatTemplate == null)
        {
            aValue = defaultValue;
            return true;
        }

        foreach (var tBodyPartStat in tBodyPartStatTemplate.bodyPartStat)
        {
            if (tBodyPartStat.statType == (int)aBodyPartStatType)
            {
                switch (tBodyPartStat.applierType)
                {
                    case (int)allalor.common.stat.EStatApplier.ALLALOR_STAT_ADD:
                        aValue = defaultValue + tBodyPartStat.value;
                        break;
                    case (int)allalor.common.stat.EStatApplier.ALLALOR_STAT_MULTIPLE:
                        aValue = defaultValue * tBodyPartStat.value;
                        break;
                    case (int)allalor.common.stat.EStatApplier.ALLALOR_STAT_SET:
                        aValue = tBodyPartStat.value;
                        break;
                    default:
                        aValue = defaultValue;
                        break;
                }
            }
        }
        return true;
    }
    
    #endregion
}
