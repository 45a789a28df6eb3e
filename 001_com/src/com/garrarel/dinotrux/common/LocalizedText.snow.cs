/*
 * Serializable pair of a language string and the displayText for that language.
 */
using UnityEngine;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class LocalizedText 
    {
        public string language;
        public string displayText;

        public override string ToString()
        {
            return "[LocalizedText" + 
            " language=\"" + language + "\"" +
            ", displayText=\"" + displayText + "\"" +
             "]";
        }
    }
}
