/*
 * Supplies leaf actions and conditions for a behavior tree that steers one actor toward rocks, ore
 * and decor objects. Each method returns SUCCESS, FAILURE or RUNNING, and the methods talk to each
 * other only through keys on a shared blackboard. A typical pass runs in this order: a Check or
 * Is...Exist method copies a manager singleton's current list into EXISTING_ROCKS, EXISTING_ORE or
 * EXISTING_DECORS. A Focus method then picks one object from that list and stores it under a FOCUS
 * key, and MoveTo and IsAt drive the NavMeshAgent toward it. Attribute methods claim the object
 * through its IsAttributed flag and record it under an ATTRIBUTED key, and Destroy, Collect and
 * Remove methods act on it and clear those keys. The Oriente methods turn the actor a little each
 * tick and write BTAnimController's moving flag into STATE while they turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// m_BlackBoard and CurrentActor are not declared in this class, so they come from
/// BehaviorFunctionBase. Every method reads or writes that one blackboard for the current actor.
/// </summary>
public class Focus : BehaviorFunctionBase
{
	public Focus(BlackBoardProject aBlackBoard) : base(aBlackBoard) { }

	#region rock
	/// <summary>
	/// Stores the manager's rock list under EXISTING_ROCKS without filtering. It returns SUCCESS
	/// even when the list is empty, so IsRockExist is the call that tests for content.
	/// </summary>
	public EBehaviorStatus CheckExistingRock()
	{
		List<GameObject> rocks = BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks;
		m_BlackBoard.Add(EBlackboardInformation.EXISTING_ROCKS, rocks);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Writes to the same EXISTING_ROCKS key as CheckExistingRock, so whichever of the two ran last
	/// decides whether later nodes see every rock or only grabbable ones. Example: with
	/// GrabbableRockTemplateIds {"A"} and rocks whose template ids are A, B and A, the stored list
	/// holds the two A rocks.
	/// </summary>
	public EBehaviorStatus CheckGrabbableExistingRock()
	{
		List<GameObject> allRocks = BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks;
		List<GameObject> grabbableRocks = new List<GameObject>();
		List<string> grabbableRockTemplateIds = CurrentActor.GrabbableRockTemplateIds;
		foreach (GameObject r in allRocks)
		{
			if (grabbableRockTemplateIds.Contains(r.GetComponent<Rock>().m_RockTemplateId))
			{
				grabbableRocks.Add(r);
			}
		}
		m_BlackBoard.Add(EBlackboardInformation.EXISTING_ROCKS, grabbableRocks);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Publishes OreManager's ore list under EXISTING_ORE and returns SUCCESS even when the list is
	/// empty.
	/// </summary>
	public EBehaviorStatus CheckExistingOre()
	{
		m_BlackBoard.Add(EBlackboardInformation.EXISTING_ORE, BelmeZa.MonoSingleton<OreManager>.Instance.ExistingOre);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Refreshes the grabbable-only list and succeeds when it holds at least one rock.
	/// EXISTING_ROCKS is left filtered afterwards.
	/// </summary>
	public EBehaviorStatus IsGrabbableRockExist()
	{
		CheckGrabbableExistingRock();
		if (IsContainingAtLeastOneItem(EBlackboardInformation.EXISTING_ROCKS))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Refreshes EXISTING_ROCKS with the unfiltered list, which replaces any grabbable-only list,
	/// and succeeds when at least one rock exists.
	/// </summary>
	public EBehaviorStatus IsRockExist()
	{
		CheckExistingRock();
		if (IsContainingAtLeastOneItem(EBlackboardInformation.EXISTING_ROCKS))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Refreshes EXISTING_ORE and succeeds when it holds at least one entry. A null list also
	/// counts as empty.
	/// </summary>
	public EBehaviorStatus IsOreExist()
	{
		CheckExistingOre();
		if (IsContainingAtLeastOneItem(EBlackboardInformation.EXISTING_ORE))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Succeeds as soon as any rock in EXISTING_ROCKS lies within maxdistance of the actor, with
	/// the bound inclusive. A missing key or an empty list fails. The string is parsed with
	/// float.Parse once per rock, so it follows the current culture and throws on text it can't
	/// read. Example: maxdistance "10" with rocks at distances 14 and 9.5 gives SUCCESS on the
	/// second rock.
	/// </summary>
	public EBehaviorStatus IsRockNearby(string maxdistance)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS))
		{
			List<GameObject> rocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
			if (rocks.Count > 0)
			{
				foreach(GameObject rock in rocks)
					if (Vector3.Distance(rock.transform.position, dinoGO.transform.position) <= float.Parse(maxdistance))
					{
						return EBehaviorStatus.SUCCESS;
					}
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Applies the same inclusive distance test as IsRockNearby, but only to the Rock held by the
	/// current focus. A missing or null focus fails.
	/// </summary>
	public EBehaviorStatus IsFocusRockNearby(string maxdistance)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// FOCUS_ROCK holds a FocusRockInfo, as the other rock nodes store it.
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) != null)
		{
			GameObject rock = ((FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK)).Rock;
			if (Vector3.Distance(rock.transform.position, dinoGO.transform.position) <= float.Parse(maxdistance))
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Unlike the other rock Focus methods, the mere presence of the FOCUS_ROCK key counts as
	/// already focused, even when its value is null. Otherwise it gathers every rock within
	/// maxdistance and picks one at random. Random.Range with int bounds excludes the upper bound,
	/// so the index stays in 0..Count-1. No navmesh destination is computed for this focus.
	/// </summary>
	public EBehaviorStatus FocusNearbyRock(string maxdistance)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			return EBehaviorStatus.SUCCESS;
		}

		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS))
		{
			List<GameObject> rocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
			if (rocks.Count > 0)
			{
				List<GameObject> rocksToFocus = new List<GameObject>();
				foreach(GameObject rock in rocks)
					if (Vector3.Distance(rock.transform.position, dinoGO.transform.position) <= float.Parse(maxdistance))
					{
						rocksToFocus.Add(rock);
					}
				if (rocksToFocus.Count > 0)
				{
					// The chosen rock is wrapped in a FocusRockInfo, as the other rock nodes cast
					// FOCUS_ROCK to FocusRockInfo.
					m_BlackBoard.Add(EBlackboardInformation.FOCUS_ROCK, new FocusRockInfo(rocksToFocus[UnityEngine.Random.Range(0, rocksToFocus.Count)], false));
					return EBehaviorStatus.SUCCESS;
				}
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Keeps an existing ore focus only while IsRockExist reports the ore alive; a dead focus is
	/// replaced by a fresh pick. GetNearest skips ore whose IAttributed flag is set. A focus is
	/// stored only after GetNearestAndValidDestination finds a navmesh spot beside the ore; if none
	/// is found, the blackboard is left untouched and the node fails. Ore focuses pass true as the
	/// second FocusRockInfo argument, whereas rock focuses pass false.
	/// </summary>
	public EBehaviorStatus FocusNearestOre()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE) != null)
		{
			FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
			if (focusOre.IsRockExist())
			{
				return EBehaviorStatus.SUCCESS;
			}
		}

		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ORE))
		{
			List<GameObject> ores = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ORE);
			GameObject ore = GetNearest(dinoGO, ores);
			if (ore != null)
			{
				FocusRockInfo focusOre = new FocusRockInfo(ore, true);
				Vector3 destination;
				if (!GetNearestAndValidDestination(ore, out destination))
				{
					return EBehaviorStatus.FAILURE;
				}
				focusOre.StartFocus(destination);
				m_BlackBoard.Add(EBlackboardInformation.FOCUS_ORE, focusOre);
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Overwrites any existing FOCUS_ROCK with the first rock that is not free to move, provided a
	/// navmesh spot beside it exists. The destination found here serves only as a reachability test
	/// and is not handed to the focus.
	/// </summary>
	public EBehaviorStatus FocusRockControlledByPlayer()
	{
		GameObject r = GetRockControlledByPlayer();
		if (r == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusRock = new FocusRockInfo(r, false);
		Vector3 destination;
		if (!GetNearestAndValidDestination(r, out destination))
		{
			return EBehaviorStatus.FAILURE;
		}
		m_BlackBoard.Add(EBlackboardInformation.FOCUS_ROCK, focusRock);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Succeeds only when the focused FocusRockInfo wraps the same GameObject that
	/// GetRockControlledByPlayer returns. A null focus or no such rock gives FAILURE.
	/// </summary>
	public EBehaviorStatus IsFocusRockControlledByPlayer()
	{
		FocusRockInfo current = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		GameObject r = GetRockControlledByPlayer();
		if ((current != null) && (r != null) && (current.Rock == r))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Applies the same template-id test as CheckGrabbableExistingRock, but to the focused rock
	/// alone.
	/// </summary>
	public EBehaviorStatus IsFocusRockGrabbable()
	{
		FocusRockInfo current = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		if (current != null)
		{
			List<string> grabbableRocks = CurrentActor.GrabbableRockTemplateIds;
			if (grabbableRocks.Contains(current.Rock.GetComponent<Rock>().m_RockTemplateId))
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// IsFocusRockControlledByPlayer returns only SUCCESS or FAILURE, so Inverse yields the plain
	/// opposite here.
	/// </summary>
	public EBehaviorStatus IsFocusRockNotControlledByPlayer()
	{
		return Inverse(IsFocusRockControlledByPlayer());
	}

	/// <summary>
	/// Swaps SUCCESS and FAILURE. Every other status comes back as RUNNING.
	/// </summary>
	private EBehaviorStatus Inverse(EBehaviorStatus aStatus)
	{
		if (aStatus == EBehaviorStatus.SUCCESS)
			return EBehaviorStatus.FAILURE;
		else if (aStatus == EBehaviorStatus.FAILURE)
			return EBehaviorStatus.SUCCESS;
		else
			return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// Returns the first rock, in the manager's list order, whose Rock component reports
	/// IsRockFreeToMove as false, or null if there is none. When several rocks qualify, only the
	/// first is ever seen.
	/// </summary>
	private GameObject GetRockControlledByPlayer()
	{
		List<GameObject> allRocks = BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks;
		foreach (GameObject r in allRocks)
		{
			if (!r.GetComponent<Rock>().IsRockFreeToMove)
			{
				return r;
			}
		}
		return null;
	}

	/// <summary>
	/// Keeps an existing non-null rock focus. Otherwise it targets RockManager.LastThrownRock and
	/// returns RUNNING while that rock's rigidbody speed is above 0.1, so the tree waits for the
	/// rock to settle before sampling a destination beside it. A settled rock with no navmesh
	/// within reach fails.
	/// </summary>
	public EBehaviorStatus FocusThrownRock()
	{
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) != null)
		{
			return EBehaviorStatus.SUCCESS;
		}
		GameObject lastThrownRock = BelmeZa.MonoSingleton<RockManager>.Instance.LastThrownRock;
		if (lastThrownRock == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusRock = new FocusRockInfo(lastThrownRock, false);
		if (lastThrownRock.rigidbody.velocity.magnitude > 0.1f)
		{
			return EBehaviorStatus.RUNNING;
		}
		Vector3 destination;
		if (!GetNearestAndValidDestination(lastThrownRock, out destination))
		{
			return EBehaviorStatus.FAILURE;
		}
		focusRock.StartFocus(destination);
		m_BlackBoard.Add(EBlackboardInformation.FOCUS_ROCK, focusRock);
		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus FocusNearestRock()
	{
		return FocusNearestRockInternal(false);
	}

	/// <summary>
	/// Runs the same nearest-rock search as FocusNearestRock, limited to rocks whose template id is
	/// in the actor's GrabbableRockTemplateIds.
	/// </summary>
	public EBehaviorStatus FocusNearestGrabbableRock()
	{
		return FocusNearestRockInternal(true);
	}

	/// <summary>
	/// Keeps an existing non-null focus. Otherwise it chooses the closest rock in EXISTING_ROCKS
	/// that is not moving faster than 0.5, is not attributed, and is free to move. The chosen rock
	/// is stored with a destination beside it that is already started through StartFocus. FAILURE
	/// covers a missing list, no eligible rock, or no reachable spot beside the nearest one.
	/// </summary>
	private EBehaviorStatus FocusNearestRockInternal(bool aNeedToBeGrabbable)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) != null)
		{
			return EBehaviorStatus.SUCCESS;
		}

		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS))
		{
			List<GameObject> rocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
			// Filtering works on a copy, so the list stored under EXISTING_ROCKS keeps its
			// contents.
			List<GameObject> candidateRocks = new List<GameObject>(rocks);
			if (aNeedToBeGrabbable)
			{
				List<string> grabbableRockTemplateIds = CurrentActor.GrabbableRockTemplateIds;
				// Walking backwards keeps the indices of entries not yet visited valid after each
				// RemoveAt.
				for (int i = candidateRocks.Count - 1; i >= 0; i--)
				{
					if (!grabbableRockTemplateIds.Contains(candidateRocks[i].GetComponent<Rock>().m_RockTemplateId))
					{
						candidateRocks.RemoveAt(i);
					}
				}
			}
			if (candidateRocks.Count > 0)
			{
				GameObject rockToFocus = null;
				// 99999 is the starting bound, so a rock at that distance or farther is never
				// chosen.
				float closest = 99999;
				foreach(GameObject rock in candidateRocks)
				{
					float dist = Vector3.Distance(rock.transform.position, dinoGO.transform.position);
					if (rock.rigidbody.velocity.magnitude > 0.5f) // don't take moving rocks
					{
						continue;
					}
					// Example: rocks at distance 8 (attributed), 12 (speed 0.7) and 20 (free and
					// still) lead to the one at 20 being chosen.
					if (dist < closest && !rock.GetComponent<Rock>().IsAttributed && rock.GetComponent<Rock>().IsRockFreeToMove)
					{
						closest = dist;
						rockToFocus = rock;
					}
				}
				if (rockToFocus != null)
				{
					FocusRockInfo focus = new FocusRockInfo(rockToFocus, false);
					Vector3 destination;
					// There is no fallback to the next-nearest rock: if the nearest rock has no
					// reachable spot, the node fails and stores nothing.
					if (!GetNearestAndValidDestination(rockToFocus, out destination))
					{
						return EBehaviorStatus.FAILURE;
					}
					focus.StartFocus(destination);
					m_BlackBoard.Add(EBlackboardInformation.FOCUS_ROCK, focus);
					return EBehaviorStatus.SUCCESS;
				}
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Runs once per tick. It recomputes the nearest reachable spot beside the focused rock on
	/// every call, so the target side can switch as the actor moves. The spot is stored in
	/// Destination, which IsAtFocusRock measures against. Within 1 unit of the spot the agent stops
	/// and the node succeeds.
	/// </summary>
	public EBehaviorStatus MoveToFocusRock()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// With no focus, STATE is cleared so the moving animation flag does not linger after the
		// node fails.
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		// A null or vanished rock also drops FOCUS_ROCK, so the next Focus method can pick a new
		// rock.
		if (focusRock == null || !focusRock.IsRockExist())
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
			return EBehaviorStatus.FAILURE;
		}
		Vector3 destination;
		// A destination failure leaves both FOCUS_ROCK and STATE in place.
		if (!GetNearestAndValidDestination(focusRock.Rock, out destination))
		{
			return EBehaviorStatus.FAILURE;
		}

		focusRock.Destination = destination;
		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		if (Vector3.Distance(CurrentActor.gameObject.transform.position, destination) <= 1)
		{
			agent.Stop();
			return EBehaviorStatus.SUCCESS;
		}
		// Only x and z are compared, so a height difference between the sampled spot and the
		// agent's stored destination alone does not reissue the path.
		if (agent.destination.x != destination.x
			|| agent.destination.z != destination.z)
		{
			agent.SetDestination(destination);
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
			return EBehaviorStatus.RUNNING;
		}
		// Once the path matches, IsAtFocusRock decides. Its FAILURE means the actor is still
		// travelling, so it is reported as RUNNING and the tree ticks again.
		EBehaviorStatus status = IsAtFocusRock();
		if (status == EBehaviorStatus.FAILURE)
			return EBehaviorStatus.RUNNING;
		else
			return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Follows the same loop as MoveToFocusRock, using FOCUS_ORE and IsAtFocusOre. The freshly
	/// computed spot is not written back into the focus, so IsAtFocusOre compares against whatever
	/// Destination the FocusRockInfo already holds.
	/// </summary>
	public EBehaviorStatus MoveToFocusOre()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
		if (focusOre == null || !focusOre.IsRockExist())
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
			return EBehaviorStatus.FAILURE;
		}
		Vector3 destination;
		if (!GetNearestAndValidDestination(focusOre.Rock, out destination))
		{
			return EBehaviorStatus.FAILURE;
		}
		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		if (Vector3.Distance(CurrentActor.gameObject.transform.position, destination) <= 1)
		{
			agent.Stop();
			return EBehaviorStatus.SUCCESS;
		}
		if (agent.destination.x != destination.x
		    || agent.destination.z != destination.z)
		{
			agent.SetDestination(destination);
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
			return EBehaviorStatus.RUNNING;
		}
		EBehaviorStatus status = IsAtFocusOre();
		if (status == EBehaviorStatus.FAILURE)
			return EBehaviorStatus.RUNNING;
		else
			return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Arrival holds in either of two cases: the path is complete and the actor is within 1 unit of
	/// Destination or has zero remaining distance; or the rock's collider bounds contain the
	/// actor's m_RockAnchor. Because &amp;&amp; binds tighter than ||, the bounds test can succeed
	/// even while the path is incomplete. On failure the agent's current destination is set again.
	/// </summary>
	public EBehaviorStatus IsAtFocusRock()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		FocusRockInfo rock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		if (rock == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		Vector3 dest = rock.Destination;
		float distX = Vector3.Distance(dest, dinoGO.transform.position);
		// Debug.DrawLine only draws in the editor's Scene view and plays no part in the result.
		Debug.DrawLine(dinoGO.transform.position, agent.destination);

		GameObject ochre = CurrentActor.ActorDataMesh.m_RockAnchor;
		Vector3 ochrePos = ochre.transform.position;
		// Moving the anchor point to the rock's own height keeps a height gap between anchor and
		// rock from deciding the bounds test.
		ochrePos.y = rock.Rock.transform.position.y;

		if (agent.pathStatus == NavMeshPathStatus.PathComplete && (distX <= 1 || agent.remainingDistance == 0) || rock.Rock.collider.bounds.Contains(ochrePos))
		{
			agent.Stop();
			return EBehaviorStatus.SUCCESS;
		}
		else
		{
			agent.SetDestination(agent.destination);
			return EBehaviorStatus.FAILURE;
		}
	}

	/// <summary>
	/// Stricter than IsAtFocusRock: it needs a complete path and either 0.1 units from Destination
	/// or zero remaining distance, and it has no collider test.
	/// </summary>
	public EBehaviorStatus IsAtFocusOre()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		FocusRockInfo ore = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
		if (ore == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		Vector3 dest = ore.Destination;
		float distX = Vector3.Distance(dest, dinoGO.transform.position);
		Debug.DrawLine(dinoGO.transform.position, agent.destination);
		if (agent.pathStatus == NavMeshPathStatus.PathComplete)
		{
			if (distX <= 0.1f || agent.remainingDistance == 0)
			{
				agent.Stop();
				return EBehaviorStatus.SUCCESS;
			}
		}
		agent.SetDestination(agent.destination);
		return EBehaviorStatus.FAILURE;
	}

	public EBehaviorStatus RemoveFocusRock()
	{
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
		return EBehaviorStatus.SUCCESS;
	}

	public EBehaviorStatus RemoveFocusOre()
	{
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// The key's presence alone counts, even when the stored value is null.
	/// </summary>
	public EBehaviorStatus HasFocusRock()
	{
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			return EBehaviorStatus.SUCCESS;
		}

		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Unlike HasFocusRock, also requires IsRockExist to report the focused ore as still present.
	/// </summary>
	public EBehaviorStatus HasFocusOre()
	{
		if(m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
			if (focusOre.IsRockExist())
			{
				return EBehaviorStatus.SUCCESS;
			}
		}

		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Claims the focused rock by setting its IsAttributed flag on the Rock component.
	/// FocusNearestRockInternal checks that flag, so other searches skip a claimed rock. It fails
	/// when the rock is already claimed or not free to move. The claim is recorded under
	/// ATTRIBUTED_ROCK as the bare GameObject, not as the FocusRockInfo.
	/// </summary>
	public EBehaviorStatus AttributeFocusRock()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			FocusRockInfo focusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
			if (focusRock.Rock != null)
			{
				if (focusRock.Rock.GetComponent<Rock>().IsAttributed || !focusRock.Rock.GetComponent<Rock>().IsRockFreeToMove)
				{
					return EBehaviorStatus.FAILURE;
				}
				focusRock.Rock.GetComponent<Rock>().IsAttributed = true;
				m_BlackBoard.Add(EBlackboardInformation.ATTRIBUTED_ROCK, focusRock.Rock);
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Sets the flag on the Ore component found among the focused object's children, and only for
	/// ore that IsRockExist still reports. A second claim on the same ore fails.
	/// </summary>
	public EBehaviorStatus AttributeFocusOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
			if (focusOre.Rock != null && focusOre.IsRockExist())
			{
				if (focusOre.Rock.GetComponentInChildren<Ore>().IsAttributed)
				{
					return EBehaviorStatus.FAILURE;
				}
				focusOre.Rock.GetComponentInChildren<Ore>().IsAttributed = true;
				m_BlackBoard.Add(EBlackboardInformation.ATTRIBUTED_ORE, focusOre.Rock);
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Checks only that a non-null value is stored; HasAttributedRock also confirms the rock is
	/// still in RockManager's list.
	/// </summary>
	public EBehaviorStatus IsAttributeRock()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK) && m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK) != null)
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	public EBehaviorStatus HasAttributedRock()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK) && m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK) != null)
		{
			GameObject attributedRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK);
			if (!BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks.Contains(attributedRock))
			{
				return EBehaviorStatus.FAILURE;
			}
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Unlike HasAttributedRock, this does not check that the ore is still present in OreManager.
	/// </summary>
	public EBehaviorStatus HasAttributedOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE) && m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE) != null)
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// If the claimed rock has left RockManager's list, it clears both keys and fails. Otherwise it
	/// releases the claim, explodes the rock and clears both keys. With no claim at all it returns
	/// SUCCESS without doing anything.
	/// </summary>
	public EBehaviorStatus DestroyAttributeRock()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK))
		{
			GameObject attributedRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK);
			if (!BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks.Contains(attributedRock))
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
				m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
				return EBehaviorStatus.FAILURE;
			}
			attributedRock.GetComponent<Rock>().IsAttributed = false;
			attributedRock.GetComponent<RockHealth>().ExplodeRock();
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Destroys the ore only while IsRockExist still reports it, but clears FOCUS_ORE either way.
	/// It returns SUCCESS even when nothing was focused.
	/// </summary>
	public EBehaviorStatus DestroyFocusOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE); 
			if (focusOre.IsRockExist())
			{
				focusOre.Rock.GetComponentInChildren<Ore>().DestroyOre();
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Destroys the claimed ore if the reference is non-null, then clears both FOCUS_ORE and
	/// ATTRIBUTED_ORE so the tree starts a fresh search.
	/// </summary>
	public EBehaviorStatus DestroyAttributedOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE))
		{
			GameObject attributedOre = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE);
			if (attributedOre != null)
			{
				attributedOre.GetComponentInChildren<Ore>().DestroyOre();
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ORE);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Releases the claim by clearing IsAttributed so other searches can pick the rock again, then
	/// drops both keys without destroying anything.
	/// </summary>
	public EBehaviorStatus RemoveAttributeRock()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK))
		{
			GameObject attributedRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK);
			if (attributedRock != null)
			{
				attributedRock.GetComponent<Rock>().IsAttributed = false;
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
		}

		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Applies the same release as RemoveAttributeRock, using the Ore component among the object's
	/// children.
	/// </summary>
	public EBehaviorStatus RemoveAttributedOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE))
		{
			GameObject attributedOre = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE); 
			if (attributedOre != null)
			{
				attributedOre.GetComponentInChildren<Ore>().IsAttributed = false;
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ORE);
		}
		
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// A key that holds null is removed, so the next tick fails at the first check. A valid focus
	/// makes the actor turn in place toward the rock, returning RUNNING until it faces the rock.
	/// </summary>
	public EBehaviorStatus OrienteToFocusRock()
	{
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			return EBehaviorStatus.FAILURE;
		}
		if (((FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK)) == null)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		GameObject target = focusRock.Rock;

		if (OrienteToPosition(target.transform.position))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// Passes an anchor one unit behind the actor, so the two-point OrienteToPosition overload
	/// applies a half turn to the rock direction. The resulting target is cached under
	/// WANTED_ORIENTATION until the turn completes.
	/// </summary>
	public EBehaviorStatus OrienteBackToFocusRock()
	{
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ROCK))
		{
			return EBehaviorStatus.FAILURE;
		}
		if (((FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK)) == null)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ROCK);
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		GameObject target = focusRock.Rock;

		if (OrienteToPosition(target.transform.position, CurrentActor.transform.position - CurrentActor.transform.forward))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// A null actor fails. Otherwise the actor runs the usual turn loop toward that actor's
	/// position.
	/// </summary>
	private EBehaviorStatus OrienteToActor(Actor actor)
	{
		if (actor == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		if (OrienteToPosition(actor.transform.position))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	public EBehaviorStatus OrienteToRival()
	{
		return OrienteToActor(BelmeZa.MonoSingleton<ActorManager>.Instance.GetRivalActor());
	}

	public EBehaviorStatus OrienteToReptool()
	{
		return OrienteToActor(BelmeZa.MonoSingleton<ActorManager>.Instance.GetReptoolActor());
	}

	public EBehaviorStatus OrienteToDino()
	{
		return OrienteToActor(BelmeZa.MonoSingleton<ActorManager>.Instance.GetDinoActor());
	}

	/// <summary>
	/// Uses the same null handling and turn loop as OrienteToFocusRock, applied to the FOCUS_ORE
	/// entry.
	/// </summary>
	public EBehaviorStatus OrienteToFocusOre()
	{
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			return EBehaviorStatus.FAILURE;
		}
		if (((FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE)) == null)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
			return EBehaviorStatus.FAILURE;
		}
		FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE);
		GameObject target = focusOre.Rock;

		if (OrienteToPosition(target.transform.position))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// The string gives an EObjectTypeAI by its integer value and is parsed with int.Parse on every
	/// tick. A target that cannot be resolved fails. OrienteToPosition removes STATE when the turn
	/// completes, and only after that is STATE set to the given animation's valueName, so the
	/// animation state survives.
	/// </summary>
	public EBehaviorStatus FollowOrientationAndSetState(string aObjectTypeToFollow, com.garrarel.dinotrux.ai.TAnimationBool state) {
		GameObject target = GetGameObjectByObjectTypeAI((EObjectTypeAI)int.Parse(aObjectTypeToFollow));
		if (target == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		if (OrienteToPosition(target.transform.position)) {
			m_BlackBoard.Add(EBlackboardInformation.STATE, state.valueName);
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// Enum values without a case, and targets that the managers or the blackboard cannot supply,
	/// yield null.
	/// </summary>
	private GameObject GetGameObjectByObjectTypeAI(EObjectTypeAI aObjectType)
	{
		GameObject result = null;
		switch (aObjectType)
		{
		case EObjectTypeAI.DINO:
			Actor dino = BelmeZa.MonoSingleton<ActorManager>.Instance.GetDinoActor();
			if (dino != null)
			{
				result = dino.gameObject;
			}
			break;
		case EObjectTypeAI.RIVAL:
			Actor rival = BelmeZa.MonoSingleton<ActorManager>.Instance.GetRivalActor();
			if (rival != null)
			{
				result = rival.gameObject;
			}
			break;
		case EObjectTypeAI.REPTOOL:
			Actor repTool = BelmeZa.MonoSingleton<ActorManager>.Instance.GetReptoolActor();
			if (repTool != null)
			{
				result = repTool.gameObject;
			}
			break;
		case EObjectTypeAI.SELECTED_ORE:
			GameObject selectedOreFaceoff = BelmeZa.MonoSingleton<OreManager>.Instance.SelectedOreFaceoff;
			if (selectedOreFaceoff != null)
			{
				result = selectedOreFaceoff;
			}
			break;
		case EObjectTypeAI.FOCUS_ROCK:
			FocusRockInfo current = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
			if (current != null)
			{
				result = current.Rock;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// First turns toward the target, then plays the given animation once. The first tick that ends
	/// facing the target sets STATE, clears ANIM_END and stores a flag under
	/// ANIM_PLAY_AFTER_FOLLOW_ORIENTATION. Later ticks wait until ANIM_END is present with STATE
	/// still set to this animation, and then remove STATE. SUCCESS follows only when exit parses as
	/// true; with "false" the node keeps returning RUNNING.
	/// </summary>
	public EBehaviorStatus FollowOrientationAndPlay(string aObjectTypeToFollow, com.garrarel.dinotrux.ai.TAnimationBool state, string exit)
	{
		GameObject target = GetGameObjectByObjectTypeAI((EObjectTypeAI)int.Parse(aObjectTypeToFollow));
		if (target == null)
		{
			return EBehaviorStatus.FAILURE;
		}

		// Follow the orientation first
		if (OrienteToPosition(target.transform.position, false))
		{
			// Once the flag is stored, later calls in this class skip this setup and go straight
			// to waiting for ANIM_END.
			if (!m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_PLAY_AFTER_FOLLOW_ORIENTATION))
			{
				m_BlackBoard.Add(EBlackboardInformation.STATE, state.valueName);
				m_BlackBoard.RemoveKey(EBlackboardInformation.ANIM_END);
				m_BlackBoard.Add(EBlackboardInformation.ANIM_PLAY_AFTER_FOLLOW_ORIENTATION, true);
			}
			else
			{
				if (m_BlackBoard.ContainsKey(EBlackboardInformation.ANIM_END)
				    && m_BlackBoard.ContainsKey(EBlackboardInformation.STATE)
				    && m_BlackBoard.GetValue(EBlackboardInformation.STATE) == state.valueName)
				{
					m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
					if (bool.Parse(exit))
					{
						return EBehaviorStatus.SUCCESS;
					}
				}
			}
			return EBehaviorStatus.RUNNING;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// An ATTRIBUTED_ORE key that holds null is dropped so later ticks fail fast. Otherwise the
	/// actor turns toward the claimed ore.
	/// </summary>
	public EBehaviorStatus OrienteToAttributedOre()
	{
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE))
		{
			return EBehaviorStatus.FAILURE;
		}
		GameObject target = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE);
		if (target == null)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ORE);
			return EBehaviorStatus.FAILURE;
		}
		if (OrienteToPosition(target.transform.position))
		{
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// Turns the actor in place, one step per call, and returns true once it faces aPosition. Each
	/// step is at most NavAgent.angularSpeed multiplied by Time.deltaTime degrees. Example: with
	/// angularSpeed 120 and a deltaTime of 0.02, each step is 2.4 degrees, so a 90-degree turn
	/// takes 38 calls.
	/// </summary>
	private bool OrienteToPosition(Vector3 aPosition, bool aRemoveState = true)
	{
		Vector3 dirToLook = aPosition - CurrentActor.transform.position;
		// Flattening y keeps the turn purely around the vertical axis.
		dirToLook.y = 0;
		dirToLook.Normalize();

		float angularSpeed = CurrentActor.NavAgent.angularSpeed * Time.deltaTime;

		// Agent updates are switched off while turning so the NavMeshAgent neither overwrites the
		// manual rotation nor moves the actor. They are switched back on, and the agent stopped,
		// only once the actor faces the target.
		CurrentActor.NavAgent.updateRotation = false;
		CurrentActor.NavAgent.updatePosition = false;

		Quaternion wantedOrientation = Quaternion.LookRotation(dirToLook);
		CurrentActor.transform.rotation = Quaternion.RotateTowards(CurrentActor.transform.rotation, wantedOrientation, angularSpeed);
		// Once the remaining angle fits within one step, RotateTowards lands on the target
		// orientation and this equality holds.
		if (CurrentActor.transform.rotation == wantedOrientation)
		{
			if (aRemoveState)
			{
				m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			}
			CurrentActor.NavAgent.updateRotation = true;
			CurrentActor.NavAgent.updatePosition = true;
			CurrentActor.NavAgent.Stop(true);
			return true;
		}
		// While still turning, STATE carries the moving flag from BTAnimController.
		m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
		return false;
	}

	// aLookAtAnchor ---> aPosition => it will therefore rotate around aPosition
	// http://answers.unity3d.com/questions/601399/rotate-player-around-grapple-point.html
	private bool OrienteToPosition(Vector3 aPosition, Vector3 aLookAtAnchor)
	{
		// Works like the single-point overload, but it bends the look direction using the anchor
		// and caches the target orientation between calls.
		Vector3 dir = aLookAtAnchor - CurrentActor.transform.position;
		dir.y = 0;
		dir.Normalize();

		Vector3 dirToLook = aPosition - CurrentActor.transform.position;
		dirToLook.y = 0;
		dirToLook.Normalize();

		float angularSpeed = CurrentActor.NavAgent.angularSpeed * Time.deltaTime;

		CurrentActor.NavAgent.updateRotation = false;
		CurrentActor.NavAgent.updatePosition = false;

		// Rotating the look direction by the rotation that carries dir onto forward offsets the
		// target. With the anchor behind the actor, dir is opposite to forward and the offset is a
		// half turn.
		dirToLook = Quaternion.FromToRotation(dir, CurrentActor.transform.forward) * dirToLook;
		Quaternion wantedOrientation = Quaternion.LookRotation(dirToLook);

		// The orientation is computed on the first call only, because forward changes as the actor
		// turns and would otherwise move the target every tick. It stays cached until a turn
		// completes, so a later call reuses it.
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.WANTED_ORIENTATION))
		{
			m_BlackBoard.Add(EBlackboardInformation.WANTED_ORIENTATION, wantedOrientation);
		}
		else
		{
			wantedOrientation = (Quaternion)m_BlackBoard.GetValue(EBlackboardInformation.WANTED_ORIENTATION);
		}

		CurrentActor.transform.rotation = Quaternion.RotateTowards(CurrentActor.transform.rotation, wantedOrientation, angularSpeed);
		if (CurrentActor.transform.rotation == wantedOrientation)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.WANTED_ORIENTATION);
			// Unlike the single-point overload, this one always removes STATE on completion.
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			CurrentActor.NavAgent.updateRotation = true;
			CurrentActor.NavAgent.updatePosition = true;
			CurrentActor.NavAgent.Stop(true);
			return true;
		}
		m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
		return false;
	}

	#endregion

	#region decor
	/// <summary>
	/// Stores DecorsManager's list under EXISTING_DECORS and returns SUCCESS even when the list is
	/// empty.
	/// </summary>
	public EBehaviorStatus CheckExistingDecor()
	{
		List<GameObject> decors = BelmeZa.MonoSingleton<DecorsManager>.Instance.ListDecors;
		m_BlackBoard.Add(EBlackboardInformation.EXISTING_DECORS, decors);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Refreshes the decor list first, so the result reflects DecorsManager at the time of the
	/// call.
	/// </summary>
	public EBehaviorStatus IsDecorExist()
	{
		CheckExistingDecor();
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_DECORS))
		{
			List<GameObject> decors = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_DECORS);
			if (decors.Count > 0)
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Applies the same inclusive float.Parse distance test used for rocks to the GameObject stored
	/// under FOCUS_DECOR.
	/// </summary>
	public EBehaviorStatus IsFocusDecorNearby(string maxdistance)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_DECOR) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR) != null)
		{
			GameObject decor = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR);
			if (Vector3.Distance(decor.transform.position, dinoGO.transform.position) <= float.Parse(maxdistance))
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Keeps a non-null focus. Otherwise it stores the closest decor that has an IAttributed
	/// component that is not set. A decor without that component is never chosen.
	/// </summary>
	public EBehaviorStatus FocusNearestDecor()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_DECOR) && m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR) != null)
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_DECORS))
		{
			GameObject decor = GetNearest(dinoGO, (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_DECORS));
			if (decor != null)
			{
				m_BlackBoard.Add(EBlackboardInformation.FOCUS_DECOR, decor);
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	public EBehaviorStatus RemoveFocusDecor()
	{
		m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_DECOR);
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Turns the transform directly, by 5 degrees per tick, without the NavMeshAgent. The sign of
	/// the dot product with the actor's right vector picks the direction of the turn. Once less
	/// than 5 degrees remain, it snaps the rest and succeeds. Example: with 12 degrees to the right
	/// it turns +5 (RUNNING), +5 (RUNNING), then +2 (SUCCESS).
	/// </summary>
	public EBehaviorStatus OrienteToFocusDecor()
	{
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_DECOR))
		{
			return EBehaviorStatus.FAILURE;
		}
		if (((GameObject)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR)) == null)
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_DECOR);
			return EBehaviorStatus.FAILURE;
		}
		
		GameObject dinotrux = CurrentActor.gameObject;
		GameObject decor = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR);
		Vector3 dinoForward = dinotrux.transform.forward;
		Vector3 dinoRight = dinotrux.transform.right;
		Vector3 decorPos = decor.transform.position;
		// The decor position is levelled to the actor's height so the angle is measured in the
		// horizontal plane.
		decorPos.y = dinotrux.transform.position.y;
		Vector3 targetDir = decorPos - dinotrux.transform.position;
		targetDir = targetDir.normalized;
		
		float angle = Vector3.Angle(dinoForward, targetDir);
		
		float minAngle = -(angle - 360);
		
		float dotProduct = Vector3.Dot(dinoRight, targetDir);
		
		
		float rotationStep = 5;
		
		if (angle > minAngle)
		{
			angle = - minAngle;
		}
		
		if ( angle >= rotationStep && dotProduct > 0 ){
			dinotrux.transform.Rotate(0,rotationStep,0);
		} 
		else if ( angle >= rotationStep && dotProduct < 0 ){
			dinotrux.transform.Rotate(0,-rotationStep,0);
		} 
		else
		{
			// With a dot product of exactly zero, this branch is also reached at angles of 5
			// degrees or more and rotates by minus the angle.
			if ( dotProduct > 0 ){
				dinotrux.transform.Rotate(0,angle,0);
				return EBehaviorStatus.SUCCESS;
			} 
			dinotrux.transform.Rotate(0,-angle,0);
			return EBehaviorStatus.SUCCESS;
		}

		return EBehaviorStatus.RUNNING;
	}

	/// <summary>
	/// As in FocusNearbyRock, the key's presence alone counts as focused, and the pick among decors
	/// within maxdistance is random.
	/// </summary>
	public EBehaviorStatus FocusNearbyDecor(string maxdistance)
	{
		GameObject dinoGO = CurrentActor.gameObject;
		// Already focus
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_DECOR))
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_DECORS))
		{
			List<GameObject> decors = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_DECORS);
			if (decors.Count > 0)
			{
				List<GameObject> decorsToFocus = new List<GameObject>();
				foreach(GameObject decor in decors)
					if (Vector3.Distance(decor.transform.position, dinoGO.transform.position) <= float.Parse(maxdistance))
					{
						decorsToFocus.Add(decor);
					}
				if (decorsToFocus.Count > 0)
				{
					// This stores the chosen decor under FOCUS_DECOR, which the check above reads.
					m_BlackBoard.Add(EBlackboardInformation.FOCUS_DECOR, decorsToFocus[UnityEngine.Random.Range(0, decorsToFocus.Count)]);
					return EBehaviorStatus.SUCCESS;
				}
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Sends the agent to the navmesh point nearest the focused decor. A null focus clears STATE
	/// only.
	/// </summary>
	public EBehaviorStatus MoveToFocusDecor()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		if (!m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_DECOR))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			return EBehaviorStatus.FAILURE;
		}
		GameObject focusRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR);
		if (focusRock == null )
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			return EBehaviorStatus.FAILURE;
		}

		// A decor that is no longer in DecorsManager's list drops the focus as well as STATE.
		if (!BelmeZa.MonoSingleton<DecorsManager>.Instance.ListDecors.Contains(focusRock))
		{
			m_BlackBoard.RemoveKey(EBlackboardInformation.STATE);
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_DECOR);
			return EBehaviorStatus.FAILURE;
		}
		
		Vector3 destination = focusRock.transform.position;
		
		NavMeshHit hit;
		// The mask sets the single bit of the navmesh layer named "Default". SamplePosition then
		// searches within 50 units of the decor's position.
		int mask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
		if (NavMesh.SamplePosition(destination, out hit, 50, mask))
		{
			destination = hit.position;
		}
		else
		{
			return EBehaviorStatus.FAILURE;
		}

		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		// SUCCESS here means the agent already heads for a point within 1 unit of the sampled
		// spot, not that the actor has arrived; IsAtFocusDecor checks arrival.
		if (Vector3.Distance(agent.destination, destination) >= 1)
		{
			agent.SetDestination(destination);
			m_BlackBoard.Add(EBlackboardInformation.STATE, CurrentActor.BTAnimController.m_MovingBool);
			return EBehaviorStatus.RUNNING;
		}
		
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Returns the closest item that has an IAttributed component whose flag is clear. It returns
	/// null for a null or empty list, or when every item is skipped. Items at 99999 units or more
	/// are never chosen.
	/// </summary>
	private GameObject GetNearest(GameObject aActorGO, List<GameObject> aItems)
	{
		GameObject nearest = null;
		if (aItems != null && aItems.Count > 0)
		{
			float closest = 99999;
			foreach (GameObject item in aItems)
			{
				IAttributed i = (IAttributed)item.GetComponent(typeof(IAttributed));
				if ((i == null) || (i.IsAttributed))
				{
					continue;
				}
				float dist = Vector3.Distance(item.transform.position, aActorGO.transform.position);
				if (dist < closest)
				{
					closest = dist;
					nearest = item;
				}
			}
		}
		return nearest;
	}

	public EBehaviorStatus IsAtFocusDecor()
	{
		GameObject dinoGO = CurrentActor.gameObject;
		NavMeshAgent agent = dinoGO.GetComponent<NavMeshAgent>();
		// Reads FOCUS_DECOR as a GameObject and counts arrival within 16 units once the path is
		// complete.
		GameObject focusRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_DECOR);
		if (focusRock == null)
		{
			return EBehaviorStatus.FAILURE;
		}
		// Distance is taken to the decor's own position rather than to the sampled navmesh point.
		// Unlike IsAtFocusRock, a failure here does not set the destination again.
		float distX = Vector3.Distance(focusRock.transform.position, dinoGO.transform.position);
		if (agent.pathStatus == NavMeshPathStatus.PathComplete)
		{
			if (distX <= 16)
			{
				agent.Stop();
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Collects the ore with false as the argument, but only while IsRockExist reports it.
	/// FOCUS_ORE is cleared either way.
	/// </summary>
	public EBehaviorStatus CollectFocusOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_ORE))
		{
			FocusRockInfo focusOre = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ORE); 
			if (focusOre.IsRockExist())
			{
				focusOre.Rock.GetComponentInChildren<Ore>().CollectOre(false);
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
		}
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Collects only ore still listed by OreManager. It passes whether the current actor is a
	/// RivalActor, then clears both ore keys whatever the outcome.
	/// </summary>
	public EBehaviorStatus CollectAttributedOre()
	{
		if (m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE))
		{
			GameObject attributedOre = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE);
			if (attributedOre != null && BelmeZa.MonoSingleton<OreManager>.Instance.ExistingOre.Contains(attributedOre))
			{
				attributedOre.GetComponentInChildren<Ore>().CollectOre(CurrentActor is RivalActor);
			}
			m_BlackBoard.RemoveKey(EBlackboardInformation.FOCUS_ORE);
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ORE);
		}
		return EBehaviorStatus.SUCCESS;
	}

	/// <summary>
	/// Fails when there is no main camera. Otherwise the actor turns toward the camera's position
	/// with the usual turn loop.
	/// </summary>
	public EBehaviorStatus OrienteToCamera()
	{
		if (Camera.main != null)
		{
			if (OrienteToPosition(Camera.main.transform.position))
			{
				return EBehaviorStatus.SUCCESS;
			}
			return EBehaviorStatus.RUNNING;
		}
		return EBehaviorStatus.FAILURE;
	}

	/// <summary>
	/// Picks a standing spot beside aRock. It tries four points offset along the world axes, snaps
	/// each to the navmesh within 5 units, and keeps the one nearest the actor. Example: with a
	/// rock at (10,3,0), offset 12 and the actor at (30,0,0), the candidates are (10,0,12),
	/// (10,0,-12), (-2,0,0) and (22,0,0). East wins at distance 8 if it lies on the navmesh.
	/// </summary>
	private bool GetNearestAndValidDestination(GameObject aRock, out Vector3 aDestination)
	{
		aDestination = Vector3.zero;
		if (aRock == null)
		{
			return false;
		}
		// The default of 12 applies when the actor has no ActorDataMesh or no m_RockAnchor;
		// otherwise the anchor's local z is used. A negative z only swaps north with south and
		// west with east, and 0 makes all four points coincide.
		float offset = 12;
		if (CurrentActor.ActorDataMesh != null)
		{
			GameObject go = CurrentActor.ActorDataMesh.m_RockAnchor;
			if (go != null)
			{
				offset = go.transform.localPosition.z;
			}
		}
		Vector3 north = new Vector3(0.0f, 0.0f, offset);
		Vector3 south = new Vector3(0.0f, 0.0f, -offset);
		Vector3 west = new Vector3(-offset, 0.0f, 0.0f);
		Vector3 east = new Vector3(offset, 0.0f, 0.0f);
		List<Vector3> directions = new List<Vector3> { north, south, west, east };

		int mask = 1 << NavMesh.GetNavMeshLayerFromName("Default");

		float closest = 9999;
		bool aDestinationFound = false;
		foreach (Vector3 dir in directions)
		{
			Vector3 candidateDestination = aRock.transform.position + dir;
			// Setting y to 0 samples from ground level 0, so the 5-unit search radius starts there
			// rather than at the rock's height.
			candidateDestination.y = 0;
			NavMeshHit hit;
			if (NavMesh.SamplePosition(candidateDestination, out hit, 5, mask))
			{
				float dist = Vector3.Distance(hit.position, CurrentActor.transform.position);
				// The comparison is strict, so ties go to the earlier direction in the order
				// north, south, west, east. Hits 9999 units or more away are never taken.
				if (dist < closest)
				{
					aDestination = hit.position;
					closest = dist;
					aDestinationFound = true;
				}
			}
		}
		return aDestinationFound;
	}

	/// <summary>
	/// Returns false for a missing key, a null list or an empty list.
	/// </summary>
	private bool IsContainingAtLeastOneItem(EBlackboardInformation aBlackboardInfo)
	{
		BlackBoardProject blackboard = m_BlackBoard;
		if (!blackboard.ContainsKey(aBlackboardInfo))
		{
			return false;
		}
		var items = (List<GameObject>)blackboard.GetValue(aBlackboardInfo);
		if (items == null || items.Count == 0)
		{
			return false;
		}
		return true;
	}

	private EBehaviorStatus IsDynotruxInRange(string aRange)
	{
		Actor dyonTrux = BelmeZa.MonoSingleton<ActorManager>.Instance.GetActorOfType(ETypeItem.DINOTRUX);
		if (dyonTrux != null)
		{
			Vector3 aPos = CurrentActor.transform.position;
			Vector3 bPos = dyonTrux.transform.position;
			float dist = Vector3.Distance(aPos, bPos) / 2;
			if (dist >= float.Parse(aRange))
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
	}
	#endregion
}
