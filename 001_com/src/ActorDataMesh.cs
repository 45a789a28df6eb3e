/*
 * Component on the instantiated actor prefab exposing its renderer, animator, named colliders,
 * anchors and body-part bone links. Lookups scan the serialized lists on each call, and body-part
 * lookups take the first entry with the requested type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorDataMesh : MonoBehaviour
{
	public SkinnedMeshRenderer m_MeshRenderer;

	public Animator m_Animator;

	public List<ActorColliderInfo> m_ListCollider;

	public GameObject m_RockAnchor;

	public GameObject m_GrabAnchor;

	public GameObject m_LookCamAnchor;

	public List<BodyPartBoneAssociation> m_BodyPartAssociation;

	public GameObject m_TailBumpAnchor;

	public GameObject m_DizzyFX;

	/// <summary>
	/// Matching is exact and case-sensitive; an empty list, not null, comes back when no name
	/// matches.
	/// </summary>
	public List<ActorColliderInfo> GetColliderInfo(string aColliderName)
	{
		List<ActorColliderInfo> list = new List<ActorColliderInfo>();
		foreach(ActorColliderInfo item in m_ListCollider)
		{
			if(item.m_ColliderName.Equals(aColliderName))
			{
				list.Add(item);
			}
		}
		return list;
	}

	public BodyPartBoneAssociation GetBodyPartBoneAssociation(EBodyPartType aBodyPartType)
	{
		return m_BodyPartAssociation.Find((BodyPartBoneAssociation X) => X.m_BodyPartType == aBodyPartType);
	}

	/// <summary>
	/// Returns -1 when the part has no entry.
	/// </summary>
	public float GetDetectionRangForBodyPart(EBodyPartType aBodyPartType)
	{
		BodyPartBoneAssociation bodyPartBoneAssociation = m_BodyPartAssociation.Find((BodyPartBoneAssociation x) => x.m_BodyPartType == aBodyPartType);
		if(bodyPartBoneAssociation == null)
		{
			return -1f;
		}
		return bodyPartBoneAssociation.m_DetectionRange;
	}

	/// <summary>
	/// Null when the part has no entry.
	/// </summary>
	public GameObject GetBoneForBodyPart(EBodyPartType aBodyPartType)
	{
		BodyPartBoneAssociation bodyPartBoneAssociation = m_BodyPartAssociation.Find((BodyPartBoneAssociation x) => x.m_BodyPartType == aBodyPartType);
		if(bodyPartBoneAssociation != null)
		{
			return bodyPartBoneAssociation.m_Bone;
		}
		return null;
	}
}
