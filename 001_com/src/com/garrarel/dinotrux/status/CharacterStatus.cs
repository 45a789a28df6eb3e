/*
 * Serializable record of an icon path, a character name string and an int level; ToString quotes
 * all three.
 */
using System;

namespace com.garrarel.dinotrux.status {
    [Serializable]
    public class CharacterStatus {
        public string iconPath;
        public string characterUniqueName;
        public int satisfactionLevel;
		
        public override string ToString() {
            return "[CharacterStatus iconPath=\"" + iconPath + "\", characterUniqueName=\"" + characterUniqueName + "\", satisfactionLevel=\"" + satisfactionLevel + "\"]";
        }
    }
}
