/*
 * Template that holds a behavior tree's fileName, a rootNode string and a blackboard list of
 * BehaviorTreeFunctionParam entries; ToString shows that list only by its type name.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTree : Template
    {
        public string fileName;
        public string rootNode;
        public List<BehaviorTreeFunctionParam> blackboard;

        public override string ToString()
        {
            return "[TBehaviorTree" + 
            " fileName=\"" + fileName + "\"" +
            ", rootNode=\"" + rootNode + "\"" +
            ", blackboard=\"" + blackboard + "\"" +
             "]";
        }
    }
}
