/*
 * Supplies rock-related nodes that return SUCCESS, FAILURE or RUNNING, reading and writing rock
 * state through the blackboard given to the constructor. Grabbing and releasing form a pair:
 * GrabAttributedRock parents the rock stored under ATTRIBUTED_ROCK to the actor's grab anchor and
 * records GRAB_ROCK and the anchor's start position. ReleaseGrabRock or DropRockWithNoForce later
 * detach that rock and clear both rock keys. The remaining checks compare the focus rock
 * (FOCUS_ROCK), the rocks under EXISTING_ROCKS, or the rock manager's list against the actor's
 * bones, facing and navigation radius. FocusFarthestValidDrop picks a navmesh point and stores it
 * under FOCUS_POSITION.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.spawnable.rock;
using com.garrarel.dinotrux.config.ai;

public class RockFunction : BehaviorFunctionBase
{
	public RockFunction(BlackBoardProject aBlackBoard)
		: base(aBlackBoard)
	{
	}
	
	/// <summary>
	/// Returns FAILURE when no rock is attributed or the actor mesh has no grab anchor. Once
	/// GRAB_ROCK is set, later calls succeed at once without touching the rock again.
	/// </summary>
	public EBehaviorStatus GrabAttributedRock ()
	{
		if( m_BlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK) )
		{
			if( m_BlackBoard.ContainsKey(EBlackboardInformation.GRAB_ROCK) )
			{
				return EBehaviorStatus.SUCCESS;
			}
			
			GameObject lGrabAnchor = CurrentActor.ActorDataMesh.m_GrabAnchor;
			
			if( lGrabAnchor == null )
			{
				return EBehaviorStatus.FAILURE;
			}
			
			GameObject lGO = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK);
			// The rock's behavior is turned off before it is parented to the anchor;
			// ReleaseGrabRock and DropRockWithNoForce turn it back on.
			lGO.GetComponent<Rock>().SetRockBehavior(false);
			
			m_BlackBoard.Add(EBlackboardInformation.GRAB_ROCK, m_BlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK));
			
			// The anchor's world position at grab time is kept so ReleaseGrabRock can derive a
			// throw direction from how far the anchor has moved since.
			m_BlackBoard.Add(EBlackboardInformation.GRAB_START_POSITION, lGrabAnchor.transform.position);
			
			// Parenting and zeroing the local pose snaps the rock onto the anchor; a per-character
			// grab setting found below replaces this offset.
			lGO.transform.parent = lGrabAnchor.transform;
			lGO.transform.localPosition = Vector3.zero;
			lGO.transform.localRotation = Quaternion.identity;
			
			TCharacter character = TCommonItemHelper.GetCharacterByName( CurrentActor.CharacterUniqueName ); 			
			GameObject rock = lGO; 
			
			TSpawnableRock rockAsset = lGO.GetComponent<RockInitializer>().m_RockInfo; 
			if( rockAsset.grabbableRockSettings != null) 
			{
				GrabbableRockSettings grabRockSetting = null;
				// Looks for a grab setting whose character list contains this actor's character
				// id. The break only ends the scan of the current setting's list, so later
				// settings are still checked and the last one naming the character is used. With
				// no match the rock keeps the zero offset.
				foreach(GrabbableRockSettings grasSetting in rockAsset.grabbableRockSettings)
				{
					foreach(string charId in grasSetting.characters)
					{
						if(charId == character.Id)
						{
							grabRockSetting = grasSetting;
							break;
						}
					}
				}
				
				if(grabRockSetting != null)
				{
					Vector3 rotEuler = new Vector3(grabRockSetting.rotation.x, grabRockSetting.rotation.y, grabRockSetting.rotation.z);
					Vector3 pos = new Vector3(grabRockSetting.translation.x, grabRockSetting.translation.y, grabRockSetting.translation.z);
					
					// The configured Euler angles, in degrees, become a quaternion; for example
					// rotation (0, 90, 0) turns the rock a quarter turn about the anchor's local
					// up axis.
					Quaternion rot = new Quaternion(); 
					rot.eulerAngles = rotEuler; 
					
					rock.transform.localPosition = pos;
					rock.transform.localRotation = rot;
				}
			}
			
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	/// <summary>
	/// Always returns SUCCESS and does nothing when no rock is held, so it does not fail an
	/// enclosing sequence.
	/// </summary>
	public EBehaviorStatus ReleaseGrabRock ()
	{
		if( HasGrabRock() == EBehaviorStatus.SUCCESS )
		{
			GameObject lGrabAnchor = CurrentActor.ActorDataMesh.m_GrabAnchor;
			
			GameObject lRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.GRAB_ROCK);
			
			Vector3 lGrabStartPosition = (Vector3)m_BlackBoard.GetValue(EBlackboardInformation.GRAB_START_POSITION);
			
			Vector3 lGrabEndPosition = lGrabAnchor.transform.position;
			
			// The throw direction is the anchor's movement between grab and release. For example,
			// start (0,1,0) and end (0,2,1) give (0,1,1), so the impulse below is (0,5,5). If the
			// anchor has not moved, the direction is zero and the rock gets no push.
			Vector3 lDirection = lGrabEndPosition - lGrabStartPosition;
			
			lRock.transform.parent = null;

			TSpawnableRock rockAsset = lRock.GetComponent<RockInitializer>().m_RockInfo;

			lRock.GetComponent<Rock>().SetRockBehavior(true);
			// Clearing IsAttributed and both blackboard keys lets the rock go, so a later grab
			// needs a new ATTRIBUTED_ROCK entry.
			lRock.GetComponent<Rock>().IsAttributed = false;
			lRock.GetComponent<Rock>().AddForce(lDirection * 5.0f, ForceMode.Impulse);
			
			m_BlackBoard.RemoveKey(EBlackboardInformation.GRAB_ROCK);
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Does the same release as ReleaseGrabRock but applies no impulse, so the rock is left where
	/// the anchor held it. It also always returns SUCCESS.
	/// </summary>
	public EBehaviorStatus DropRockWithNoForce ()
	{
		if( HasGrabRock() == EBehaviorStatus.SUCCESS )
		{
			GameObject lRock = (GameObject)m_BlackBoard.GetValue(EBlackboardInformation.GRAB_ROCK);
			
			lRock.transform.parent = null;
			
						
			lRock.GetComponent<Rock>().SetRockBehavior(true);
			lRock.GetComponent<Rock>().IsAttributed = false;

			TSpawnableRock rockAsset = lRock.GetComponent<RockInitializer>().m_RockInfo;
			
			m_BlackBoard.RemoveKey(EBlackboardInformation.GRAB_ROCK);
			m_BlackBoard.RemoveKey(EBlackboardInformation.ATTRIBUTED_ROCK);
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	public EBehaviorStatus HasGrabRock ()
	{
		if( m_BlackBoard.ContainsKey(EBlackboardInformation.GRAB_ROCK) )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	/// <summary>
	/// Negates HasGrabRock, giving SUCCESS only when GRAB_ROCK is absent.
	/// </summary>
	public EBehaviorStatus HasNoGrabRock ()
	{
		if( HasGrabRock() == EBehaviorStatus.SUCCESS )
		{
			return EBehaviorStatus.FAILURE;
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Activates the physics of the attributed rock
	/// </summary>
	/// <returns>
	/// Return success, as this node will always succeed 
	/// </returns>		
	public EBehaviorStatus ActivateBehaviorAttributedRock()
	{
		GameObject lGO = GetAttributedRock();
		if( lGO != null )
		{
			lGO.GetComponent<Rock>().SetRockBehavior(true);
		}
		return EBehaviorStatus.SUCCESS;
	}
	
	
	/// <summary>
	/// Deactivates the physics of the attributed rock
	/// </summary>
	/// <returns>
	/// Return success, as this node will always succeed 
	/// </returns>		
	public EBehaviorStatus DeactivateBehaviorAttributedRock()
	{
		GameObject lGO = GetAttributedRock();
		if( lGO != null )
		{
			lGO.GetComponent<Rock>().SetRockBehavior(false);
		}
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Gets the attributed rock. 
	/// </summary>
	/// <returns>
	/// The attributed rock if not null. 
	/// </returns>	
	private GameObject GetAttributedRock()
	{
		// Returns null both when the key is absent and when it holds null, so callers need only
		// one null check.
		if( m_BlackBoard.ContainsKey( EBlackboardInformation.ATTRIBUTED_ROCK ) )
		{
			GameObject lGO = (GameObject)m_BlackBoard.GetValue( EBlackboardInformation.ATTRIBUTED_ROCK );
			if( lGO != null )
			{
				return lGO;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns success if the focus rock is within range of the specified BodyPart
	/// </summary>
	/// <returns>
	/// Return success if the focus rock is within range of the specified BodyPart
	/// </returns>		
	public EBehaviorStatus IsFocusRockNearbyBodyPart(String aBodyPart)
	{
		
		// No catch surrounds this parse, so an unknown body part name throws out of the method.
		// The allowed range comes from the mesh for that body part, not from a parameter.
		EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
		GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
		float lMaxDetectionRange = CurrentActor.ActorDataMesh.GetDetectionRangForBodyPart(lBodyPart);
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		
		// A missing bone, focus info or focus rock object gives FAILURE. The distance test is
		// inclusive, so a rock exactly at the detection range succeeds.
		if(lBone != null && lFocusRock != null && lFocusRock.Rock != null)
		{
			float lDist =  Vector3.Distance(lBone.transform.position, lFocusRock.Rock.transform.position);
			if( lDist <= lMaxDetectionRange )
				return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	/// <summary>
	/// Both arguments arrive as strings, and an unknown body part or an unparsable distance is
	/// caught below and reported as FAILURE. Returns SUCCESS on the first rock within the distance
	/// of the bone; for example "2.5" accepts a rock 2.5 units away.
	/// </summary>
	public EBehaviorStatus IsRockNearbyBodyPart(String aBodyPart, String aMaxDistance)
	{
		try
		{
			EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
			GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
			
			if( lBone != null && m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS) )
			{
				float lMaxDistance = float.Parse(aMaxDistance);
				List<GameObject> lRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
				
				foreach( GameObject lGO in lRocks )
				{
					float lDist = Vector3.Distance(lGO.transform.position, lBone.transform.position);									
					if( lDist <= lMaxDistance )
					{
						return EBehaviorStatus.SUCCESS;
					}
				}
			}
			
			return EBehaviorStatus.FAILURE;
		}
		catch
		{
			return EBehaviorStatus.FAILURE;
		}
	}
	
	/// <summary>
	/// Returns success if the focus rock is detected above the specified BodyPart
	/// </summary>
	/// <returns>
	/// Return success if the focus rock is detected above the specified BodyPart
	/// </returns>		
	public EBehaviorStatus IsFocusRockAboveBodyPart(String aBodyPart, String aHeight, String aRadius)
	{
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
	
		EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
		GameObject lTextureAnchor = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
		BodyPartBoneAssociation lBodyAssociation = CurrentActor.ActorDataMesh.GetBodyPartBoneAssociation(lBodyPart);
		
		// The result depends only on the body part's above-collider: the focus rock counts as
		// above when that collider's trigger detector currently lists its Rock component.
		if( lTextureAnchor != null && lFocusRock != null && lFocusRock.Rock != null && lBodyAssociation.m_AboveCollider != null )
		{
			Rock lRock = lFocusRock.Rock.GetComponent<Rock>();
			DynoRockCollisionTriggerDetection lRockDetector = lBodyAssociation.m_AboveCollider.GetComponent<DynoRockCollisionTriggerDetection>();
			if( lRockDetector.Rocks.Contains( lRock ) )
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	/// <summary>
	/// Tests a vertical band, then a horizontal circle. The rock must be between 0 and aHeight
	/// above the bone and, once its y is flattened to the bone's, within aRadius horizontally. For
	/// example, bone (0,1,0), rock (0.5,1.6,0), height 1 and radius 1 give 0.6 ≤ 1 and 0.5 ≤ 1, so
	/// the result is true.
	/// </summary>
	private bool IsRockAbove(GameObject aRock, GameObject aBone, float aHeight, float aRadius)
	{
		Vector3 lRockPosition = aRock.transform.position;
		Vector3 lBonePostion =  aBone.transform.position;
		
		if( ( lRockPosition.y >= lBonePostion.y ) && ( lRockPosition.y-lBonePostion.y <= aHeight ) )
		{
			lRockPosition.y = lBonePostion.y;
			if( Vector3.Distance(lRockPosition, lBonePostion) <= aRadius )
			{
				return true;
			}
		}
		
		return false;
	}
	
	public EBehaviorStatus IsFocusRockMoving()
	{
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		
		if( lFocusRock == null || lFocusRock.Rock == null )
		{
			return EBehaviorStatus.FAILURE;
		}
		
		// Unity's Vector3 inequality treats only near-zero differences as equal, so any velocity
		// beyond that tiny tolerance reads as moving.
		if( lFocusRock.Rock.rigidbody.velocity != Vector3.zero )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus IsFocusRockNotMoving()
	{
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		
		// The null check is repeated here so a missing focus rock gives FAILURE; without it,
		// Inverse would turn IsFocusRockMoving's FAILURE into SUCCESS.
		if( lFocusRock == null || lFocusRock.Rock == null )
		{
			return EBehaviorStatus.FAILURE;
		}
		
		return Inverse(IsFocusRockMoving());
	}
	
	/// <summary>
	/// Applies the same vertical-band and flattened-radius test as IsRockAbove to every rock under
	/// EXISTING_ROCKS. Returns SUCCESS on the first match, and FAILURE when nothing matches or a
	/// string fails to parse.
	/// </summary>
	public EBehaviorStatus IsRockAboveBodyPart(String aBodyPart, String aHeight, String aRadius)
	{
		try
		{
			EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
			GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
			
			if( lBone != null && m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS) )
			{
				
				float lHeight = float.Parse(aHeight);
				float lRadius = float.Parse(aRadius);
				Vector3 lBonePos = lBone.transform.position;
				
				List<GameObject> lRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
				
				foreach( GameObject lGO in lRocks )
				{
					Vector3 lRockPos = lGO.transform.position;
					
					if( ( lRockPos.y >= lBonePos.y ) && ( lRockPos.y-lBonePos.y <= lHeight ) )
					{
						lRockPos.y = lBonePos.y;
						if( Vector3.Distance(lRockPos, lBonePos) <= lRadius )
						{
							return EBehaviorStatus.SUCCESS;
						}
					}
				}
			}
			
			return EBehaviorStatus.FAILURE;
		}
		catch
		{
			return EBehaviorStatus.FAILURE;
		}
	}
	
	/// <summary>
	/// Mirrors IsRockAboveBodyPart: the rock must be between 0 and aHeight below the bone. A rock
	/// exactly at the bone's height passes both the above and the under test.
	/// </summary>
	public EBehaviorStatus IsRockUnderBodyPart(String aBodyPart, String aHeight, String aRadius)
	{
		try
		{
			EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
			GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
			
			if( lBone != null && m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS) )
			{
				
				float lHeight = float.Parse(aHeight);
				float lRadius = float.Parse(aRadius);
				Vector3 lBonePos = lBone.transform.position;
				
				List<GameObject> lRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
				
				foreach( GameObject lGO in lRocks )
				{
					Vector3 lRockPos = lGO.transform.position;
					
					if( ( lRockPos.y <= lBonePos.y ) && ( lBonePos.y-lRockPos.y <= lHeight ) )
					{
						lRockPos.y = lBonePos.y;
						if( Vector3.Distance(lRockPos, lBonePos) <= lRadius )
						{
							return EBehaviorStatus.SUCCESS;
						}
					}
				}
			}
			
			return EBehaviorStatus.FAILURE;
		}
		catch
		{
			return EBehaviorStatus.FAILURE;
		}
	}
	
	public EBehaviorStatus IsRockAtLeftOfBodyPart(String aBodyPart)
	{
		try
		{
			EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
			GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
			
			if( lBone != null && m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS) )
			{
				List<GameObject> lRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
				
				foreach( GameObject lGO in lRocks )
				{
					// The side is measured from the actor's root position and right vector; the
					// bone only has to exist. For example, right (1,0,0) and offset (-2,0,3) give
					// a dot of -2, so the rock is on the left. A dot of exactly zero counts as
					// left here and also as right in IsRockAtRightOfBodyPart.
					GameObject lDino = CurrentActor.gameObject;
					Vector3 lDinoRight = lDino.transform.right;
					Vector3 lDinoToRock = lGO.transform.position - lDino.transform.position;
					float lDot = Vector3.Dot(lDinoRight, lDinoToRock);
					
					if( lDot <= 0 )
					{
						return EBehaviorStatus.SUCCESS;
					}
				}
			}
			
			return EBehaviorStatus.FAILURE;
		}
		catch
		{
			return EBehaviorStatus.FAILURE;
		}
	}
	
	public EBehaviorStatus IsRockAtRightOfBodyPart(String aBodyPart)
	{
		try
		{
			EBodyPartType lBodyPart = (EBodyPartType)Enum.Parse(typeof(EBodyPartType), aBodyPart);
			GameObject lBone = CurrentActor.ActorDataMesh.GetBoneForBodyPart(lBodyPart);
			
			if( lBone != null && m_BlackBoard.ContainsKey(EBlackboardInformation.EXISTING_ROCKS) )
			{
				List<GameObject> lRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
				
				foreach( GameObject lGO in lRocks )
				{
					// Same measure as the left check; an offset of (2,0,3) with right (1,0,0)
					// gives a dot of 2, so the rock is on the right.
					GameObject lDino = CurrentActor.gameObject;
					Vector3 lDinoRight = lDino.transform.right;
					Vector3 lDinoToRock = lGO.transform.position - lDino.transform.position;
					float lDot = Vector3.Dot(lDinoRight, lDinoToRock);
					
					if( lDot >= 0 )
					{
						return EBehaviorStatus.SUCCESS;
					}
				}
			}
			
			return EBehaviorStatus.FAILURE;
		}
		catch
		{
			return EBehaviorStatus.FAILURE;
		}
	}
	
	public EBehaviorStatus IsRockControlledByPlayer()
	{
		// A rock counts as controlled when its IsRockFreeToMove is false;
		// IsRockControlledByPlayerInRange uses the same test.
		GameObject lRock = GetRockControlledByPlayer();
		
		if( lRock != null )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus IsRockControlledByPlayerInRange()
	{
		// Scans only the rocks reported by the actor's RockDetection component and skips null
		// entries.
		RockDetection lDetector = CurrentActor.GetComponent<RockDetection>();
		List<GameObject> lDetectedRocks = lDetector.GetDetectedRocks();
		foreach(GameObject lOne in lDetectedRocks)
		{
			if( lOne != null && !lOne.GetComponent<Rock>().IsRockFreeToMove )
			{
				return EBehaviorStatus.SUCCESS;
			}
		}
		return EBehaviorStatus.FAILURE;
		
	}
	
	private GameObject GetRockControlledByPlayer()
	{
		// Returns the first rock under EXISTING_ROCKS whose IsRockFreeToMove is false, or null
		// when none qualifies.
		List<GameObject> lExistingRocks = (List<GameObject>)m_BlackBoard.GetValue(EBlackboardInformation.EXISTING_ROCKS);
		
		foreach( GameObject lGO in lExistingRocks )
		{
			if(!lGO.GetComponent<Rock>().IsRockFreeToMove)
			{
				return lGO;
			}
		}
		
		return null;
	}
	
	private EBehaviorStatus Inverse(EBehaviorStatus aStatus)
	{
		if( aStatus == EBehaviorStatus.SUCCESS )
		{
			return EBehaviorStatus.FAILURE;
		}
		else if( aStatus == EBehaviorStatus.FAILURE )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		// Any status other than SUCCESS or FAILURE, such as RUNNING, comes back as RUNNING.
		return EBehaviorStatus.RUNNING;
	}
	
	/// <summary>
	/// Nodes to make the focus rock able to be kicked
	/// </summary>
	/// <returns>
	/// Return success
	/// </returns>		
	public EBehaviorStatus ActivatePhysicFocusRock()
	{
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		
		if( lFocusRock != null && lFocusRock.Rock != null )
		{
			Rock lLightRock = lFocusRock.Rock.GetComponent<Rock>();
			lLightRock.SetRockBehavior(true);
			
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	/// <summary>
	/// Counterpart of ActivatePhysicFocusRock; it succeeds even when there is no focus rock to
	/// change.
	/// </summary>
	public EBehaviorStatus DeactivatePhysicFocusRock()
	{
		FocusRockInfo lFocusRock = (FocusRockInfo)m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK);
		
		if( lFocusRock != null && lFocusRock.Rock != null )
		{
			Rock lLightRock = lFocusRock.Rock.GetComponent<Rock>();
			lLightRock.SetRockBehavior(false);
			
		}
		
		return EBehaviorStatus.SUCCESS;
	}
	
	public EBehaviorStatus IsAirRockExist()
	{
		List<GameObject> lRocksInAir = GetRockInAir();
		
		if(lRocksInAir.Count > 0)
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus IsAirRockInRange()
	{
		List<GameObject> lRocksInAir = GetRockInAir();
		
		if(lRocksInAir.Count > 0)
		{
			foreach(GameObject lRock in lRocksInAir)
			{
				// Distance is measured from the centre of the actor's mesh renderer bounds. The
				// threshold is twice the nav agent radius, so a radius of 0.75 gives 1.5.
				var lBounds = CurrentActor.ActorDataMesh.m_MeshRenderer.bounds;
				var lBonesCenter = lBounds.center;
				
				float lDistance =  Vector3.Distance(lRock.transform.position, lBonesCenter);
				
				float lRockToDodgeDistance = CurrentActor.NavAgent.radius * 2;
				if( lDistance <= lRockToDodgeDistance )
				{
					return EBehaviorStatus.SUCCESS;
				}
			}
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	private List<GameObject> GetRockInAir()
	{
		// Reads the rock manager's list rather than the blackboard. A rock counts as airborne when
		// its speed exceeds 0.1 and its world y is above 1.0. A rock resting high up, or rolling
		// along low ground, is left out.
		List<GameObject> lRocks = RockManager.Instance.ExistingRocks;
		List<GameObject> lRocksInAir = new List<GameObject>();
		
		foreach(GameObject lRock in lRocks)
		{			
			if( lRock.rigidbody.velocity.magnitude > 0.1f )
			{
				if( lRock.transform.position.y > 1.0f )
					lRocksInAir.Add(lRock);
			}
		}
		
		return lRocksInAir;
	}
	
	public EBehaviorStatus IsFocusRockInFront()
	{
		FocusRockInfo lFocusRock = m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) as FocusRockInfo;
		if( lFocusRock == null )
		{
			return EBehaviorStatus.FAILURE;
		}
		
		// The sign of the dot with the actor's forward vector decides the side: positive is in
		// front and negative is behind. A rock exactly level with the actor's side gives zero, so
		// both this check and IsFocusRockBehind fail.
		float lDot = GetDotFocusRock();
		if( lDot > 0.0f )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	public EBehaviorStatus IsFocusRockBehind()
	{
		FocusRockInfo lFocusRock = m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) as FocusRockInfo;
		if( lFocusRock == null )
		{
			return EBehaviorStatus.FAILURE;
		}
		
		float lDot = GetDotFocusRock();
		if( lDot < 0.0f )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		return EBehaviorStatus.FAILURE;
	}
	
	private float GetDotFocusRock()
	{
		// Re-reads the focus rock itself and relies on callers having already checked that the
		// info is not null.
		FocusRockInfo lFocusRock = m_BlackBoard.GetValue(EBlackboardInformation.FOCUS_ROCK) as FocusRockInfo;
		
		Vector3 lVec = lFocusRock.Rock.transform.position - CurrentActor.transform.position;
		return Vector3.Dot(lVec, CurrentActor.transform.forward);
	}
	
	public EBehaviorStatus FocusFarthestValidDrop()
	{
		// Once a FOCUS_POSITION exists it returns SUCCESS without sampling, so the chosen target
		// stays fixed until something removes the key.
		if( m_BlackBoard.ContainsKey(EBlackboardInformation.FOCUS_POSITION) )
		{
			return EBehaviorStatus.SUCCESS;
		}
		
		int lMaxTry = 5;
		float lMaxDistance = 0;
		Vector3 lFinalPosition = Vector3.zero;
		// Counting down from 5 to 0 inclusive gives six samples, and the one farthest from the
		// actor is kept. A failed sample returns Vector3.zero; if it is still the farthest, it
		// wins and leads to FAILURE below.
		for(int i=lMaxTry; i>=0; i--)
		{
			Vector3 lPosition = GetRandomPosition();
			float lDist = Vector3.Distance(CurrentActor.transform.position, lPosition);
			
			if(lDist > lMaxDistance )
			{
				lMaxDistance = lDist;
				lFinalPosition = lPosition;
			}
		}
		
		if(lFinalPosition != Vector3.zero)
		{
			m_BlackBoard.Add(EBlackboardInformation.FOCUS_POSITION, lFinalPosition);
			return EBehaviorStatus.SUCCESS;
		}
		return EBehaviorStatus.FAILURE;
	}
	
	
	/// <summary>
	/// Picks a random point inside the collider bounds of the scene object named
	/// "RandomPositionBox". It then snaps that point to the nearest navmesh point within 50 units
	/// on the "Default" navmesh layer. Returns Vector3.zero when the object is missing or no
	/// navmesh point is found.
	/// </summary>
	public Vector3 GetRandomPosition()
	{		
		GameObject lGO = GameObject.Find("RandomPositionBox");
		if( lGO == null )
		{
			return Vector3.zero;
		}
		
		Bounds lBound = GameObject.Find("RandomPositionBox").collider.bounds;
		
		float lRandomX = UnityEngine.Random.Range(lBound.min.x, lBound.max.x);
		float lRandomY = UnityEngine.Random.Range(lBound.min.y, lBound.max.y);
		float lRandomZ = UnityEngine.Random.Range(lBound.min.z, lBound.max.z);
		
		Vector3 lPosition = new Vector3(lRandomX, lRandomY, lRandomZ);
		
		NavMeshHit lHit;
		
		// The navmesh layer index becomes a one-bit mask; for example, index 2 gives 1 << 2 = 4.
		int lLayerMask = 1 << NavMesh.GetNavMeshLayerFromName("Default");
		
		if ( NavMesh.SamplePosition(lPosition, out lHit, 50, lLayerMask) )
		{
			return lHit.position;
		}	
		
		return Vector3.zero;
	}	
}
