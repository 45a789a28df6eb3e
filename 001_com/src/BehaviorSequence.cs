using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Sequence node.
/// </summary>
public class BehaviorSequence : BehaviorBaseWithChild
{
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent node.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    public BehaviorSequence(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName) : base(a_BlackBoard, aParentNode, aDisplayName)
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
            return EBehaviorType.SEQUENCE;
        }
    }

    /// <summary>
    /// Executes the list internal.
    /// </summary>
    /// <returns>The list internal.</returns>
    /// <param name="aStartIndex">A start index.</param>
    protected override BehaviorBase ExecuteListInternal(int aStartIndex)
    {
        m_Status = EBehaviorStatus.RUNNING;

        if (m_DelayDebug > 0)
        {
            m_DelayDebug--;
            return null;
        }

        for (int i = aStartIndex; i < m_ListChild.Count; i++)
        {
            BehaviorBase behavior = m_ListChild[i].Execute();

            // Sequence stops at the first child that is RUNNING or FAILURE. It succeeds only when
            // all remaining children succeed, and an empty list also succeeds.
            if (m_ListChild[i].Status == EBehaviorStatus.RUNNING || m_ListChild[i].Status == EBehaviorStatus.FAILURE)
            {
                m_Status = m_ListChild[i].Status;
                return behavior;
            }
        }

        m_Status = EBehaviorStatus.SUCCESS;
        return null;
    }
}
