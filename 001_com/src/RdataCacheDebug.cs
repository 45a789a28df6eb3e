/*
 * Drives MonoRdataCacheDebug from three buttons: load the first debug RData, load the whole list,
 * or stop all loading. The ready flag set in Init gates OnGUI, and the shared layout helpers place
 * the buttons top to bottom from the top left.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

public class RdataCacheDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    const int BETWEEN_X = 155;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;
    const int WIDTH = 150;
    const int HEIGHT = 50;
    int m_PositionX = 0;
    int m_PositionY = 0;

    bool m_IsReady = false;

    /// <summary>
    /// Both fields are set in the inspector; the buttons use them without null checks.
    /// </summary>
    public MonoRdataCacheDebug m_MonoRdataCacheDebug;
    /// <summary>
    /// "Inject 1 Rdata" reads index 0, so that button needs at least one entry here.
    /// </summary>
    public List<RData> m_DebugRdatas;

    protected override void Init()
    {
        // Everything is going fine
        m_IsReady = true;
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();
            if (CreateGuiButton("Inject 1 Rdata"))
            {
                // Each click starts a new coroutine with its own id, so repeated clicks run
                // overlapping loads.
                m_MonoRdataCacheDebug.InjectRData(m_DebugRdatas[0]);
            }

            if (CreateGuiButton("Inject All Rdata"))
            {
                m_MonoRdataCacheDebug.InjectRData(m_DebugRdatas);
            }

            if (CreateGuiButton("Stop All Loading"))
            {
                // Calls the base stop-and-clean routine through the debug wrapper.
                m_MonoRdataCacheDebug.ForceStopRdata();
            }
        }
    }
    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Steps 55 pixels down per button and wraps to a new column past y 600; the three buttons sit
    /// at y 100, 155 and 210.
    /// </summary>
    private void SetNextPosition()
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

    /// <summary>
    /// Draws at the current slot and then moves on, so the buttons' order in OnGUI fixes their
    /// positions.
    /// </summary>
    private bool CreateGuiButton(string aText)
    {
        bool res = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return res;
    }
}
