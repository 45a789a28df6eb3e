/*
 * Template form of Moods with the same four fields plus forceBehaviorTreeChange; the plain Moods
 * class has no such flag and is not a Template.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TMoods : Template
    {
        public string description;
        /// <summary>
        /// Priority is a plain int, and no range is enforced here.
        /// </summary>
        public int priority;
        public int need;
        public string behaviorTree;
        public bool forceBehaviorTreeChange;

        public override string ToString()
        {
            return "[TMoods" + 
            " description=\"" + description + "\"" +
            ", priority=\"" + priority + "\"" +
            ", need=\"" + need + "\"" +
            ", behaviorTree=\"" + behaviorTree + "\"" +
            ", forceBehaviorTreeChange=\"" + forceBehaviorTreeChange + "\"" +
             "]";
        }
    }
}
