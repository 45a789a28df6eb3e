/*
 * Wash interaction template that adds just washTriggerName, in the same way as
 * TInteractionRepair's repairTriggerName.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionWash : TInteractionBaseInfo
    {
        public string washTriggerName;

        public override string ToString()
        {
            return "[TInteractionWash" + 
            " washTriggerName=\"" + washTriggerName + "\"" +
             "]";
        }
    }
}
