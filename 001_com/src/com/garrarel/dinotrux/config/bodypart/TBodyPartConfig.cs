/*
 * Template subclass whose only data is a list of BodyPartConfigInfo entries.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.bodypart {
    [Serializable]
    public class TBodyPartConfig : Template  {
        public List<BodyPartConfigInfo> bodyPartConfigInfos;

        public TBodyPartConfig () {
        }
	
        /// <summary>
        /// Concatenating the list yields its type name, so each entry's own ToString must be called
        /// separately.
        /// </summary>
        public override string ToString() {
            return "[TBodyPartConfig bodyPartConfigInfos=\"" + bodyPartConfigInfos + "\"]";
        }
    }
}
