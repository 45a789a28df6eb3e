/*
 * Screen where the player picks a left decor, a right decor or a tool from a scroll list, and the
 * choice is written to the player profile. The tab buttons call Init, which marks the screen busy,
 * updates the tab states and starts a coroutine. That coroutine replaces any list already shown
 * with a new one loaded through ScreenManager. The list's selection event comes back to
 * OnItemSelectedEvent, which saves changes and raises OnItemSelection for the listening flow.
 * HideScreen removes the list and its subscription.
 */
using BelmeZa;
using System;
using System.Collections;

using UnityEngine;

public class GarageOutsideDecorSelection : UIScreen
{
    public RData m_ScrollListRdata;
    public ItemSelectionScrollList m_ScrollListInstance;
    public GameObject m_DecorTabButton;
    public GameObject m_ReptoolTabButton;

    private ItemSelectionScrollListType m_TypeDisplay;

    public event Action OnCloseDecorSelectionClick = () => { };
    public event Action<ItemSelectionScrollListType, string> OnItemSelection = (ItemSelectionScrollListType a, string b) => { };

    /// <summary>
    /// True from Init until the list screen has loaded. While it is set, the tab and close handlers
    /// ignore clicks.
    /// </summary>
    private bool m_IsLoaded = false;

    public void OnCloseDecorSelectionButton()
    {
        if (m_IsLoaded == false)
        {
            OnCloseDecorSelectionClick();
        }
    }

    public void OnTabDecorButtonClick()
    {
        if (m_IsLoaded == false)
        {
            Init(ItemSelectionScrollListType.DECORS_LEFT);
        }
    }

    public void OnTabReptoolButtonClick()
    {
        if (m_IsLoaded == false)
        {
            Init(ItemSelectionScrollListType.REPTOOLS);
        }
    }

    public Coroutine Init(ItemSelectionScrollListType aTypeDisplay)
    {
        m_IsLoaded = true;
        // OnItemSelection is raised with this stored value, not with the type the list passes
        // back.
        m_TypeDisplay = aTypeDisplay;

        SetTabButton(aTypeDisplay);
        return StartCoroutine(DisplayScrollList(aTypeDisplay));
    }

    private IEnumerator DisplayScrollList(ItemSelectionScrollListType aType)
    {
        // Unsubscribes from the previous list and hides it, so a tab switch does not leave two
        // lists or attach the handler twice.
        HideScrollList();

        Coroutine<UIScreen> loaderScreen = ScreenManager.Instance.ShowAndGetScreen(m_ScrollListRdata);
        yield return loaderScreen.coroutine;

        m_ScrollListInstance = (ItemSelectionScrollList)loaderScreen.Value;
        m_ScrollListInstance.DisplayScrollList(aType);
        m_ScrollListInstance.OnItemSelected += OnItemSelectedEvent;

        // This is the only place the flag is cleared, so the buttons stay ignored until the load
        // finishes.
        m_IsLoaded = false;
    }

    /// <summary>
    /// The tab for the displayed type is disabled and the other one is enabled. For example,
    /// DECORS_LEFT disables the decor tab and enables the tool tab. TUTORIAL disables the decor
    /// tab, enables the tool tab's UIButtons and then turns off its UIButtonTab.
    /// </summary>
    private void SetTabButton(ItemSelectionScrollListType aTypeDisplay)
    {
        if (aTypeDisplay == ItemSelectionScrollListType.TUTORIAL)
        {
            SetMultipleButton(m_DecorTabButton, false);
            SetMultipleButton(m_ReptoolTabButton, true);
            m_ReptoolTabButton.GetComponent<UIButtonTab>().isEnabled = false;
        }
        else
        {
            SetMultipleButton(m_DecorTabButton, aTypeDisplay != ItemSelectionScrollListType.DECORS_LEFT);
            SetMultipleButton(m_ReptoolTabButton, aTypeDisplay != ItemSelectionScrollListType.REPTOOLS);
        }
    }

    private void SetMultipleButton(GameObject aGo, bool aIsEnabled)
    {
        // Affects every UIButton on this object itself, not on its children.
        UIButton[] lListButton = aGo.GetComponents<UIButton>();
        for (int i = lListButton.Length - 1; i >= 0; i--)
        {
            lListButton[i].isEnabled = aIsEnabled;
        }
    }

    /// <summary>
    /// Each case compares the chosen name with the profile's current value and stores it only when
    /// it differs. TUTORIAL writes the left decor. Picking the item already in use changes nothing:
    /// there is no save, no reselect and no event.
    /// </summary>
    private void OnItemSelectedEvent(ItemSelectionScrollListType aType, string aUniqueName, ItemSelectionDataContent aModel)
    {
        bool lHasChanged = false;

        switch (aType)
        {
            case ItemSelectionScrollListType.REPTOOLS:
                {
                    lHasChanged = MonoSingleton<PlayerProfile>.Instance.GetCurrentReptool() != aUniqueName;
                    if (lHasChanged)
                    {
                        MonoSingleton<PlayerProfile>.Instance.SetCurrentReptool(aUniqueName);
                    }
                }
                break;
            case ItemSelectionScrollListType.TUTORIAL:
            case ItemSelectionScrollListType.DECORS_LEFT:
                {
                    lHasChanged = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorLeft() != aUniqueName;
                    if (lHasChanged)
                    {
                        MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorLeft(aUniqueName);
                    }
                }
                break;
            case ItemSelectionScrollListType.DECORS_RIGHT:
                {
                    lHasChanged = MonoSingleton<PlayerProfile>.Instance.GetCurrentDecorRight() != aUniqueName;
                    if (lHasChanged)
                    {
                        MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorRight(aUniqueName);
                    }
                }
                break;
        }

        if (lHasChanged)
        {
            MonoSingleton<PlayerProfile>.Instance.SaveAll();

            m_ScrollListInstance.SelectModel(aModel);

            OnItemSelection(m_TypeDisplay, aUniqueName);
        }
    }

    public void RefreshScrollList()
    {
        m_ScrollListInstance.RefreshDisplay();
    }

    public void HideScreen()
    {
        HideScrollList();
    }

    private void HideScrollList()
    {
        if (m_ScrollListInstance != null)
        {
            m_ScrollListInstance.OnItemSelected -= OnItemSelectedEvent;
            ScreenManager.Instance.HideScreen(m_ScrollListInstance);
        }
    }
}
