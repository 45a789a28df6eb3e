/*
 * Template subclass wrapping a list of CharacterStatus; ToString prints the list's type name, not
 * the entries.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.status {
    [Serializable]
    public class CharacterStatusConfig : Template {
        public List<CharacterStatus> listCharacterStatus;
		
        public override string ToString() {
            return "[CharacterStatusConfig listCharacterStatus=\"" + listCharacterStatus + "\"]";
        }
    }
}
