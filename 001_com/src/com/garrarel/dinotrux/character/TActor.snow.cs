/*
 * Template for one actor: a modelName, a list of interactions, an animationBehavior string, dirt
 * and wash/repair animation timings, a displayNameLoc string, and character-selection rotation and
 * background color. Angles are wrapped in FloatDino objects and the color in a ColorDino.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character{
    [System.Serializable]
    public class TActor : Template
    {
        public string modelName;
        public List<string> interactions;
        public string animationBehavior;
        public float maxDirtyPercentage;
        public float washAnimDuration;
        public float repairAnimDuration;
        public string displayNameLoc;
        /// <summary>
        /// Each angle is a FloatDino object rather than a bare float, so list entries can be null.
        /// </summary>
        public List<FloatDino> rotationAngles;
        public FloatDino characterSelectionAngle;
        public float timeToRotate;
        /// <summary>
        /// Channels are 0–255 ints; TemplateUtils.ToColor divides them by 255 and returns white
        /// when this is null.
        /// </summary>
        public ColorDino characterSelectionBgColor;

        public override string ToString()
        {
            return "[TActor" + 
            " modelName=\"" + modelName + "\"" +
            ", interactions=\"" + interactions + "\"" +
            ", animationBehavior=\"" + animationBehavior + "\"" +
            ", maxDirtyPercentage=\"" + maxDirtyPercentage + "\"" +
            ", washAnimDuration=\"" + washAnimDuration + "\"" +
            ", repairAnimDuration=\"" + repairAnimDuration + "\"" +
            ", displayNameLoc=\"" + displayNameLoc + "\"" +
            ", rotationAngles=\"" + rotationAngles + "\"" +
            ", characterSelectionAngle=\"" + characterSelectionAngle + "\"" +
            ", timeToRotate=\"" + timeToRotate + "\"" +
            ", characterSelectionBgColor=\"" + characterSelectionBgColor + "\"" +
             "]";
        }
    }
}
