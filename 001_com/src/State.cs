/*
 * Supplies state, wait and action-flag steps that behavior tree nodes call by name, each returning
 * SUCCESS, FAILURE or RUNNING. All state lives in the actor's blackboard: STATE holds the
 * requested animation bool name, TRIGGER and ANIM_END are read as signals written elsewhere,
 * WAITING and START_WAITING_TIME hold a timer, and ACTION_FLAG holds a list of string keys. The
 * waiting methods rely on being called again on later ticks: the first call makes the request, and
 * later calls report completion once the blackboard shows it.
 */
using UnityEngine;
using System;
using com.garrarel.dinotrux.ai;

public class State : BehaviorFunctionBase 
{
	public State(BlackBoardProject aBlackBoard) : base(aBlackBoard) {}

	#region Function call by Behavior tree
	public EBehaviorStatus SetState(TAnimationBool state)
	{
		m_BlackBoard.Add(EBlackboardInformation.STATE, state.valueName);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Returns FAILURE both on the first call and while time remains. It shares WAITING and
	/// START_WAITING_TIME with Wait.WaitSeconds, so both read and reset the same timer on one
	/// blackboard.
	/// </summary>
	public EBehaviorStatus SetStateAndWait(TAnimationBool state, string timeInSeconds)
	{
		SetState(state);

		if(m_BlackBoard.ContainsKey(EBlackboardInformation.WAITING) && m_BlackBoard.ContainsKey(EBlackboardInformation.START_WAITING_TIME))
		{
			float startFightTime = (float) m_BlackBoard.GetValue(EBlackboardInformation.START_WAITING_TIME);

			// The timer uses real time, so it is not slowed by Time.timeScale. For example, with a
			// start of 10.0 and a parameter of "1.5", it succeeds from 11.5 onward. float.Parse
			// uses the invariant culture and throws on text it cannot read.
			if(Time.realtimeSinceStartup - startFightTime >= float.Parse(timeInSeconds, System.Globalization.CultureInfo.InvariantCulture))
			{
				// Clearing both keys lets the next call start a fresh wait.
				m_BlackBoard.RemoveKey(EBlackboardInformation.WAITING);
				m_BlackBoard.RemoveKey(EBlackboardInformation.START_WAITING_TIME);
				return EBehaviorStatus.SUCCESS;
			}

			return EBehaviorStatus.FAILURE;
		}
		else
		{
			m_BlackBoard.Add(EBlackboardInformation.WAITING, true);
			m_BlackBoard.Add(EBlackboardInformation.START_WAITING_TIME, Time.realtimeSinceStartup);
			return EBehaviorStatus.FAILURE;
		}
	}

	/// <summary>
	/// The first call, or a call naming a different state, writes the new state and clears TRIGGER
	/// and ANIM_END so that a signal left from the previous state cannot complete this one. Later
	/// calls with the same state return SUCCESS once TRIGGER equals the given trigger, and RUNNING
	/// until then.
	/// </summary>
	public EBehaviorStatus SetStateAndWaitTrigger(TAnimationBool state, string trigger)
	{
		string stateValue = state.valueName;
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.STATE))
		{
			string currentState = (string) m_BlackBoard.GetValue(EBlackboardInformation.STATE);
			
			if(currentState == stateValue)
			{
				if(m_BlackBoard.ContainsKey(EBlackboardInformation.TRIGGER))
				{
					string Getrigger = (string)m_BlackBoard.GetValue(EBlackboardInformation.TRIGGER);
					if(Getrigger == trigger)
					{
						return EBehaviorStatus.SUCCESS;
					}
				}

				return EBehaviorStatus.RUNNING;
			}
		}
		
