/*
 * Carries only inherited node fields, so the distinct type is all it adds, and its ToString
 * ignores those fields.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeSelect : TBehaviorTreeNode
    {

        public override string ToString()
        {
            return "[TBehaviorTreeSelect " + 
             "]";
        }
    }
}
