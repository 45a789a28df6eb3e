/*
 * Touch interaction template with a trigger name, a waitForAnimEndEvent flag and the animEndName
 * it pairs with; its ToString leaves out the inherited fields.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionTouchInfo : TInteractionBaseInfo
    {
        public string touchTriggerName;
        public bool waitForAnimEndEvent;
        public string animEndName;

        public override string ToString()
        {
            return "[TInteractionTouchInfo" + 
            " touchTriggerName=\"" + touchTriggerName + "\"" +
            ", waitForAnimEndEvent=\"" + waitForAnimEndEvent + "\"" +
            ", animEndName=\"" + animEndName + "\"" +
             "]";
        }
    }
}
