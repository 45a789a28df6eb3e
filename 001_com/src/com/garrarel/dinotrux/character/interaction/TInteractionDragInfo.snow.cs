/*
 * Drag interaction settings: a vertical-axis flag, a dragRatio, bool and float parameter names, an
 * optional blend back to zero at the end with its speed, and a sound effect name.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionDragInfo : TInteractionBaseInfo
    {
        public bool isVerticalDrag;
        public float dragRatio;
        public string dragBoolName;
        public string dragFloatName;
        public bool blendBackToZeroAtEnd;
        public float blendBackToZeroSpeed;
        public string onDragSFXName;

        public override string ToString()
        {
            // Prints the seven drag fields but not the inherited collider and body part.
            return "[TInteractionDragInfo" + 
            " isVerticalDrag=\"" + isVerticalDrag + "\"" +
            ", dragRatio=\"" + dragRatio + "\"" +
            ", dragBoolName=\"" + dragBoolName + "\"" +
            ", dragFloatName=\"" + dragFloatName + "\"" +
            ", blendBackToZeroAtEnd=\"" + blendBackToZeroAtEnd + "\"" +
            ", blendBackToZeroSpeed=\"" + blendBackToZeroSpeed + "\"" +
            ", onDragSFXName=\"" + onDragSFXName + "\"" +
             "]";
        }
    }
}