		m_BlackBoard.Add(EBlackboardInformation.STATE, stateValue);
		m_BlackBoard.RemoveKey(EBlackboardInformation.TRIGGER);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// Uses the same handshake as SetStateAndWaitTrigger, but completion is only the presence of
	/// ANIM_END, whatever its value.
	/// </summary>
	public EBehaviorStatus SetStateAndWaitEnd(TAnimationBool state)
	{
		string stateValue = state.valueName;
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.STATE))
		{
			string currentState = (string) m_BlackBoard.GetValue(EBlackboardInformation.STATE);
			
			if(currentState == stateValue)
			{
				if(m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END))
				{
					return EBehaviorStatus.SUCCESS;
				}

				return EBehaviorStatus.RUNNING;
			}
		}
		
		m_BlackBoard.Add(EBlackboardInformation.STATE, stateValue);
		m_BlackBoard.RemoveKey(EBlackboardInformation.TRIGGER);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);
		return EBehaviorStatus.RUNNING;
	}

	public EBehaviorStatus ResetState()
	{
		// The actor hook runs before the removals, so it still sees the entries being cleared.
		// ACTION_FLAG, the wait timer and READY_TO_TAIL_BUMP are not in this list and survive the
		// reset.
		CurrentActor.OnStateReset(m_BlackBoard);

		m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
		m_BlackBoard.RemoveKey(EBlackboardInformation.TRIGGER);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
		m_BlackBoard.RemoveKey(EBlackboardInformation.GRAB_ROCK);
		m_BlackBoard.RemoveKey(EBlackboardInformation.GRAB_START_POSITION);
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ORE);
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_POSITION);
		m_BlackBoard.RemoveKey(EBlackboardInformation.WANTED_ORIENTATION);
		m_BlackBoard.RemoveKey(EBlackboardInformation.HIT_ROCK_LIST);
		m_BlackBoard.RemoveKey(EBlackboardInformation.WAITING_VO_END);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_PLAY_AFTER_FOLLOW_ORIENTATION);


		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus IsStateEnd(string state)
	{
		// Compares against a plain state name, not a TAnimationBool. It succeeds only when
		// ANIM_END is present and STATE equals that name.
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END) && m_BlackBoard.ContainsKey(EBlackboardInformation.STATE) && (string)m_BlackBoard.GetValue(EBlackboardInformation.STATE) == state)
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}

	//Action flag
	public EBehaviorStatus AddActionKeyToAllBlackBoard(string aActionKey)
	{
		// When no ActorManager instance exists this does nothing and still succeeds.
		if(ActorManager.IsInstantiated)
		{
			ActorManager.Instance.AddActionKeyToAllBlackBoard(aActionKey);
		}

		return EBehaviorStatus.SUCCESS;
	}

	//Action flag
	public EBehaviorStatus AddActionKey(string aActionKey)
	{
		// The list is created and stored only when ACTION_FLAG is missing, and a key already in
		// the list is not added a second time.
		System.Collections.Generic.List<string> flagList;
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.ACTION_FLAG))
		{
			flagList = (System.Collections.Generic.List<string>) m_BlackBoard.GetValue(EBlackboardInformation.ACTION_FLAG);
		}
		else
		{
			flagList = new System.Collections.Generic.List<string>();
			m_BlackBoard.Add(EBlackboardInformation.ACTION_FLAG, flagList);
		}

		if(!flagList.Contains(aActionKey))
		{
			flagList.Add(aActionKey);
		}
		
		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus RemoveActionKey(string aActionKey)
	{
		// Removing a key that is absent, or removing when no list exists, still returns SUCCESS.
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.ACTION_FLAG))
		{
			System.Collections.Generic.List<string> flagList = (System.Collections.Generic.List<string>) m_BlackBoard.GetValue(EBlackboardInformation.ACTION_FLAG);
			flagList.Remove(aActionKey);
		}
		
		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus IsActionKeyExist(string aActionKey)
	{
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.ACTION_FLAG))
		{
			System.Collections.Generic.List<string> flags = (System.Collections.Generic.List<string>) m_BlackBoard.GetValue(EBlackboardInformation.ACTION_FLAG);
			
			if(flags.Contains(aActionKey))
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		
		return EBehaviorStatus.FAILURE;
	}

	public EBehaviorStatus IsActionKeyNotExist(string aActionKey)
	{
		return Inverse(IsActionKeyExist(aActionKey));
	}

	/// <summary>
	/// Only SUCCESS and FAILURE swap; any other status maps to RUNNING. IsActionKeyExist returns
	/// only SUCCESS or FAILURE, so IsActionKeyNotExist does too.
	/// </summary>
	private EBehaviorStatus Inverse(EBehaviorStatus aStatus)
	{
		if(aStatus == EBehaviorStatus.SUCCESS)
		{
			return EBehaviorStatus.FAILURE;
		}
		else if(aStatus == EBehaviorStatus.FAILURE)
		{
			return EBehaviorStatus.SUCCESS;
		}

		return EBehaviorStatus.RUNNING;
	}

	#endregion

}
