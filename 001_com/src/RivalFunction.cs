/*
 * Behavior action that makes the current rival actor despawn itself, then reports success.
 */
using UnityEngine;

public class RivalFunction : BehaviorFunctionBase
{
	public RivalFunction (BlackBoardProject aBlackBoard) : base(aBlackBoard){}
	
	public EBehaviorStatus Despawn()
	{
		(CurrentActor as RivalActor).DespawnRival();
		return EBehaviorStatus.SUCCESS;		
	}
}
