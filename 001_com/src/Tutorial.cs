/*
 * Runs an ordered list of tutorial steps that are loaded at startup and then advanced one at a
 * time. The Start coroutine loads each RData entry and instantiates its target. It parents the
 * resulting step under this object, releases the data, and then sets IsReady. StartTutorial
 * rewinds to the first step. Update then polls the current step each frame and starts it once its
 * CanStart allows. Each finished step raises its done event, which advances the index or ends the
 * tutorial and raises OnTutorialDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;

public abstract class Tutorial : MonoBehaviour
{
	/// <summary>
	/// The empty delegate keeps the event non-null, so TutorialDone can invoke it without a null
	/// check.
	/// </summary>
	public event System.Action<Tutorial> OnTutorialDone = delegate {};

	private List<TutorialStep> m_TutorialStep = new List<TutorialStep>();

	private bool m_IsReady = false;
	private int m_CurrentStepIndex = 0;

	private bool m_IsStarted = false;
	private bool m_IsDone = false;

	public string m_TutorialId;
	public string m_TutorialDescription;
	public List<RData> m_TutorialStepRData;
	
	public abstract bool CanStart();

	public IEnumerator Start()
	{
		// Steps are parented under this object, so they persist across scene loads along with it.
		DontDestroyOnLoad(this);

		foreach (RData tutorialRData in m_TutorialStepRData)
		{
			// The data must finish loading before its target can be instantiated.
			yield return tutorialRData.Load();
			TutorialStep step = (Instantiate(tutorialRData.target) as GameObject).GetComponent<TutorialStep>();
			step.gameObject.transform.SetParent(this.transform);
			m_TutorialStep.Add(step);
			tutorialRData.Dispose();
		}
		m_IsReady = true;
	}

	public bool IsReady
	{
		get{
			return m_IsReady;
		}
	}

	public bool IsStarted
	{
		get{
			return m_IsStarted;
		}
	}

	public bool IsDone
	{
		get{
			return m_IsDone;
		}
		set{
			m_IsDone = value;
		}
	}

	public int CurrentStepIndex
	{
		get{
			return m_CurrentStepIndex;
		}
	}

	public TutorialStep CurrentStep
	{
		get{
			return GetTutorialStep(m_CurrentStepIndex);
		}
	}

	public TutorialStep GetTutorialStep(int aIndex)
	{
		if (m_TutorialStep != null && m_TutorialStep.Count > 0 && aIndex >= 0 && aIndex < m_TutorialStep.Count)
		{
			return m_TutorialStep[aIndex];
		}
		return null;
	}

	public void StartTutorial()
	{
		Logger.Log.Debug("StartTutorial : " + m_TutorialId);
		m_IsStarted = true;
		m_IsDone = false;
		m_CurrentStepIndex = 0;

		// This is true only when no steps exist, so an empty tutorial completes at once.
		if (m_CurrentStepIndex == m_TutorialStep.Count)
		{
			TutorialDone();
		}
	}

	private void Update()
	{
		if (m_IsStarted && !m_IsDone && m_CurrentStepIndex < m_TutorialStep.Count)
		{
			// The IsStarted check keeps a running step from being started again on later frames.
			if (m_TutorialStep[m_CurrentStepIndex].IsStarted == false && m_TutorialStep[m_CurrentStepIndex].CanStart() == true)
			{
				m_TutorialStep[m_CurrentStepIndex].OnStepDone += OnTutorialStepDone;
				m_TutorialStep[m_CurrentStepIndex].StartStep();

				AnalyticsUtils.ReportStartTutorialStep(m_TutorialId, m_TutorialStep[m_CurrentStepIndex].m_StepId);
			}
		}
	}

	public void StopTutorial()
	{
		if (m_CurrentStepIndex < m_TutorialStep.Count)
		{
			m_TutorialStep[m_CurrentStepIndex].StopStep();
			m_TutorialStep[m_CurrentStepIndex].OnStepDone -= OnTutorialStepDone;
		}
		m_IsStarted = false;
	}

	private void OnTutorialStepDone(TutorialStep aStep)
	{
		// The unsubscribe happens before the index changes, while it still points at the finished
		// step.
		m_TutorialStep[m_CurrentStepIndex].OnStepDone -= OnTutorialStepDone;

		AnalyticsUtils.ReportCompleteTutorialStep(m_TutorialId, aStep.m_StepId);

		aStep.StopStep();
		// With three steps, finishing index 2 gives 3 < 3, which is false, so the tutorial ends
		// and the index stays 2.
		if (m_CurrentStepIndex + 1 < m_TutorialStep.Count)
		{
			m_CurrentStepIndex ++;
		}
		else
		{
			TutorialDone();
		}
	}

	private void TutorialDone()
	{
		Logger.Log.Debug("Tutorial Done : " + m_TutorialId);
		m_IsStarted = false;
		m_IsDone = true;

		OnTutorialDone.Invoke(this);
	}

	/// <summary>
	/// The step index is left unchanged here, and StartTutorial sets it back to 0.
	/// </summary>
	public void Reset()
	{
		if (m_CurrentStepIndex < m_TutorialStep.Count)
		{
			if (m_TutorialStep[m_CurrentStepIndex].IsStarted == true)
			{
				m_TutorialStep[m_CurrentStepIndex].OnStepDone -= OnTutorialStepDone;
				m_TutorialStep[m_CurrentStepIndex].StopStep();
			}
		}

		m_IsStarted = false;
		m_IsDone = false;
	}
}
