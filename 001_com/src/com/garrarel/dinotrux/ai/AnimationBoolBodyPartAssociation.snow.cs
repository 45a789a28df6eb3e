/*
 * Serializable pair that links an animation bool name to an int body part number;
 * TAnimationBoolBodyPartAssociation holds lists of these.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class AnimationBoolBodyPartAssociation 
    {
        public string animationBool;
        public int bodyPart;

        public override string ToString()
        {
            return "[AnimationBoolBodyPartAssociation" + 
            " animationBool=\"" + animationBool + "\"" +
            ", bodyPart=\"" + bodyPart + "\"" +
             "]";
        }
    }
}
