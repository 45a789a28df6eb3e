/*
 * Behavior-tree movement actions coordinated through the blackboard's focus-position entry. Some
 * functions choose a focus point from a named scene object or a random box point, some test or
 * clear it, and the rest steer or teleport the actor's NavMeshAgent there while writing the moving
 * or idle animation state. A focus point must be stored before the move, teleport or arrival
 * functions run, because they read it without checking.
 */
using UnityEngine;

public class Movement : BehaviorFunctionBase
{			
	private const string GAME_OBJECT_DINOTRUX_GENERIC_POSITION = "Dinotrux_Generic_Position";
	private const string GAME_OBJECT_REPTOOL_GENERIC_POSITION = "Reptool_Generic_Position";
	private const string GAME_OBJECT_RIVAL_GENERIC_POSITION = "Rival_Generic_Position";
	
	
	public Movement (BlackBoardProject aBlackBoard) : base(aBlackBoard){}
	
	public EBehaviorStatus FocusPositionRivalGeneric()
	{		
		return FocusPosition(GAME_OBJECT_RIVAL_GENERIC_POSITION);		
	}
	
	public EBehaviorStatus FocusPositionDinoGeneric()
	{	
		return FocusPosition(GAME_OBJECT_DINOTRUX_GENERIC_POSITION);
	}
	
	public EBehaviorStatus FocusPositionReptoolGeneric()
	{
		return FocusPosition(GAME_OBJECT_REPTOOL_GENERIC_POSITION);
	}
		
	/// <summary>
	/// Unlike the random and named-object variants, this overwrites any stored focus and uses the
	/// raw position without navmesh sampling; a missing object fails and leaves the blackboard
	/// untouched.
	/// </summary>
	private EBehaviorStatus FocusPosition(string aGameObjectName)
	{
		GameObject lGameObject = GameObject.Find(aGameObjectName);
		if (lGameObject == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		
		m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, lGameObject.transform.position);
		
		return EBehaviorStatus.SUCCESS;
	}
	
	public EBehaviorStatus CalculateRandomFocusPosition()
	{
		GameObject lGameObject = GameObject.Find("RandomPositionBox");		
		if (lGameObject == null) 
		{				
			return EBehaviorStatus.FAILURE;
		}
		
		// A stored focus is kept, so repeated ticks don't pick a new random point every frame.
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_POSITION))
		{
			return EBehaviorStatus.SUCCESS;
		}		
		
		Bounds lBound = GameObject.Find("RandomPositionBox").collider.bounds;		
		float lX = Random.Range(lBound.min.x, lBound.max.x);
        float lY = Random.Range(lBound.min.y, lBound.max.y);
        float lZ = Random.Range(lBound.min.z, lBound.max.z);
		
		Vector3 lPosition = new Vector3(lX, lY, lZ);
		
		NavMeshHit lHit;
		int lMask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
		// Snaps the random point to the navmesh within 50 units on the Default layer's bit mask;
		// on a miss nothing is stored, so the next tick draws a fresh point.
		if (NavMesh.SamplePosition(lPosition, out lHit, 50f, lMask))
		{	
			m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, lHit.position);
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;

	}
	
	public EBehaviorStatus FocusGameObjectPosition(string aGameObjectName)
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_POSITION))
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		GameObject lGameObject = GameObject.Find(aGameObjectName);
		if (lGameObject == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		
		Vector3 lPosition = lGameObject.transform.position;
		
		NavMeshHit lHit;
		int lMask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
		if (NavMesh.SamplePosition(lPosition, out lHit, 50f, lMask))
		{	
			m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, lHit.position);
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus HasFocusPosition()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_POSITION))
		{	
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus RemoveFocusPosition()
	{
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_POSITION);
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Moves the transform directly instead of routing the agent; fails when the actor has no
	/// NavMeshAgent.
	/// </summary>
	public EBehaviorStatus TeleportToFocusPosition()
	{
		Vector3 lFocusPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_POSITION);
		
		NavMeshAgent lAgent = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
		if (lAgent != null)
		{
			lAgent.gameObject.transform.position = lFocusPosition;				
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus MoveToFocusPosition()
	{		
		Vector3 lFocusPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_POSITION);
		
		NavMeshAgent lAgent = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
		// A new destination is issued only when the agent's current one is 0.5 units or more from
		// the focus. Success means the path was requested, not that the actor has arrived: for
		// example, destination (0,0,0) and focus (0,0,0.3) give 0.3, which succeeds.
		if (Vector3.Distance(lAgent.destination, lFocusPosition) >= 0.5f)
		{
			lAgent.SetDestination(lFocusPosition);
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);		
		}		
		else
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.RUNNING;

	}
	
	public EBehaviorStatus IsAtFocusPosition()
	{
		NavMeshAgent lAgent = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
	    // Arrival needs a complete path and at most 2 units remaining; the agent is then halted
	    // and stops driving the transform.
	    if (lAgent.pathStatus == NavMeshPathStatus.PathComplete && lAgent.remainingDistance <= 2.0f)
		{   	
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_IdleBool);
			lAgent.Stop(true);
			lAgent.updatePosition = false;
		
			return EBehaviorStatus.SUCCESS;
		}
		
		Vector3 lFocusPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_POSITION);
		lAgent.SetDestination(lFocusPosition);
		return EBehaviorStatus.RUNNING;
	}
	public EBehaviorStatus IsNotAtFocusPosition()
	{		
		EBehaviorStatus lBehaviorStatus = IsAtFocusPosition();
		// RUNNING from the arrival check also counts as not arrived, and the inner call still
		// halts or re-paths.
		return lBehaviorStatus == EBehaviorStatus.SUCCESS ? EBehaviorStatus.FAILURE : EBehaviorStatus.SUCCESS;
	}
	
	public EBehaviorStatus MoveToReturnPosition()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.RIVAL_RETURN_POINT))
		{
			Vector3 lFocusPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.RIVAL_RETURN_POINT);
			NavMeshAgent lAgent = CurrentActor.gameObject.GetComponent<NavMeshAgent>();
			
			NavMeshHit lHit;
			// Samples within 2 units on the actor's rival navmesh layer; on a miss no new path is
			// set, but the arrival test below still runs.
			int lMask = 1 << NavMesh.GetNavMeshLayerFromName(CurrentActor.RivalNavmeshName);
			if (NavMesh.SamplePosition(lFocusPosition, out lHit, 2.0f, lMask))
			{
				// Re-paths only when the snapped point changed or the stored state isn't moving,
				// so one path is kept across ticks.
				if (lAgent.destination != lHit.position || !m_BlackBoard.ContainsKey(EBlackboardInformation.STATE) || m_BlackBoard.GetValue(EBlackboardInformation.STATE) != CurrentActor.BTAnimController.m_MovingBool)
				{
					lAgent.SetDestination(lHit.position);
					m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);		
				}
			}
						
			CamTrackableObject lObjectCamTrackable = CurrentActor.GetComponentInChildren<CamTrackableObject>();
            if (lObjectCamTrackable != null)
            {
                lObjectCamTrackable.enabled = false;
            }
			
			// Success also needs the actor's real position within 2 units of the unsnapped return
			// point.
			if (lAgent.pathStatus == NavMeshPathStatus.PathComplete && 
				lAgent.remainingDistance <= 2.0f && 
				Vector3.Distance(lFocusPosition, CurrentActor.transform.position) <= 2.0f)
			{
				m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_IdleBool);				
				return EBehaviorStatus.SUCCESS;
			}
			
			return EBehaviorStatus.RUNNING;
		}
		return EBehaviorStatus.FAILURE;
	}
}
