/*
 * Ties an interaction on a character to one collider. Init reads the info, takes the actor's
 * current animator, looks up the collider by name, then subscribes input through that collider's
 * event listener. Unity's enable and disable callbacks later switch the collider and the
 * subscription on and off, and m_EventRegistered keeps each subscribe paired with one unsubscribe.
 * Subclasses supply the subscription itself and the interacting test.
 */
using com.garrarel.dinotrux.character.interaction;
using UnityEngine;

public abstract class BaseInteraction : MonoBehaviour
{
    protected TInteractionBaseInfo m_InteractionBaseInfo;
    protected ActorLogic m_Actor;
    protected Animator m_Animator;
    protected Collider m_ColliderToInteractWith;
    protected UIEventListener m_InputListener;

    protected bool m_Init = false;
    /// <summary>
    /// Set whenever input handlers are attached, so OnEnable won't add them a second time and
    /// OnDisable only removes handlers that were added.
    /// </summary>
    protected bool m_EventRegistered = false;

    public TInteractionBaseInfo BaseInteractionInfo
    {
        get { return m_InteractionBaseInfo; }
    }

    public Collider ColliderToInteractWith
    {
        get { return m_ColliderToInteractWith; }
    }
	
    public void Init(TInteractionBaseInfo aInteractioninfo, ActorLogic aActor)
	{
        m_InteractionBaseInfo = aInteractioninfo;
		m_Actor = aActor;
		m_Animator = m_Actor.m_ActorBundleLoader.CurrentAnimator;
        m_ColliderToInteractWith = m_Actor.m_ActorBundleLoader.GetColliderByName(m_InteractionBaseInfo.colliderName);

        // With no collider of that name, nothing is subscribed and the component only records that
        // Init ran.
        if (m_ColliderToInteractWith != null)
        {
            m_InputListener = UIEventListener.Get(m_ColliderToInteractWith.gameObject);
            RegisterInputEvent();

            m_EventRegistered = true;
            m_ColliderToInteractWith.enabled = true;
        }

        m_Init = true;
	}

    protected virtual void OnDestroy()
    {
		m_Animator = null;
    }

	protected virtual void OnEnable()
    {
        // Before Init, m_Init is false and enabling does nothing; after Init this restores what
        // OnDisable removed.
        if (m_Init && !m_EventRegistered && m_ColliderToInteractWith != null)
        {
            m_ColliderToInteractWith.enabled = true;
            RegisterInputEvent();
            m_EventRegistered = true;
        }
	}
	
	protected virtual void OnDisable()
    {
        if (m_ColliderToInteractWith != null)
        {
            m_ColliderToInteractWith.enabled = false;
        }

        if (m_EventRegistered)
        {
            UnRegisterInputEvent();
            m_EventRegistered = false;
        }
	}

    protected abstract void RegisterInputEvent();
    protected abstract void UnRegisterInputEvent();

	/// <summary>
	/// Starts as an empty delegate so callers can invoke it without a null check.
	/// </summary>
	public System.Action OnInteractionStart = () =>
	{
	};

	public abstract bool IsInteracting();
}
