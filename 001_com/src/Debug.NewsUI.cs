/*
 * Debug scene driver that loads the news screen and adds a "Block Find News Info" toggle to the
 * cheat console. The toggle's value reaches the screen through InitDebug, and flipping it reloads
 * the screen. A Refresh button also reloads it. OnDestroy hides the screen and removes the toggle
 * from the cheat module.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class NewsUIDebug : SceneStarterBase
{
    /// <summary>
    /// Buttons start at (260, 50) here instead of the usual (10, 100).
    /// </summary>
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
    /// Set only after InitDebug completes; HideScreen does nothing while it is false.
    /// </summary>
    bool m_NewsLoaded;

    NewsScreen m_Screen;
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

        // Registered after StartCoroutine returns; ShowUIScreen only reads m_Cheat after its first
        // yield, once this has run.
        ICheat cheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Miscellaneous, new CheatToggle("Block Find News Info", false));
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
        m_Screen = loader.Value as NewsScreen;
        m_Screen.OnCloseClick += OnCloseClick;
        // Waits on the value InitDebug returns before marking the load done.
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
            // Unsubscribes before Dispose so the disposed screen no longer calls OnCloseClick
            // here.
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
        // Example: Y runs 50, 105, …, 545, 600. That makes eleven buttons, since 600 is not
        // greater than MAX_Y. Then 655 wraps to X 515. Columns at 260, 515 and 770 fit; 1025 logs
        // an error.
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
