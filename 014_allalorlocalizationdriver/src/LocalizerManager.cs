/*
 * Loads one language's localized string sections from zlib-compressed, AMF3-serialized resources
 * found at "resourcePath/language/name", keeps them in memory as StringSection objects, and
 * answers lookups by guid, numeric id or index range. Sections are loaded either all at once from
 * one bundle file (LoadAllSection) or one by one (LoadSection); the two modes exclude each other
 * until ClearSection resets the flag. Setting Language reloads what was loaded, in the same mode.
 * Each returned string passes through the registered replacement tags. Init must run before
 * anything else, because it creates both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using allalor.common;
using allalor.common.log;
using allalor.common.resources;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;
using allalor.localization.driver.utils;
using SollaBex;
using Ionic.Zlib;
using UnityEngine;

/**
 * This class simply loads and store the content of one file (one language).
 * The localized data are stored/cached in RAM.
 */
namespace allalor.localization.driver
{
    public class LocalizerManager : ILocalizerManager
    {
        /// <summary>
        /// Shared instance built by the constructor alone, so its lists stay null until someone
        /// calls Init on it.
        /// </summary>
        public static ILocalizerManager Instance = new LocalizerManager();

        public string Language { get { return m_Language; } set
        {
            // Setting the same language again returns early, so it does not reload every section
            // for nothing.
            if (value == m_Language) return;
            m_Language = value;
            ApplyChangeLanguage();
        }
        }

        /// <summary>
        /// Loaded sections in load order; GetSection scans it linearly and returns the first match.
        /// </summary>
        protected List<StringSection> m_SectionList;
        /// <summary>
        /// Tags applied in list order by ExecuteReplacement; Register keeps it free of duplicates.
        /// </summary>
        protected List<IReplacementTag> m_ReplacementTagList;  //Replacement list

        /// <summary>
        /// Second path segment of every resource location, so switching it selects another language
        /// folder.
        /// </summary>
        protected string m_Language = "en";
        protected string m_ResourcePath = "Localization";

        //The current loaded version (all sections reloader)
        protected string m_AllSectionFileName = "localization_section";
        /// <summary>
        /// True only after a successful LoadAllSection; it makes LoadSection throw and tells
        /// ApplyChangeLanguage which reload path to take.
        /// </summary>
        protected bool m_LoadedAllSection = false;

        public void Init(string resourcePath)
        {
            // Re-running Init replaces both lists with fresh empty ones.
            m_ResourcePath = resourcePath; //This is the default path

            m_SectionList = new List<StringSection>();
            m_ReplacementTagList = new List<IReplacementTag>();
        }

        //will free everything, after this call the instance is no longer usefull!
        public void Dispose()
        {
            // The null checks make a second Dispose call do nothing.
            if (m_SectionList != null)
            {
                ClearSection();
                m_SectionList = null;
            }
            if (m_ReplacementTagList != null)
            {
                m_ReplacementTagList.Clear();
                m_ReplacementTagList = null;
            }
        }


        #region language

        /**
     * Go through all laoded sections and reload data with new language
     */
        protected void ApplyChangeLanguage()
        {
            if (m_LoadedAllSection)
            {
                // Reloads the bundle under the remembered file name; LoadAllSection builds the new
                // path from the language just set.
                LoadAllSection(m_AllSectionFileName);
            }
            else
            {
                // The names are collected first because ClearSection empties m_SectionList and
                // disposes its sections.
                List<string> sectionNameList = new List<string>();
                //Select all string to be reloaded
                foreach (StringSection section in m_SectionList)
                {
                    sectionNameList.Add(section.SectionData.sectionName);
                }

                //Reload
                ClearSection(); //Reload all string
                // ClearSection has reset m_LoadedAllSection, so LoadSection will not throw here; a
                // section missing in the new language fails to load and is dropped.
                foreach (string sectionName in sectionNameList)
                {
                    LoadSection(sectionName);
                }
            }
        }

        #endregion

        #region load / remove stringsection

