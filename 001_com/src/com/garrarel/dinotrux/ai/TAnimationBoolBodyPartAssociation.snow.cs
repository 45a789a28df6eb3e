/*
 * Template that wraps a list of AnimationBoolBodyPartAssociation pairs, so a whole set of
 * bool-to-body-part links is stored as one template.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TAnimationBoolBodyPartAssociation : Template
    {
        public List<AnimationBoolBodyPartAssociation> animationBoolBodyPartAssociation;

        public override string ToString()
        {
            return "[TAnimationBoolBodyPartAssociation" + 
            " animationBoolBodyPartAssociation=\"" + animationBoolBodyPartAssociation + "\"" +
             "]";
        }
    }
}
