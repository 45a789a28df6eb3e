/*
 * Wraps LocalizationDriver. Load points the driver at the "Localization" resource path, applies
 * the selected language from TGameLanguageHelper and loads every LocalizationSection once. The
 * static and instance GetString methods look up text by section and id and pass it through
 * PostProcessString, which fills in parameters and masks the text while the "*" language is
 * selected. Before Load, every lookup logs NOT_LOADED_ERROR_MESSAGE and returns it in place of
 * text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using allalor.localization.driver;
using allalor.common.patterns;


public class Localizer
{
    private const string DEBUG_GAME_LANGUAGE = "*";
    private const string NOT_LOADED_ERROR_MESSAGE = "LOCALIZATION_NOT_LOADED_YET";

    /// <summary>
    /// Set once by Load and never reset, so later Load calls do nothing.
    /// </summary>
    private static bool m_IsLoaded = false;
    
    // Params in localized string
    private static string PARAM_OPEN_BRACE = "{";
    private static string PARAM_CLOSE_BRACE = "}";
    
    protected string m_Id;
    protected LocalizationSection m_Section;

    /// <summary>
    /// Binds a section and an id so the text can be read later through GetString or ToString.
    /// </summary>
    public Localizer(LocalizationSection aSection, string aId)
    {
        m_Id = aId;
        m_Section = aSection;
    }

    public static void Load()
    {
        if (m_IsLoaded == false)
        {
            LocalizationDriver.Instance.Config.BaseResourcePath = "Localization";
            ChangeLanguageManager();

            // Each enum value's name is used as the section name given to the driver.
            foreach (LocalizationSection section in Enum.GetValues(typeof(LocalizationSection)))
            {
                LocalizationDriver.Instance.LoadSection(section.ToString(), null);
            }
            m_IsLoaded = true;
        }
    }
    public static string GetString(LocalizationSection a_Section, string aID, string[] aParams = null)
    {
        if (m_IsLoaded == false)
        {
            Debug.LogError(NOT_LOADED_ERROR_MESSAGE);
            return NOT_LOADED_ERROR_MESSAGE;
        }
        
        // Get the localized string from LocalizationDriver
        string baseString = LocalizationDriver.Instance.GetString(a_Section.ToString(), aID);

        return PostProcessString(baseString, aParams);
    }
    
    public static string GetString(LocalizationSection a_Section, long aID, string[] aParams = null)
    {
        if (m_IsLoaded == false)
        {
            Debug.LogError(NOT_LOADED_ERROR_MESSAGE);
            return NOT_LOADED_ERROR_MESSAGE;
        }

        // Get the localized string from LocalizationDriver
        string baseString = LocalizationDriver.Instance.GetString(a_Section.ToString(), aID);

        return PostProcessString(baseString, aParams);
    }
    
    public static string GetString(LocalizationContent aContent, string[] aParams = null)
    {
        if (m_IsLoaded == false)
        {
            Debug.LogError(NOT_LOADED_ERROR_MESSAGE);
            return NOT_LOADED_ERROR_MESSAGE;
        }

        // Get the localized string from LocalizationDriver
        string baseString = LocalizationDriver.Instance.GetString(aContent.m_Section.ToString(), aContent.m_LocalizationId);

        return PostProcessString(baseString, aParams);
    }
    
    /// <summary>
    /// string.Format fills placeholders such as {0} from aParams, so "Level {0}" with ["3"] gives
    /// "Level 3". A placeholder index beyond aParams makes string.Format throw FormatException.
    /// </summary>
    private static string PostProcessString(string aString, string[] aParams = null)
    {
        // If the string has params (not null), set it in the string
        if (aParams != null)
        {
            aString = string.Format(aString, aParams);
        }

        if (CurrentLanguage == DEBUG_GAME_LANGUAGE)
        {
            // Replaces every character with an asterisk while keeping the length, so "Hello"
            // becomes "*****".
            aString = new string('*', aString.Length);
        }

        return aString;
    }
    
    /// <summary>
    /// Returns the localized text with no parameters.
    /// </summary>
    public override string ToString()
    {
        return GetString();
    }
    
    public string GetString(string[] aParams = null)
    {
        if (m_IsLoaded == false)
        {
            Debug.LogError(NOT_LOADED_ERROR_MESSAGE);
            return NOT_LOADED_ERROR_MESSAGE;
        }
        
        // Get the localized string from LocalizationDriver
        string baseString = LocalizationDriver.Instance.GetString(m_Section.ToString(), m_Id);

        return PostProcessString(baseString, aParams);
    }
    
    private static string SetParamInString(string aBaseString, string[] aParams)
    {
        for (int i = 0; i < aParams.Length; i++)
        {
            string tag = PARAM_OPEN_BRACE + i + PARAM_CLOSE_BRACE;
            if (aBaseString.IndexOf(tag) == -1)
            {
                break;
            }
            aBaseString = aBaseString.Replace(tag, aParams[i]);
        }

        return aBaseString;
    }

    private static void ChangeLanguageManager()
    {
        LocalizationDriver.Instance.Language = CurrentLanguage;
    }

    /// <summary>
    /// The driver's language changes only when the helper accepts the name and the name is not "*".
    /// Selecting "*" keeps the driver on its previous language while PostProcessString masks the
    /// text.
    /// </summary>
    public static void SetLanguage(string aLanguageShortName)
    {
        bool result = TGameLanguageHelper.SetSelectedLanguage( aLanguageShortName );
        if( result == true && aLanguageShortName != "*" )
        {
            ChangeLanguageManager();
        }
    }

    /// <summary>
    /// Read through to TGameLanguageHelper on every access.
    /// </summary>
    public static string CurrentLanguage
    {
        get { return TGameLanguageHelper.SelectedGameLanguage; }   
    }
    
    public static List<string> GetAllLanguage()
    {
        return TGameLanguageHelper.GetAllLanguageShortName();
    }   
}
