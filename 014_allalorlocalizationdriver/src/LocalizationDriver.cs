using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using allalor.common.patterns;
using allalor.localization.driver.configuration;
using allalor.localization.driver.loaders;
using allalor.localization.driver.replacement;
using Object = UnityEngine.Object;

namespace allalor.localization.driver
{
    using allalor.localization.driver.messaging;
    using Debug = allalor.common.log.Log;
    /// <summary>
    /// Entry point for Allalor Localization Driver.
    /// </summary>
    public class LocalizationDriver : Singleton<LocalizationDriver>
    {
        #region Constants

        public const string DefaultLanguage = "en";

        #endregion

        #region Delegates and events

        public event Action OnLanguageChangeInProgress = () => { };
        public event OnLanguageChangeDelegate OnLanguageChanged = (previousLanguage, newLanguage) => { };
        public event OnLanguageChangeFailedDelegate OnLanguageChangeFailure = (previousLanguage, newLanguage, sectionName) => { };
        public event OnSectionLoadedDelegate OnSectionLoaded = section => { };

        public delegate void OnLanguageChangeDelegate(string previousLanguage, string newLanguage);
        public delegate void OnLanguageChangeFailedDelegate(string previousLanguage, string newLanguage, string failedSectionOrFileName);
        public delegate void OnSectionLoadedDelegate(LocalizationSection loadedSection);

        #endregion

        #region Fields

        private readonly HashSet<AbstractReplacementTag> _replacementTags = new HashSet<AbstractReplacementTag>();
        private readonly Dictionary<string, StringSection> _loadedSectionsByName = new Dictionary<string, StringSection>();
        private readonly List<string> _loadedFileNames = new List<string>();

        private string _currentLanguage = DefaultLanguage;

        #endregion

        #region Properties

        public IEnumerable<AbstractReplacementTag> ReplacementTags
        {
            get { return _replacementTags; }
        }

        public LocalizationLoader Loader { get; set; }

        public string Language
        {
            get { return _currentLanguage; }
            set
            {
                // Setting the same language is a no-op and raises no events; this check comes
                // before the null check, so it also silently accepts a value equal to the current
                // one.
                if (_currentLanguage == value)
                {
                    return;
                }

                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                if (LanguageChangeInProgress)
                {
                    throw new InvalidOperationException("Cannot change the language when another language change is in progress.");
                }

                // Subscribers hear about the change before the flag is set and before
                // _currentLanguage changes, so during this event Language still returns the
                // previous value.
                OnLanguageChangeInProgress();
                LanguageChangeInProgress = true;
                var previousLanguage = _currentLanguage;

                _currentLanguage = value;
                ReloadSectionsForLanguageChange(previousLanguage);
            }
        }

        public IEnumerable<StringSection> LoadedSections
        {
            get { return _loadedSectionsByName.Values; }
        }

        public IEnumerable<string> LoadedSectionNames
        {
            get { return LoadedSections.Select(section => section.SectionData.sectionName); }
        }

        public LocalizationDriverConfiguration Config { get; set; }

