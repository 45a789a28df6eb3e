/*
 * Interaction subtype with no fields of its own, set apart by its type alone.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionTapToRotateInfo : TInteractionBaseInfo
    {

        public override string ToString()
        {
            return "[TInteractionTapToRotateInfo " + 
             "]";
        }
    }
}
