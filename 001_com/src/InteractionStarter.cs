/*
 * A TouchInteraction set up directly from an actor and a collider, with no interaction info. A
 * touch only raises OnStartInteractions, and IsInteracting always returns false.
 */
using UnityEngine;

public class InteractionStarter : TouchInteraction {
	
    public System.Action OnStartInteractions = delegate () {};
    //----------------------------    
    
	public void InitInteractionStarter (ActorLogic aActor, Collider aCollider) {
		// Cleared because this class reads no interaction info.
		m_InteractionBaseInfo = null;
		m_Actor = aActor;
		m_Animator = m_Actor.m_ActorBundleLoader.CurrentAnimator;
        m_ColliderToInteractWith = aCollider;
        // With a null collider no input is hooked up, yet m_Init still becomes true.
        if (m_ColliderToInteractWith != null) {
            m_InputListener = UIEventListener.Get(m_ColliderToInteractWith.gameObject);
            RegisterInputEvent();
            m_EventRegistered = true;
			// The collider is enabled here so it can receive touches.
			m_ColliderToInteractWith.enabled = true;
        }
        m_Init = true;
	}
	
	//----------------------------------------
    protected override void OnTouchInteraction () {
        OnStartInteractions();
    }
	
	//----------------------------------------
	public override bool IsInteracting () {
		return false;
	}
}
