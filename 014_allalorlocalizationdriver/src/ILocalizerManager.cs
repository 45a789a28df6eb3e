using System;
using System.Collections.Generic;
using allalor.common;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;

namespace allalor.localization.driver
{
    /// <summary>
    /// Disposing leaves the implementation unusable until Init is called again.
    /// </summary>
    public interface ILocalizerManager : IDisposable
    {
        string Language { get; set; }

        /// <summary>
        /// Must be called before loading. resourcePath is the root folder under which each language
        /// has its own subfolder.
        /// </summary>
        void Init(string resourcePath);

        #region load / remove stringsection

        //This will reload all section available in the current language
        //This means that all sections already loaded will be cleared
        bool LoadAllSection(string fileName);

        //Load one section, But previously loaded section are untouched
        bool LoadSection(string sectionName);

        /// <summary>
        /// Section names are matched ignoring case on the lookup side.
        /// </summary>
        bool IsSectionLoaded(string sectionName);

        //will free one section (strings cached)
        void RemoveSection(string sectionName);

        #endregion

        /// <summary>
        ///  GetString function family
        /// </summary>

        #region GetString

        string GetString(LocalizationId localizationId);
        string GetString(string sectionName, string stringGuid);
        string GetString(string sectionName, long resourceId);

        /// <summary>
        /// Returns an empty list when the section is missing.
        /// </summary>
        List<string> GetString(LocalizerIndexRange indexRange);

        #endregion

        /// <summary>
        ///  GetStringIndexRange function family
        /// </summary>

        #region GetStringIndexRange

        LocalizerIndexRange GetStringIndexRange(string sectionName, string start);

        #endregion

        /// <summary>
        ///  Find reverse function family
        /// </summary>

        #region Reverse functions

        string GetStringGuid(string sectionName, string localizedString);
        /// <summary>
        /// Throws InvalidOperationException when the section is not loaded.
        /// </summary>
        long GetResourceId(string sectionName, LocalizerIndexRange indexRange, int stringIndex);
        /// <summary>
        /// Throws InvalidOperationException when the section is not loaded.
        /// </summary>
        List<long> GetResourceIds(string sectionName, LocalizerIndexRange indexRange);

        #endregion

        /// <summary>
        ///  Replacement tag manipulation
        /// </summary>

        #region Replacement tag manipulation

        void RegisterReplacementTag(IReplacementTag tag);
        void UnregisterReplacementTag(IReplacementTag tag);
        /// <summary>
        /// Returns a copy in execution order.
        /// </summary>
        List<IReplacementTag> GetReplacementTagList();

        #endregion
    }
}
