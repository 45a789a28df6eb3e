/*
 * Template that wraps a list of ReactionToItem pairs, so a whole reaction set is one cacheable
 * template; ToString prints only the list's type name.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.reaction{
    [System.Serializable]
    public class TReactionToItem : Template
    {
        public List<ReactionToItem> reactions;

        public override string ToString()
        {
            return "[TReactionToItem" + 
            " reactions=\"" + reactions + "\"" +
             "]";
        }
    }
}
