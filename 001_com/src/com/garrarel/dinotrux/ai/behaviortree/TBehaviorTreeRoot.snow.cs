/*
 * TBehaviorTreeNode subtype that adds no fields; its ToString prints only the bracketed class
 * name.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeRoot : TBehaviorTreeNode
    {

        public override string ToString()
        {
            return "[TBehaviorTreeRoot " + 
             "]";
        }
    }
}
