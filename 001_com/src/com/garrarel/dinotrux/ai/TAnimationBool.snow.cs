/*
 * Template with one valueName that derives from TUsableByBehaviorTree; its ToString shows only
 * valueName and none of the base fields.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TAnimationBool : TUsableByBehaviorTree
    {
        public string valueName;

        public override string ToString()
        {
            return "[TAnimationBool" + 
            " valueName=\"" + valueName + "\"" +
             "]";
        }
    }
}
