/*
 * Base for one tutorial step: subclasses decide CanStart, StartStep sets a flag that lets Unity's
 * per-frame Update call UpdateStep, StopStep clears it, and StepDone raises OnStepDone for
 * listeners. Button and sprite lookups return null when no button is registered for the id.
 */
using System;
using UnityEngine;

public abstract class TutorialStep : MonoBehaviour
{
    public string m_StepId;
    public string m_StepDescription;
    
    // Events
    public event Action<TutorialStep> OnStepDone = (_) => {};

    private bool m_IsStarted = false;
    
    public void Start()
    {
        DontDestroyOnLoad(this);
    }

    public TutorialManager TutoManager { get { return TutorialManager.Instance; } }

    public bool IsStarted { get { return m_IsStarted; } }
    public abstract bool CanStart();
    /// <summary>
    /// Overrides must call base so the flag is set and UpdateStep runs.
    /// </summary>
    public virtual void StartStep()
    {
        m_IsStarted = true;
    }
    public virtual void StopStep()
    {
        m_IsStarted = false;
    }

    public void Update()
    {
        if (m_IsStarted)
        {
            UpdateStep();
        }
    }

    protected abstract void UpdateStep();

    public virtual void StepDone()
    {
        OnStepDone(this);
    }

    public UIButton GetButton(ETutorialButtonId aButtonId)
    {
        TutorialButton lButton = TutoManager.GetButton(aButtonId);
        if (lButton != null)
        {
            return lButton.Button;
        }
        return null;
    }

    public UISprite GetSprite(ETutorialButtonId aButtonId)
    {
        TutorialButton lButton = TutoManager.GetButton(aButtonId);
        if (lButton != null)
        {
            return lButton.Sprite;
        }
        return null;
    }
}
