/*
 * Template that describes a behavior tree function by its location and functionName, with a list
 * of parameter names, a description and an availableParamValue string; it holds only strings and a
 * string list, and no executable code.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeFunction : Template
    {
        public string location;
        public string functionName;
        public List<string> parameters;
        public string description;
        public string availableParamValue;

        public override string ToString()
        {
            return "[TBehaviorTreeFunction" + 
            " location=\"" + location + "\"" +
            ", functionName=\"" + functionName + "\"" +
            ", parameters=\"" + parameters + "\"" +
            ", description=\"" + description + "\"" +
            ", availableParamValue=\"" + availableParamValue + "\"" +
             "]";
        }
    }
}
