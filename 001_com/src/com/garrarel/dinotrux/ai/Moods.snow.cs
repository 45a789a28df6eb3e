/*
 * Serializable mood entry with a description, a priority, the need number it relates to and a
 * behavior tree string; ToString lists all four fields for debugging.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class Moods 
    {
        public string description;
        public int priority;
        public int need;
        public string behaviorTree;

        public override string ToString()
        {
            return "[Moods" + 
            " description=\"" + description + "\"" +
            ", priority=\"" + priority + "\"" +
            ", need=\"" + need + "\"" +
            ", behaviorTree=\"" + behaviorTree + "\"" +
             "]";
        }
    }
}
