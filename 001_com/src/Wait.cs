/*
 * Provides behavior tree timing steps. WaitSeconds returns RUNNING until the given seconds of real
 * time have passed since its first call, keeping the start time in the blackboard, and Skip always
 * succeeds.
 */
using UnityEngine;

public class Wait : BehaviorFunctionBase 
{
	public Wait(BlackBoardProject aBlackBoard) : base(aBlackBoard) {}

	#region Function call by Behavior tree

	public EBehaviorStatus WaitSeconds(string timeInSeconds)
	{
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.WAITING) && m_BlackBoard.ContainsKey(EBlackboardInformation.START_WAITING_TIME))
		{
			float startFightTime = (float) m_BlackBoard.GetValue(EBlackboardInformation.START_WAITING_TIME);
			
			// With a start of 3.0 and "2", the check passes from 5.0. Removing both keys then lets
			// the next call start a new wait.
			if(Time.realtimeSinceStartup - startFightTime >= float.Parse(timeInSeconds, System.Globalization.CultureInfo.InvariantCulture))
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.WAITING);
				m_BlackBoard.RemoveKey(EBlackboardInformation.START_WAITING_TIME);
				return EBehaviorStatus.SUCCESS;
			}
			
			return EBehaviorStatus.RUNNING;
		}
		else
		{
			m_BlackBoard.Add(EBlackboardInformation.WAITING, true);
			m_BlackBoard.Add(EBlackboardInformation.START_WAITING_TIME, Time.realtimeSinceStartup);
			return EBehaviorStatus.RUNNING;
		}
	}

	public EBehaviorStatus Skip(){return EBehaviorStatus.SUCCESS;}

	#endregion

}
