/*
 * Interaction driven by a list of colliders instead of one named collider. Init stores them and
 * attaches a click handler to each collider's event listener. A click counts only when it comes
 * from one of those colliders' objects. If the actor isn't already interacting, it plays a sound
 * and fires the animator trigger named in the info. Enable and disable attach and detach the
 * handlers, guarded by m_EventRegistered.
 */
using com.garrarel.dinotrux.character.interaction;
using BelmeZa;

using System.Collections.Generic;
using UnityEngine;

public class DefaultInteraction : BaseInteraction
{
    private List<Collider> m_Colliders;
    private TInteractionDefaultInfo m_Interactioninfo;

	/// <summary>
	/// Does not call the base Init, so ColliderToInteractWith stays null for this class.
	/// </summary>
	public void Init(TInteractionDefaultInfo aInteractioninfo, ActorLogic aActor, List<Collider> aColliders)
	{
		m_Actor = aActor;
        m_Interactioninfo = aInteractioninfo;
        m_Animator = m_Actor.m_ActorBundleLoader.CurrentAnimator;
        m_Colliders = aColliders;

        // An empty list registers nothing, and OnEnable keeps skipping registration for it.
        if (aColliders.Count > 0)
        {
            RegisterInputEvent();
            m_EventRegistered = true;
        }

		m_Init = true;
    }

    protected override void OnEnable()
    {
        if (m_Init && !m_EventRegistered && m_Colliders.Count > 0)
        {
            RegisterInputEvent();
            m_EventRegistered = true;
        }
    }

    protected override void OnDisable()
    {
        if (m_EventRegistered)
        {
            UnRegisterInputEvent();
            m_EventRegistered = false;
        }
    }

    protected override void RegisterInputEvent() 
    {
        if (m_Colliders == null)
        {
            return;
        }
        foreach (var lCollider in m_Colliders)
        {
            // Colliders are enabled when handlers are attached and disabled when they are removed,
            // so they take clicks only while subscribed.
            lCollider.enabled = true;
            UIEventListener lInputListener = UIEventListener.Get(lCollider.gameObject);
            lInputListener.onClick += OnTouchedInteraction;

        }
    }
    protected override void UnRegisterInputEvent()
    {
        if (m_Colliders == null)
        {
            return;
        }
        foreach (var lCollider in m_Colliders)
        {
            lCollider.enabled = false;
            UIEventListener lInputListener = UIEventListener.Get(lCollider.gameObject);
            lInputListener.onClick -= OnTouchedInteraction;
        }
    }

	private void OnTouchedInteraction(GameObject aGO)
	{
		// Find matches by GameObject, so a click from any other object wired to this handler is
		// ignored.
		if (m_Colliders != null && m_Colliders.Find(x =>
				x.gameObject == aGO) != null)
		{
			OnTouchInteraction();
		}
	}

	private void OnTouchInteraction()
	{
        // No sound or trigger fires while the actor is already interacting.
        if (!m_Actor.IsInteracting)
        {
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK.ToString());

            m_Animator.SetTrigger(m_Interactioninfo.triggerName);
        }
	}

	public override bool IsInteracting()
	{
		// Always false: this interaction never reports itself as running.
		return false;
	}
}
