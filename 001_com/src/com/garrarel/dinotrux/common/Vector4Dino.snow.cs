/*
 * Serializable four-float vector that TemplateUtils.ToVector4 converts to a Unity Vector4, or to
 * Vector4.zero when null; TBodyPartStat uses it for effectVFX.
 */
using UnityEngine;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class Vector4Dino 
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public override string ToString()
        {
            return "[Vector4Dino" + 
            " x=\"" + x + "\"" +
            ", y=\"" + y + "\"" +
            ", z=\"" + z + "\"" +
            ", w=\"" + w + "\"" +
             "]";
        }
    }
}
