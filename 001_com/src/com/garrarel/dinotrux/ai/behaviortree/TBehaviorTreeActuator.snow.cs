/*
 * Node template subtype with no fields of its own; its ToString omits every inherited
 * TBehaviorTreeNode field.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeActuator : TBehaviorTreeNode
    {

        public override string ToString()
        {
            return "[TBehaviorTreeActuator " + 
             "]";
        }
    }
}
