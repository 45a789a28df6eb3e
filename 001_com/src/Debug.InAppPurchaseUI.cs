/*
 * Debug scene driver that loads the in-app purchase screen and adds a "Block Find Real Shop Info"
 * toggle to the cheat console. The toggle's value is passed to the screen's InitDebug, and
 * flipping it reloads the screen, as the Refresh button does. OnDestroy hides the screen and
 * removes the toggle from the cheat module.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class InAppPurchaseUIDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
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

    bool m_IsReady;
    public RData m_UIToLoad;
    /// <summary>
    /// Set only after InitDebug has completed; HideScreen checks it before touching m_Screen.
    /// </summary>
    bool m_NewsLoaded;

    InAppPurchaseScreen m_Screen;
    private CheatToggle m_Cheat;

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
        MonoSingleton<CheatModule>.Instance.RemoveCheat(m_Cheat);
    }

    protected override void Init()
    {
        foreach (GameObject obj in m_ListGameObjectActivate)
        {
            obj.SetActive(true);
        }

        StartCoroutine(ShowUIScreen());

        // Registered after StartCoroutine returns. ShowUIScreen reads m_Cheat only after its first
        // yield, by which point this assignment has run.
        ICheat cheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Miscellaneous, new CheatToggle("Block Find Real Shop Info", false));
        m_Cheat = (CheatToggle)cheat;
        m_Cheat.OnCallback += OnToggleCheat;

        m_IsReady = true;
    }

    void OnToggleCheat(bool aIsActive)
    {
        ForceReDisplayScreen();
    }

    IEnumerator ShowUIScreen()
    {
        m_NewsLoaded = false;
        Coroutine<UIScreen> loader = ScreenManager.Instance.ShowAndGetScreen(m_UIToLoad);
        yield return loader.coroutine;
        m_Screen = loader.Value as InAppPurchaseScreen;
        m_Screen.OnCloseClick += OnCloseClick;
        // Waits on whatever InitDebug returns before marking the load done.
        yield return m_Screen.InitDebug(m_Cheat.IsActive);
        m_NewsLoaded = true;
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

    /// <summary>
    /// Used by both the Refresh button and the cheat toggle, so each reload passes the toggle's
    /// current value to InitDebug.
    /// </summary>
    void ForceReDisplayScreen()
    {
        StopCoroutine("ShowUIScreen");
        HideScreen();
        StartCoroutine(ShowUIScreen());
    }

    void HideScreen()
    {
        if (m_NewsLoaded)
        {
            ScreenManager.Instance.HideScreen(m_Screen);
            m_Screen.OnCloseClick -= OnCloseClick;
            m_Screen.Dispose();
            m_Screen = null;
        }
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    void SetNextPosition()
    {
        // Example: Y runs 100 to 595, then wraps to X 265; reaching X 1030 logs an error.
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
