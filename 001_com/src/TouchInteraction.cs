/*
 * A click on the actor's collider plays a tick sound, fires the configured animator trigger and
 * counts the interaction for the character's body part, unless the actor is already interacting.
 * The interaction can also wait for an animation end event. That happens when the info asks for
 * it, the listener exists, an end name is set and the garage interior controller exists. In that
 * case the interaction stays active and the HUD interaction button is disabled until the named end
 * event arrives.
 */
using UnityEngine;
using System;

public class TouchInteraction : BaseInteraction {

    private bool m_IsInteracting;
    private AnimEventListener m_AnimEventListener;

    public TouchInteraction() { }

    private void Start() {
        // Looked up once from the animator's object and possibly null; without it the interaction
        // never waits for an end event.
        m_AnimEventListener = m_Animator.GetComponent<AnimEventListener>();
    }

    protected override void OnDestroy() {
        if (m_AnimEventListener != null) { 
            // Unsubscribes in case the object is destroyed before the awaited end event arrived.
            m_AnimEventListener.AnimationEndEvent -= EndInteractionOnAnimationEndEvent;
        }
    }

    protected override void RegisterInputEvent() {
        m_InputListener.onClick += OnTouchedInteraction;
    }

    protected override void UnRegisterInputEvent() {
        m_InputListener.onClick -= OnTouchedInteraction;
    }

    private void OnTouchedInteraction(GameObject aGO) {
        if (aGO == m_ColliderToInteractWith.gameObject) {
            BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK.ToString(), 1.0f, 0.0f, 0.0f);
            OnTouchInteraction();
        }
    }

    private com.garrarel.dinotrux.character.interaction.TInteractionTouchInfo GetInteractionTouchInfo()
    {
        return m_InteractionBaseInfo as com.garrarel.dinotrux.character.interaction.TInteractionTouchInfo;
    }

    protected virtual void OnTouchInteraction() {
        // what to do when interacted.
        if (!m_Actor.IsInteracting) {
            OnInteractionStart ();

            if (GetInteractionTouchInfo().waitForAnimEndEvent &&
                    m_AnimEventListener != null &&
                    !string.IsNullOrEmpty(GetInteractionTouchInfo().animEndName) &&
                    BelmeZa.MonoSingleton<GarageInteriorLevelController>.IsInstantiated) {
                // Stays true until EndInteractionOnAnimationEndEvent sees the matching animation
                // name.
                m_IsInteracting = true;
                m_AnimEventListener.AnimationEndEvent += EndInteractionOnAnimationEndEvent;
                BelmeZa.MonoSingleton<GarageInteriorLevelController>.Instance.HudFlow.EnableInteractionButton(false);
            }
            else {
                // Without the waiting conditions, the interaction ends as soon as the trigger is
                // fired.
                m_IsInteracting = false;
            }

			m_Animator.SetTrigger(GetInteractionTouchInfo().touchTriggerName);

            BelmeZa.MonoSingleton<CharacterProfiles>.Instance.IncreaseCharacterBodyPartInteractionCount(
                    m_Actor.CharacterName,
                    ((EBodyPartType)m_InteractionBaseInfo.bodyPartType).ToString(),
                    1);
		}
    }

    public override bool IsInteracting ()
    {
        return m_IsInteracting;
    }

    private void EndInteractionOnAnimationEndEvent(string aAnimName) {
        // Other animations ending are ignored; only the configured name releases the interaction
        // and re-enables the button.
        if (aAnimName.Equals(GetInteractionTouchInfo().animEndName)) {
            m_AnimEventListener.AnimationEndEvent -= EndInteractionOnAnimationEndEvent;
            m_IsInteracting = false;
            BelmeZa.MonoSingleton<GarageInteriorLevelController>.Instance.HudFlow.EnableInteractionButton(true);
        }
    }
}
