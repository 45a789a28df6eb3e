/*
 * Toggle interaction template that gives a touchToggleBoolName and a loopingSFXName beside the
 * inherited collider and body part fields.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionTouchToggleInfo : TInteractionBaseInfo
    {
        public string touchToggleBoolName;
        public string loopingSFXName;

        public override string ToString()
        {
            return "[TInteractionTouchToggleInfo" + 
            " touchToggleBoolName=\"" + touchToggleBoolName + "\"" +
            ", loopingSFXName=\"" + loopingSFXName + "\"" +
             "]";
        }
    }
}
