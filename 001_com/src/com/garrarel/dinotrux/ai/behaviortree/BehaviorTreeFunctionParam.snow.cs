/*
 * Serializable name/value parameter with an isTemplate flag and a templateId beside the literal
 * paramValue; lists of it appear in TBehaviorTreeNode, TBehaviorTree and BlackboardData.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class BehaviorTreeFunctionParam 
    {
        public bool isTemplate;
        public string paramName;
        public string paramValue;
        public string templateId;

        public override string ToString()
        {
            return "[BehaviorTreeFunctionParam" + 
            " isTemplate=\"" + isTemplate + "\"" +
            ", paramName=\"" + paramName + "\"" +
            ", paramValue=\"" + paramValue + "\"" +
            ", templateId=\"" + templateId + "\"" +
             "]";
        }
    }
}