        //This will reload all section available in the current language
        //This means that all sections already loaded will be cleared
        public bool LoadAllSection(string fileName)
        {
            // Clearing first means a missing file leaves nothing loaded and the all-section flag
            // false.
            ClearSection();

            // With the defaults this gives "Localization/en/localization_section".
            string fileLocation = m_ResourcePath + "/" + m_Language + "/" + fileName;

            TextAsset txtFile = IglooResourceLoadingWrapper.Load<TextAsset>(fileLocation);
            if (txtFile == null)
            {
                Log.Error("LocalizerManager::LoadAllSection --> Resource not found: " + fileLocation);
                return false;
            }

            byte[] fileContent = ZlibStream.UncompressBuffer(txtFile.bytes); //Much more faster than set it to string

            List<object> sectionListObj = (List<object>)AMF3.deserialize(fileContent);
            // The payload must deserialize to a list whose items are all LocalizationSection;
            // otherwise the cast throws an InvalidCastException.
            List<LocalizationSection> sectionList = sectionListObj.Cast<LocalizationSection>().ToList();

            foreach (LocalizationSection localizationSection in sectionList)
            {
                AddSection(localizationSection);
            }

            // Stored only on success, so ApplyChangeLanguage reloads the last bundle that actually
            // loaded.
            m_AllSectionFileName = fileName;
            m_LoadedAllSection = true;

            return true;
        }

        //Load one section, But previously loaded section are untouched
        public bool LoadSection(string sectionName)
        {
            if (m_LoadedAllSection)
                throw new InvalidOperationException("You should not use LoadSection if you used LoadAllSection");

            // A repeated load returns true without touching the cache; the name is matched against
            // the name stored inside the section data, not the file name.
            if (IsSectionLoaded(sectionName))
            {
                Log.Warning("LocalizerManager::LoadSection --> Section is already loaded.");
                return true;
            }

            // The section name doubles as the file name under the language folder.
            string fileLocation = m_ResourcePath + "/" + m_Language + "/" + sectionName;

            TextAsset txtFile = IglooResourceLoadingWrapper.Load<TextAsset>(fileLocation);
            if (txtFile == null)
            {
                Log.Error("LocalizerManager::LoadSection --> Resource not found: " + fileLocation);
                return false;
            }

            byte[] fileContent = ZlibStream.UncompressBuffer(txtFile.bytes); //Much more faster than set it to string
            var localizationSection = (LocalizationSection) AMF3.deserialize(fileContent);

            AddSection(localizationSection);
            return true;
        }

        public bool IsSectionLoaded(string sectionName)
        {
            StringSection section = GetSection(sectionName);
            return (section != null);
        }

        //Adding a new section to our collection
        protected void AddSection(LocalizationSection localizationSection)
        {
            // No duplicate check here, so a bundle holding two sections with one name keeps both,
            // and lookups find the earlier one.
            StringSection section = new StringSection();
            section.Init(localizationSection);
            m_SectionList.Add(section);
        }

