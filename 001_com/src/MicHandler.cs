/*
 * Measures microphone loudness. Rec starts or stops looping capture, and Update starts the clip
 * playing once the microphone has produced samples. Each frame then turns the latest 1024 samples
 * into decibels and keeps a short history, whose average MeanVolume reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MicHandler : MonoBehaviour
{
    const int FREQUENCY = 48000;   
    const int SAMPLECOUNT = 1024;
    const float REFVALUE = 0.1f;
    
    bool m_Rec;
    bool m_MicListenerIsStarting;
    
    string[] m_Devices;
    int m_RecDuration;

    float rmsValue;
    float dbValue;
    float[] samples;

    List<float> dbValues;
   
    /// <summary>
    /// History cap: the oldest value is dropped only once the count exceeds this, so up to 51
    /// values are kept at the default.
    /// </summary>
    public int recordedLength = 50;
    /// <summary>
    /// Decibel floor, applied as a negative value: silence gives -160 instead of negative infinity.
    /// </summary>
    public int clamp = 160;

    public void Start()
    {
        samples = new float[SAMPLECOUNT];
        dbValues = new List<float>();
    }

    /// <summary>
    /// Starting with no microphone returns early and leaves recording off and the history
    /// untouched. Stopping ends capture on the default device and detaches the clip.
    /// </summary>
    public void Rec(bool aStart, int aDuration = 20)
    {
        if (aStart == true)
        {
            m_Devices = Microphone.devices;
            if (m_Devices.Length == 0)
            {
                return;
            }

            m_RecDuration = aDuration;
        }
        else
        {
            Microphone.End(null);

            if (audio.clip != null)
            {
                audio.clip = null;
            }
        }

        //clear values
        dbValues.Clear();

        m_Rec = aStart;
    }

    void Update()
    {
        if (m_Rec == false)
        {
            return;
        }

        if (!audio.isPlaying && m_MicListenerIsStarting == false)
        {
            StartCoroutine(StartMicListener());
        }
        else if (audio.isPlaying)
        {
            AnalyzeSound();
            UpdateRecords(dbValue, dbValues);
        }
    }

    IEnumerator StartMicListener()
    {
        m_MicListenerIsStarting = true;
        audio.clip = Microphone.Start(null, true, m_RecDuration, FREQUENCY);

        // Playback waits until the device has written samples. If recording is turned off or
        // capture stops meanwhile, the flag is reset so that Update can retry.
        while (Microphone.GetPosition(null) <= 0)
        {
            if (!m_Rec || !Microphone.IsRecording(null))
            {
                m_MicListenerIsStarting = false;
                yield break;
            }
            yield return null;
        }

        audio.Play();
        m_MicListenerIsStarting = false;
    }

    void AnalyzeSound()
    {
        // The recording's latest samples, read from the clip: the source plays it muted, so its
        // output is silence.
        audio.clip.GetData(samples, Mathf.Max(0, Microphone.GetPosition(null) - SAMPLECOUNT));

        float sum = 0.0f;
        for (int i = 0; i < SAMPLECOUNT; ++i)
        {
            sum += Mathf.Pow(samples[i], 2);
        }

        rmsValue = Mathf.Sqrt(sum / SAMPLECOUNT);
        // Measured relative to 0.1: an RMS of 0.1 gives 0 dB, and 0.01 gives -20 dB.
        dbValue = 20 * Mathf.Log10(rmsValue / REFVALUE);

        if (dbValue < -clamp)
        {
            dbValue = -clamp;
        }      
    }

    void UpdateRecords(float val, List<float> record)
    {
        if (record.Count > recordedLength)
        {
            record.RemoveAt(0);
        }

        record.Add(val);
    }

    // accessors
    public float MeanVolume()
    {
        // With fewer than 30 readings, the mean is reported as the floor, -clamp.
        if (dbValues.Count < 30)
        {
            return -clamp;
        }

        float mean = 0.0f;
        foreach (float val in dbValues)
        {
            mean += val;
        }

        mean /= dbValues.Count;

        return mean;
    }
}
