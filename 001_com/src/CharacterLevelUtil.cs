/*
 * Maps a character's total XP onto the entries of its level template. Each entry's
 * xpToUnlockNextLevel is the XP span of that level, and -1 marks the last level. Each lookup that
 * walks the list first sorts characterLevelInfo in place by ascending level. It then subtracts or
 * adds spans until the running total turns negative or the -1 marker is reached. A missing
 * template gives -1, except in GetCurrentLevel, which falls back to level 1.
 */
using System;

using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.level;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using UnityEngine;

public class CharacterLevelUtil
{
    #region CHARACTER LEVEL

    /// <summary>
    /// Also falls back to 1 when the level list is empty, because the lookup then returns null.
    /// </summary>
    public static int GetCurrentLevel(string aCharacterUniqueName, int aTotalXp)
    {
        CharacterLevelInfo aCharLevelInfo = GetCharacterLevelInfoByTotalXp(aCharacterUniqueName, aTotalXp);

        if( aCharLevelInfo != null ) 
        {
            return aCharLevelInfo.level;
        }    

        return 1;
    }

    private static int CharacterLevelInfoSort(CharacterLevelInfo a, CharacterLevelInfo b)
    {
        return a.level.CompareTo(b.level);
    }

    public static TCharacterLevel GetCharacterLevelTemplate(string aCharacterUniqueName)
    {
        return TCharacterLevelHelper.GetCharacterLevelByCharacterName(aCharacterUniqueName);
    }
        
    /// <summary>
    /// Example with spans L1=100, L2=200, L3=-1. For 250 XP: 250-100=150, then 150-200=-50 is
    /// negative, so the result is L2. For 300 XP the total reaches exactly 0 after L2 and is not
    /// negative, so it moves on to L3 and stops at the -1 marker. Without a marker, XP beyond every
    /// span yields the last entry.
    /// </summary>
    private static CharacterLevelInfo GetCharacterLevelInfoByTotalXp(string aCharacterUniqueName, int aTotalXp)
    {
        TCharacterLevel tCharacterLevelTemplate = GetCharacterLevelTemplate(aCharacterUniqueName);

        if (tCharacterLevelTemplate == null)
        {
            return null;
        }

        int tTotalXp = aTotalXp;

        // Sort in ascending order        
        tCharacterLevelTemplate.characterLevelInfo.Sort(CharacterLevelInfoSort);

        CharacterLevelInfo tResult = null;

        // For each level
        for (int i = 0; i < tCharacterLevelTemplate.characterLevelInfo.Count; i++)
        {
            tResult = tCharacterLevelTemplate.characterLevelInfo[i];

            tTotalXp -= tResult.xpToUnlockNextLevel;

            // Due to subtraction, if negative, we found the current level
            if (tTotalXp < 0)
            {
                return tResult;
            }

            // If XP needed for next level is -1, we found the max level
            if (tResult.xpToUnlockNextLevel == -1)
            {
                return tResult;
            }
        }

        return tResult;
    }

