/*
 * Template form of Needs with the same value, bound and satisfaction-level fields plus
 * notPersistant; nothing here checks that currentValue lies between minValue and maxValue.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TNeeds : Template
    {
        public int need;
        public int currentValue;
        public int minValue;
        public int maxValue;
        public List<SatisfactionLevelInfo> satisfactionLevelInfo;
        /// <summary>
        /// The name is spelled notPersistant as declared, and the plain Needs class has no
        /// counterpart.
        /// </summary>
        public bool notPersistant;

        public override string ToString()
        {
            return "[TNeeds" + 
            " need=\"" + need + "\"" +
            ", currentValue=\"" + currentValue + "\"" +
            ", minValue=\"" + minValue + "\"" +
            ", maxValue=\"" + maxValue + "\"" +
            ", satisfactionLevelInfo=\"" + satisfactionLevelInfo + "\"" +
            ", notPersistant=\"" + notPersistant + "\"" +
             "]";
        }
    }
}
