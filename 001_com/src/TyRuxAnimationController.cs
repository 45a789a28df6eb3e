/*
 * Drives the character's garage interaction animations through Animator parameters for jaw, legs,
 * core and head. Setting InGarageInterior clears all interaction parameters, writes the garage
 * flag and restarts the entry state, and enabling the component forces it to true.
 * StartInteraction refuses when not in the garage or when an interaction clip is already playing,
 * then fires the jaw trigger or raises the chosen part's bool; StopInteraction lowers that bool.
 * Whether an interaction is running is read from the current state's name, matched against the
 * four assigned clip names.
 */
using Rotorz.Games.Collections;
using UnityEngine;

public class TyRuxAnimationController : MonoBehaviour
{
    private const string ENTRY_STATE_NAME = "EntryState";

    private const string IS_GARAGE_INTERIOR = "IsGarageInterior";
    private const string GRAB_ROCK_TRIGGER = "GrabRockTrigger";
    private const string FIRST_HIT_TRIGGER = "1stHitTrigger";
    private const string INTERACT_JAW_TRIGGER = "InteractJawsTrigger";
    private const string INTERACT_LEGS_BOOL = "InteractLegsBool";
    private const string INTERACT_CORE_BOOL = "InteractCoreBool";
    private const string INTERACT_CORE_BLEND_FLOAT = "InteractCoreBlend";
    private const string INTERACT_HEAD_BOOL = "InteractHeadBool";

    public Animator m_Animator;
    public AnimationClip m_JawInteractionAnim;
    public AnimationClip m_LegsInteractionAnim;
    public AnimationClip m_CoreInteractionAnim;
    public AnimationClip m_HeadInteractionAnim;

    private bool m_InGarageInterior;
    public bool InGarageInterior
    {
        get { return m_InGarageInterior; }
        set
        {
            m_InGarageInterior = value;

            ResetAllInteractions();
            m_Animator.SetBool(IS_GARAGE_INTERIOR, m_InGarageInterior);
            // Jumping to the entry state after resetting parameters restarts the graph from there
            // with the new garage flag already set.
            m_Animator.Play(ENTRY_STATE_NAME);
        }
    }

    private void OnEnable()
    {
        InGarageInterior = true;
    }

    public void ResetAllInteractions()
    {
        m_Animator.ResetTrigger(GRAB_ROCK_TRIGGER);
        m_Animator.ResetTrigger(FIRST_HIT_TRIGGER);
        m_Animator.ResetTrigger(INTERACT_JAW_TRIGGER);
        m_Animator.SetBool(INTERACT_LEGS_BOOL, false);
        m_Animator.SetBool(INTERACT_CORE_BOOL, false);
        m_Animator.SetBool(INTERACT_HEAD_BOOL, false);
        m_Animator.SetFloat(INTERACT_CORE_BLEND_FLOAT, 0f);
    }

    public void StartInteraction(EBodyPartType aBodyPart)
    {
        if (InGarageInterior == false)
        {
            Logger.Log.Error("Trying to trigger an interaction while TyRux is set in garage interior");
            return;
        }
        // Only one interaction runs at a time: a request made while an interaction clip plays is
        // dropped, not queued.
        if (IsInteracting())
        {
            return;
        }

        switch (aBodyPart)
        {
            case (EBodyPartType.JAW):
                m_Animator.SetTrigger(INTERACT_JAW_TRIGGER);
                break;
            case (EBodyPartType.LEGS):
                m_Animator.SetBool(INTERACT_LEGS_BOOL, true);
                break;
            case (EBodyPartType.CORE):
                // The core blend is reset to 0 before the bool is raised, so each core interaction
                // starts from the low end of the blend.
                SetCoreInteractionBlend(0f);
                m_Animator.SetBool(INTERACT_CORE_BOOL, true);
                break;
            case (EBodyPartType.HEAD):
                m_Animator.SetBool(INTERACT_HEAD_BOOL, true);
                break;
            default:
                break;
        }
    }

    public void StopInteraction(EBodyPartType aBodyPart)
    {
        switch (aBodyPart)
        {
            // The jaw uses a one-shot trigger, so there is nothing to lower.
            case (EBodyPartType.JAW):
                break;
            case (EBodyPartType.LEGS):
                m_Animator.SetBool(INTERACT_LEGS_BOOL, false);
                break;
            case (EBodyPartType.CORE):
                SetCoreInteractionBlend(0f);
                m_Animator.SetBool(INTERACT_CORE_BOOL, false);
                break;
            case (EBodyPartType.HEAD):
                m_Animator.SetBool(INTERACT_HEAD_BOOL, false);
                break;
            default:
                break;
        }
    }

    public bool IsInteracting()
    {
        return GetCurrentInteractionBodyPart() != EBodyPartType.NONE;
    }

    /// <summary>
    /// Checks only the given layer's current state, not a transition target, so during a blend into
    /// a clip it still reports the previous state. All four clip fields must be assigned.
    /// </summary>
    public EBodyPartType GetCurrentInteractionBodyPart(int aLayer = 0)
    {
        AnimatorStateInfo lCurrentState = m_Animator.GetCurrentAnimatorStateInfo(aLayer);
        if (lCurrentState.IsName(m_JawInteractionAnim.name))
        {
            return EBodyPartType.JAW;
        }
        if (lCurrentState.IsName(m_LegsInteractionAnim.name))
        {
            return EBodyPartType.LEGS;
        }
        if (lCurrentState.IsName(m_CoreInteractionAnim.name))
        {
            return EBodyPartType.CORE;
        }
        if (lCurrentState.IsName(m_HeadInteractionAnim.name))
        {
            return EBodyPartType.HEAD;
        }
        return EBodyPartType.NONE;
    }

    /// <summary>
    /// Values outside 0 to 1 are clamped; for example, 1.4 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void SetCoreInteractionBlend(float aPercentage)
    {
        float lPercentage = Mathf.Clamp01(aPercentage);
        m_Animator.SetFloat(INTERACT_CORE_BLEND_FLOAT, lPercentage);
    }
}
