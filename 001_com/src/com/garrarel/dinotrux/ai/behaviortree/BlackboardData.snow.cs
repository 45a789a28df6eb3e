/*
 * Serializable wrapper around a list of BehaviorTreeFunctionParam, the same element type that
 * TBehaviorTree uses for its blackboard field.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class BlackboardData 
    {
        public List<BehaviorTreeFunctionParam> parameters;

        public override string ToString()
        {
            return "[BlackboardData" + 
            " parameters=\"" + parameters + "\"" +
             "]";
        }
    }
}