        public bool LanguageChangeInProgress { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Private constructor: instances are meant to come only through the Singleton base.
        /// </summary>
        private LocalizationDriver()
        {
            Config = LocalizationDriverConfiguration.Default;
            Loader = new UnityResourcesLocalizationLoader();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs the reload after _currentLanguage already holds the new language, so the loader
        /// fetches the new translations under the old names. The names are copied first because the
        /// dictionary is disposed and cleared before any load starts.
        /// </summary>
        private void ReloadSectionsForLanguageChange(string previousLanguage)
        {
            // In single file mode the files are loaded again: a section there has no file of its own.
            var loadedSectionNames = Config.SingleFileMode ? _loadedFileNames.ToArray() : LoadedSectionNames.ToArray();

            foreach (var keyValuePair in _loadedSectionsByName)
            {
                keyValuePair.Value.Dispose();
            }

            _loadedSectionsByName.Clear();

            // With nothing loaded, no callback would ever run, so completion has to be signalled
            // here or the in-progress flag would stay set.
            if (loadedSectionNames.Length == 0)
            {
                OnLanguageChanged(previousLanguage, _currentLanguage);
                LanguageChangeInProgress = false;
                return;
            }

            var loadedCount = 0;
            foreach (var name in loadedSectionNames)
            {
                // The loader is expected to end up calling AddSection, which puts the reloaded
                // section back into _loadedSectionsByName under its name.
                Load(name, success =>
                {
                    if (!success)
                    {
                        OnLanguageChangeFailure(previousLanguage, _currentLanguage, name);
                    }

                    // Counts successes and failures alike, so OnLanguageChanged fires and the
                    // in-progress flag clears even when some sections failed. If a loader never
                    // invokes the callback for some name, LanguageChangeInProgress stays true and
                    // later language changes throw.
                    if (++loadedCount == loadedSectionNames.Length)
                    {
                        OnLanguageChanged(previousLanguage, _currentLanguage);
                        LanguageChangeInProgress = false;
                    }
                });
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Clears all settings, replacement tags and loaded strings.
        /// </summary>
        public void Reset()
        {
            // Unlike a language change, Reset raises no events, clears the tags, and does not
            // touch the current language.
            Config = LocalizationDriverConfiguration.Default;

            _replacementTags.Clear();
            foreach (var keyValuePair in _loadedSectionsByName)
            {
                keyValuePair.Value.Dispose();
            }

            _loadedSectionsByName.Clear();
            _loadedFileNames.Clear();
        }

        /// <summary>
        /// Manually adds the given <see cref="LocalizationSection"/> to the Localization Driver.
        /// This will <see cref="OnSectionLoaded"/> that the section was loaded.
        /// </summary>
        /// <param name="localizationSection">The <see cref="LocalizationSection"/> that needs to be loaded into the system.</param>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="localizationSection"/> is null.</exception>
        public void AddSection(LocalizationSection localizationSection)
        {
            if (localizationSection == null)
            {
                throw new ArgumentNullException("localizationSection");
            }

            // A section with the same name replaces the old one. The old StringSection is removed
            // without being disposed here.
            if (_loadedSectionsByName.ContainsKey(localizationSection.sectionName))
            {
                Debug.Warning("Replacing existing LocalizationSection with name '{0}'.", localizationSection.sectionName);
                _loadedSectionsByName.Remove(localizationSection.sectionName);
            }

            _loadedSectionsByName.Add(localizationSection.sectionName, new StringSection(localizationSection));
            Debug.Info("Loaded '{0}' section.", localizationSection.sectionName);
            OnSectionLoaded(localizationSection);
        }

        /// <summary>
        /// Gets the <see cref="StringSection"/> with the given section name, if the section has been loaded.
        /// </summary>
        /// <param name="sectionName">The section that should be retrieved.</param>
        /// <param name="section">The <see cref="StringSection"/> if found.</param>
        /// <returns>True if the section has been found.</returns>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="sectionName"/> is null or empty string.</exception>
        private bool TryGetSection(string sectionName, out StringSection section)
        {
            if (string.IsNullOrEmpty(sectionName))
            {
                throw new ArgumentNullException("sectionName");
            }

            return _loadedSectionsByName.TryGetValue(sectionName, out section);
        }

        /// <summary>
        /// Attempts to get a particular string.
        /// </summary>
        /// <param name="localizationId">The <see cref="LocalizationId"/> containing the information needed to find the string.</param>
        /// <returns>The localized string.</returns>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="localizationId"/> is null.</exception>
        public string GetString(LocalizationId localizationId)
        {
            if (localizationId == null)
            {
                throw new ArgumentNullException("localizationId");
            }

            return GetString(localizationId.sectionName, localizationId.stringGuid);
        }

        /// <summary>
        /// Attempts to get a particular string.
        /// </summary>
        /// <param name="sectionName">The section that the string should be retrieved for.</param>
        /// <param name="stringGuid">The unique string guid used in the localization file.</param>
        /// <returns>The localized string.</returns>
        public string GetString(string sectionName, string stringGuid)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                // A missing section logs an error and returns the guid itself instead of throwing,
                // so the caller shows the key rather than crashing.
                return stringGuid;
            }

            var localizedString = section.GetString(stringGuid);
            return ExecuteReplacement(localizedString);
        }

        /// <summary>
        /// Attempts to get a particular string using a resource id.
        /// </summary>
        /// <param name="sectionName">The section the string should be retrieved from.</param>
        /// <param name="resourceId">The resource id for this string.</param>
        /// <returns>The localized string.</returns>
        public string GetString(string sectionName, long resourceId)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                // Falls back to the id as text; the invariant culture keeps it free of
                // culture-specific formatting.
                return resourceId.ToString(CultureInfo.InvariantCulture);
            }

            var localizedString = section.GetString(resourceId);
            return ExecuteReplacement(localizedString);
        }

        /// <summary>
        /// Gets a list of all strings knows by the given range of indexes.
        /// </summary>
        /// <param name="indexRange">The range of indexes that needs to be retrieved.</param>
        /// <returns>A list of localized strings.</returns>
        public IEnumerable<string> GetString(LocalizerIndexRange indexRange)
        {
            StringSection section;
            if (!TryGetSection(indexRange.SectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", indexRange.SectionName);
                return Enumerable.Empty<string>();
            }

            var localizedStrings = section.GetString(indexRange);
            // Replacement is deferred, so tags run each time the result is enumerated, using
            // whatever tags are registered at that moment.
            return localizedStrings.Select(ExecuteReplacement);
        }

        public LocalizerIndexRange GetStringIndexRange(string sectionName, string prefix)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                // Mirrors the not-found state of a fresh LocalizerIndexRange: Start and End -1, so
                // Length is 0 and IsValid is false.
                return new LocalizerIndexRange
                {
                    Start = -1,
                    End = -1,
                    IsFound = false,
                    SectionName = sectionName,
                };
            }

