/*
 * Coordinates a paired tail bump between actors whose unique names are "Tyrux" and "Revvit",
 * advanced one step per call from the behavior tree. The Tyrux branch moves to the scene object
 * Dinotrux_Generic_Position and turns to match it, then waits for Revvit's READY_TO_TAIL_BUMP
 * flag. The Revvit branch moves near, then to the tail-bump anchor on Tyrux's mesh, turns to match
 * it, and sets that flag once both actors are idle. Both sides finish when IsTailBumping reports
 * ANIM_END, and each side reads the other's blackboard and NavMeshAgent directly.
 */
using BelmeZa;
using allalor.common.patterns;
using com.garrarel.dinotrux.ai;
using com.garrarel.snowstorm.template;

using UnityEngine;

public class TailBumpBehavior : BehaviorFunctionBase 
{
	public TailBumpBehavior(BlackBoardProject aBlackBoard) : base(aBlackBoard) {}

	#region Function call by Behavior tree

	/// <summary>
	/// For Tyrux, returns RUNNING while no reptool actor exists but the profile names a current
	/// reptool. Revvit returns RUNNING whenever the dinotrux actor is missing. Any other
	/// combination that is not SUCCESS gives FAILURE.
	/// </summary>
	public EBehaviorStatus CanTailBump()
	{
		string characterName = CurrentActor.CharacterUniqueName;
		if(characterName == "Tyrux")
		{
			Actor actor = ActorManager.Instance.GetActorOfType(ETypeItem.REPTOOL);
			if(actor != null && actor.CharacterUniqueName == "Revvit" && !actor.IsPlayerInteracting)
			{
				return EBehaviorStatus.SUCCESS;
			}
			else if(!string.IsNullOrEmpty(PlayerProfile.Instance.GetCurrentReptool()) && actor == null)
			{
				return EBehaviorStatus.RUNNING;
			}
		}
		else if(characterName == "Revvit")
		{
			Actor actor = ActorManager.Instance.GetActorOfType(ETypeItem.DINOTRUX);
			if(actor != null && actor.CharacterUniqueName == "Tyrux" && !actor.IsPlayerInteracting)
			{
				return EBehaviorStatus.SUCCESS;
			}
			else if(actor == null)
			{
				return EBehaviorStatus.RUNNING;
			}
		}

		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Returns RUNNING while moving, turning or animating, SUCCESS once the IsTailBumping animation
	/// ends, and FAILURE when the player holds the partner, when no path exists, or for any other
	/// character name.
	/// </summary>
	public EBehaviorStatus DoTailBump()
	{	
		string characterName = CurrentActor.CharacterUniqueName;
		if(characterName == "Tyrux")
		{
			//if player has already picked up the reptool, there is no needt to do the tailbump.
			if(!IsPickedByPlayer(ETypeItem.REPTOOL))
			{
				// Because of short-circuiting, the position check and the agent stop it triggers
				// are skipped once Revvit is ready.
				if(IsRevvitReadyToTailBump() || IsTyruxAtSafePosition())
				{
					if(IsTyruxRotated())
					{
						// The bump animation starts only after Revvit flags readiness, so Tyrux
						// can stay rotated and return RUNNING until then.
						if(IsRevvitReadyToTailBump())
						{
							if( ChangeStateAndWaitEnd())
							{
								return EBehaviorStatus.SUCCESS;	
							}
							
						}
					}
					else
					{
						RotateTyrux();
					}
				}
				else if(!MoveTyruxToSafePosition())
				{
					// The failure is written to Tyrux's blackboard, where Revvit's branch checks
					// for CANNOT_TAILBUMP.
					m_BlackBoard.Add(EBlackboardInformation.CANNOT_TAILBUMP, true);
					return EBehaviorStatus.FAILURE;
				}
				return EBehaviorStatus.RUNNING;
			}
		}
		else if(characterName == "Revvit")
		{
			Actor ty = ActorManager.Instance.GetDinoActor();

			// A failure recorded by either side stops Revvit at once.
			if( ty.BlackBoard.ContainsKey(EBlackboardInformation.CANNOT_TAILBUMP))
			{
				return EBehaviorStatus.FAILURE;
			}

			//if player has already picked up the dinotrux, there is no needt to do the tailbump.
			if(!IsPickedByPlayer(ETypeItem.DINOTRUX))
			{
				// Revvit heads for the tail anchor only after Tyrux is both in place and facing
				// its target. Until then it goes to the generic spot.
				if(IsTyruxAtSafePosition() && IsTyruxRotated())
				{
					if(IsRevvitAtPosition())
					{
						if(IsRevvitRotated())
						{

							// Nothing here removes READY_TO_TAIL_BUMP, so once it is set, later
							// ticks can start the animation even if an actor is no longer idle.
							// Setting it the first time needs both animators idle and out of
							// transition.
							if(m_BlackBoard.ContainsKey(EBlackboardInformation.READY_TO_TAIL_BUMP) || (IsTyIdle() && IsRevvitIdle()))
							{
								m_BlackBoard.Add(EBlackboardInformation.READY_TO_TAIL_BUMP, true);
								if(ChangeStateAndWaitEnd())
								{
									return EBehaviorStatus.SUCCESS;	
								}
							}

						}
						else
						{
							RotateRevvit();
						}
					}
					else if(!MoveRevvitToTailBumpAnchor())
					{
						ty.BlackBoard.Add(EBlackboardInformation.CANNOT_TAILBUMP, true);
						return EBehaviorStatus.FAILURE;
					}
				}
				else if(!MoveRevvitToNearSpot())
				{
					ty.BlackBoard.Add(EBlackboardInformation.CANNOT_TAILBUMP, true);
					return EBehaviorStatus.FAILURE;
				}

				return EBehaviorStatus.RUNNING;
			}
		}
		
		return EBehaviorStatus.FAILURE;
	}

	#endregion

	#region Utils
	private bool IsTyIdle()
	{
		Actor ty = ActorManager.Instance.GetDinoActor();

		return (ty.BTAnimController.IsIdle && !ty.BTAnimController.IsInTransition);
	}

	private bool IsRevvitIdle()
	{
		Actor revvit = ActorManager.Instance.GetReptoolActor();

		return (revvit.BTAnimController.IsIdle && !revvit.BTAnimController.IsInTransition);
	}

	private bool IsPickedByPlayer( ETypeItem aType)
	{
		Actor actor = ActorManager.Instance.GetActorOfType(aType);
		if(actor != null)
		{
			return actor.IsPlayerInteracting;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns true even while still travelling, and false only when no path can be calculated. The
	/// destination is set only when it differs, so repeated ticks do not reissue it. STATE becomes
	/// the controller's m_MovingBool value.
	/// </summary>
	private bool MoveRevvitToNearSpot()
	{
		Vector3 revvitPosition = GameObject.Find("Reptool_Generic_Position").transform.position;

		NavMeshAgent nav = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
		NavMeshPath path = new NavMeshPath();

		if(nav.CalculatePath(revvitPosition, path))
		{
			if(nav.destination != revvitPosition)
			{
				nav.SetDestination(revvitPosition);
				m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Works like MoveRevvitToNearSpot but also records the target in FOCUS_POSITION.
	/// </summary>
	private bool MoveTyruxToSafePosition()
	{
		Vector3 tyPosition = GameObject.Find("Dinotrux_Generic_Position").transform.position;
		
		NavMeshAgent nav = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
		NavMeshPath path = new NavMeshPath();
		
		if(nav.CalculatePath(tyPosition, path))
		{
			if(nav.destination != tyPosition)
			{
				nav.SetDestination(tyPosition);
				m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, tyPosition);
				m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
			}
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Calls SetPath on every call without comparing destinations. It stores the last path corner
	/// as FOCUS_POSITION, which IsRevvitAtPosition measures against. A missing anchor or no path
	/// returns false.
	/// </summary>
	private bool MoveRevvitToTailBumpAnchor()
	{
		Actor ty = ActorManager.Instance.GetActorOfType(ETypeItem.DINOTRUX);
		GameObject boneAnchor = ty.ActorDataMesh.m_TailBumpAnchor;

		if(boneAnchor != null)
		{
			Vector3 boneAnchorPos = boneAnchor.transform.position;

			NavMeshAgent nav = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
			NavMeshPath path = new NavMeshPath();
			
			
			if(nav.CalculatePath(boneAnchorPos, path))
			{
				nav.SetPath(path);
				m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
				m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, path.corners[path.corners.Length-1]);

				return true;
			}
		}
		
		return false;
}

	/// <summary>
	/// Arrival means being within 2 units of the marker, with a complete path and at most 2 units
	/// remaining. On arrival, STATE is cleared from the calling actor's blackboard unless Revvit is
	/// ready. Then Tyrux's agent is stopped and its position updates are frozen.
	/// </summary>
	private bool IsTyruxAtSafePosition()
	{
		Actor ty = ActorManager.Instance.GetDinoActor();
		NavMeshAgent nav = ty.gameObject.GetComponent<NavMeshAgent>();

		Vector3 tyPosition = GameObject.Find("Dinotrux_Generic_Position").transform.position;
		if(Vector3.Distance(tyPosition, ty.transform.position) <= 2f && nav.pathStatus == NavMeshPathStatus.PathComplete && nav.remainingDistance <= 2f)
		{
			if(!IsRevvitReadyToTailBump())
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			}

			nav.Stop(true);
			nav.updatePosition = false;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Uses a tighter 0.5 unit check against FOCUS_POSITION. Without FOCUS_POSITION, Revvit is
	/// never in position.
	/// </summary>
	private bool IsRevvitAtPosition()
	{
		NavMeshAgent nav = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
		
		if(!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_POSITION))
		{
			return false;
		}
		Vector3 revvitPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_POSITION);
		if(Vector3.Distance(revvitPosition, CurrentActor.transform.position) <= 0.5f && nav.pathStatus == NavMeshPathStatus.PathComplete && nav.remainingDistance <= 2f)
		{
			nav.Stop(true);
			nav.updatePosition = false;
			return true;
		}

		return false;
	}

	private bool IsRevvitReadyToTailBump()
	{
		Actor revvit = ActorManager.Instance.GetReptoolActor();
		
		if(revvit.BlackBoard.ContainsKey(EBlackboardInformation.READY_TO_TAIL_BUMP))
		{

			return true;
		}

		return false;
	}

	/// <summary>
	/// Uses the same handshake as State.SetStateAndWaitEnd with the fixed name IsTailBumping. It
	/// returns true only once ANIM_END appears after that state was set.
	/// </summary>
	private bool ChangeStateAndWaitEnd()
	{
		string state = "IsTailBumping";
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.STATE))
		{
			string currentState = (string) m_BlackBoard.GetValue(EBlackboardInformation.STATE);

			if(currentState == state)
			{
				if(m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END))
				{
					return true;
				}

				return false;
			}
		}
		
		m_BlackBoard.Add(EBlackboardInformation.STATE, state);
		m_BlackBoard.RemoveKey(EBlackboardInformation.TRIGGER);
		m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);

		return false;
	}

	/// <summary>
	/// Turns at the agent's angular speed times frame time; for example, 120 degrees per second at
	/// 0.02 s turns 2.4 degrees this tick. Agent rotation and position updates stay off while
	/// turning so the agent does not overwrite the transform, and they are restored once aligned.
	/// </summary>
	private void RotateTyrux()
	{
		Quaternion target = GameObject.Find("Dinotrux_Generic_Position").transform.rotation;
		float angularSpeed = CurrentActor.NavAgent.angularSpeed * Time.deltaTime;

		CurrentActor.NavAgent.updateRotation = false;
		CurrentActor.NavAgent.updatePosition = false;
		CurrentActor.transform.rotation = Quaternion.RotateTowards(CurrentActor.transform.rotation, target, angularSpeed);

		// Unity's quaternion == compares approximately by dot product, so the step that lands on
		// the target ends the turn.
		if(CurrentActor.transform.rotation == target)
		{
			if(!IsRevvitReadyToTailBump())
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			}

			CurrentActor.NavAgent.updateRotation = true;
			CurrentActor.NavAgent.updatePosition = true;
			CurrentActor.NavAgent.Stop(true);
		}
		else
		{
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
		}
	}

