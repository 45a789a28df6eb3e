/*
 * Template base with no fields that TAnimationBool extends; its ToString prints only the bracketed
 * class name.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TUsableByBehaviorTree : Template
    {

        public override string ToString()
        {
            return "[TUsableByBehaviorTree " + 
             "]";
        }
    }
}
