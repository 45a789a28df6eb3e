/*
 * TCharacter subtype with no additions; its ToString hides every inherited character field behind
 * "[TRival ]".
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character{
    [System.Serializable]
    public class TRival : TCharacter
    {

        public override string ToString()
        {
            return "[TRival " + 
             "]";
        }
    }
}
