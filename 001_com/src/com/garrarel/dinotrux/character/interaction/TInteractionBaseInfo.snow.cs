/*
 * Base template for character interactions, with a colliderName and an int bodyPartType that every
 * derived interaction template inherits.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionBaseInfo : Template
    {
        public string colliderName;
        public int bodyPartType;

        public override string ToString()
        {
            return "[TInteractionBaseInfo" + 
            " colliderName=\"" + colliderName + "\"" +
            ", bodyPartType=\"" + bodyPartType + "\"" +
             "]";
        }
    }
}
