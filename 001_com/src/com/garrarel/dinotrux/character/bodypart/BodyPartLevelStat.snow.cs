/*
 * Serializable pairing of a level number with a bodyPartStat string, listed in TBodyPart's
 * bodyPartLevelStats; no ordering by level is enforced.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.bodypart{
    [System.Serializable]
    public class BodyPartLevelStat 
    {
        public int level;
        public string bodyPartStat;

        public override string ToString()
        {
            return "[BodyPartLevelStat" + 
            " level=\"" + level + "\"" +
            ", bodyPartStat=\"" + bodyPartStat + "\"" +
             "]";
        }
    }
}
