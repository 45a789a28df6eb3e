/*
 * Feeds every registered need system a configured stimulus at a fixed interval: Init stops any
 * running loop and loads the stimulus and delay from global config, StartTimePass runs a coroutine
 * that waits the delay and then applies the stimulus, and StopTimePass ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.ai;

/// <summary>
/// Periodically applies the time pass stimulus to all need systems.
/// </summary>
public class TimePassHandler : MonoBehaviour {
    private TStimuli m_Stimuli;
    private float m_StimuliDelay;

    private bool m_IsTimePass;
    public bool IsTimePass { get { return m_IsTimePass; } }

    public void Init()
    {
        StopTimePass();

        m_Stimuli = TGlobalConfigHelper.GetTimePassStimuli();
        m_StimuliDelay = TGlobalConfigHelper.GetTimePassStimuliDelay();
    }

    public void StartTimePass()
    {
        m_IsTimePass = true;

        // Init must run first; with no stimulus or a delay of zero or less nothing is started and
        // an error is logged, while IsTimePass stays true.
        if (m_Stimuli != null && m_StimuliDelay > 0)
        {
            StartCoroutine(TimePassInternal());
        }
        else
        {
            Debug.LogError("ERROR :: Cannot start time pass, unvalid value");
        }
    }

    public void StopTimePass()
    {
        m_IsTimePass = false;
        StopAllCoroutines();
    }

    IEnumerator TimePassInternal()
    {
        while (m_Stimuli != null && m_StimuliDelay > 0)
        {
            yield return new WaitForSeconds(m_StimuliDelay);

            ActivateStimuli(m_Stimuli);
        }
    }

    private void ActivateStimuli(TStimuli aStimuli)
    {
        NeedSystem.ApplyStimulusToAllNeedSystem(aStimuli);
    }

    public void DebugTimePass()
    {
        ActivateStimuli(m_Stimuli);
    }
}
