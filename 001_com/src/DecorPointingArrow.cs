/*
 * Shows a hint arrow once the area has gone a while without a rock in it, and hides it when a rock
 * arrives. A StateMachine stepped from Update cycles through Hidden, FadingIn, Showing and
 * FadingOut. Hidden counts down m_TimeBeforeShowing, and each fade steps an eased value whose x
 * component becomes the alpha of both renderers. Showing plays the visual tween while it is
 * active. The trigger callbacks hold the countdown full while a rock stays inside and start the
 * fade out when a rock enters during FadingIn or Showing.
 */
using UnityEngine;
using System.Collections;

public class DecorPointingArrow : MonoBehaviour
{
    enum States
    {
        Hidden,
        FadingIn,
        Showing,
        FadingOut,
        Invalid
    }

    public GameObject m_Visual;
    public AllalorTween m_VisualTween;
    public Renderer m_ArrowRenderer;
    public Renderer m_RockRenderer;

    public float m_TimeBeforeShowing = 10.0f;
    public float m_FadeInDuration = 2.0f;
    public float m_FadeOutDuration = 0.8f;

    float m_HiddenTimer;
    /// <summary>
    /// Eased sequence for the current fade; each Update advances it by one MoveNext.
    /// </summary>
    IEnumerator m_FadeInOutEaseFct;
    /// <summary>
    /// The visual's local position at Start, restored every time Hidden is entered.
    /// </summary>
    Vector3 m_InitVisualLocalPos;

    StateMachine m_SM;


    void Start()
    {
        m_InitVisualLocalPos = m_Visual.transform.localPosition;
        SetupStateMachine();
    }

    void SetupStateMachine()
    {
        m_SM = new StateMachine();
        // Invalid is registered with no actions.
        m_SM.AddStates(new System.Enum[] { States.Invalid });

        m_SM.AddState(States.Hidden, StateMachine.TypeActionState.OnEnter, OnEnterHidden);
        m_SM.AddState(States.Hidden, StateMachine.TypeActionState.Update, OnUpdateHidden);

        m_SM.AddState(States.FadingIn, StateMachine.TypeActionState.OnEnter, OnEnterFadingIn);
        m_SM.AddState(States.FadingIn, StateMachine.TypeActionState.Update, OnUpdateFadingIn);

        m_SM.AddState(States.Showing, StateMachine.TypeActionState.OnEnter, OnEnterShowing);
        m_SM.AddState(States.Showing, StateMachine.TypeActionState.OnExit, OnExitShowing);

        m_SM.AddState(States.FadingOut, StateMachine.TypeActionState.OnEnter, OnEnterFadingOut);
        m_SM.AddState(States.FadingOut, StateMachine.TypeActionState.Update, OnUpdateFadingOut);

        SetState(States.Hidden);
    }

    void Update()
    {
        m_SM.SMUpdate();
    }

    void OnTriggerEnter(Collider aCol)
    {
        Rock rock = aCol.gameObject.GetComponent<Rock>();
        if (rock != null)
        {
            // A rock entering while the arrow is Hidden or FadingOut changes nothing here.
            if (IsCurrentState(States.Showing) || IsCurrentState(States.FadingIn))
            {
                SetState(States.FadingOut);
            }
        }
    }

    void OnTriggerStay(Collider aCol)
    {
        Rock rock = aCol.gameObject.GetComponent<Rock>();
        if (rock != null)
        {
            if (IsCurrentState(States.Hidden))
            {
                // Holding the countdown full while a rock stays inside means the arrow appears
                // only after m_TimeBeforeShowing seconds with no rock, which is 10 s by default.
                m_HiddenTimer = m_TimeBeforeShowing;
            }
        }
    }

    void OnEnterHidden()
    {
        m_HiddenTimer = m_TimeBeforeShowing;
        m_Visual.transform.localPosition = m_InitVisualLocalPos;
        SetAlpha(0.0f);
    }

    void OnUpdateHidden()
    {
        // At 60 frames per second, the default 10 s runs out after about 600 updates.
        m_HiddenTimer -= Time.deltaTime;
        if (m_HiddenTimer <= 0.0f)
        {
            SetState(States.FadingIn);
        }
    }

    void OnEnterFadingIn()
    {
        // Eases x from 0 to 1 over m_FadeInDuration.
        m_FadeInOutEaseFct = Interpolate.NewEase(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine), Vector3.zero, Vector3.right, m_FadeInDuration);
    }

    void OnUpdateFadingIn()
    {
        m_FadeInOutEaseFct.MoveNext();
        float v = Mathf.Clamp01(((Vector3)m_FadeInOutEaseFct.Current).x);
        SetAlpha(v);

        // Exact comparison: Showing is entered only when the clamped value reaches 1, which relies
        // on the ease ending on its end value.
        if (v == 1.0f)
        {
            SetState(States.Showing);
        }
    }

    void OnEnterShowing()
    {
        m_VisualTween.Play();
    }

    void OnExitShowing()
    {
        m_VisualTween.StopAll();
    }

    void OnEnterFadingOut()
    {
        // Always starts from full alpha, so fading out after a partial fade in jumps to 1 first.
        m_FadeInOutEaseFct = Interpolate.NewEase(Interpolate.Ease(Interpolate.EaseType.EaseInOutSine), Vector3.right, Vector3.zero, m_FadeOutDuration);
    }

    void OnUpdateFadingOut()
    {
        m_FadeInOutEaseFct.MoveNext();
        float v = Mathf.Clamp01(((Vector3)m_FadeInOutEaseFct.Current).x);
        SetAlpha(v);

        if (v == 0.0f)
        {
            SetState(States.Hidden);
        }
    }

    private void SetAlpha(float aAlpha)
    {
        // Renderer.material gives this renderer its own material instance, so the alpha change
        // does not reach other renderers that share the asset.
        Color c = m_ArrowRenderer.material.color;
        c.a = aAlpha;
        m_ArrowRenderer.material.color = c;

        c = m_RockRenderer.material.color;
        c.a = aAlpha;
        m_RockRenderer.material.color = c;
    }

    void PlayVisualTween()
    {
        m_VisualTween.StopAll();
        m_VisualTween.Play("VisualTween");
    }

    void PlayVisualTweenBack()
    {
        m_VisualTween.StopAll();
        m_VisualTween.Play("VisualTweenBack");
    }

    void SetState(States aState)
    {
        m_SM.SetState(aState);
    }

    bool IsCurrentState(States aState)
    {
        return aState == CurrentState();
    }

    States CurrentState()
    {
        return (States)m_SM.CurrentState;
    }
}
