/*
 * Runs the outside garage HUD and shows one of three screens at a time: main, decor selection or
 * status. Each show coroutine hides the current screen, asks ScreenManager for the new one, waits
 * for it to load, subscribes to its events and initializes it. Screen events are passed on to the
 * public Action fields that the scene hooks up. m_IsShowing blocks new public show requests while
 * a load is running. HideScreenInternal unsubscribes from whichever screen is current before
 * hiding it.
 */
using BelmeZa;
using System;
using System.Collections;

using UnityEngine;

public class GarageOutsideHudFlow : MonoBehaviour
{
    public RData m_GarageInteriorLevel;
    
    public EScreen m_GarageOutsideMain;
    public EScreen m_GarageOutsideSelectDecor;
    public EScreen m_GarageOutsideStatus;

    /// <summary>
    /// The empty default delegates let these be invoked without a null check when nothing is
    /// attached.
    /// </summary>
    public System.Action OnOpenDecorMenu = () => { };
    public System.Action OnCloseDecorMenu = () => { };
    public System.Action<string> OnDecorLeftChanged = (string a) => { };
    public System.Action<string> OnDecorRightChanged = (string a) => { };
    public System.Action<string> OnReptoolChanged = (string a) => { };
    public System.Action OnSpawnRock = () => { };
    public System.Action OnSpawnRival = () => { };
    public System.Action OnGarageInsideClick = () => { };

    public bool IsInMainScreen
    {
        get { return m_CurrentScreen == m_GarageOutsideMain; }
    }

    public bool IsSelectingDecor
    {
        get { return m_CurrentScreen == m_GarageOutsideSelectDecor; }
    }

    /// <summary>
    /// Set by each public show method and cleared at the end of the show coroutine. While it is
    /// set, further show requests are dropped.
    /// </summary>
    public bool m_IsShowing = false;
    private bool m_IsRivalEnabled = false;
    /// <summary>
    /// Its coroutine finishes when the screen has loaded, and Value then holds the screen instance.
    /// Null while no screen is shown.
    /// </summary>
    private Coroutine<UIScreen> m_CurrentScreenDisplay;
    /// <summary>
    /// Not reset on hide, so it keeps naming the last screen shown.
    /// </summary>
    private EScreen m_CurrentScreen;

    private void Start()
    {
        ShowMainMenu();
    }

    private void OnDestroy()
    {
        HideScreenInternal();
    }

    public void OpenStatusScreen()
    {
        if (!m_IsShowing)
        {
            m_IsShowing = true;

            StartCoroutine(ShowStatusScreen());
        }
    }

    public void ShowMainMenu()
    {
        if (!m_IsShowing)
        {
            m_IsShowing = true;
            
            // Started by name so that HideMainScreen can stop it with StopCoroutine(string).
            StartCoroutine("ShowScreenMain");
        }
    }

    public void ShowDecorSelectionLeft()
    {
        if (!m_IsShowing)
        {
            m_IsShowing = true;

            StartCoroutine(ShowDecorSelection(ItemSelectionScrollListType.DECORS_LEFT));
        }
    }

    public void ShowDecorSelectionRight()
    {
        if (!m_IsShowing)
        {
            m_IsShowing = true;

            StartCoroutine(ShowDecorSelection(ItemSelectionScrollListType.DECORS_RIGHT));
        }
    }

    #region ShowHideScreen

