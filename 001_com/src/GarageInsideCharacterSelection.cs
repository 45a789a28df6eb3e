/*
 * Loads an item scroll-list screen for Dinotrux or Reptool characters. It relays the chosen item
 * as a character selection tagged with the display type. Init starts the load, and HideScreen
 * hides the list and removes the handler.
 */
using System;
using System.Collections;
using BelmeZa;
using UnityEngine;

public class GarageInsideCharacterSelection : UIScreen
{
    public event Action OnBackClick = delegate { };
    public event Action<CharacterTypeDisplay,string> OnNewCharacterSelected = delegate { };

    public RData m_ScrollListRdata;
    public ItemSelectionScrollList m_ScrollListInstance;

    private CharacterTypeDisplay m_TypeDisplay;

    public void OnBackButton()
    {
        OnBackClick();
    }

    public Coroutine Init(CharacterTypeDisplay aTypeDisplay)
    {
        m_TypeDisplay = aTypeDisplay;
        switch (m_TypeDisplay)
        {
            case CharacterTypeDisplay.DINOTRUX:
                // Each supported display type maps to its scroll-list type; any other value starts
                // nothing and returns null.
                return StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.DINOTRUX));
            case CharacterTypeDisplay.REPTOOL:
                return StartCoroutine(DisplayScrollList(ItemSelectionScrollListType.REPTOOLS));
        }
        return null;
    }
    private IEnumerator DisplayScrollList(ItemSelectionScrollListType aType)
    {
        // A list shown earlier is hidden and unsubscribed before the new one is requested, so a
        // repeated Init does not leave two handlers.
        HideScrollList();
        Coroutine<UIScreen> loaderScreen = ScreenManager.Instance.ShowAndGetScreen(m_ScrollListRdata);
        yield return loaderScreen.coroutine;
        m_ScrollListInstance = (ItemSelectionScrollList)loaderScreen.Value;
        m_ScrollListInstance.DisplayScrollList(aType);
        // The subscription is added only after the screen has loaded, since Value is read after
        // the coroutine completes.
        m_ScrollListInstance.OnItemSelected += OnItemSelectedEvent;
    }

    private void OnItemSelectedEvent(ItemSelectionScrollListType aType, string aUniqueName, ItemSelectionDataContent aModel)
    {
        // Only the unique name is forwarded; the list type and model are dropped, and the stored
        // display type is sent instead.
        OnNewCharacterSelected(m_TypeDisplay , aUniqueName);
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
