/*
 * Template subclass with an availability flag, a short name string and an int language value;
 * ToString quotes all three, e.g. available="True".
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.language {

    [Serializable]
    public class TGameLanguage : Template {
        public bool available;
        public string shortName;
        public int unitySystemLanguage;
	
        public override string ToString() {
            return "[TGameLanguage available=\"" + available + "\", shortName=\"" + shortName + "\", unitySystemLanguage=\"" + unitySystemLanguage + "\"]";
        }
    }
}
