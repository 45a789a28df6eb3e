/*
 * Serializable level row that gives a level number and an int xpToUnlockNextLevel; TCharacterLevel
 * keeps these in a list for each characterId.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.level{
    [System.Serializable]
    public class CharacterLevelInfo 
    {
        public int level;
        public int xpToUnlockNextLevel;

        public override string ToString()
        {
            return "[CharacterLevelInfo" + 
            " level=\"" + level + "\"" +
            ", xpToUnlockNextLevel=\"" + xpToUnlockNextLevel + "\"" +
             "]";
        }
    }
}
