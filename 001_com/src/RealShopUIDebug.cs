/*
 * Debug scene that shows the real shop screen and offers IMGUI buttons to reload it with the shop,
 * image or video streaming content type. Init starts the first load and registers a cheat toggle
 * whose changes reload the current type. Each reload stops the show coroutine, hides any loaded
 * screen and shows it again. m_NewsLoaded marks when m_Screen holds a finished screen that
 * HideScreen may dispose.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class RealShopUIDebug : SceneStarterBase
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

    public RData m_UIToLoad;

    bool m_IsReady = false;
    bool m_NewsLoaded = false;

    RealShopScreen m_Screen;
    CheatToggle m_Cheat;

    ERealShopContentType mCurrentContentType;

    protected override void Awake()
    {
        // Objects are hidden in Awake before the base runs; the activate list is shown only later,
        // in Init.
        foreach (GameObject go in m_ListGameObjectDeactivate)
        {
            go.SetActive(false);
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
        foreach (GameObject go in m_ListGameObjectActivate)
        {
            go.SetActive(true);
        }

        StartCoroutine(ShowUIScreen(ERealShopContentType.SHOP));

        // ShowUIScreen is started before the cheat exists, but it reads m_Cheat only after
        // yielding on the screen load.
        m_Cheat = (CheatToggle)MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Miscellaneous, new CheatToggle("Block Find Real Shop Info", false));
        m_Cheat.OnCallback += OnToggleCheat;

        m_IsReady = true;
    }

    void OnToggleCheat(bool aIsActive)
    {
        ForceReDisplayScreen(mCurrentContentType);
    }

    IEnumerator ShowUIScreen(ERealShopContentType aContentType)
    {
        mCurrentContentType = aContentType;
        // Cleared at once, so a hide requested during the load skips the previous screen, which
        // has already been disposed.
        m_NewsLoaded = false;

        Coroutine<UIScreen> loader = BelmeZa.ScreenManager.Instance.ShowAndGetScreen(m_UIToLoad);
        yield return loader.coroutine;

        m_Screen = (RealShopScreen)loader.Value;
        m_Screen.OnCloseClick += OnCloseClick;
        m_Screen.InitDebug(aContentType, m_Cheat.IsActive);

        m_NewsLoaded = true;
    }

    void OnCloseClick()
    {
        Debug.Log("PAL :: OnCloseClick");
    }
    

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();

            if (CreateGuiButton(ERealShopContentType.SHOP.ToString()))
            {
                ForceReDisplayScreen(ERealShopContentType.SHOP);
            }
            if (CreateGuiButton(ERealShopContentType.IMAGE.ToString()))
            {
                ForceReDisplayScreen(ERealShopContentType.IMAGE);
            }
            if (CreateGuiButton(ERealShopContentType.VIDEO_STREAMING.ToString()))
            {
                ForceReDisplayScreen(ERealShopContentType.VIDEO_STREAMING);
            }
        }
    }

    void ForceReDisplayScreen(ERealShopContentType aContentType)
    {
        StopCoroutine("ShowUIScreen");

        HideScreen();

        StartCoroutine(ShowUIScreen(aContentType));
    }

    void HideScreen()
    {
        if (m_NewsLoaded)
        {
            BelmeZa.ScreenManager.Instance.HideScreen(m_Screen);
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

    /// <summary>
    /// Buttons stack 55 px apart from y 100, so the tenth sits at 595 and the next wraps to a new
    /// column 255 px to the right; passing x 800 only logs an error.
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
        // GUI.Button returns true only in the event where a click is released on it.
        bool result = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return result;
    }
}
