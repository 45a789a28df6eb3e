/// <summary>
/// Base of the behaviour-tree leaf function classes that BehaviorBaseWithParam creates by name and
/// calls by reflection; they share the tree's blackboard.
/// </summary>
public class BehaviorFunctionBase
{
	protected BlackBoardProject m_BlackBoard;

	public BehaviorFunctionBase(BlackBoardProject aBlackBoard)
	{
		m_BlackBoard = aBlackBoard;
	}

	/// <summary>
	/// The actor whose tree this is.
	/// </summary>
	protected Actor CurrentActor { get { return m_BlackBoard.CurrentActor; } }
}
