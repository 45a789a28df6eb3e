/*
 * Debug scene driver that loads the parental zone screen through ScreenManager, logs its close
 * event, and draws a Refresh button that hides and reloads it. m_ParentZoneLoaded records whether
 * loading finished, and HideScreen, also called from OnDestroy, acts only when it is set.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class ParentalZoneUIDebug : SceneStarterBase
{
    const int START_X = 260;
    const int START_Y = 50;
    const int BETWEEN_X = 255;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;
    const int WIDTH = 250;
    const int HEIGHT = 50;
    int m_PositionX;
    int m_PositionY;

    public List<GameObject> m_ListGameObjectActivate;
    public List<GameObject> m_ListGameObjectDeactivate;
    public RData m_UIToLoad;
    
    bool m_IsReady;
    /// <summary>
    /// Set only after ShowUIScreen has subscribed and called Init on the screen.
    /// </summary>
    bool m_ParentZoneLoaded;

    ParentZoneScreen m_Screen;

    protected override void Awake()
    {
        foreach (GameObject obj in m_ListGameObjectDeactivate)
        {
            obj.SetActive(false);
        }

        base.Awake();
    }

    void OnDestroy()
    {
        HideScreen();
    }

    protected override void Init()
    {
        foreach (GameObject obj in m_ListGameObjectActivate)
        {
            obj.SetActive(true);
        }

        StartCoroutine(ShowUIScreen());

        m_IsReady = true;
    }

    void OnToggleCheat(bool aIsActive)
    {
        ForceReDisplayScreen();
    }
    
    IEnumerator ShowUIScreen()
    {
        m_ParentZoneLoaded = false;
        Coroutine<UIScreen> loader = ScreenManager.Instance.ShowAndGetScreen(m_UIToLoad);
        yield return loader.coroutine;
        // The loaded screen must be a ParentZoneScreen, otherwise the as-cast gives null and the
        // next line throws.
        m_Screen = loader.Value as ParentZoneScreen;
        m_Screen.OnCloseClick += OnCloseClick;
        // The close handler is attached before Init, so it is in place for anything Init raises.
        m_Screen.Init();
        m_ParentZoneLoaded = true;
    }

    void OnCloseClick()
    {
        Debug.Log("PAL :: OnCloseClick");
    }
    #region GUI

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();
            if (CreateGuiButton("Refresh"))
            {
                ForceReDisplayScreen();
            }
        }
    }

    void ForceReDisplayScreen()
    {
        StopCoroutine("ShowUIScreen");
        HideScreen();
        StartCoroutine(ShowUIScreen());
    }

    void HideScreen()
    {
        // A reload requested before the first load finishes skips the hide, because the flag is
        // still false.
        if (m_ParentZoneLoaded)
        {
            ScreenManager.Instance.HideScreen(m_Screen);
            m_Screen.OnCloseClick -= OnCloseClick;
            m_Screen.Dispose();
            m_Screen = null;
        }
    }

    /// <summary>
    /// Moves the next button back to the start position (START_X, START_Y).
    /// </summary>
    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    void SetNextPosition()
    {
        // Example: Y runs 50 to 600 for eleven buttons, then 655 wraps to X 515 and Y 50; reaching
        // X 1025 logs an error.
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
        bool value = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return value;
    }

    #endregion
}
