/*
 * Behavior-tree checks over the blackboard's hit-rock list: a hit needs the key to be present and
 * the list to be non-empty, and the negated check simply inverts that result.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitRock : BehaviorFunctionBase
{
	public HitRock (BlackBoardProject aBlackBoard) : base(aBlackBoard){}
	
	public EBehaviorStatus IsRockHit()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.HIT_ROCK_LIST))
		{			
			List<GameObject> lHitRockList = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.HIT_ROCK_LIST);
			if (lHitRockList.Count > 0)
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus IsNoRockHit()
	{		
		if (IsRockHit() == EBehaviorStatus.SUCCESS)
		{
			return EBehaviorStatus.FAILURE;
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	public EBehaviorStatus ClearHitRockList()
	{
		// Removes the key rather than emptying the list, so IsRockHit fails until a list is stored
		// again.
		m_BlackBoard.RemoveKey(EBlackboardInformation.HIT_ROCK_LIST);
		return EBehaviorStatus.SUCCESS;
	}
}
