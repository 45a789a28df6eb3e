/*
 * Serializable pair of floats that is not a Template subclass; ToString quotes both using the
 * current culture's number format.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.spawnable {
    [Serializable]
    public class RockCrack {
        public float percentageHealth;
        public float value;

        public override string ToString() {
            return "[RockCrack percentageHealth=\"" + percentageHealth + "\", value=\"" + value + "\"]";
        }
    }
}
