/*
 * Serializable single stat: a float value with int statType and applierType codes; TBodyPartStat
 * keeps a list of these.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.bodypart{
    [System.Serializable]
    public class BodyPartStat 
    {
        public float value;
        public int statType;
        public int applierType;

        public override string ToString()
        {
            return "[BodyPartStat" + 
            " value=\"" + value + "\"" +
            ", statType=\"" + statType + "\"" +
            ", applierType=\"" + applierType + "\"" +
             "]";
        }
    }
}
