/*
 * Serializable set of pass-time settings: a switch, a wait time, a probability and a bool name,
 * the same fields TAnimationBehavior declares.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class PassingTimeInfo 
    {
        public bool canPassTime;
        public float idleWaitTime;
        public float passTimeProbability;
        public string passingTimeBool;

        public override string ToString()
        {
            return "[PassingTimeInfo" + 
            " canPassTime=\"" + canPassTime + "\"" +
            ", idleWaitTime=\"" + idleWaitTime + "\"" +
            ", passTimeProbability=\"" + passTimeProbability + "\"" +
            ", passingTimeBool=\"" + passingTimeBool + "\"" +
             "]";
        }
    }
}
