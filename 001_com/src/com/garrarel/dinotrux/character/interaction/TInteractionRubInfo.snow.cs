/*
 * Rub interaction template that adds bool and float names plus an onRubSFXName sound name; its
 * ToString shows only these three new fields.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionRubInfo : TInteractionBaseInfo
    {
        public string rubBoolName;
        public string rubFloatName;
        public string onRubSFXName;

        public override string ToString()
        {
            return "[TInteractionRubInfo" + 
            " rubBoolName=\"" + rubBoolName + "\"" +
            ", rubFloatName=\"" + rubFloatName + "\"" +
            ", onRubSFXName=\"" + onRubSFXName + "\"" +
             "]";
        }
    }
}
