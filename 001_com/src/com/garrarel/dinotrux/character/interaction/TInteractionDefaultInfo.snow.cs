/*
 * Interaction template that adds a trigger name and a layer name; its ToString leaves out the
 * inherited colliderName and bodyPartType.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionDefaultInfo : TInteractionBaseInfo
    {
        public string triggerName;
        public string layerName;

        public override string ToString()
        {
            return "[TInteractionDefaultInfo" + 
            " triggerName=\"" + triggerName + "\"" +
            ", layerName=\"" + layerName + "\"" +
             "]";
        }
    }
}