        //will free one section (strings cached)
        public void RemoveSection(string sectionName)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                Log.Error("LocalizerManager::RemoveSection --> Section not found: " + sectionName);
                return;
            }
            // Removed from the list before disposal, so no later lookup can return the disposed
            // section.
            m_SectionList.Remove(section);
            section.Dispose();
            section = null;
        }

        //will free all loaded section / string
        protected void ClearSection()
        {
            foreach (StringSection section in m_SectionList)
            {
                section.Dispose();
            }

            m_SectionList.Clear();
            // Resetting the flag lets LoadSection be used again after a clear.
            m_LoadedAllSection = false;
        }

        protected StringSection GetSection(string sectionName)
        {
            // The requested name is lowercased and compared to stored names ignoring case.
            sectionName = sectionName.ToLower();

            // A null return means not loaded; every public caller checks for it.
            foreach (StringSection section in m_SectionList)
            {
                if (string.Equals(section.SectionData.sectionName, sectionName, StringComparison.OrdinalIgnoreCase))
                {
                    return section;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        ///  GetString function family
        /// </summary>

        #region GetString

        public string GetString(LocalizationId localizationId)
        {
            return GetString(localizationId.sectionName, localizationId.stringGuid);
        }

        public string GetString(string sectionName, string stringGuid)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                Log.Error("LocalizerManager::GetString --> Section not found: " + sectionName);
                // Falls back to the key itself, so a missing section shows the guid instead of
                // text.
                return stringGuid;
            }

            string localizedString = section.GetString(stringGuid);
            return ExecuteReplacement(localizedString);
        }

        public string GetString(string sectionName, long resourceId)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                Log.Error("LocalizerManager::GetString --> Section not found: " + sectionName);
                // Falls back to the id as decimal text, e.g. 42 gives "42".
                return resourceId.ToString();
            }

            string localizedString = section.GetString(resourceId);
            return ExecuteReplacement(localizedString);
        }

        public List<string> GetString(LocalizerIndexRange indexRange)
        {
            StringSection section = GetSection(indexRange.SectionName);
            if (section == null)
            {
                Log.Error("LocalizerManager::GetString --> String Section to not exist: " + indexRange.SectionName);

                return new List<string>();
            }

            // The replacement results are written back into the list the section returned; a null
            // list is passed on unchanged.
            List<string> localizedStringList = section.GetString(indexRange);
            if (localizedStringList != null)
            {
                for (int i = 0, count = localizedStringList.Count; i < count; i++)
                {
                    localizedStringList[i] = ExecuteReplacement(localizedStringList[i]);
                }
            }

            return localizedStringList;
        }

        #endregion

        /// <summary>
        ///  GetStringIndexRange function family
        /// </summary>

        #region GetStringIndexRange

        public LocalizerIndexRange GetStringIndexRange(string sectionName, string start)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                Log.Error("LocalizerManager::GetStringIndexRange --> String Section to not exist");

                LocalizerIndexRange defaultIndexRange = new LocalizerIndexRange();
                // Sentinel range: Start and End -1 with IsFound false, while SectionName is kept
                // so a later GetString(range) still names the section in its log.
                defaultIndexRange.Start = -1;
                defaultIndexRange.End = -1;
                defaultIndexRange.IsFound = false;
                defaultIndexRange.SectionName = sectionName;

                return defaultIndexRange;
            }

            LocalizerIndexRange indexRange = section.GetStringIndexRange(start);
            return indexRange;
        }

        #endregion

        /// <summary>
        ///  Find reverse function family
        /// </summary>

        #region Reverse functions


        public string GetStringGuid(string sectionName, string localizedString)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                // Reverse lookups throw on a missing section instead of returning a fallback
                // value.
                throw (new InvalidOperationException("LocalizerManager::GetStringGuid --> Section not found: " + sectionName));
            }

            string guid = section.GetStringGuid(localizedString);
            return guid;
        }

        public long GetResourceId(string sectionName, LocalizerIndexRange indexRange, int stringIndex)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                throw (new InvalidOperationException("LocalizerManager::GetResourceId --> Section not found: " + sectionName));
            }

            long resourceId = section.GetResourceId(indexRange, stringIndex);
            return resourceId;
        }

        public List<long> GetResourceIds(string sectionName, LocalizerIndexRange indexRange)
        {
            StringSection section = GetSection(sectionName);
            if (section == null)
            {
                throw (new InvalidOperationException("LocalizerManager::GetResourceIds --> Section not found: " + sectionName));
            }

            List<long> guid = section.GetResourceIds(indexRange);
            return guid;
        }

        #endregion

        /// <summary>
        ///  Replacement tag manipulation
        /// </summary>

        #region Replacement tag manipulation
        protected string ExecuteReplacement(string stringToReplace)
        {
            string replacedString = stringToReplace;
            // Tags run in registration order, and each one tests and changes the output of the one
            // before it, so a tag can act on text an earlier tag inserted.
            foreach (IReplacementTag replacementTag in m_ReplacementTagList)
            {
                if (replacementTag.RequiresExecutionOn(replacedString))
                {
                    replacedString = replacementTag.Execute(replacedString);
                }
            }
            return replacedString;
        }

        public void RegisterReplacementTag(IReplacementTag tag)
        {
            // IndexOf compares with Equals, so an equal tag is registered only once.
            if (m_ReplacementTagList.IndexOf(tag) == -1)
                m_ReplacementTagList.Add(tag);
        }

        public void UnregisterReplacementTag(IReplacementTag tag)
        {
            if (m_ReplacementTagList.Contains(tag))
                m_ReplacementTagList.Remove(tag);
        }

        public List<IReplacementTag> GetReplacementTagList()
        {
            // Returns a shallow copy; changing it does not change which tags are registered.
            return m_ReplacementTagList.GetRange(0, m_ReplacementTagList.Count);
        }

        #endregion
    }
}
