/*
 * Shows a debug screen of buttons that open each kind of PopupManager popup with test texts, each
 * wired to a handler that logs the result. Awake turns off the listed scene objects before the
 * base start-up runs. The ready flag set in Init gates OnGUI, and the layout helpers stack buttons
 * from the top left in columns.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

public class PopupDebug : SceneStarterBase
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

    /// <summary>
    /// Assigned in the inspector; Awake walks it, so it has to be a list, even an empty one, not
    /// null.
    /// </summary>
    public List<GameObject> m_ListGameObjectDeactivate;

    bool m_IsReady = false;

    public NotificationIcon m_Icon;

    /// <summary>
    /// The objects are turned off before base.Awake, so they are already inactive by the time the
    /// base start-up logic runs.
    /// </summary>
    protected override void Awake()
    {
        foreach (GameObject go in m_ListGameObjectDeactivate)
        {
            go.SetActive(false);
        }
        base.Awake();
    }

    protected override void Init()
    {
        // Everything is going fine
        m_IsReady = true;
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            // Resets the layout at the start of every pass; the seven buttons take slots y 100
            // through 430 in the first column.
            ResetPosition();
            if (CreateGuiButton("Default Message"))
            {
                MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup("Test Title", "Test Text", "Test Button Text", OnDefaultMessagePopup);
            }
            if (CreateGuiButton("Default Confirm"))
            {
                MonoSingleton<PopupManager>.Instance.ShowDefaultConfirmationPopup("Test Title", "Test Text", "OK Test", "Cancel Test", OnDefaultConfirmationPopup);
            }
            if (CreateGuiButton("Loading"))
            {
                MonoSingleton<PopupManager>.Instance.ShowLoadingPopup("Loading text", OnLoadingCompleted); 
            }
            if (CreateGuiButton("Server Connection"))
            {
                MonoSingleton<PopupManager>.Instance.ShowServerConnectionPopup(OnServerConnectionCompleted);                     
            }
            if (CreateGuiButton("Parent Zone"))
            {
                MonoSingleton<PopupManager>.Instance.ShowParentZonePopup(OnParentZone);                     
            }
            if (CreateGuiButton("No Internet Connection"))
            {
                MonoSingleton<PopupManager>.Instance.ShowInternetConnectionNotAvailablePopup(OnInternetConnectionNotAvailablePopup);
            }
            if (CreateGuiButton("Leave App Confirmation"))
            {
                // The one-element array is the extra parameter for this popup; its callback below
                // reads its first element.
                MonoSingleton<PopupManager>.Instance.ShowLeaveAppConfirmationPopup(OnLeaveAppConfirmationPopup, new System.Object[] { "MyLink" });
            }
        }
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Moves 55 pixels down per button and starts a new column 155 pixels to the right when y goes
    /// past 600; all seven buttons fit in the first column.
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
    /// Advances the slot whether or not the button was clicked, so every button keeps a fixed
    /// place.
    /// </summary>
    private bool CreateGuiButton(string aText)
    {
        bool res = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return res;
    }

    /// <summary>
    /// Confirmation-style callbacks receive a bool and the parameter array; this one logs the bool.
    /// </summary>
    private void OnInternetConnectionNotAvailablePopup(bool a_IsConfirm, object[] a_Param)
    {
        Logger.Log.Debug("OnInternetConnectionNotAvailablePopup : " + a_IsConfirm);
    }

    private void OnDefaultConfirmationPopup(bool a_IsConfirm, object[] a_Param)
    {
        Logger.Log.Debug("OnDefaultConfirmationPopup : " + a_IsConfirm);
    }

    private void OnDefaultMessagePopup(object[] a_Param)
    {
        Logger.Log.Debug("OnDefaultMessagePopup");
    }

    private void OnLoadingCompleted(object[] a_Param)
    {
        Logger.Log.Debug("OnLoadingCompleted");
    }

    /// <summary>
    /// Receives an EServerType value instead of a bool and logs it.
    /// </summary>
    private void OnServerConnectionCompleted(EServerType aServerType, object[] a_Param)
    {
        Logger.Log.Debug("OnServerConnectionCompleted" + aServerType);
    }

    private void OnParentZone(bool aIsSuccess, object[] aParam)
    {
        Logger.Log.Debug("OnParentZone : " + aIsSuccess);
    }

    /// <summary>
    /// Reads aParam[0], so it needs an array with at least one element.
    /// </summary>
    private void OnLeaveAppConfirmationPopup(object[] aParam)
    {
        Logger.Log.Debug("OnLeaveAppConfirmationPopup :: " + aParam[0]);
    }
}
