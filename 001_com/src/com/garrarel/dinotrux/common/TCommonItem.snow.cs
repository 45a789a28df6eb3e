/*
 * Template base that adds an int typeItem; TCharacter extends it, and its ToString shows only that
 * field.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class TCommonItem : Template
    {
        public int typeItem;

        public override string ToString()
        {
            return "[TCommonItem" + 
            " typeItem=\"" + typeItem + "\"" +
             "]";
        }
    }
}