            return section.GetStringIndexRange(prefix);
        }

        public string GetStringGuid(string sectionName, string localizedString)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                return string.Empty;
            }

            return section.GetStringGuid(localizedString);
        }

        public long GetResourceId(string sectionName, LocalizerIndexRange indexRange, int stringIndex)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                // long.MinValue marks an unloaded section, since any real id could be a legitimate
                // value.
                return long.MinValue;
            }

            return section.GetResourceId(indexRange, stringIndex);
        }

        public IEnumerable<long> GetResourceIds(string sectionName, LocalizerIndexRange indexRange)
        {
            StringSection section;
            if (!TryGetSection(sectionName, out section))
            {
                Debug.Error("Section '{0}' is not loaded.", sectionName);
                return Enumerable.Empty<long>();
            }

            return section.GetResourceIds(indexRange);
        }

        /// <summary>
        /// Replaces any tags in the given <paramref name="stringToReplace"/>.
        /// </summary>
        /// <param name="stringToReplace">The string that needs replacement.</param>
        /// <returns>The string passed in that has been manipulated.</returns>
        private string ExecuteReplacement(string stringToReplace)
        {
            // Tags run one after another, each on the previous tag's output. HashSet order is not
            // defined, so tags whose replacements interact may apply in any order.
            return _replacementTags.Aggregate(stringToReplace, (curr, tag) => tag.Execute(curr));
        }

        /// <summary>
        /// Adds the given <paramref name="tag"/> that allows custom replacement in strings that pass through this driver.
        /// </summary>
        /// <param name="tag">The <see cref="AbstractReplacementTag"/> that executes custom replacements.</param>
        /// <returns>True if the tag was added.</returns>
        public bool AddReplacementTag(AbstractReplacementTag tag)
        {
            return _replacementTags.Add(tag);
        }

        /// <summary>
        /// Removes the given  <paramref name="tag"/> from the replacement process.
        /// </summary>
        /// <param name="tag">The <see cref="AbstractReplacementTag"/> that needs to be removed.</param>
        /// <returns>True if the tag was removed.</returns>
        public bool RemoveReplacementTag(AbstractReplacementTag tag)
        {
            return _replacementTags.Remove(tag);
        }

        /// <summary>
        /// Loads a section with the given name.
        /// </summary>
        /// <param name="sectionName">The name of the section that needs to be loaded.</param>
        /// <param name="onLoadComplete">Optional completion event handler that will be called once loading is complete.</param>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="sectionName"/> is null or empty string.</exception>
        /// <exception cref="InvalidOperationException">Raised if this LocalizationDriver is not running in multi file mode.</exception>
        public void LoadSection(string sectionName, Action<bool> onLoadComplete = null)
        {
            // Sections can only be loaded by name in multi-file mode; LoadFile enforces the
            // opposite rule.
            if (Config.SingleFileMode)
            {
                throw new InvalidOperationException("Cannot load specific sections when running in 'SingleFileMode', check your configs.");
            }

            Load(sectionName, onLoadComplete);
        }

        /// <summary>
        /// Loads a section with the given file name.
        /// </summary>
        /// <param name="fileName">The name of the file (without extension) that needs to be loaded.</param>
        /// <param name="onLoadComplete">Optional completion event handler that will be called once loading is complete.</param>
        /// <exception cref="ArgumentNullException">Raised if <paramref name="fileName"/> is null or an empty string.</exception>
        /// <exception cref="InvalidOperationException">Raised if this LocalizationDriver is not running in single file mode.</exception>
        public void LoadFile(string fileName, Action<bool> onLoadComplete = null)
        {
            if (!Config.SingleFileMode)
            {
                throw new InvalidOperationException("Cannot load single file when not running in 'SingleFileMode', check your configs.");
            }

            Load(fileName, onLoadComplete);
            if (!_loadedFileNames.Contains(fileName))
            {
                _loadedFileNames.Add(fileName);
            }
        }

        private void Load(string sectionOrFileName, Action<bool> onLoadComplete)
        {
            // Both LoadSection and LoadFile validate their name here, after their mode check, so a
            // mode mismatch is reported before an empty name.
            if (string.IsNullOrEmpty(sectionOrFileName))
            {
                throw new ArgumentNullException("sectionOrFileName");
            }

            // Loader is read once into a local so the null check and the call use the same
            // instance even if the property is reassigned.
            var loader = Loader;
            if (loader == null)
            {
                throw new InvalidOperationException("'Loader' needs to be set in order to load files/sections.");
            }

            // The loader always receives a non-null callback, so it never needs to check for one.
            loader.StartLoad(this, sectionOrFileName, onLoadComplete ?? (b => { }));
        }

        #endregion
    }
}
