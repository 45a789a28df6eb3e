/*
 * Applies XP gains to a character. When the computed level changes, it reports the new level,
 * raises OnCharacterLevelUp, and hands out one body part level per level gained, preferring the
 * parts the player interacted with most. Saved state lives in CharacterProfiles, levels come from
 * CharacterLevelUtil, and body part caps from BodyPartLevelUtil. AddXp ends with
 * CharacterProfiles.SaveAll whether or not the level changed.
 */
using UnityEngine;
using BelmeZa;
using System;
using System.Collections.Generic;

public class CharacterLevelManager : MonoSingleton<CharacterLevelManager>
{
    /// <summary>
    /// Both events start with an empty handler, so they can be invoked without a null check.
    /// </summary>
    public event Action<string, int> OnCharacterLevelUp = (a, b) => { };
    public event Action<string, EBodyPartType, int> OnBodyPartLevelUp = (a, b, c) => { };

    /// <summary>
    /// Compares the level before and after adding aXp. A negative gain that lowers the level gives
    /// a negative difference, and the distribution loop then runs zero times.
    /// </summary>
    public void AddXp(string aCharacterUniqueName, int aXp)
    {                       
        int tPreviousXp = CharacterProfiles.Instance.GetCharacterXP(aCharacterUniqueName);
        int tCurrentCharLevel = CharacterLevelUtil.GetCurrentLevel(aCharacterUniqueName, tPreviousXp);

        int tCurrentXp = tPreviousXp + aXp;
        CharacterProfiles.Instance.SetCharacterXP(aCharacterUniqueName, tCurrentXp);

        int tNewCharLevel = CharacterLevelUtil.GetCurrentLevel(aCharacterUniqueName, tCurrentXp);
        if( tNewCharLevel != tCurrentCharLevel )
        {
            AnalyticsUtils.ReportCharacterLevel( aCharacterUniqueName, tNewCharLevel );

            OnCharacterLevelUp(aCharacterUniqueName, tNewCharLevel);

            // Every time Dino Level Up, the BodyPart get level
            int tLevelDifference = (tNewCharLevel - tCurrentCharLevel);

            LevelUpBodyPart(aCharacterUniqueName, tLevelDifference);
        }
        
        CharacterProfiles.Instance.SaveAll();
    }

    /// <summary>
    /// Each point is re-evaluated against the saved levels, so a part that reaches its cap on one
    /// point is skipped for the next. When every part is capped, the remaining points are dropped.
    /// </summary>
    private void LevelUpBodyPart(string aCharacterUniqueName, int aNbPointToSet)
    {
        List<int> tBodyPartList = BodyPartLevelUtil.GetBodyPartTypeForCharacter(aCharacterUniqueName);
        List<BodyPartInfo> tBodyPartInfoList = new List<BodyPartInfo>();

        // List body part level and interaction count
        foreach (int tBodyPartType in tBodyPartList)
        {
            // Interaction counts are keyed by the enum name, while body part levels are keyed by
            // the numeric type as a string.
            int tInteractionCount = CharacterProfiles.Instance.GetCharacterBodyPartInteractionCount(aCharacterUniqueName, ((EBodyPartType)tBodyPartType).ToString());

            tBodyPartInfoList.Add(new BodyPartInfo(tBodyPartType, tInteractionCount));
        }

        // Sort with interaction count descending
        tBodyPartInfoList.Sort(BodyPartInteractionCountDescendingSort);

        // Point to set
        for (int i = 0; i < aNbPointToSet; i++)
        {
            List<BodyPartInfo> tBodyPartToLevelUp = new List<BodyPartInfo>();

            // Because the list is sorted by count descending, the first part that is not capped
            // sets the maximum, even at zero, and only later parts with an equal count join. The
            // candidates are therefore all uncapped parts tied at the highest count. For example,
            // counts 7, 7 and 3 give the two parts with 7.
            int tCurrentMaxInteractionCount = 0;

            // Search BodyParts to level up
            foreach (BodyPartInfo tBodyPartInfo in tBodyPartInfoList)
            {
                if (IsBodyPartLevelMax(aCharacterUniqueName, tBodyPartInfo))
                {
                    continue;
                }

                if (tBodyPartInfo.m_InteractionCount > tCurrentMaxInteractionCount)
                {
                    tCurrentMaxInteractionCount = tBodyPartInfo.m_InteractionCount;

                    tBodyPartToLevelUp.Add(tBodyPartInfo);
                }
                else if (tCurrentMaxInteractionCount == tBodyPartInfo.m_InteractionCount)
                {
                    tBodyPartToLevelUp.Add(tBodyPartInfo);
                }
                else
                {
                    continue;
                }
            }

            // List not Empty : Level Up            
            if (tBodyPartToLevelUp.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so each tied candidate is
                // equally likely.
                BodyPartInfo tBodyPart = tBodyPartToLevelUp[UnityEngine.Random.Range(0, tBodyPartToLevelUp.Count)];

                int tCurrentBodyPartLevel = CharacterProfiles.Instance.GetCharacterBodyPartLevel(aCharacterUniqueName, tBodyPart.m_BodyPartType.ToString());
                int tNewBodyPartLevel = tCurrentBodyPartLevel + 1;

                AnalyticsUtils.ReportBodyPartLevel( aCharacterUniqueName,((EBodyPartType)tBodyPart.m_BodyPartType).ToString(), tNewBodyPartLevel );

                CharacterProfiles.Instance.SetCharacterBodyPartLevel(aCharacterUniqueName, tBodyPart.m_BodyPartType.ToString(), tNewBodyPartLevel);

                OnBodyPartLevelUp(aCharacterUniqueName, (EBodyPartType)(tBodyPart.m_BodyPartType), tNewBodyPartLevel);
            }
        }
    }

    /// <summary>
    /// Treats a missing template (max level -1) as capped, so such a part is never chosen.
    /// Otherwise a part is capped once its saved level reaches the number of consecutive configured
    /// levels.
    /// </summary>
    private bool IsBodyPartLevelMax(string aCharacterUniqueName, BodyPartInfo aBodyPart)
    {
        int tMaxLevel = BodyPartLevelUtil.GetBodyPartMaxLevel(aCharacterUniqueName, (EBodyPartType)aBodyPart.m_BodyPartType);

        if (tMaxLevel == -1)
        {
            return true;
        }

        int tCurrentLevel = CharacterProfiles.Instance.GetCharacterBodyPartLevel(aCharacterUniqueName, aBodyPart.m_BodyPartType.ToString());

        return (tMaxLevel <= tCurrentLevel);
    }

    /// <summary>
    /// Holds a body part type with an interaction count read once, before any points are handed
    /// out.
    /// </summary>
    class BodyPartInfo
    {
        public int m_BodyPartType = -1;
        public int m_InteractionCount;

        public BodyPartInfo(int aBodyPartType, int aInteractionCount)
        {
            m_BodyPartType = aBodyPartType;
            m_InteractionCount = aInteractionCount;
        }
    }

    /// <summary>
    /// Negating the ascending comparison gives descending order by interaction count.
    /// </summary>
    private int BodyPartInteractionCountDescendingSort(BodyPartInfo a, BodyPartInfo b)
    {
        return -a.m_InteractionCount.CompareTo(b.m_InteractionCount);
    }
   
    protected override void Init()
    {

    }
}
