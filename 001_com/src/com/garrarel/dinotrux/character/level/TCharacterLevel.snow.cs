/*
 * Template of level data for one character, keyed by a characterId string, with level rows and
 * their XP thresholds and a list of body part strings.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.level{
    [System.Serializable]
    public class TCharacterLevel : Template
    {
        public string characterId;
        public List<CharacterLevelInfo> characterLevelInfo;
        public List<string> bodyParts;

        public override string ToString()
        {
            return "[TCharacterLevel" + 
            " characterId=\"" + characterId + "\"" +
            ", characterLevelInfo=\"" + characterLevelInfo + "\"" +
            ", bodyParts=\"" + bodyParts + "\"" +
             "]";
        }
    }
}
