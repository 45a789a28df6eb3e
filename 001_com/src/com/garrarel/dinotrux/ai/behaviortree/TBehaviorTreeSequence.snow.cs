/*
 * Subclass of TBehaviorTreeNode with no fields of its own, and its ToString reports none of the
 * inherited data.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai.behaviortree{
    [System.Serializable]
    public class TBehaviorTreeSequence : TBehaviorTreeNode
    {

        public override string ToString()
        {
            return "[TBehaviorTreeSequence " + 
             "]";
        }
    }
}
