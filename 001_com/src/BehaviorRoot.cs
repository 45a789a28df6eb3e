using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Root node.
/// </summary>
public class BehaviorRoot : BehaviorSequence
{
    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    public BehaviorRoot(BlackBoardProject a_BlackBoard, string aDisplayName) : base(a_BlackBoard, null, aDisplayName)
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
            return EBehaviorType.ROOT;
        }
    }

    /// <summary>
    /// Gets the current blackboard dynamic data infos.
    /// </summary>
    /// <value>The current black board.</value>
    public BlackBoardProject CurrentBlackBoard { get { return m_BlackBoard; } }

    /// <summary>
    /// Dispose this node.
    /// </summary>
    public override void Dispose()
    {
        // The root owns the blackboard, so disposing the root also disposes the blackboard before
        // the children are disposed.
        CurrentBlackBoard.Dispose();

        base.Dispose();
    }

    /// <summary>
    /// Compares the given state with the actor state stored in the blackboard.
    /// </summary>
    /// <param name="aState">A state.</param>
    public bool CompareActorStateWith(string aState)
    {
        // With no STATE entry on the blackboard, any state counts as a match.
        if (m_BlackBoard.ContainsKey(EBlackboardInformation.STATE))
        {
            return (string)m_BlackBoard.GetValue(EBlackboardInformation.STATE) == aState;
        }
        return true;
    }

    public void ClearBlackBoard()
    {
        m_BlackBoard.Clear();
    }
}
