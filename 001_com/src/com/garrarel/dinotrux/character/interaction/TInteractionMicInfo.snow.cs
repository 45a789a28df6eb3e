/*
 * Microphone interaction settings, with two bool names, a maximum interaction duration and a
 * micThreshold float on top of the inherited collider and body part fields.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionMicInfo : TInteractionBaseInfo
    {
        public string micInteractionBoolName;
        public string micPositiveReactionBoolName;
        public float micInteractionMaxDuration;
        /// <summary>
        /// No unit or range is defined here for the threshold.
        /// </summary>
        public float micThreshold;

        public override string ToString()
        {
            return "[TInteractionMicInfo" + 
            " micInteractionBoolName=\"" + micInteractionBoolName + "\"" +
            ", micPositiveReactionBoolName=\"" + micPositiveReactionBoolName + "\"" +
            ", micInteractionMaxDuration=\"" + micInteractionMaxDuration + "\"" +
            ", micThreshold=\"" + micThreshold + "\"" +
             "]";
        }
    }
}
