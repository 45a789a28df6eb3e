/*
 * Serializable need entry: a current value, its min and max bounds and a list of satisfaction
 * levels with their own bounds, the same fields TNeeds holds as a template.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class Needs 
    {
        public int need;
        public int currentValue;
        public int minValue;
        public int maxValue;
        public List<SatisfactionLevelInfo> satisfactionLevelInfo;

        public override string ToString()
        {
            // The list prints as its type name, since List<T> does not override ToString.
            return "[Needs" + 
            " need=\"" + need + "\"" +
            ", currentValue=\"" + currentValue + "\"" +
            ", minValue=\"" + minValue + "\"" +
            ", maxValue=\"" + maxValue + "\"" +
            ", satisfactionLevelInfo=\"" + satisfactionLevelInfo + "\"" +
             "]";
        }
    }
}
