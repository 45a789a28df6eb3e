/*
 * Template subclass wrapping a list of StatusIconConfigInfo; ToString shows the list's type name,
 * not the icons.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.status {
    [Serializable]
    public class TStatusIconConfig : Template 	{
        public List<StatusIconConfigInfo> statusIcons;

        public TStatusIconConfig () {
        }
	
        public override string ToString() {
            return "[TStatusIconConfig statusIcons=\"" + statusIcons + "\"]";
        }
    }
}
