/*
 * Template of a character's animation settings: condition, idle and moving bool names, a body part
 * association string, a grab flag, and the pass-time fields that PassingTimeInfo also holds.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TAnimationBehavior : Template
    {
        public List<string> boolCondition;
        public string idleBool;
        public string movingBool;
        public List<string> conditionIgnoreHitByRock;
        /// <summary>
        /// The field name is spelled Assocation, which differs from the related class names.
        /// </summary>
        public string animationBoolBodyPartAssocation;
        public bool canGrab;
        public bool canPassTime;
        public float idleWaitTime;
        public float passTimeProbability;
        public string passingTimeBool;

        public override string ToString()
        {
            // Lists print as their type names, and null strings print as empty text.
            return "[TAnimationBehavior" + 
            " boolCondition=\"" + boolCondition + "\"" +
            ", idleBool=\"" + idleBool + "\"" +
            ", movingBool=\"" + movingBool + "\"" +
            ", conditionIgnoreHitByRock=\"" + conditionIgnoreHitByRock + "\"" +
            ", animationBoolBodyPartAssocation=\"" + animationBoolBodyPartAssocation + "\"" +
            ", canGrab=\"" + canGrab + "\"" +
            ", canPassTime=\"" + canPassTime + "\"" +
            ", idleWaitTime=\"" + idleWaitTime + "\"" +
            ", passTimeProbability=\"" + passTimeProbability + "\"" +
            ", passingTimeBool=\"" + passingTimeBool + "\"" +
             "]";
        }
    }
}
