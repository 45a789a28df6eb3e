using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Select node.
/// </summary>
public class BehaviorSelect : BehaviorBaseWithChild
{
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent node.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    public BehaviorSelect(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName) : base(a_BlackBoard, aParentNode, aDisplayName)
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
            return EBehaviorType.SELECT;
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

            // Select stops at the first child that is RUNNING or SUCCESS and passes on that
            // child's status and running node.
            if (m_ListChild[i].Status == EBehaviorStatus.RUNNING || m_ListChild[i].Status == EBehaviorStatus.SUCCESS)
            {
                m_Status = m_ListChild[i].Status;
                return behavior;
            }
        }


        // When every child fails, or there are no children, this ends in FAILURE.
        m_Status = EBehaviorStatus.FAILURE;
        return null;
    }

}
