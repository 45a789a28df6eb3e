/*
 * Serializable band that gives one satisfaction level number with its min and max values; Needs
 * and TNeeds keep lists of these.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class SatisfactionLevelInfo 
    {
        public int satisfactionLevel;
        public int minValue;
        public int maxValue;

        public override string ToString()
        {
            return "[SatisfactionLevelInfo" + 
            " satisfactionLevel=\"" + satisfactionLevel + "\"" +
            ", minValue=\"" + minValue + "\"" +
            ", maxValue=\"" + maxValue + "\"" +
             "]";
        }
    }
}
