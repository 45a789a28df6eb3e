/*
 * Base singleton for managers that show screens on their own ScreenManager layer. Show requests
 * run OnScreenLoaded as a coroutine: it asks ScreenManager for the screen, marks the RData as
 * pending until the load finishes, and then tracks the resulting UIScreen. A hide requested while
 * a screen is pending is queued in m_ScreenToRemove and applied once loading completes. Init
 * subscribes to ScreenManager.OnScreenDestroyed so destroyed screens leave the tracked list;
 * OnDestroy hides the tracked screens and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;


/// <summary>
/// Contains a layer - if any screen of this manager is destroyed, HandleScreenManagerOnScreenDestroyed will be called
/// </summary>
public abstract class ScreenManagerExtention<T> : MonoSingleton<T> where T : MonoSingleton<T>
{

    #region PROPERTIES

    public ScreenManager.Layer m_ExtentionLayer;

    #endregion // PROPERTIES

    #region VARIABLES

    /// <summary>
    /// Screens shown by this manager, in the order their loads finished, so the last entry is the
    /// latest.
    /// </summary>
    protected List<UIScreen> m_ScreensRData = new List<UIScreen>();
    protected List<RData> m_PendingScreen;
    protected List<RData> m_ScreenToRemove;

    /// <summary>
    /// Passed to ShowAndGetScreen as forceCloseScreenAfterDelay.
    /// </summary>
    public bool m_ForceOneScreenOnLayer = true;

    #endregion

    #region BASE METHODS
    protected override void Init()
    {
        ScreenManager.OnScreenDestroyed += HandleScreenManagerOnScreenDestroyed;
        m_PendingScreen = new List<RData>();
        m_ScreenToRemove = new List<RData>();
    }

    protected virtual void HandleScreenManagerOnScreenDestroyed(RData aData, UIScreen arg1)
    {
        if (arg1.m_DefaultLayer == m_ExtentionLayer)
        {
            for (int i = m_ScreensRData.Count - 1; i >= 0; i--)
            {
                if (m_ScreensRData[i] == arg1)
                {
                    m_ScreensRData.RemoveAt(i);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        if (ScreenManager.IsInstantiated)
        {
            foreach (var item in m_ScreensRData)
            {
                if (item != null)
                {
                    ScreenManager.Instance.HideScreen(item);
                }
            }   
        }
        ScreenManager.OnScreenDestroyed -= HandleScreenManagerOnScreenDestroyed;
        base.OnDestroy();
    }
    #endregion // BASE METHODS

    #region POPUP HANDLING
    protected virtual void ShowScreen(RData popup, object infos)
    {
        StartCoroutine(OnScreenLoaded(popup, infos, m_ExtentionLayer));
    }

    protected IEnumerator OnScreenLoaded(RData aPopup, object infos, ScreenManager.Layer aLayer)
    {
        // Ensures that a popup can never be shown before another one has been set to a "Hide" state
        Coroutine<UIScreen> popup = ScreenManager.Instance.ShowAndGetScreen(aPopup, infos, aLayer,
                                                                            forceCloseScreenAfterDelay: m_ForceOneScreenOnLayer);
        // Marked pending after the request is made but before yielding, so an AsychHideScreen call
        // made during the load finds it here.
        m_PendingScreen.Add(aPopup);
        yield return popup.coroutine;
        m_PendingScreen.Remove(aPopup);
        UIScreen screen = popup.Value;
        if (screen != null)
        {
            m_ScreensRData.Add(screen);
        }
        else
        {
            Debug.LogError("You can't use a prefab as screen if it does not contains a UIScreen component.");
        }
        // A hide requested during the load is applied now, but only if ScreenManager actually
        // holds the screen.
        if (m_ScreenToRemove.Contains(aPopup))
        {
            if (ScreenManager.Instance.ContainsScreen(aPopup))
            {
                ScreenManager.Instance.HideScreen(aPopup);
            }
            m_ScreenToRemove.Remove(aPopup);
        }
    }

    protected virtual void AsychHideScreen(RData aPopup)
    {
        Debug.Log("ScreenManagerExtention::AsychHideScreen(" + aPopup.name + ")");
        // If the popup is neither pending nor shown, the call does nothing.
        if (m_PendingScreen.Contains(aPopup))
        {
            m_ScreenToRemove.Add(aPopup);
        }
        else if (ScreenManager.Instance.ContainsScreen(aPopup))
        {
            ScreenManager.Instance.HideScreen(aPopup);
        }
    }
    #endregion

    #region API

    public void ShowCustomScreen(RData screenData, object screenInfo)
    {
        ShowScreen(screenData, screenInfo);
    }

    public void HideLatestScreen()
    {
        // Hides the last tracked screen; with an empty list, nothing happens.
        if (m_ScreensRData.Count > 0)
            ScreenManager.Instance.HideScreen(m_ScreensRData[m_ScreensRData.Count -1]);
    }

    public void HideLayer()
    {
        ScreenManager.Instance.HideScreenLayer(m_ExtentionLayer);
    }
    #endregion
}
