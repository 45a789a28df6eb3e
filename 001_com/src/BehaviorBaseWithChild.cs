using System;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Base class for behavior selector, sequence and root.
/// Have children nodes.
/// </summary>
public class BehaviorBaseWithChild : BehaviorBase
{
    /// <summary>
    /// List of nodes children.
    /// </summary>
    protected List<BehaviorBase> m_ListChild;

    /// <summary>
    /// Base constructor.
    /// </summary>
    /// <param name="a_BlackBoard">a_BlackBoard.</param>
    /// <param name="aParentNode">A parent node.</param>
    /// <param name="aDisplayName">A display name.</param>
    public BehaviorBaseWithChild(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName) : base(a_BlackBoard, aParentNode, aDisplayName)
    {
        m_ListChild = new List<BehaviorBase>();
    }

    /// <summary>
    /// Gets the list child. (for debug only)
    /// </summary>
    /// <value>The list child debug.</value>
    public List<BehaviorBase> ListChildDebug { get { return m_ListChild; } }

    /// <summary>
    /// Dispose this node.
    /// </summary>
    public override void Dispose()
    {
        // Children are disposed before the base clears the parent link, so every node in the
        // subtree gets disposed exactly once through its own parent.
        foreach (BehaviorBase tNode in m_ListChild)
        {
            tNode.Dispose();
        }

        base.Dispose();
    }

    /// <summary>
    /// Add behaviorBase children
    /// </summary>
    /// <param name="aBehavior">A behavior to add, if not already a child.</param>
    public void AddChildNode(BehaviorBase aBehavior)
    {
        // A node added twice would be executed twice per pass, and RestartExecuteAt would resume
        // after its first index only, so duplicates are ignored.
        if (!m_ListChild.Contains(aBehavior))
        {
            m_ListChild.Add(aBehavior);
        }
    }

    /// <summary>
    /// Execute this node.
    /// </summary>
    /// <returns>The execute's behavior.</returns>
    public override BehaviorBase Execute()
    {
        return ExecuteListInternal(0);
    }

    /// <summary>
    /// Execute node, used internally.
    /// </summary>
    /// <returns>The execute internal's behavior.</returns>
    /// <param name="aStartIndex">A start index.</param>
    protected virtual BehaviorBase ExecuteListInternal(int aStartIndex)
    {
        m_Status = EBehaviorStatus.RUNNING;

        // While a debug delay is pending, the node stays RUNNING and returns without touching
        // children, using up one tick per call.
        if (m_DelayDebug > 0)
        {
            m_DelayDebug--;
            return null;
        }

        // The plain base runs every child regardless of status and always ends in SUCCESS. Select
        // and Sequence override this to stop early.
        for (int i = aStartIndex; i < m_ListChild.Count; i++)
        {
            m_ListChild[i].Execute();
        }

        m_Status = EBehaviorStatus.SUCCESS;
        return null;
    }

    /// <summary>
    /// Restarts the execute after the given child.
    /// </summary>
    /// <returns>The execute at.</returns>
    /// <param name="aBehaviorBase">A behavior base.</param>
    protected override BehaviorBase RestartExecuteAt(BehaviorBase aBehaviorBase)
    {
        if (m_ListChild.Contains(aBehaviorBase))
        {
            // Resumes with the sibling after the finished child. For example, if child 1 of 3
            // finished, execution restarts at index 2. A node that is not a child gives null.
            return ExecuteListInternal(m_ListChild.IndexOf(aBehaviorBase) + 1);
        }

        return null;
    }

    /// <summary>
    /// Reset status of this node.
    /// </summary>
    public override void ResetStatus()
    {
        base.ResetStatus();

        // The reset goes down the whole subtree so a fresh pass from the root starts with every
        // node READY.
        foreach (BehaviorBase tNode in m_ListChild)
        {
            tNode.ResetStatus();
        }
    }

    public override void DebugForceDelay(int aDelay)
    {
        base.DebugForceDelay(aDelay);

        // The delay is copied to every descendant, so each level of the subtree pauses for the
        // same number of ticks.
        foreach (BehaviorBase tNode in m_ListChild)
        {
            tNode.DebugForceDelay(aDelay);
        }
    }
}
