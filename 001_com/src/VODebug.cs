/*
 * Debug scene with IMGUI buttons for voice-over. It can refresh, load and unload a sound bank from
 * m_DataVOToLoad, and play each listed voice-over by name. Refresh force-unloads all banks and
 * hides the buttons until the bank has loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class VODebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    const int BETWEEN_X = 155;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;

    const int WIDTH = 150;
    const int HEIGHT = 50;


    int m_PositionX;
    int m_PositionY;

    public List<string> m_ListVo;
    bool m_IsReady = false;

    public RData m_DataVOToLoad;

    protected override void Init()
    {
        m_IsReady = true;
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();

            if (CreateGuiButton("Refresh"))
            {
                Refresh();
            }
            if (CreateGuiButton("LoadVO"))
            {
                MonoSingleton<VoiceOverPlayer>.Instance.LoadSoundBankByRdata(m_DataVOToLoad);
            }
            if (CreateGuiButton("UnLoadVO"))
            {
                MonoSingleton<VoiceOverPlayer>.Instance.UnloadSoundBankByRdata(m_DataVOToLoad);
            }


            // An extra step leaves a blank slot between the control buttons and the voice-over
            // list, so the first voice-over sits fifth, at y 320.
            SetNextPosition();
        

            foreach (string text in m_ListVo)
            {
                if (CreateGuiButton(text))
                {
                    MonoSingleton<VoiceOverPlayer>.Instance.PlayVO(text);
                }
            }
        }
    }

    void Refresh()
    {
        MonoSingleton<VoiceOverPlayer>.Instance.ForceUnLoadAllSoundBank();
        // Clearing the flag hides every button, so no load or play can be asked for until
        // LoadVOBank finishes.
        m_IsReady = false;
        StartCoroutine(LoadVOBank());
    }

    IEnumerator LoadVOBank()
    {
        yield return MonoSingleton<VoiceOverPlayer>.Instance.LoadSoundBankByRdata(m_DataVOToLoad);
        m_IsReady = true;
    }


    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Columns here are 155 px apart for 150 px buttons; ten buttons fit a column before y passes
    /// 600 and wraps to 100.
    /// </summary>
    void SetNextPosition()
    {
        m_PositionY += BETWEEN_Y;

        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    bool CreateGuiButton(string aText)
    {
        bool result = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return result;
    }
}
