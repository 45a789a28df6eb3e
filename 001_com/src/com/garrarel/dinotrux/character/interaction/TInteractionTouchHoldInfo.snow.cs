/*
 * Touch-and-hold interaction template with a bool name, a rotateLegsOnHold switch and the
 * legsRotationSpeedOnHold paired with it, plus the inherited collider and body part.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionTouchHoldInfo : TInteractionBaseInfo
    {
        public string touchHoldBoolName;
        public bool rotateLegsOnHold;
        public float legsRotationSpeedOnHold;

        public override string ToString()
        {
            return "[TInteractionTouchHoldInfo" + 
            " touchHoldBoolName=\"" + touchHoldBoolName + "\"" +
            ", rotateLegsOnHold=\"" + rotateLegsOnHold + "\"" +
            ", legsRotationSpeedOnHold=\"" + legsRotationSpeedOnHold + "\"" +
             "]";
        }
    }
}
