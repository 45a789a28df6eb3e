/*
 * Single-button message popup: InitInfos reads a five-slot object array (title, body, button text,
 * callback, params), and OnClickOK hands the stored params to the callback, if any, before
 * closing.
 */
using System;
using BelmeZa;
using AllalorTools;
using UnityEngine;

public class DefaultMessagePopupSceen : PopupScreen
{

    #region PROPERTIES

    public UILabel m_TitleLabel;
    public UILabel m_ButtonLabel;

    #endregion

    #region VARIABLES

    private Action<object[]> m_Callback;
    private object[] m_Params;

    #endregion

    #region BASE METHODS
    /// <summary>
    /// Only slots 0 to 4 are read. Any extra slot, such as the trailing true that
    /// PopupManager.ShowDefaultMessagePopup adds, is ignored.
    /// </summary>
    public override void InitInfos(object a_Infos)
    {
        object[] param = (object[])a_Infos;
        m_TitleLabel.text = (string)param[0];
        m_TextLabel.text = (string)param[1];
        m_ButtonLabel.text = (string)param[2];

        m_Callback = (Action<object[]>)param[3];
        m_Params = (object[])param[4];
    }

    public void OnClickOK()
    {
        if (m_Callback != null)
        {
            m_Callback(m_Params);
        }
        OnClickClose();
    }
    #endregion
}
