/*
 * Plays an animation on a decor when a rock hits it, and grants experience either at the hit or
 * once the animator is back in its idle state. After the base load finishes, the typed template
 * and mesh are cached and the mesh's collision event is subscribed. Each accepted hit arms a
 * cooldown and then either flips the toggle object or fires the animator trigger. Update counts
 * the cooldown down and, while an animation is pending, skips a frame before polling layer 0 for
 * Idle, then rewards at the stored hit pose.
 */
using System.Collections;
using com.garrarel.dinotrux.decor;
using BelmeZa;
using UnityEngine;

public class DecorBundleLoaderAnimation : DecorBundleLoaderBase
{
    const string TRIGGER_NAME = "TriggerAnimation";
    const string IDLE_ANIMATION_NAME = "Idle";
    /// <summary>
    /// Frames skipped after SetTrigger before the state is polled; without the skip, the poll could
    /// still see Idle and end the wait before the animation has started.
    /// </summary>
    const int ANIM_DELAY_FRAME = 1;


    TDecorAnimation m_DecorTyped;
    DecorDataMeshAnimation m_DecorDataMeshTyped;

    float m_CooldownTrigger = 0;
    /// <summary>
    /// Hit pose saved when the animation starts, so an end-of-animation reward spawns its effect
    /// where the rock struck.
    /// </summary>
    Vector3 m_Position;
    Quaternion m_Rotation;

    bool m_CheckEndAnimation;
    int m_AnimDelayFrame;

    public override Coroutine LoadDecor(TDecor aDecor)
    {
        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    /// <summary>
    /// Casts run only after the whole base load; they throw if the template or instantiated mesh is
    /// not the animation variant, and a decor with no mesh leaves the typed mesh null so the
    /// subscription throws.
    /// </summary>
    IEnumerator LoadDecorColliderInternal(TDecor aDecor)
    {
        yield return base.LoadDecor(aDecor);
        m_DecorTyped = (TDecorAnimation)aDecor;
        m_DecorDataMeshTyped = (DecorDataMeshAnimation)m_DecorDataMesh;
        m_DecorDataMeshTyped.OnColliderTriggered += OnColliderTrigger;
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();
        // Clearing the pending flag stops Update from reading the typed mesh and template, which
        // are nulled just below.
        m_CheckEndAnimation = false;
        m_DecorTyped = null;
        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderTriggered -= OnColliderTrigger;
            m_DecorDataMeshTyped = null;
        }
    }

    void Update()
    {
        // The timer is clamped at zero, so a cooldown of 2 s at 0.016 s per frame reaches exactly
        // 0 after about 125 frames.
        if (m_CooldownTrigger > 0)
        {
            m_CooldownTrigger -= Time.deltaTime;
            if(m_CooldownTrigger < 0)
            {
                m_CooldownTrigger = 0;
            }
        }

        if (m_CheckEndAnimation)
        {
            if (m_AnimDelayFrame > 0)
            {
                m_AnimDelayFrame--;
                return;
            }

            if (m_DecorDataMeshTyped.m_Animator.GetCurrentAnimatorStateInfo(0).IsName(IDLE_ANIMATION_NAME))
            {
                m_CheckEndAnimation = false;
                if (m_DecorTyped.isRewardAtAnimEnd)
                {
                    GiveExperience(m_Position,m_Rotation);
                }
            }
        }
    }

    void OnColliderTrigger(Transform aTransform)
    {
        // A hit is ignored while an animation is pending or the cooldown runs, so one animation
        // yields at most one reward.
        if (!m_CheckEndAnimation && m_CooldownTrigger <= 0)
        {
            m_CooldownTrigger = m_DecorDataMeshTyped.m_CooldownXpTrigger;
            TriggerAnimation(aTransform);
        }
    }

    void TriggerAnimation(Transform aTransform)
    {
        // With a toggle object assigned, the animator path is skipped entirely.
        if (m_DecorDataMeshTyped.m_GoToggle != null)
        {
            ToggleGO(aTransform);
        }
        else
        {
            if (!m_DecorTyped.isRewardAtAnimEnd)
            {
                GiveExperience(aTransform);
            }
            // Without an animator no end check is armed, so a reward-at-end decor gives nothing on
            // this path.
            if (m_DecorDataMeshTyped.m_Animator != null)
            {
                m_Position = aTransform.position;
                m_Rotation = aTransform.rotation;
                m_AnimDelayFrame = ANIM_DELAY_FRAME;
                m_DecorDataMeshTyped.m_Animator.SetTrigger(TRIGGER_NAME);
                m_CheckEndAnimation = true;
            }
        }
    }

    /// <summary>
    /// Each hit flips the toggle; reward-at-end decors reward when hiding it, others when showing
    /// it, so a show-and-hide cycle gives one reward either way.
    /// </summary>
    void ToggleGO(Transform aTransform)
    {
        if (m_DecorDataMeshTyped.m_GoToggle.activeSelf)
        {
            m_DecorDataMeshTyped.m_GoToggle.SetActive(false);
            if (m_DecorTyped.isRewardAtAnimEnd)
            {
                GiveExperience(aTransform);
            }
        }
        else
        {
            m_DecorDataMeshTyped.m_GoToggle.SetActive(true);
            if (!m_DecorTyped.isRewardAtAnimEnd)
            {
                GiveExperience(aTransform);
            }
        }
    }
}
