/*
 * Debug screen with five buttons, each sending one analytics report through AnalyticsUtils. The
 * three mute buttons always report true. OnGUI resets a layout cursor, and CreateGuiButton moves
 * it 55 px down per button, wrapping into a new column 155 px to the right once y passes 600.
 */
using UnityEngine;

public class AnalyticsDebug : SceneStarterBase
{
    private const int START_X = 10;
    private const int START_Y = 100;
    private const int BETWEEN_X = 155;
    private const int BETWEEN_Y = 55;
    private const int MAX_X = 800;
    private const int MAX_Y = 600;
    private const int WIDTH = 150;
    private const int HEIGHT = 50;
    //-------------------------------
    private int m_PositionX;
    private int m_PositionY;
    /// <summary>
    /// Buttons stay hidden until Init sets this flag.
    /// </summary>
    private bool m_IsReady = false;

	protected override void Init ()
    {
        m_IsReady = true;
	}

    void OnGUI()
    {
        if (m_IsReady)
        {
            // Restarts the cursor on each OnGUI event pass so the buttons keep fixed rectangles.
            ResetPosition();

            if (CreateGuiButton("SystemLanguage"))
            {
                AnalyticsUtils.ReportSystemLanguage();
            }

            if (CreateGuiButton("SystemPlatform"))
            {
                AnalyticsUtils.ReportSystemPlatform();
            }

            if (CreateGuiButton("MusicMute"))
            {
                AnalyticsUtils.ReportMusicMuteStatusChange(true);
            }

            if (CreateGuiButton("SFXMute"))
            {
                AnalyticsUtils.ReportSFXMuteStatusChange(true);
            }

            if (CreateGuiButton("VoiceOverMute"))
            {
                AnalyticsUtils.ReportVoiceOverMuteStatusChange(true);
            }
        }
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    private void SetNextPosition()
    {
        // From y 100, rows fall at 100, 155 and so on up to 595, ten per column, so all five
        // buttons fit in the first column.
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

    private bool CreateGuiButton(string aText)
    {
        bool _return = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return _return;
    }
}
