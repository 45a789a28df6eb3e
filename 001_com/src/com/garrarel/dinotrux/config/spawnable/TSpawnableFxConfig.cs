/*
 * Template subclass adding no fields; ToString always returns the fixed text [TSpawnableFxConfig ]
 * with its trailing space.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.spawnable {
    [Serializable]
    public class TSpawnableFxConfig : Template {
	
        public override string ToString() {
            return "[TSpawnableFxConfig ]";
        }
    }
}
