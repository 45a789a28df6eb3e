/*
 * Reacts when a fast Rock hits this character: it marks the hit in the need system's blackboard
 * and fires the hurt trigger for the character types that support it. Init must run before any
 * collision arrives.
 */
using UnityEngine;

public class HurtBehavior : MonoBehaviour {

	private const string HURT_TRIGGER = "IsHurtTrigger"; 
	private const string HURT_STATE_NAME = "Hurt";
	private const int HURT_LAYER = 1; // animator layer
	private const float MIN_VEL_SQR = 400.0f;		// 20 m/s velocity is the minimum velocity to be considered as a collision

	private NeedSystem m_NeedSystem;
	private Animator m_Animator;
	private ETypeItem m_CharType;
	
	public void Init( NeedSystem aNeedSystem, Animator aAnimator)
	{
		m_NeedSystem = aNeedSystem;
		m_Animator = aAnimator;
		m_CharType = (ETypeItem)TCommonItemHelper.GetCharacterByName(m_NeedSystem.CharacterUniqueName).typeItem;
		
	}
	
	/*
	 * OnDestroy
	 */
	private void OnDestroy()
	{
		m_Animator = null;
	}
	
	/*
	 * OnCollisionEnter
	 */
	private void OnCollisionEnter( Collision aCol)
	{
		// Check if it's a rock obstacle
		Rock rock = aCol.gameObject.GetComponent<Rock>();
		// Compares squared speed against 400 to avoid a square root; a rock at 21 m/s gives 441
		// and counts, one at 20 m/s gives 400 and does not.
		if( rock != null && aCol.rigidbody.velocity.sqrMagnitude > MIN_VEL_SQR)
		{
			UpdateBlackboard();
			PlayHurt();
		}
	}
	
	/*
	 * set variables
	 */
	private void UpdateBlackboard()
	{
		if( m_NeedSystem.CurrentBlackBoard == null)
		{
			return;
		}
		
		if( !m_NeedSystem.CurrentBlackBoard.ContainsKey( EBlackboardInformation.HIT_BY_ROCK))
		{
			m_NeedSystem.CurrentBlackBoard.Add( EBlackboardInformation.HIT_BY_ROCK, true);
		}
	}
	
	/*
	 * Play hurt anim
	 */
	private void PlayHurt()
	{
		switch(m_CharType)
		{
		case ETypeItem.DINOTRUX:
		case ETypeItem.RIVAL:

			// Skips the trigger if layer 1 already shows Hurt, so overlapping hits do not set it
			// again.
			if( !m_Animator.GetCurrentAnimatorStateInfo(HURT_LAYER).IsName( HURT_STATE_NAME))
			{
				m_Animator.SetTrigger( HURT_TRIGGER);
			}
		
			break;
		}
	}
}
