/*
 * Each click on the actor's collider flips a toggle, plays two short sounds, and sets an animator
 * bool to the new state. Switching on also starts a looping sound, if one is configured and not
 * already playing, and counts the interaction. Switching off stops that sound. Clicks are ignored
 * while the actor is interacting.
 */
using UnityEngine;

public class TouchToggleInteraction : BaseInteraction {

    private bool m_IsToggledOn;

    public TouchToggleInteraction() { }

    public bool IsToggledOn {
        get { return m_IsToggledOn; }    
        private set {
            // The setter acts only on a real change, so assigning the same value neither replays
            // the animation nor counts another interaction.
            if (value != m_IsToggledOn) {
                m_IsToggledOn = value;

                if (m_IsToggledOn) {
                    ToggleOn();
                }
                else {
                    ToggleOff();
                }
            }
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        StopSFX();
        // Writing the field rather than the property skips ToggleOff, so only the sound is stopped
        // here; the next click turns the toggle on again.
        m_IsToggledOn = false;
    }

    protected override void RegisterInputEvent() {
        m_InputListener.onClick += OnClickInteraction;
    }

    protected override void UnRegisterInputEvent() {
        m_InputListener.onClick -= OnClickInteraction;
    }

    private void OnClickInteraction(GameObject aGO) {
        if (aGO == m_ColliderToInteractWith.gameObject && !m_Actor.IsInteracting) {

            BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK.ToString(), 1.0f, 0.0f, 0.0f);
            BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.TY_HYDRAULIC_SFX_SHORTER_PLACEHOLDER.ToString(), 1.0f, 0.0f, 0.0f);

            // Example: a click while off runs ToggleOn; the next click runs ToggleOff.
            IsToggledOn = !IsToggledOn;
            OnInteractionStart();
        }
    }

    private com.garrarel.dinotrux.character.interaction.TInteractionTouchToggleInfo GetInteractionTouchToggleInfo()
    {
        return m_InteractionBaseInfo as com.garrarel.dinotrux.character.interaction.TInteractionTouchToggleInfo;
    }

    protected virtual void ToggleOn() {
        m_Animator.SetBool(GetInteractionTouchToggleInfo().touchToggleBoolName, true);
        PlaySFX();

        BelmeZa.MonoSingleton<CharacterProfiles>.Instance.IncreaseCharacterBodyPartInteractionCount(
                m_Actor.CharacterName,
                ((EBodyPartType)m_InteractionBaseInfo.bodyPartType).ToString(),
                1);
    }

    protected virtual void ToggleOff() {
        m_Animator.SetBool(GetInteractionTouchToggleInfo().touchToggleBoolName, false);
        StopSFX();
    }

    public override bool IsInteracting() {
        // A toggle never reports itself as interacting, even while it is on.
        return false;
    }

    private void PlaySFX()
    {
        string sfxName = GetInteractionTouchToggleInfo().loopingSFXName;
        // The name must be non-empty and known to AudioController; the IsPlaying check keeps a
        // second loop from starting over one already playing.
        if (!string.IsNullOrEmpty (sfxName) && AudioController.IsValidAudioID(sfxName)) {
            if (!AudioController.IsPlaying (sfxName)) {
                BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(
                    sfxName,
                    1.0f,
                    0.0f,
                    0.0f);
            }
        }
        
    }

    private void StopSFX()
    {
        string sfxName = GetInteractionTouchToggleInfo().loopingSFXName;
        // Uses the same checks as PlaySFX, so stopping does nothing when no sound by that name is
        // playing.
        if (!string.IsNullOrEmpty (sfxName) && AudioController.IsValidAudioID(sfxName)) {
            if (AudioController.IsPlaying (sfxName)) {
                BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.StopSound(sfxName);
            }
        }
    }
}
