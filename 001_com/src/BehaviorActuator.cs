using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Node leaf Actuator.
/// </summary>
public class BehaviorActuator : BehaviorBaseWithParam
{
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent node.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    /// <param name="aFunctionId">C# class id defined in json bt resource.</param>
    public BehaviorActuator(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName, string aFunctionId)
        : base(a_BlackBoard, aParentNode, aDisplayName, aFunctionId)
    {

    }

    /// <summary>
    /// Gets the type of the behavior.
    /// </summary>
    /// <value>The type of the behavior.</value>
    public override EBehaviorType BehaviorType
    {
        get
        {
            // A leaf that runs an action function through reflection. Its execution is inherited
            // unchanged from BehaviorBaseWithParam.
            return EBehaviorType.ACTUOR;
        }
    }
}
