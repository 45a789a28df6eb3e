/*
 * Runs a wash that code starts, not input. PrepareForWash marks the interaction active if the
 * actor is free. TriggerWashInteraction then fires the wash animation and lowers the character's
 * wash need over the animation's duration. The end event named WashEnd clears the active flag and
 * raises OnWashInteractionDone. TriggerWashInteraction does nothing unless PrepareForWash
 * succeeded first.
 */
using UnityEngine;
using System;
using System.Collections;

public class WashInteraction : BaseInteraction {

    private const string END_ANIMATION_TRIGGER = "WashEnd";

    /// <summary>
    /// Starts with an empty handler so it can be invoked with no subscriber.
    /// </summary>
    public Action OnWashInteractionDone = () => {};

    private bool m_IsInteracting;

    public WashInteraction() { }
    
    /// <summary>
    /// Both input hooks are empty because no click or touch drives this interaction.
    /// </summary>
    protected override void RegisterInputEvent() {
    }

    private void Start() {
        AnimEventListener animEventListener = m_Animator.GetComponent<AnimEventListener>();
        animEventListener.AnimationEndEvent += OnAnimationEndEvent;
    }
    
    protected override void OnDestroy()
    {
        AnimEventListener animEventListener = m_Animator.GetComponent<AnimEventListener>();
        animEventListener.AnimationEndEvent -= OnAnimationEndEvent;
        base.OnDestroy();
    }
    
    private void OnAnimationEndEvent(string aMessage) {
        if (aMessage == END_ANIMATION_TRIGGER) {
            m_IsInteracting = false;
            OnWashInteractionDone();
        }
    }

    protected override void UnRegisterInputEvent() {
    }

    public void PrepareForWash() {
        if (!m_Actor.IsInteracting) {
            m_IsInteracting = true;
        }
    }

    private com.garrarel.dinotrux.character.interaction.TInteractionWash GetInteractionWashInfo()
    {
        return m_InteractionBaseInfo as com.garrarel.dinotrux.character.interaction.TInteractionWash;
    }

    public void TriggerWashInteraction() {
        if (m_IsInteracting) {
            OnInteractionStart ();

			m_Animator.SetTrigger(GetInteractionWashInfo().washTriggerName);

            com.garrarel.dinotrux.ai.TNeeds need = BelmeZa.MonoSingleton<CharacterStateManager>.Instance.GetCharacterNeed(m_Actor.CharacterName, ENeedType.WASH);

            // If the character has no wash need, the animation still plays but no dirt is removed.
            if (need != null) {
                StartCoroutine(
                    WashCharacter(
                        need,
                        TGlobalConfigHelper.GetDirtRemovedPerWash(),
                        m_Actor.TemplateActor.washAnimDuration));
            }
		}
    }

    private IEnumerator WashCharacter(
            com.garrarel.dinotrux.ai.TNeeds aWashNeed,
            int aDirtRemovedByWash,
            float aWashAnimDuration)
    {
        float currentDirt = aWashNeed.currentValue;
        // The target never drops below the need's minimum; e.g. current 30, removal 50 and minimum
        // 0 give a target of 0.
        float finalDirt = Mathf.Max(aWashNeed.minValue, aWashNeed.currentValue - aDirtRemovedByWash);

        // A duration of zero or less skips the loop, leaving the need unchanged.
        float washAnimTimer = aWashAnimDuration;

        while (washAnimTimer > 0.0f) {
            // Counts down by frame time and is clamped at zero, so the last step uses ratio 1 and
            // sets exactly the target.
            washAnimTimer = Mathf.Max(0.0f, washAnimTimer - Time.deltaTime);

            float ratio = (1.0f - washAnimTimer / aWashAnimDuration);
            // The lerped value is truncated; e.g. from 30 to 5 at ratio 0.3 gives 22.5, stored as
            // 22.
            int newValue = (int)Mathf.Lerp(currentDirt, finalDirt, ratio);
            BelmeZa.MonoSingleton<CharacterStateManager>.Instance.SetNeedValue(aWashNeed, newValue);

            yield return null;
        }
    }

    public override bool IsInteracting ()
    {
        return m_IsInteracting;
    }
}
