/*
 * Shows and hides the game's popups on top of ScreenManagerExtention. Each Show method packs its
 * arguments into an object array whose slot order must match what the target popup's InitInfos
 * reads, then goes through ShowScreen. ShowScreen first calls CheckPopups: unless m_HideAllPopUp
 * has been cleared, it hides whichever of the loading, confirmation and message popups are on
 * screen. Clearing the flag spares them for the next show only, because CheckPopups sets it back.
 * Screens destroyed on either the extension layer or the high-priority layer are removed from the
 * tracked list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using BelmeZa;
using AllalorTools;


[AllalorManager]
public class PopupManager : ScreenManagerExtention<PopupManager>
{

    #region PROPERTIES

    public ScreenManager.Layer m_HighPriorityPopupLayer;

    public RData m_DefaultConfirmation;
    public RData m_DefaultMessage;
    public RData m_LoadingPopup;
    public RData m_ServerConnectionPopup;
    public RData m_ParentZonePopup;
    public RData m_InternetConnectionNotAvailablePopup;
    public RData m_LeaveAppConfirmationPopup;


    #endregion

    #region VARIABLES

   /// <summary>
   /// One-shot switch: setting it to false skips the hide-all step for the next ShowScreen call
   /// only.
   /// </summary>
   public bool m_HideAllPopUp = true;

   #endregion

    #region SCREEN MANAGER LISTENER METHODS

    /// <summary>
    /// Same as the base handler, but it also matches m_HighPriorityPopupLayer. It walks backwards
    /// so that RemoveAt does not skip entries.
    /// </summary>
    protected override void HandleScreenManagerOnScreenDestroyed(RData aData, UIScreen aScreen)
    {
        if (aScreen.m_DefaultLayer == m_ExtentionLayer || aScreen.m_DefaultLayer == m_HighPriorityPopupLayer)
        {
            for (int i = m_ScreensRData.Count - 1; i >= 0; i--)
            {
                if (m_ScreensRData[i] == aScreen)
                {
                    m_ScreensRData.RemoveAt(i);
                }
            }
        }
    }
    #endregion

    #region CONFIRMATION POPUP METHODS
    /// <summary>
    /// Slots 0 to 4 line up with DefaultMessagePopupSceen.InitInfos.
    /// </summary>
    public void ShowDefaultMessagePopup(string aTitle, string aText, string aButtonText, Action<object[]> aCallback = null, object[] aParam = null)
    {
        var infos = new object[]
        {
            aTitle,
            aText,
            aButtonText,
            aCallback,
            aParam,
            true
        };
        ShowScreen(m_DefaultMessage, infos);
    }

    /// <summary>
    /// Slot order matches ConfirmMessagePopupSceen.InitInfos: title, text, OK, cancel, callback,
    /// params.
    /// </summary>
    public void ShowDefaultConfirmationPopup(string aTitle, string aText, string aButtonOKText, string aButtonCancelText, Action<bool, object[]> aCallback, object[] aParam = null)
    {
        var infos = new object[]
        {
            aTitle,
            aText,
            aButtonOKText,
            aButtonCancelText,
            aCallback,
            aParam
        };
        ShowScreen(m_DefaultConfirmation, infos);
    }
    #endregion

    #region VISUAL

    #region FEEDBACK

    public void ShowLoadingPopup(string aText, Action<object[]> aCallback = null, object[] aParam = null)
    {
        object[] infos = new object[]
        {
            aText,
            aCallback,
            aParam
        };
        ShowScreen(m_LoadingPopup, infos);
    }

    /// <summary>
    /// If the loading popup is not on screen yet, AsychHideScreen queues the hide when its load is
    /// still pending. Nothing happens when ScreenManager no longer exists.
    /// </summary>
    public void HideLoadingPopup()
    {
        if (ScreenManager.IsInstantiated)
        {
            if (ScreenManager.Instance.ContainsScreen(m_LoadingPopup))
            {
                ScreenManager.Instance.HideScreen(m_LoadingPopup);
            }
            else
            {
                AsychHideScreen(m_LoadingPopup);
            }
        }
    }
    #endregion

    #region MISC
    #endregion

    #region SERVER CONNECTION

    #region CONNECTION

    #region POPUPS


    /// <summary>
    /// The title text is fixed here rather than passed in by the caller.
    /// </summary>
    public void ShowServerConnectionPopup(Action<EServerType, object[]> aCallback, object[] aParam = null)
    {
        object[] infos = new object[]
        {
            "Select Server Connection",
            aCallback,
            aParam
        };
        ShowScreen(m_ServerConnectionPopup, infos);
    }

    #endregion

    #endregion

    #region GAME

    #region POPUPS

    public void ShowParentZonePopup(Action<bool, object[]> aCallback, object[] aParam = null)
    {
        object[] infos = new object[]
        {
            aCallback,
            aParam
        };
        ShowScreen(m_ParentZonePopup, infos);
    }

    #endregion

    #endregion

    #region MFG

    #region POPUPS
    public void ShowInternetConnectionNotAvailablePopup(Action<bool, object[]> aCallback, object[] aParam = null)
    {
        object[] infos = new object[]
        {
            aCallback,
            aParam
        };
        ShowScreen(m_InternetConnectionNotAvailablePopup, infos);
    }

    #endregion

    #endregion



    #region GAMEPLAY

    #region POPUPS

    public void ShowLeaveAppConfirmationPopup(Action<object[]> aCallback, object[] aParam = null)
    {
        object[] infos = new object[]
        {
            aCallback,
            aParam
        };
        ShowScreen(m_LeaveAppConfirmationPopup, infos);
    }

    #endregion


    #endregion
    #endregion
    /// <summary>
    /// Takes an explicit layer and starts OnScreenLoaded directly, bypassing the base ShowScreen.
    /// </summary>
    protected void ShowScreen(RData aPopup, object aInfos, ScreenManager.Layer aLayer)
    {
        CheckPopups();
        StartCoroutine(OnScreenLoaded(aPopup, aInfos, aLayer));
    }
    #endregion

    #region POPUP HANDLING

    protected override void ShowScreen(RData aPopup, object aInfos)
    {
        CheckPopups();
        base.ShowScreen(aPopup, aInfos);        
    }

    private void CheckPopups()
    {
        if (m_HideAllPopUp)
        {
            HideAllPopups();
        }
        else
        {
            m_HideAllPopUp = true;
        }
    }

    /// <summary>
    /// Hides all three popups returned by GetAllPopups, not only the most recent one.
    /// </summary>
    public void HideLastPopup()
    {
        HideAllPopups();
    }

    public bool IsPopupShown()
    {
        foreach (RData popup in GetAllPopups())
        {
            if (ScreenManager.Instance.ContainsScreen(popup))
                return true;
        }

        return false;
    }


    private void HideAllPopups()
    {
        foreach (RData popup in GetAllPopups())
        {
            if (ScreenManager.Instance.ContainsScreen(popup))
                ScreenManager.Instance.HideScreen(popup);
        }
    }

    /// <summary>
    /// Only these three popups are hidden by CheckPopups and reported by IsPopupShown. The server,
    /// parent-zone, internet and leave-app popups are not included.
    /// </summary>
    private IList<RData> GetAllPopups()
    {
        return new[]
        {
            m_LoadingPopup,
            m_DefaultConfirmation,
            m_DefaultMessage
        };
    }
    #endregion
}
