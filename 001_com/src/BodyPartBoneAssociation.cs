using System;
using UnityEngine;

/// <summary>
/// Class to associate colliders/detection collider to a given body part 
/// </summary>
[System.Serializable]
public class BodyPartBoneAssociation
{
	public EBodyPartType m_BodyPartType;
	/// <summary>
	/// Bone this body part follows, with its colliders grouped per side.
	/// </summary>
	public GameObject m_Bone;

	//
	// Collider related
	//
	public Collider m_AboveCollider;
	public Collider m_UnderCollider;
	public Collider m_FrontCollider;

	// detection stuff
	public Collider m_DetectionCollider;
	public float m_DetectionRange = 1.0f;
}
