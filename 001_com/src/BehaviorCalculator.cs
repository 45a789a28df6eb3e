using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Node leaf calculator.
/// </summary>
public class BehaviorCalculator : BehaviorBaseWithParam
{
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent node.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    /// <param name="aFunctionId">C# class id defined in json bt resource.</param>
    public BehaviorCalculator(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName, string aFunctionId)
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
            // A leaf that runs a computing function through reflection. It differs from the
            // actuator only in the type it reports.
            return EBehaviorType.CALCULATOR;
        }
    }
}
