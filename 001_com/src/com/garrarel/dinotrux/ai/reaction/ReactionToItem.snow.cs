/*
 * Serializable pair of a reactionAnimation name and an item string, collected in TReactionToItem
 * lists.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.reaction{
    [System.Serializable]
    public class ReactionToItem 
    {
        public string reactionAnimation;
        public string item;

        public override string ToString()
        {
            return "[ReactionToItem" + 
            " reactionAnimation=\"" + reactionAnimation + "\"" +
            ", item=\"" + item + "\"" +
             "]";
        }
    }
}
