/*
 * While the player holds on the actor, one or more material textures scroll at a speed that eases
 * from zero up to full over one second. After release, the speed eases back down to zero. An
 * optional sound loops with its pitch following the speed and is stopped once the speed reaches
 * zero. Init must supply the renderer first, because Update does nothing without an enabled
 * renderer. The hold start and stop come from the base class through the two overrides.
 */
using com.garrarel.dinotrux;
using UnityEngine;
using System;

public class TouchHoldTextureAnimInteraction : TouchHoldInteraction {

    private Renderer m_Renderer;
    /// <summary>
    /// Runs between 0 and m_EaseDuration. Holding moves it up and releasing moves it down, so a
    /// short hold winds down from where it reached rather than from full speed.
    /// </summary>
    private float m_EaseTimer;
    private float m_EaseDuration = 1.0f;
    private AudioSource m_SoundFX;

	public TouchHoldTextureAnimInteraction() {}

    public void Init(Renderer aRenderer)
    {
        m_Renderer = aRenderer;
    }

    private com.garrarel.dinotrux.character.interaction.TInteractionTouchHoldTextureAnimInfo GetInteractionHoldInfo()
    {
        return m_InteractionBaseInfo as com.garrarel.dinotrux.character.interaction.TInteractionTouchHoldTextureAnimInfo;
    }

    protected override void OnStartHoldInteraction()
    {
        if (!m_Actor.IsInteracting) {
            m_IsInteracting = true;

            m_EaseTimer = 0.0f;

            // The loop is created once and kept in m_SoundFX; a later hold only restarts it if it
            // exists but has stopped.
            if (!string.IsNullOrEmpty(GetInteractionHoldInfo().soundFX) && m_SoundFX == null) {
                AudioObject loopingSFX = BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(GetInteractionHoldInfo().soundFX, 1.0f, 0.0f, 0.0f);
                if (loopingSFX != null) {
                    loopingSFX.audio.loop = true;
                    m_SoundFX = loopingSFX.audio;
                }
            } else if (m_SoundFX != null && !m_SoundFX.isPlaying) {
                m_SoundFX.Play();
            }

            OnInteractionStart();

            BelmeZa.MonoSingleton<CharacterProfiles>.Instance.IncreaseCharacterBodyPartInteractionCount(
                    m_Actor.CharacterName,
                    ((EBodyPartType)m_InteractionBaseInfo.bodyPartType).ToString(),
                    1);

        }
    }

    protected override void OnStopHoldInteraction()
    {
        m_IsInteracting = false;
    }

    protected override void Update() {
        base.Update();

        if ((m_Renderer == null) || !m_Renderer.enabled) {
            return;
        }

        if (m_IsInteracting) {
            // Example: with a deltaTime of 0.25 the timer goes 0.25, 0.5, 0.75, 1.0 and then stays
            // clamped at one second while held.
            if (m_EaseTimer < m_EaseDuration) {
                m_EaseTimer += Time.deltaTime;
                m_EaseTimer = Mathf.Clamp(m_EaseTimer, 0.0f, m_EaseDuration);
            }
            float speed = Interpolate.Ease (Interpolate.EaseType.EaseOutSine).Invoke (0.0f, 1.0f, m_EaseTimer, m_EaseDuration);
            AnimateTexture(speed);
        } else {
            // Once released, the timer counts back down to zero, where the eased speed is zero and
            // AnimateTexture stops the sound.
            if (m_EaseTimer > 0.0f) {
                m_EaseTimer -= Time.deltaTime;
                m_EaseTimer = Mathf.Clamp(m_EaseTimer, 0.0f, m_EaseDuration);
            }
            float speed = Interpolate.Ease (Interpolate.EaseType.EaseInSine).Invoke (0.0f, 1.0f, m_EaseTimer, m_EaseDuration);
            AnimateTexture(speed);
        }
    }

    private void AnimateTexture(float aSpeedPercentage)
    {
        // Zero speed means the textures are at rest, so the sound is stopped and dropped; the next
        // hold creates a new loop.
        if (aSpeedPercentage == 0.0f) {
            if (m_SoundFX != null) {
                m_SoundFX.Stop();
                m_SoundFX = null;
            }
            return;
        }
        else if (m_SoundFX != null) {
            if (!m_SoundFX.isPlaying) {
                m_SoundFX.Play();
            }

            // Pitch never goes below 0.2; e.g. speed 0.1 gives pitch 0.2, and speed 0.6 gives 0.6.
            m_SoundFX.pitch = Math.Max(0.2f, aSpeedPercentage);
        }

        System.Collections.Generic.List<com.garrarel.dinotrux.character.interaction.TextureAnimInfo> infos = GetInteractionHoldInfo().textureAnimInfos;

        for (int i = 0; i < infos.Count; i++) {
            Vector2 textureOffsetDelta = new Vector2(infos[i].xSpeed, infos[i].ySpeed);
            // Each entry scrolls by its own x and y speed scaled by the eased speed and the frame
            // time; e.g. xSpeed 0.5, speed 0.5 and deltaTime 0.02 move the offset by 0.005.
            textureOffsetDelta = textureOffsetDelta * aSpeedPercentage;
            textureOffsetDelta = textureOffsetDelta * Time.deltaTime;

            Vector2 currTextureOffset = m_Renderer.materials[infos[i].materialIndex].GetTextureOffset(infos[i].textureName);
            currTextureOffset += textureOffsetDelta;

            // Offsets wrap modulo 1 to stay small. The C# remainder keeps the sign, so negative
            // speeds give offsets between -1 and 0.
            currTextureOffset.x %= 1.0f;
            currTextureOffset.y %= 1.0f;

            m_Renderer.materials[infos[i].materialIndex].SetTextureOffset(infos[i].textureName, currTextureOffset);
        }
    }

    protected override void OnDestroy()
    {
        // The sound is set to loop, so it is stopped here or it would keep playing after this
        // component is gone.
        if (m_SoundFX != null) {
            m_SoundFX.Stop();
            m_SoundFX = null;
        }
        base.OnDestroy();
    }
}