    /// <summary>
    /// Returns the XP still missing for the next level. With the spans above, 250 XP gives 50.
    /// Returns -1 at the last level, and 0 when the list runs out or is empty without reaching a -1
    /// marker.
    /// </summary>
    public static int GetXpNeededForNextLevel(string aCharacterUniqueName, int aTotalXp)
    {
        TCharacterLevel tCharacterLevelTemplate = GetCharacterLevelTemplate( aCharacterUniqueName );

        if( tCharacterLevelTemplate == null )
        {
            return -1;
        }
        
        // Sort in ascending order        
        tCharacterLevelTemplate.characterLevelInfo.Sort( CharacterLevelInfoSort );

        int tTotalXp = aTotalXp;

        CharacterLevelInfo tResult = null;

        // For each level
        for (int i = 0; i < tCharacterLevelTemplate.characterLevelInfo.Count; i++)
        {
            tResult = tCharacterLevelTemplate.characterLevelInfo[i];

            tTotalXp -= tResult.xpToUnlockNextLevel;

            // Due to subtraction, if negative, we found the current level
            if (tTotalXp < 0)
            {
                return Mathf.Abs( tTotalXp );
            }

            // If XP needed for next level is -1, we found the max level
            if (tResult.xpToUnlockNextLevel == -1)
            {
                return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the XP total at which the current level began. With the spans above, 250 XP gives
    /// 100, the L1 span added before the L2 check turns negative. Returns -1 at the last level.
    /// </summary>
    public static int GetTotalXpNeededForCurrentLevel(string aCharacterUniqueName, int aTotalXp)
    {
        TCharacterLevel tCharacterLevelTemplate = GetCharacterLevelTemplate( aCharacterUniqueName );

        if( tCharacterLevelTemplate == null )
        {
            return -1;
        }
        
        // Sort in ascending order        
        tCharacterLevelTemplate.characterLevelInfo.Sort( CharacterLevelInfoSort );

        int tTotalXp = aTotalXp;
        int tTotalNeededXp = 0;
        CharacterLevelInfo tResult = null;

        // For each level
        for (int i = 0; i < tCharacterLevelTemplate.characterLevelInfo.Count; i++)
        {
            tResult = tCharacterLevelTemplate.characterLevelInfo[i];

            tTotalXp -= tResult.xpToUnlockNextLevel;

            // Due to subtraction, if negative, we found the current level
            if (tTotalXp < 0)
            {
                return Mathf.Abs( tTotalNeededXp );
            }

            // Added only after the negative check, so the span of the current level is not
            // included.
            tTotalNeededXp += tResult.xpToUnlockNextLevel;

            // If XP needed for next level is -1, we found the max level
            if (tResult.xpToUnlockNextLevel == -1)
            {
                return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the cumulative XP at the end of aCurrentLevel. With the spans above, level 2 gives
    /// 100+200=300. Returns -1 when the level is not found, which covers a missing template, or
    /// when a -1 span comes up first, including when aCurrentLevel is the last level.
    /// </summary>
    public static int GetTotalXpNeededForNextLevel(string aCharacterUniqueName, int aCurrentLevel)
    {
        TCharacterLevel tCharacterLevelTemplate = GetCharacterLevelTemplate( aCharacterUniqueName );
        CharacterLevelInfo tCurrentLevelInfo = GetCharacterLevelInfoByLevel( aCharacterUniqueName, aCurrentLevel );

        if( tCurrentLevelInfo == null )
        {
            return -1;
        }
        
        // Sort in ascending order        
        tCharacterLevelTemplate.characterLevelInfo.Sort( CharacterLevelInfoSort );

        int tTotalNeededXp = 0;
        CharacterLevelInfo tResult = null;

        // For each level
        for (int i = 0; i < tCharacterLevelTemplate.characterLevelInfo.Count; i++)
        {
            tResult = tCharacterLevelTemplate.characterLevelInfo[i];

            // If XP needed for next level is -1, we found the max level
            if (tResult.xpToUnlockNextLevel == -1)
            {
                return -1;
            }

            tTotalNeededXp += tResult.xpToUnlockNextLevel;

            if (tResult.level == aCurrentLevel)
            {
                return tTotalNeededXp;
            }
        }

        return tTotalNeededXp;
    }
    

    /// <summary>
    /// Returns the first entry whose level matches exactly, or null when the template or the level
    /// is missing.
    /// </summary>
    public static CharacterLevelInfo GetCharacterLevelInfoByLevel(string aCharacterUniqueName, int aLevel)
    {
        TCharacterLevel tCharacterLevelTemplate = GetCharacterLevelTemplate(aCharacterUniqueName);

        if (tCharacterLevelTemplate != null)
        {
            return tCharacterLevelTemplate.characterLevelInfo.Find(x => x.level == aLevel);
        }

        return null;
    }

    #endregion
}
