/*
 * Serializable pairing of a collider with the name it is looked up by.
 */
using UnityEngine;

[System.Serializable]
public class ActorColliderInfo
{
	public string m_ColliderName;

	public Collider m_Collider;
}
