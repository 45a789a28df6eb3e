#region

using System;
using UnityEngine;

#endregion

/// <summary>
/// Blackboard-driven voice-over nodes. The WAITING_VO_END key holds the one line currently being
/// waited on for this blackboard.
/// </summary>
public class SoundFunction : BehaviorFunctionBase
{
	public SoundFunction(BlackBoardProject aBlackBoard)
		: base(aBlackBoard)
	{
	}
	
	public EBehaviorStatus PlayVO(String voName)
	{
		//	if we are already waiting on a vo to play
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.WAITING_VO_END) )
		{
			string lWaitingVoName = (string)m_BlackBoard.GetValue(EBlackboardInformation.WAITING_VO_END);
			
			//	if node is the one that is currently playing, then it succeed
			if(lWaitingVoName == voName)
			{
				return EBehaviorStatus.SUCCESS;
			}
			// A different line already pending makes this node fail instead of starting a second
			// voice-over.
			return EBehaviorStatus.FAILURE;
		}
		else
		{
			m_BlackBoard.Add(EBlackboardInformation.WAITING_VO_END, voName);
			VoiceOverPlayer.Instance.PlayVO(voName);
		}

		return EBehaviorStatus.SUCCESS;
	}	
	
	public EBehaviorStatus WaitVO(String voName)
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.WAITING_VO_END) )
		{
			string lWaitingVoName = (string)m_BlackBoard.GetValue(EBlackboardInformation.WAITING_VO_END);
			
			//	if node is not the one that is currently playing, then it fails
			if(lWaitingVoName != voName)
			{
				return EBehaviorStatus.FAILURE;
			}
		}
		
		// Once the line stops playing the key is cleared, so a following PlayVO can start a new
		// line.
		if(true == VoiceOverPlayer.Instance.IsVoPlaying(voName)) 
		{
			return EBehaviorStatus.RUNNING;
		}			
		else 
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.WAITING_VO_END);
		}	

		return EBehaviorStatus.SUCCESS;
	}
}
