/*
 * Debug scene driver that loads the character selection screen through ScreenManager, logs its
 * close and selection events, and draws IMGUI buttons to reload the screen or save a PNG capture
 * of it. Init switches scene objects on and starts ShowUIScreen. ShowUIScreen stores the screen in
 * m_Screen and sets m_NewsLoaded once loading finishes. HideScreen tears the screen down only when
 * that flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using BelmeZa;
using UnityEngine;

public class CharacterSelectionUIDebug : SceneStarterBase
{
    /// <summary>
    /// Button layout in pixels: buttons start at (START_X, START_Y), step down by BETWEEN_Y, and
    /// move one column right by BETWEEN_X once Y passes MAX_Y.
    /// </summary>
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
    /// <summary>
    /// Gates OnGUI, and is cleared during a screenshot so the debug buttons are not drawn into the
    /// captured image.
    /// </summary>
    bool m_IsReady;
    /// <summary>
    /// Set only after ShowUIScreen has subscribed to and initialised m_Screen; while it is false,
    /// HideScreen does nothing.
    /// </summary>
    bool m_NewsLoaded;

    CharacterSelectionScreen m_Screen;
    public GameObject m_ScreenshotMask;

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
        m_NewsLoaded = false;
        // Waits for ScreenManager to finish showing m_UIToLoad; loader.Value is only read after
        // the yield.
        Coroutine<UIScreen> loader = ScreenManager.Instance.ShowAndGetScreen(m_UIToLoad);
        yield return loader.coroutine;
        // The loaded screen must be a CharacterSelectionScreen, otherwise the as-cast gives null
        // and the subscription below throws.
        m_Screen = loader.Value as CharacterSelectionScreen;
        m_Screen.OnCloseClick += OnCloseClick;
        m_Screen.OnCharacterSelected += OnCharacterSelected;
        m_Screen.Init(MonoSingleton<PlayerProfile>.Instance.GetCurrentDino());
        m_NewsLoaded = true;
    }

    void OnCharacterSelected(TCharacter aCharacter, TActor aActor, ContentCharacterState aState)
    {
        Debug.Log("PAL :: Character=" + aCharacter.Name + " Actor" + aActor.Name + " State=" + aState);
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

            if (CreateGuiButton("Take ScreenShot"))
            {
                StartCoroutine(TakeScreenshot());
            }
        }
    }

    IEnumerator TakeScreenshot()
    {
        // Hides the debug buttons, puts the screen in its screenshot mode, shows the mask and
        // hides the cheat console button. It then waits one frame so the drawn frame reflects all
        // of that, captures, waits again, and restores everything.
        m_IsReady = false;
        m_Screen.DebugScreenshot(true);
        m_ScreenshotMask.SetActive(true);
        MonoSingleton<CheatModule>.Instance.m_DisplayButtonCheatConsole = false;
        yield return null;
        // The file is named after the character name label plus ".png"; CaptureScreenshot writes
        // at the end of the frame, hence the second yield before restoring.
        Application.CaptureScreenshot(m_Screen.m_CharacterNameLabel.text + ".png");
        yield return null;
        m_Screen.DebugScreenshot(false);
        m_ScreenshotMask.SetActive(false);
        MonoSingleton<CheatModule>.Instance.m_DisplayButtonCheatConsole = true;
        m_IsReady = true;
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
            ScreenManager.Instance.HideScreen(m_Screen);
            // Handlers are removed before Dispose so the disposed screen no longer calls into this
            // object.
            m_Screen.OnCloseClick -= OnCloseClick;
            m_Screen.OnCharacterSelected -= OnCharacterSelected;
            m_Screen.Dispose();
            m_Screen = null;
        }
    }

    void EditScreenshot()
    {
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    void SetNextPosition()
    {
        // Example: Y runs 100, 155, …, 595 (ten buttons). The next step gives 650 > 600, so X goes
        // from 10 to 265 and Y back to 100. Columns at 10, 265, 520 and 775 fit; reaching 1030
        // logs an error.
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
        // GUI.Button is true only in the OnGUI pass where the button was clicked; the position
        // then advances for the next button.
        bool value = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return value;
    }

    #endregion
}
