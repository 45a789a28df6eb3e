/*
 * Serializable wrapper for one float x, used where TActor needs angle objects.
 */
using UnityEngine;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class FloatDino 
    {
        public float x;

        public override string ToString()
        {
            return "[FloatDino" + 
            " x=\"" + x + "\"" +
             "]";
        }
    }
}
