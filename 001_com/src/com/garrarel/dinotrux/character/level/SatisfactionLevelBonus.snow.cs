/*
 * Serializable bonus entry that ties a satisfaction level number to a float bonusExperience, with
 * an isMultiplier flag beside it; TExperienceConfig lists these.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.level{
    [System.Serializable]
    public class SatisfactionLevelBonus 
    {
        public int satisfactionLevel;
        public bool isMultiplier;
        public float bonusExperience;

        public override string ToString()
        {
            return "[SatisfactionLevelBonus" + 
            " satisfactionLevel=\"" + satisfactionLevel + "\"" +
            ", isMultiplier=\"" + isMultiplier + "\"" +
            ", bonusExperience=\"" + bonusExperience + "\"" +
             "]";
        }
    }
}
