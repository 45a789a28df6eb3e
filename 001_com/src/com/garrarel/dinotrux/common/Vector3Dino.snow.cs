/*
 * Serializable three-float vector; TemplateUtils.ToVector3 converts it to a Unity Vector3 and
 * returns Vector3.zero for null.
 */
using UnityEngine;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class Vector3Dino 
    {
        public float x;
        public float y;
        public float z;

        public override string ToString()
        {
            return "[Vector3Dino" + 
            " x=\"" + x + "\"" +
            ", y=\"" + y + "\"" +
            ", z=\"" + z + "\"" +
             "]";
        }
    }
}
