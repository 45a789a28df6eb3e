using UnityEngine;
using allalor.common.patterns;

/// <summary>
/// Base class for every tree node. Subclasses override Execute and RestartExecuteAt, and the base
/// versions return null.
/// </summary>
public class BehaviorBase 
{
	protected BlackBoardProject m_BlackBoard;
	protected BehaviorBase m_ParentNode;
	protected string m_DisplayName;
	protected EBehaviorStatus m_Status;
	protected int m_DelayDebug;

	public BehaviorBase(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName)
	{
		m_BlackBoard = a_BlackBoard;
		m_ParentNode = aParentNode;
		m_DisplayName = aDisplayName;
	}

	#region Getter

	public EBehaviorStatus Status{get{return m_Status;}}

	protected string CharacterName()
	{
		return m_BlackBoard.CharacterName;
	}

	public virtual EBehaviorType BehaviorType{get{return EBehaviorType.NONE;}}

	#endregion

	/// <summary>
	/// The blackboard is shared by the whole tree, so this only drops the reference without
	/// clearing the blackboard.
	/// </summary>
	public virtual void Dispose()
	{
		m_BlackBoard = null;
		m_ParentNode = null;
		m_DisplayName = null;
	}

	public virtual BehaviorBase Execute()
	{
		return null;
	}

	/// <summary>
	/// Asks the parent to continue from this child. A root node returns null.
	/// </summary>
	public BehaviorBase RestartExecuteParent()
	{
		if(m_ParentNode != null)
		{
			return m_ParentNode.RestartExecuteAt(this);
		}
		
		return null;
	}

	protected virtual BehaviorBase RestartExecuteAt(BehaviorBase aBehaviorBase)
	{
		return null;
	}

	public virtual void ResetStatus()
	{
		m_Status = EBehaviorStatus.IDLE;
	}

	public override string ToString()
	{
		return BehaviorType + " - " + m_DisplayName;
	}

	public virtual void DebugForceDelay(int aDelay)
	{
		m_DelayDebug = aDelay;
	}
}
