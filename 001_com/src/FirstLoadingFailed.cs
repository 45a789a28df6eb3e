/*
 * Shows an error screen after a failed first load. Init picks the title, message and button text
 * for the device language, then allows one reload, which hides the screen and loads the configured
 * scene. Each text list falls back to its first entry when no language matches, and to a
 * configured default when the chosen text is empty.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class FirstLoadingFailed : UIScreen
{
    public RData m_SceneToReload;
    public UILabel m_Label;
    public UILabel m_LabelTitle;
    public UILabel m_LabelButton;
    public List<FirstLoadingContent> m_DefaultMessage;
    public List<FirstLoadingErrorContent> m_ErrorText;
    public List<FirstLoadingContent> m_OtherLanguageButton;
    public List<FirstLoadingContent> m_TitleText;
    public string m_DefaultTextButton;
    public string m_DefaultTitle;

    private bool m_CanReload;

    public void Init(PreloaderErrorCodes aErrorCode)
    {
        DisplayTextTitle();
        DisplayText(aErrorCode);
        DisplayTextButton();
        m_CanReload = true;
    }


    /// <summary>
    /// Returns the entry for the system language, or else the first entry, so every list must hold
    /// at least one item.
    /// </summary>
    private string GetLanguageInList(List<FirstLoadingContent> aList)
    {
        foreach(FirstLoadingContent text in aList)
        {
            if(text.m_SystemLanguage == Application.systemLanguage)
            {
                return text.m_Text;
            }
        }
        return aList[0].m_Text;
    }

    private void DisplayTextTitle()
    {
        string title = GetLanguageInList(m_TitleText);
        if (title == string.Empty)
        {
            title = m_DefaultTitle;
        }
        m_LabelTitle.text = title;
    }

    private void DisplayText(PreloaderErrorCodes aErrorCode)
    {
        string message = string.Empty;
        // The loop does not stop at a match, so if two entries share the error code the later one
        // wins.
        foreach (FirstLoadingErrorContent messageContent in m_ErrorText)
        {
            if(messageContent.m_ErrorCode == aErrorCode)
            {
                message = GetLanguageInList(messageContent.m_TextContent);
            }
        }
        
        if(message == string.Empty)
        {
            // With no usable text for the code, the default message gets the numeric code
            // appended; for example, code 3 gives "<default> (3)".
            message = GetLanguageInList(m_DefaultMessage) + " (" + (int)aErrorCode + ")";
        }
        m_Label.text = message;
    }

    private void DisplayTextButton()
    {
        string buttonText = GetLanguageInList(m_OtherLanguageButton);
        if (buttonText == string.Empty)
        {
            buttonText = m_DefaultTextButton;
        }
        m_LabelButton.text = buttonText;
    }

    public void ReloadGame()
    {
        // m_CanReload is set only by Init and cleared here, so repeated presses start one level
        // change.
        if(m_CanReload == true)
        {
            m_CanReload = false;
            ScreenManager.Instance.HideScreen(this);
            ScreenManager.Instance.ChangeLevel(m_SceneToReload);
        }
    }
}
