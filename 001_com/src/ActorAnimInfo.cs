/*
 * Asset holding the animator controller applied when a skin loads.
 */
using UnityEngine;

public class ActorAnimInfo : ScriptableObject
{
	public RuntimeAnimatorController m_AnimatorController;
}
