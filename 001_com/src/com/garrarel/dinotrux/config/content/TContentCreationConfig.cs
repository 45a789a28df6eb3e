/*
 * Template subclass grouping four string lists, four single strings, a flag and an int quantity.
 * ToString concatenates all ten fields in declaration order; the lists contribute only their type
 * names, and null strings or lists show as empty quotes.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
namespace com.garrarel.dinotrux.config.content {
    [Serializable]
    public class TContentCreationConfig : Template	{
        /// <summary>
        /// The plain and Logged lists are separate fields; nothing in this class merges them or
        /// checks for ids repeated across them.
        /// </summary>
        public List<string> commonItemUnlockeds;
        public List<string> commonItemUnlockedsLogged;
        public List<string> specialActorUnlockeds;
        public List<string> specialActorUnlockedsLogged;

        public string defaultSelectedDinotrux;
        /// <summary>
        /// Stored independently of defaultSelectedReptool; this class neither clears nor checks
        /// that string when the flag is false.
        /// </summary>
        public bool enableSelectedReptool;
        public string defaultSelectedReptool;
        public string defaultSelectedDecorLeft;
        public string defaultSelectedDecorRight;
        public int startingOreQuantity;
	
        /// <summary>
        /// bool values print as True or False, e.g. enableSelectedReptool="True".
        /// </summary>
        public override string ToString() {
            return "[TContentCreationConfig commonItemUnlockeds=\"" + commonItemUnlockeds + "\", commonItemUnlockedsLogged=\"" + commonItemUnlockedsLogged + "\", specialActorUnlockeds=\"" + specialActorUnlockeds + "\", specialActorUnlockedsLogged=\"" + specialActorUnlockedsLogged + "\", defaultSelectedDinotrux=\"" + defaultSelectedDinotrux + "\", enableSelectedReptool=\"" + enableSelectedReptool + "\", defaultSelectedReptool=\"" + defaultSelectedReptool + "\", defaultSelectedDecorLeft=\"" + defaultSelectedDecorLeft + "\", defaultSelectedDecorRight=\"" + defaultSelectedDecorRight + "\", startingOreQuantity=\"" + startingOreQuantity + "\"]";
        }
    }
}
