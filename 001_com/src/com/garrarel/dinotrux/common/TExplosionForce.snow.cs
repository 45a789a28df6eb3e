/*
 * Template of explosion parameters: radius, power and upwardModulation as plain floats, with no
 * checks on sign or range.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class TExplosionForce : Template
    {
        public float radius;
        public float power;
        public float upwardModulation;

        public override string ToString()
        {
            return "[TExplosionForce" + 
            " radius=\"" + radius + "\"" +
            ", power=\"" + power + "\"" +
            ", upwardModulation=\"" + upwardModulation + "\"" +
             "]";
        }
    }
}
