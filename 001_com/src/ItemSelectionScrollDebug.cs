/*
 * Debug scene driver whose IMGUI buttons open an item selection scroll list for dinotrux,
 * reptools, left decors or right decors. Each opening hides the list currently shown and loads a
 * new one. Picking an item writes it to the matching PlayerProfile slot, saves the profile and
 * redraws the list. Only one list is subscribed at a time, held in m_ScrollList.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class ItemSelectionScrollDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    /// <summary>
    /// Narrower buttons here: 150 wide with 155 between columns.
    /// </summary>
    const int BETWEEN_X = 155;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;
    const int WIDTH = 150;
    const int HEIGHT = 50;
    int m_PositionX;
    int m_PositionY;

    public RData m_UIScrollList;

    bool m_IsReady;
    /// <summary>
    /// The list currently shown; null until the first button is clicked.
    /// </summary>
    ItemSelectionScrollList m_ScrollList;

    public List<GameObject> m_ListGameObjectDeactivate;

    protected override void Awake()
    {
        foreach (GameObject obj in m_ListGameObjectDeactivate)
        {
            obj.SetActive(false);
        }

        base.Awake();
    }

    /// <summary>
    /// Unlike the other starters, Init switches no objects on; it only enables the buttons.
    /// </summary>
    protected override void Init()
    {
        m_IsReady = true;
    }


    #region GUI

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();
            if (CreateGuiButton("Display Dinotrux"))
            {
                StopCoroutine("DisplayScrollList");
                StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.DINOTRUX));
            }

            if (CreateGuiButton("Display Reptools"))
            {
                StopCoroutine("DisplayScrollList");
                StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.REPTOOLS));
            }

            if (CreateGuiButton("Display Decors Left"))
            {
                StopCoroutine("DisplayScrollList");
                StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.DECORS_LEFT));
            }

            if (CreateGuiButton("Display Decors Right"))
            {
                StopCoroutine("DisplayScrollList");
                StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.DECORS_RIGHT));
            }
        }
    }

    IEnumerator DisplayScrollList(ItemSelectionScrollListType aType)
    {
        // The previous list is unsubscribed and hidden before a new one is loaded, so a selection
        // is handled only once.
        if (m_ScrollList != null)
        {
            m_ScrollList.OnItemSelected -= OnItemSelectedEvent;
            ScreenManager.Instance.HideScreen(m_ScrollList);
        }

        Coroutine<UIScreen> loaderScreen = ScreenManager.Instance.ShowAndGetScreen(m_UIScrollList);
        yield return loaderScreen.coroutine;
        // The loaded screen must be an ItemSelectionScrollList for the calls below.
        m_ScrollList = loaderScreen.Value as ItemSelectionScrollList;

        m_ScrollList.DisplayScrollList(aType);
        // Subscribed after DisplayScrollList has filled the list.
        m_ScrollList.OnItemSelected += OnItemSelectedEvent;
    }

    void OnItemSelectedEvent(ItemSelectionScrollListType aType, string aUniqueName, ItemSelectionDataContent aModel)
    {
        Debug.Log("Selection :: type=" + aType + " uniqueName=" + aUniqueName);
        // Each list type maps to its own profile setter. An unknown type sets nothing, but the
        // profile is still saved and the list refreshed.
        switch (aType)
        {
            case ItemSelectionScrollListType.DINOTRUX:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentDino(aUniqueName);
                break;
            case ItemSelectionScrollListType.REPTOOLS:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentReptool(aUniqueName);
                break;
            case ItemSelectionScrollListType.DECORS_LEFT:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorLeft(aUniqueName);
                break;
            case ItemSelectionScrollListType.DECORS_RIGHT:
                MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorRight(aUniqueName);
                break;
            default:
                break;
        }
        // The profile is saved after every selection.
        MonoSingleton<PlayerProfile>.Instance.SaveAll();

        // Redrawn so the list reflects the choice just stored.
        m_ScrollList.RefreshDisplay();
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    void SetNextPosition()
    {
        // Example: Y runs 100 to 595 (ten buttons), then wraps. X takes 10, 165, 320, 475, 630 and
        // 785; 940 logs an error.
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
