/*
 * Base template for behavior tree nodes, with an int nodeType, child nodes named by string, a
 * function string and a parameter list; the Actuator, Calculator, Root, Select and Sequence
 * subtypes add no fields.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeNode : Template
    {
        public int nodeType;
        public List<string> childNode;
        public string function;
        public List<BehaviorTreeFunctionParam> parameters;

        public override string ToString()
        {
            return "[TBehaviorTreeNode" + 
            " nodeType=\"" + nodeType + "\"" +
            ", childNode=\"" + childNode + "\"" +
            ", function=\"" + function + "\"" +
            ", parameters=\"" + parameters + "\"" +
             "]";
        }
    }
}
