/*
 * Template for a body part: an int bodyPartType, a bodyPartBaseStats string and stat entries per
 * level, where each BodyPartLevelStat pairs a level with a bodyPartStat string.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.bodypart{
    [System.Serializable]
    public class TBodyPart : Template
    {
        public int bodyPartType;
        public string bodyPartBaseStats;
        public List<BodyPartLevelStat> bodyPartLevelStats;

        public override string ToString()
        {
            return "[TBodyPart" + 
            " bodyPartType=\"" + bodyPartType + "\"" +
            ", bodyPartBaseStats=\"" + bodyPartBaseStats + "\"" +
            ", bodyPartLevelStats=\"" + bodyPartLevelStats + "\"" +
             "]";
        }
    }
}
