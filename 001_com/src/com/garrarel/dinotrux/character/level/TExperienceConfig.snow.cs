/*
 * Template of experience settings, with a list of satisfaction level bonuses and an int
 * dinoHitRockExperience amount; ToString prints the list only by its type name.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.level{
    [System.Serializable]
    public class TExperienceConfig : Template
    {
        public List<SatisfactionLevelBonus> satisfactionLevelBonus;
        public int dinoHitRockExperience;

        public override string ToString()
        {
            return "[TExperienceConfig" + 
            " satisfactionLevelBonus=\"" + satisfactionLevelBonus + "\"" +
            ", dinoHitRockExperience=\"" + dinoHitRockExperience + "\"" +
             "]";
        }
    }
}
