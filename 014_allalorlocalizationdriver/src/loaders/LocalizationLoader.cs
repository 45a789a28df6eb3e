using System;
using System.Collections.Generic;
using System.Linq;
using SollaBex;
using Ionic.Zlib;

namespace allalor.localization.driver.loaders
{
    using allalor.localization.driver.messaging;
    /// <summary>
    /// Provides a base class for localization loaders that deal with loading and deserialization of localization data.
    /// </summary>
    public abstract class LocalizationLoader
    {
        /// <summary>
        /// Loads the specified section (or file in case of multi-section localization files).
        /// </summary>
        /// <param name="driver">The loading driver instance.</param>
        /// <param name="sectionOrFileName">Name of the section.</param>
        /// <param name="onSectionLoaded">Action to invoke if section file has been successfully loaded.</param>
        /// <param name="onLoadComplete">Action to invoke if loading of section file finished.</param>
        protected abstract void Load(LocalizationDriver driver, string sectionOrFileName, Action<LocalizationSection> onSectionLoaded, Action<bool> onLoadComplete);

        /// <summary>
        /// Performs the actual loading for the specified driver.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="sectionOrFileName">Name of the section.</param>
        internal void StartLoad(LocalizationDriver driver, string sectionOrFileName, Action<bool> onLoadComplete)
        {
            Load(driver, sectionOrFileName, driver.AddSection, onLoadComplete);
        }

        /// <summary>
        /// Builds the actual resource path used for loading.
        /// </summary>
        /// <param name="loadingDriver">The driver whose language and configuration define the path.</param>
        /// <returns>The resource path of the section or file.</returns>
        protected virtual string BuildPath(LocalizationDriver loadingDriver, string sectionOrFileName)
        {
            string language = loadingDriver.Language;
            string basePath = loadingDriver.Config.BaseResourcePath;

            // A null or empty base path drops the leading segment: "en/menu" instead of
            // "Localization/en/menu".
            if (string.IsNullOrEmpty(basePath))
                return string.Format("{0}/{1}", language, sectionOrFileName);

            return string.Format("{0}/{1}/{2}", basePath, language, sectionOrFileName);
        }

        /// <summary>
        /// Deserializes the localization file content and returns all sections containing in that file.
        /// </summary>
        /// <param name="fileContent">The file content.</param>
        /// <returns>All sections contained in the file with the provided content.</returns>
        protected virtual IEnumerable<LocalizationSection> DeserializeLocalizationFile(byte[] fileContent)
        {
            // deserialize data
            byte[] data = ZlibStream.UncompressBuffer(fileContent);
            // The file is zlib-compressed AMF3 data, which holds either one section or a list of
            // sections.
            object localizationData = AMF3.deserialize(data);

            List<object> objList = localizationData as List<object>;
            if (objList != null)
            {
                // Cast is lazy; an element that is not a LocalizationSection throws only when
                // enumerated.
                return objList.Cast<LocalizationSection>();
            }

            // If the payload is neither a list nor a section, this yields a single null element.
            return new[] { localizationData as LocalizationSection };
        }
    }
}
