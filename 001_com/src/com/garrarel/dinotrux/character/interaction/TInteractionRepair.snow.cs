/*
 * Repair interaction template that adds only repairTriggerName; its ToString omits the inherited
 * colliderName and bodyPartType.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionRepair : TInteractionBaseInfo
    {
        public string repairTriggerName;

        public override string ToString()
        {
            return "[TInteractionRepair" + 
            " repairTriggerName=\"" + repairTriggerName + "\"" +
             "]";
        }
    }
}
