/*
 * Template with a list of BodyPartStat entries plus a VFX color and a Vector4Dino effect value;
 * TemplateUtils converts these two with ToColor and ToVector4, which give white and Vector4.zero
 * when null.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.bodypart{
    [System.Serializable]
    public class TBodyPartStat : Template
    {
        public List<BodyPartStat> bodyPartStat;
        public ColorDino colorVFX;
        public Vector4Dino effectVFX;

        public override string ToString()
        {
            return "[TBodyPartStat" + 
            " bodyPartStat=\"" + bodyPartStat + "\"" +
            ", colorVFX=\"" + colorVFX + "\"" +
            ", effectVFX=\"" + effectVFX + "\"" +
             "]";
        }
    }
}
