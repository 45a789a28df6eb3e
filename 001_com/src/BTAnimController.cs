/*
 * Connects a character's behaviour code to its Unity Animator. Init turns template ids from the
 * animation behaviour into Animator parameter names. Update feeds the NavMeshAgent's motion into
 * the Speed and SpeedAngular floats, and SetState turns a named state into exclusive bool changes
 * or trigger changes. SetState also keeps a walk sound that it creates on the first moving state,
 * re-pitches from those floats and stops on any other state. Init must run before Update or
 * SetState, because both use the Animator it stores. The passing-time getters read the info copied
 * in Init and return defaults when no behaviour was given.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.ai;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character;

public class BTAnimController : MonoBehaviour
{
    /// <summary>
    /// These trigger names are accepted by SetState and are also the Animator trigger parameters;
    /// ResetTriggers clears exactly these three.
    /// </summary>
    public const string PICKED_TRIGGER = "IsPickedTrigger";
    public const string FALLING_TRIGGER = "IsFallingTrigger";
    public const string LANDING_TRIGGER = "IsLandingTrigger";
    public const string NEED_REPAIR_FLOAT = "NeedRepair";

    public string m_IdleBool;
    public string m_MovingBool;
    public string m_PassingTimeBool;
    public bool m_CanGrab;

    /// <summary>
    /// Holds bool names resolved from the behaviour's boolCondition templates. SetBool treats them
    /// as a group where at most one is true, and SetState only calls SetBool directly for names in
    /// this list.
    /// </summary>
    private List<string> m_AvailableBool = new List<string>();
    public List<string> m_ConditionIgnoreHitByRock = new List<string>();

    private Animator m_Animator;
    private NavMeshAgent m_NavAgent;
    private TAnimationBehavior m_AnimationBehavior;
    private PassingTimeInfo m_PassingTimeInfo = null;
    private string m_CharacterUniqueName;

    private AudioSource m_WalkSound = null;

    public bool IsIdle
    {
        get
        {
            return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle");
        }
    }

    public bool IsInTransition
    {
        get
        {
            // Reads layer 0 only, and a normalized transition time of zero is taken to mean no
            // transition is running.
            return m_Animator.GetAnimatorTransitionInfo(0).normalizedTime != 0;
        }
    }

    private const float MoveBlendTreeAngularInterpolSpeed = 2.0f; 
    /// <summary>
    /// NaN means no forward has been recorded yet; Update stores the current forward on its first
    /// pass, so the first angle delta is zero.
    /// </summary>
    private Vector3 m_PreviousForward = new Vector3(float.NaN, float.NaN, float.NaN); 
    
	public void Init(string aCharacterUniqueName, Animator aAnimator, NavMeshAgent aNavAgent, TAnimationBehavior aAnimationBehavior = null)
    {
        m_CharacterUniqueName = aCharacterUniqueName;
        m_Animator = aAnimator;
        m_NavAgent = aNavAgent;
        m_AnimationBehavior = aAnimationBehavior;

        // Without a behaviour, the bool names keep their inspector values, m_AvailableBool stays
        // empty and m_PassingTimeInfo stays null, so CanPassTime returns false and the
        // passing-time getters return null or 0.
        if (m_AnimationBehavior != null)
        {
            TAnimationBool lIdle = (TAnimationBool)TemplateManager.Instance.TemplateCache.Get(m_AnimationBehavior.idleBool);
            if (lIdle != null)
            {
                m_IdleBool = lIdle.valueName;
            }

            TAnimationBool lMoving = (TAnimationBool)TemplateManager.Instance.TemplateCache.Get(m_AnimationBehavior.movingBool);
            if (lMoving != null)
            {
                m_MovingBool = lMoving.valueName;
            }

            // passingTimeBool is copied here as a template id and is only resolved when
            // PassingTimeBool is read.
            m_PassingTimeInfo = new PassingTimeInfo();
            m_PassingTimeInfo.idleWaitTime = m_AnimationBehavior.idleWaitTime;
            m_PassingTimeInfo.passingTimeBool = m_AnimationBehavior.passingTimeBool;
            m_PassingTimeInfo.passTimeProbability = m_AnimationBehavior.passTimeProbability;
            m_PassingTimeInfo.canPassTime = m_AnimationBehavior.canPassTime;

            // Import Bool Animator Condition
            foreach (string lState in m_AnimationBehavior.boolCondition)
            {
                TAnimationBool lValue = (TAnimationBool)TemplateManager.Instance.TemplateCache.Get(lState);
                if(lValue != null)
                {
                    m_AvailableBool.Add(lValue.valueName);
                }
            }

            foreach (string lState in m_AnimationBehavior.conditionIgnoreHitByRock)
            {
                TAnimationBool lValue = (TAnimationBool)TemplateManager.Instance.TemplateCache.Get(lState);
                if (lValue != null)
                {
                    m_ConditionIgnoreHitByRock.Add(lValue.valueName);
                }
            }

            m_CanGrab = m_AnimationBehavior.canGrab;
        }
    }

    void OnDestroy()
    {
        if (m_WalkSound != null)
        {
            m_WalkSound.Stop();
            m_WalkSound = null;
        }
    }

	public void Start()
    {

    }

    void Update()
    {
        if (m_NavAgent != null)
        {
            // This is a ratio of squared speeds, not of speeds: velocity 2 with agent speed 4
            // gives 4/16 = 0.25, and anything faster than the agent speed is clamped to 1.
            m_Animator.SetFloat("Speed", Mathf.Clamp01(m_NavAgent.velocity.sqrMagnitude / (m_NavAgent.speed * m_NavAgent.speed)));

            if (float.IsNaN(m_PreviousForward.x))
            {
                m_PreviousForward = transform.forward; 
            }

            float lPreviousAngularSpeed = m_Animator.GetFloat("SpeedAngular"); 
            // Vector3.Angle is unsigned, so the sign comes from which side of the current right
            // axis the previous forward lies on, giving signed degrees turned this frame.
            float lAngle = Vector3.Angle(m_PreviousForward, transform.forward ) * -Mathf.Sign( Vector3.Dot(m_PreviousForward, transform.right) ) ; 
            // Divides by the most the agent can turn this frame: angularSpeed 120 and deltaTime
            // 0.02 allow 2.4 degrees, so a 1.2 degree turn gives 0.5 before the clamp to -1..1.
            lAngle /= (m_NavAgent.angularSpeed * Time.deltaTime); 
            lAngle = Mathf.Clamp(lAngle, -1.0f, 1.0f); 

            // The value moves at most 2 per second toward the target, so at deltaTime 0.02 it
            // changes by no more than 0.04 a frame, which smooths jitter in the turn rate.
            m_Animator.SetFloat("SpeedAngular", Mathf.MoveTowards(lPreviousAngularSpeed, lAngle, MoveBlendTreeAngularInterpolSpeed*Time.deltaTime)); 

            m_PreviousForward = transform.forward; 
        }
    }

    public void SetState(string aState)
    {
        // The walk sound follows the moving state: any other state passed here stops it, even a
        // name that changes nothing in the Animator.
        if (aState == m_MovingBool)
        {
            if (m_WalkSound == null)
            {
                // DINOTRUX characters get the forward-motion effect and every other item type gets
                // the walking one; the AudioSource is kept and replayed afterwards instead of
                // being requested again.
                TCharacter lTChar = TCommonItemHelper.GetCharacterByName(m_CharacterUniqueName);
                ESoundFX lwalkFx = (lTChar.typeItem == ((int) ETypeItem.DINOTRUX)) ? ESoundFX.TY_FORWARD_MOTION_SFX : ESoundFX.REVVIT_WALKING_PLACEHOLDER;
                AudioObject lwalkObj = BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(lwalkFx.ToString(), 1.0f, 0.0f, 0.0f);
                if (lwalkObj != null)
                {
                    m_WalkSound = lwalkObj.audio;
                }
            }
            else if (!m_WalkSound.isPlaying)
            {
                m_WalkSound.Play();
            }

            if (m_WalkSound != null)
            {
                float lAngularSpeed = m_Animator.GetFloat("SpeedAngular");
                float lSpeed = m_Animator.GetFloat("Speed");

                // Pitch follows whichever is larger, speed or absolute turn rate, so a character
                // turning on the spot still gets a pitch; it is only refreshed when SetState
                // receives the moving state.
                float lPitchFactor = Mathf.Max(Mathf.Abs(lAngularSpeed), lSpeed);

                m_WalkSound.pitch = lPitchFactor;
            }
        }
        else
        {
            if (m_WalkSound != null && m_WalkSound.isPlaying)
            {
                m_WalkSound.Stop();
            }
        }

        // Known bools go through SetBool. Other names are matched against the trigger names, and
        // unknown names leave the Animator untouched.
        if (m_AvailableBool.Contains(aState))
        {
            SetBool(aState, true);
        }
        else
        {
            switch (aState)
            {
                case PICKED_TRIGGER:
                    // Picking up forces idle on and every other available bool off before the
                    // trigger fires.
                    SetBool(m_IdleBool, true);
                    SetTrigger(PICKED_TRIGGER);
                    break;

                case FALLING_TRIGGER:
                    SetTrigger(FALLING_TRIGGER);
                    break;

                case LANDING_TRIGGER:
                    ESoundFX lLand = ESoundFX.PLACEHOLDER_DINO_FALL;
                    BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(lLand.ToString(), 1.0f, 0.0f, 0.0f);
                    SetTrigger(LANDING_TRIGGER);
                    break;

                default:
                    //No Behaviour
                    break;
            }
        }
    }

    private void SetBool(string aName, bool aValue)
    {
        // Clearing every available bool first leaves at most one of them true after this call.
        foreach (string lState in m_AvailableBool)
        {
            m_Animator.SetBool(lState, false);
        }

        if(m_AvailableBool.Contains(aName))
        {
            m_Animator.SetBool(aName, aValue);
            // We do not want to play Idle if other bool are setted
            if (!string.IsNullOrEmpty(m_IdleBool) && aName != m_IdleBool)
            {
                // Setting a non-idle bool true turns idle off, and setting it false turns idle
                // back on.
                m_Animator.SetBool(m_IdleBool, !aValue);
            }
        }
        else
        {
            // A name outside the list leaves all available bools false, so idle is forced on.
            if (!string.IsNullOrEmpty(m_IdleBool))
            {
                m_Animator.SetBool(m_IdleBool, true);
            }
        }
    }

    private void SetTrigger(string aName)
    {
        // Clearing the other triggers first stops one that was set but not yet consumed from
        // firing after this one.
        ResetTriggers();
        m_Animator.SetTrigger(aName);
    }

    public void ResetTriggers()
    {
        m_Animator.ResetTrigger(BTAnimController.PICKED_TRIGGER);
        m_Animator.ResetTrigger(BTAnimController.FALLING_TRIGGER);
        m_Animator.ResetTrigger(BTAnimController.LANDING_TRIGGER);
    }

    public void SetGrab(bool aGrab)
    {
        // Init sets m_CanGrab from the behaviour; otherwise it keeps its inspector value, and when
        // it is false HasRockGrab is never written.
        if (m_CanGrab)
        {
            m_Animator.SetBool("HasRockGrab", aGrab);
        }
    }

    public bool CanPassTime()
    {
        if (m_PassingTimeInfo != null)
        {
            return m_PassingTimeInfo.canPassTime;
        }
        return false;
    }

    public string PassingTimeBool
    {
        get
        {
            if (m_PassingTimeInfo != null)
            {
                // The template is looked up on every read, and the result is null when there is no
                // behaviour or the id has no template.
                TAnimationBool lValue = (TAnimationBool)TemplateManager.Instance.TemplateCache.Get(m_PassingTimeInfo.passingTimeBool);
                if (lValue != null)
                {
                    return lValue.valueName;
                }
            }
            return null;
        }
    }

    public float PassingTimeProbability
    {
        get
        {
            if (m_PassingTimeInfo != null)
            {
                return m_PassingTimeInfo.passTimeProbability;
            }
            return 0.0f;
        }
    }

    public float IdleWaitTime
    {
        get
        {
            if (m_PassingTimeInfo != null)
            {
                return m_PassingTimeInfo.idleWaitTime;
            }
            return 0.0f;
        }
    }
}
