/*
 * Serializable list of per-language texts. GetText returns the entry matching the device's system
 * language, otherwise the first entry, or an empty string when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HardcodedLanguage
{
    public List<FirstLoadingContent> m_Text;

    /**
     * Get Text
     * 
     * Default return first element
     */
    public string GetText()
    {
        if (m_Text == null || m_Text.Count == 0)
        {
            return string.Empty;
        }

        SystemLanguage systemLanguage = Application.systemLanguage;

        // The first entry whose language matches wins, even if later entries share it.
        foreach(FirstLoadingContent content in m_Text)
        {
            if (content.m_SystemLanguage == systemLanguage)
            {
                return content.m_Text;
            }
        }

        // Return default (First Element)
        return m_Text[0].m_Text;
    }
}
