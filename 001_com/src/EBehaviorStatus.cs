/// <summary>
/// Result of a behaviour-tree node: READY until it runs, then RUNNING, SUCCESS or FAILURE.
/// </summary>
public enum EBehaviorStatus
{
	READY,
	RUNNING,
	SUCCESS,
	FAILURE,
}
