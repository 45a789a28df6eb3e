/*
 * Serializable effect entry that pairs a need number with a value and the characters it targets;
 * it is listed inside TStimuli and returned by TStimuliHelper.GetStimulusToApply.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class Stimulus 
    {
        public int need;
        public int value;
        public bool applyAllCharacter;
        public List<string> character;

        public override string ToString()
        {
            return "[Stimulus" + 
            " need=\"" + need + "\"" +
            ", value=\"" + value + "\"" +
            ", applyAllCharacter=\"" + applyAllCharacter + "\"" +
            ", character=\"" + character + "\"" +
             "]";
        }
    }
}
