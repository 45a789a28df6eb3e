/*
 * Confirmation popup: InitInfos unpacks a six-slot object array (title, body, OK text, cancel
 * text, callback, callback params) into labels and fields. Each button handler then calls the
 * stored callback, if any, with true for OK or false for Cancel plus those params, and closes the
 * popup.
 */
using System;
using BelmeZa;
using AllalorTools;
using UnityEngine;

public class ConfirmMessagePopupSceen : PopupScreen
{

    #region PROPERTIES

    public UILabel m_TitleLabel;
    public UILabel m_OKButtonLabel;
    public UILabel m_CancelButtonLabel;

    #endregion

    #region VARIABLES

    private Action<bool, object[]> m_Callback;
    private object[] m_Params;

    #endregion

    #region BASE METHODS
    public override void InitInfos(object a_Infos)
    {
        object[] param = (object[])a_Infos;
        m_TitleLabel.text = (string) param[0];
        m_TextLabel.text = (string)param[1];
        m_OKButtonLabel.text = (string)param[2];
        // The cancel label is optional. When it is not assigned, slot 3 still holds a place in the
        // array but is not read.
        if (m_CancelButtonLabel != null)
        {
            m_CancelButtonLabel.text = (string)param[3];
        }

        m_Callback = (Action<bool, object[]>)param[4];
        m_Params = (object[])param[5];
    }

    public void OnClickOK()
    {
        if (m_Callback != null)
        {
            m_Callback(true, m_Params);
        }
        OnClickClose();
    }

    public void OnClickCancel()
    {
        if (m_Callback != null)
        {
            m_Callback(false, m_Params);
        }
        OnClickClose();
    }
    #endregion
}
