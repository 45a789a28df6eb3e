/*
 * Template for a character's AI setup, with a character, lists of needs and moods, and a reaction
 * to items; all four fields are strings or string lists, not embedded objects.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TBehavior : Template
    {
        public string character;
        public List<string> needs;
        public List<string> moods;
        public string reactionToItem;

        public override string ToString()
        {
            return "[TBehavior" + 
            " character=\"" + character + "\"" +
            ", needs=\"" + needs + "\"" +
            ", moods=\"" + moods + "\"" +
            ", reactionToItem=\"" + reactionToItem + "\"" +
             "]";
        }
    }
}
