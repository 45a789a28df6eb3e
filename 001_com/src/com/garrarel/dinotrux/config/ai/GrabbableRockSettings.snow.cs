/*
 * Serializable placement settings for a grabbable rock, with the characters they apply to,
 * translation, rotation and scale as Vector3Dino, and an anchorName string.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.config.ai{
    [System.Serializable]
    public class GrabbableRockSettings 
    {
        public List<string> characters;
        /// <summary>
        /// If these are converted with ToVector3, a null vector becomes Vector3.zero, and that
        /// includes a null scale.
        /// </summary>
        public Vector3Dino translation;
        public Vector3Dino rotation;
        public Vector3Dino scale;
        public string anchorName;

        public override string ToString()
        {
            return "[GrabbableRockSettings" + 
            " characters=\"" + characters + "\"" +
            ", translation=\"" + translation + "\"" +
            ", rotation=\"" + rotation + "\"" +
            ", scale=\"" + scale + "\"" +
            ", anchorName=\"" + anchorName + "\"" +
             "]";
        }
    }
}