	/// <summary>
	/// Mirrors RotateTyrux toward the tail anchor's rotation, but keeps STATE when this actor's own
	/// READY_TO_TAIL_BUMP is set.
	/// </summary>
	private void RotateRevvit()
	{
		Actor ty = ActorManager.Instance.GetActorOfType(ETypeItem.DINOTRUX);
		GameObject boneAnchor = ty.ActorDataMesh.m_TailBumpAnchor;
		Quaternion target = boneAnchor.transform.rotation;

		float angularSpeed = CurrentActor.NavAgent.angularSpeed * Time.deltaTime;

		CurrentActor.NavAgent.updateRotation = false;
		CurrentActor.NavAgent.updatePosition = false;
		CurrentActor.transform.rotation = Quaternion.RotateTowards(CurrentActor.transform.rotation, target, angularSpeed);

		if(CurrentActor.transform.rotation == target)
		{
			if(!m_BlackBoard.ContainsKey(EBlackboardInformation.READY_TO_TAIL_BUMP))
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			}

			CurrentActor.NavAgent.updateRotation = true;
			CurrentActor.NavAgent.updatePosition = true;
			CurrentActor.NavAgent.Stop(true);
		}
		else
		{
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
		}
	}

	private bool IsTyruxRotated()
	{
		Actor ty = ActorManager.Instance.GetActorOfType(ETypeItem.DINOTRUX);
		Quaternion target = GameObject.Find("Dinotrux_Generic_Position").transform.rotation;
		
		if(ty.transform.rotation == target)
		{
			return true;
		}

		return false;
	}

	private bool IsRevvitRotated()
	{
		Actor ty = ActorManager.Instance.GetActorOfType(ETypeItem.DINOTRUX);
		GameObject boneAnchor = ty.ActorDataMesh.m_TailBumpAnchor;
		
		if(CurrentActor.transform.rotation == boneAnchor.transform.rotation)
		{
			return true;
		}
		
		return false;
	}

#endregion


}
