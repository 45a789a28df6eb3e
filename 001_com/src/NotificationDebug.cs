/*
 * Shows a debug screen with two buttons that send a test passive or interactive notification
 * through NotificationManager using m_Icon, each with handlers that only log. SceneStarterBase's
 * Init sets the ready flag that gates OnGUI, and the shared layout helpers stack the buttons in
 * columns from the top left.
 */
using UnityEngine;
using BelmeZa;

public class NotificationDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    /// <summary>
    /// A column step of 155 pixels with 150-pixel buttons leaves a 5-pixel gap, the same gap that
    /// BETWEEN_Y leaves between rows of 50-pixel buttons.
    /// </summary>
    const int BETWEEN_X = 155;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;
    const int WIDTH = 150;
    const int HEIGHT = 50;
    int m_PositionX = 0;
    int m_PositionY = 0;

    bool m_IsReady = false;

    public NotificationIcon m_Icon;

    protected override void Init()
    {
        // Everything is going fine
        m_IsReady = true;
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            // Starts each GUI pass from the first slot so the two buttons keep their positions.
            ResetPosition();
            if (CreateGuiButton("Passive Notification"))
            {
                // The passive notification gets one callback, with null passed in the slot after
                // it.
                MonoSingleton<NotificationManager>.Instance.ShowPassiveNotification(
                        "Test Title",
                        m_Icon,
                        OnPassiveNotification,
                        null,
                        3F,
                        false,
                        NotificationFlushConditions.NONE);
            }
            if(CreateGuiButton("Interactive Notification"))
            {
                // The interactive notification gets separate touch and dismiss handlers.
                MonoSingleton<NotificationManager>.Instance.ShowInteractiveNotification(
                        "Test Title",
                        m_Icon,
                        OnInteractiveNotificationTouch,
                        OnInteractiveNotificationDismiss,
                        null, 
                        3F, 
                        false,
                        NotificationFlushConditions.NONE);
            }
        }
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Advances 55 pixels down and wraps to a new column once y passes 600; columns start at x 10,
    /// 165, 320, 475, 630 and 785, and the next one at 940 triggers the error log.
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

    private bool CreateGuiButton(string aText)
    {
        bool res = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return res;
    }

    private void OnPassiveNotification(System.Guid aNotificationID, object aObject)
    {
        Logger.Log.Debug("OnPassiveNotification : aNotificationID=" + aNotificationID + " aObject=" + aObject);
    }

    private void OnInteractiveNotificationTouch(System.Guid aNotificationID, object aObject)
    {
        Logger.Log.Debug("OnDefaultMessagePopup");
    }

    /// <summary>
    /// The extra timed-out flag, defaulting to false, lets this method serve as the dismiss
    /// callback.
    /// </summary>
    private void OnInteractiveNotificationDismiss(System.Guid aNotificationID, object aObject, bool aTimedOut = false)
    {
        Logger.Log.Debug("OnLoadingCompleted");
    }
}
