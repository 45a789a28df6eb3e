/*
 * Feed interaction template that adds a single feedTriggerName string to the inherited collider
 * and body part fields.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionFeed : TInteractionBaseInfo
    {
        public string feedTriggerName;

        public override string ToString()
        {
            return "[TInteractionFeed" + 
            " feedTriggerName=\"" + feedTriggerName + "\"" +
             "]";
        }
    }
}
