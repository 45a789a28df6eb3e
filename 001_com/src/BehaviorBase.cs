using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Base Class for behavior Tree Nodes.
/// Holds name, status and parent.
/// </summary>
public partial class BehaviorBase
{
    /// <summary>
    /// Current parent node.
    /// </summary>
    protected BehaviorBase m_ParentNode;

    /// <summary>
    /// Node display name (for debug).
    /// </summary>
    protected string m_DisplayName;

    /// <summary>
    /// Reference to the blackboard shared information (between Needs).
    /// </summary>
    protected BlackBoardProject m_BlackBoard;

    /// <summary>
    /// Current status of this node.
    /// </summary>
    protected EBehaviorStatus m_Status;

    /// <summary>
    /// Create ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent node.</param>
    /// <param name="aDisplayName">Display name (for debug).</param>
    public BehaviorBase(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName)
    {
        m_BlackBoard = a_BlackBoard;
        m_ParentNode = aParentNode;
        m_DisplayName = aDisplayName;
    }

    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>The status.</value>
    public EBehaviorStatus Status { get { return m_Status; } protected set { m_Status = value; } }

    /// <summary>
    /// Gets the type of the behavior.
    /// </summary>
    /// <value>The type of the behavior.</value>
    public virtual EBehaviorType BehaviorType { get { return EBehaviorType.NONE; } }

    /// <summary>
    /// Gets the parent for debug only.
    /// </summary>
    /// <value>The parent debug.</value>
    public BehaviorBase ParentDebug { get { return m_ParentNode; } }

    /// <summary>
    /// Gets the name of the display (for debug only).
    /// </summary>
    /// <value>The name of the display.</value>
    public string DisplayName { get { return m_DisplayName; } }

    /// <summary>
    /// Dispose this node.
    /// </summary>
    public virtual void Dispose()
    {
        // Only the parent link is cleared. Subclasses release their own children and data.
        m_ParentNode = null;
    }

    /// <summary>
    /// A value of -1 means no delay. A positive value skips that many executions.
    /// </summary>
    public int m_DelayDebug = -1;
    /// <summary>
    /// Forces a debug delay on this node (debug only).
    /// </summary>
    /// <param name="aDelay">A delay.</param>
    public virtual void DebugForceDelay(int aDelay)
    {
        m_DelayDebug = aDelay;
    }

    /// <summary>
    /// Execute this instance.
    /// </summary>
    /// <returns>The execute's behavior.</returns>
    public virtual BehaviorBase Execute()
    {
        return null;
    }

    /// <summary>
    /// Restart Execute.
    /// </summary>
    /// <returns>The execute's behavior.</returns>
    public BehaviorBase RestartExecuteParent()
    {
        // A null result from the root tells NeedSystem to start the next pass from the top.
        if (m_ParentNode == null)
        {
            return null;
        }

        return m_ParentNode.RestartExecuteAt(this);
    }

    /// <summary>
    /// Restart the execute at.
    /// </summary>
    /// <returns>The execute's behavior.</returns>
    /// <param name="aBehaviorBase">A behavior base.</param>
    protected virtual BehaviorBase RestartExecuteAt(BehaviorBase aBehaviorBase)
    {
        // Leaves have no children, so they never resume anything.
        return null;
    }

    /// <summary>
    /// Resets the status.
    /// </summary>
    public virtual void ResetStatus()
    {
        m_Status = EBehaviorStatus.READY;
    }
}