    private void ShowScreenInternal(EScreen aScreenToShow)
    {
        // Hiding first keeps only one HUD screen alive and removes the old screen's handlers
        // before the new one loads.
        HideScreenInternal();

        // EScreenMap turns the enum value into the entry whose m_Screen is handed to
        // ScreenManager.
        m_CurrentScreenDisplay = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[aScreenToShow].m_Screen);
        m_CurrentScreen = aScreenToShow;
    }

    private void HideScreenInternal()
    {
        if (m_CurrentScreenDisplay != null)
        {
            // Runs the cleanup for the current screen type, which stops its coroutine, hides it
            // and unsubscribes. ScreenManager then hides the screen. Nulling the handle makes a
            // second call do nothing.
            if (m_CurrentScreen == m_GarageOutsideMain)
            {
                HideMainScreen();
            }
            else if (m_CurrentScreen == m_GarageOutsideSelectDecor)
            {
                HideDecorSelectionScreen();
            }
            else if (m_CurrentScreen == m_GarageOutsideStatus)
            {
                HideStatusScreen();
            }
            
            ScreenManager.Instance.HideScreen(m_CurrentScreenDisplay.Value);
            m_CurrentScreenDisplay = null;
        }
    }
    
    private void ChangeLevel(RData aLevelToLoad)
    {
        // Hides the HUD first so its handlers are removed before the scene transition starts.
        HideScreenInternal();

        MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(aLevelToLoad);
    }

    #endregion

    #region Screen: Main

    private IEnumerator ShowScreenMain()
    {
        ShowScreenInternal(m_GarageOutsideMain);
        yield return m_CurrentScreenDisplay.coroutine;

        GarageOutsideMainScreen lScreenTyped = ((GarageOutsideMainScreen)m_CurrentScreenDisplay.Value);
        lScreenTyped.OnBackClick += OnGarageInsidesideClick;
        lScreenTyped.OnSpawnRivalClick += OnSpawnRivalClick;
        lScreenTyped.OnSpawnRockClick += OnSpawnRockClick;
        lScreenTyped.OnOpenSelectDecorClick += OnSelectDecordClick;
        lScreenTyped.OnStatusClick += OnStatusClick;

        // Waiting for Init keeps m_IsShowing set until the main screen has finished its own setup.
        yield return lScreenTyped.Init();

        // Applies the rival state stored by EnableRivalButton, which may have been set while no
        // main screen existed.
        lScreenTyped.EnableRivalButton(m_IsRivalEnabled);

        m_IsShowing = false;
    }

    //Events Garage Outside Inside
    private void OnSelectDecordClick()
    {
        ShowDecorSelectionLeft();
    }

    private void OnStatusClick()
    {
        // Unlike OpenStatusScreen, this does not check m_IsShowing before starting.
        m_IsShowing = true;
        StartCoroutine(ShowStatusScreen());
    }

    //Methods GarageOutside
    private void HideMainScreen()
    {
        StopCoroutine("ShowScreenMain");
        GarageOutsideMainScreen lScreen = ((GarageOutsideMainScreen)m_CurrentScreenDisplay.Value);
        lScreen.Hide();
        lScreen.OnBackClick -= OnGarageInsidesideClick;
        lScreen.OnSpawnRivalClick -= OnSpawnRivalClick;
        lScreen.OnSpawnRockClick -= OnSpawnRockClick;
        lScreen.OnOpenSelectDecorClick -= OnSelectDecordClick;
        lScreen.OnStatusClick -= OnStatusClick;
    }

    //Events GarageOutside
    private void OnGarageInsidesideClick()
    {
        OnGarageInsideClick();

        // Set before ChangeLevel hides the HUD and starts the transition to the interior level.
        ChangeSceneInfo.IsChangeFromPlayArea = true;
        ChangeLevel(m_GarageInteriorLevel);
    }

    private void OnSpawnRivalClick()
    {
        OnSpawnRival();
    }

    private void OnSpawnRockClick()
    {
        OnSpawnRock();
    }

    public void EnableRivalButton(bool aIsEnabled)
    {
        // Stored so ShowScreenMain can apply it later. It is passed on now only if the current
        // screen is the main screen, because the as-cast gives null otherwise.
        m_IsRivalEnabled = aIsEnabled;

        GarageOutsideMainScreen lScreenMain = m_CurrentScreenDisplay.Value as GarageOutsideMainScreen;
        if (lScreenMain != null)
        {
            lScreenMain.EnableRivalButton(aIsEnabled);
        }
    }

    #endregion

    #region Screen: Status

    private IEnumerator ShowStatusScreen()
    {
        ShowScreenInternal(m_GarageOutsideStatus);
        yield return m_CurrentScreenDisplay.coroutine;

        GarageOutsideStatus screenTyped = (GarageOutsideStatus)m_CurrentScreenDisplay.Value;
        screenTyped.OnBackClick += OnStatusBackClick;

        // The status Init coroutine is not awaited, so m_IsShowing clears while the body parts may
        // still be loading. The status screen's Back guard covers that window.
        screenTyped.Init();

        m_IsShowing = false;
    }

    //Methods Status
    private void HideStatusScreen()
    {
        StopCoroutine("ShowStatusScreen");
        GarageOutsideStatus lScreenTyped = (GarageOutsideStatus)m_CurrentScreenDisplay.Value;
        lScreenTyped.Hide();
        lScreenTyped.OnBackClick -= OnStatusBackClick;
    }

    //Events Status
    private void OnStatusBackClick()
    {
        // Starts the main screen by name without going through ShowMainMenu, so the m_IsShowing
        // guard is not checked. ShowScreenMain hides the status screen first.
        StartCoroutine("ShowScreenMain");
    }

    #endregion

    #region Screen: GarageOutsideSelectDecor

    private IEnumerator ShowDecorSelection(ItemSelectionScrollListType aTypeDisplay)
    {
        OnOpenDecorMenu();

        ShowScreenInternal(m_GarageOutsideSelectDecor);
        yield return m_CurrentScreenDisplay.coroutine;

        GarageOutsideDecorSelection lScreenTyped = ((GarageOutsideDecorSelection)m_CurrentScreenDisplay.Value);
        lScreenTyped.OnCloseDecorSelectionClick += OnCloseDecorSelection;
        lScreenTyped.OnItemSelection += OnItemSelection;

        // While the tutorial flag is set, the requested side is ignored and the list opens in
        // TUTORIAL mode.
        if (MonoSingleton<TutorialManager>.Instance.m_TutorialItemSelection == true)
        {
            yield return lScreenTyped.Init(ItemSelectionScrollListType.TUTORIAL);
        }
        else
        {
            yield return lScreenTyped.Init(aTypeDisplay);
        }

        m_IsShowing = false;
    }

    //Methods DecorSelection
    private void HideDecorSelectionScreen()
    {
        StopCoroutine("ShowDecorSelection");

        OnCloseDecorMenu();

        GarageOutsideDecorSelection lScreenTyped = (GarageOutsideDecorSelection)m_CurrentScreenDisplay.Value;
        lScreenTyped.HideScreen();
        lScreenTyped.OnCloseDecorSelectionClick -= OnCloseDecorSelection;
        lScreenTyped.OnItemSelection -= OnItemSelection;
    }

    //Events DecorSelection
    private void OnCloseDecorSelection()
    {
        ShowMainMenu();
    }

    private void OnItemSelection(ItemSelectionScrollListType aType, string aUniqueName)
    {
        // TUTORIAL selections count as left decor changes, matching how the selection screen
        // stores them.
        switch (aType)
        {
            case ItemSelectionScrollListType.TUTORIAL:
            case ItemSelectionScrollListType.DECORS_LEFT:
                {
                    OnDecorLeftChanged(aUniqueName);
                }
                break;
            case ItemSelectionScrollListType.DECORS_RIGHT:
                {
                    OnDecorRightChanged(aUniqueName);
                }
                break;
            case ItemSelectionScrollListType.REPTOOLS:
                {
                    OnReptoolChanged(aUniqueName);
                }
                break;
        }
    }

    public void RefreshScrollList()
    {
        // Does nothing unless the decor selection is the current screen.
        if (m_CurrentScreen == m_GarageOutsideSelectDecor)
        {
            GarageOutsideDecorSelection lScreenTyped = (GarageOutsideDecorSelection)m_CurrentScreenDisplay.Value;
            lScreenTyped.RefreshScrollList();
        }
    }

    #endregion
}
