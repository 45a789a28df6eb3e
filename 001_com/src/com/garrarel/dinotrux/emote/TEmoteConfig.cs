/*
 * Template subclass holding a list of emote strings; ToString prints the list's type name rather
 * than the strings.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.emote {
    [Serializable]
    public class TEmoteConfig : Template 	{
        public List<string> emotes;

        public TEmoteConfig () {
        }

        public override string ToString() {
            return "[TEmoteConfig emotes=\"" + emotes + "\"]";
        }
    }
}
