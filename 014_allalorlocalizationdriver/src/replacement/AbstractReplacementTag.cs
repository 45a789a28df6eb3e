using System;

namespace allalor.localization.driver.replacement
{
    /// <summary>
    /// Provides a base class for replacement tags.
    /// </summary>
    public abstract class AbstractReplacementTag
    {
        #region Properties
        /// <summary>
        /// Gets the replacement as this tag's content.
        /// </summary>
        /// <value>
        /// The replacement.
        /// </value>
        public string Replacement { get; private set; }
        #endregion

        #region Construction

        protected AbstractReplacementTag(string replacement)
        {
            // Null and empty are both rejected, so a tag can never delete its matched text.
            if (string.IsNullOrEmpty(replacement)) throw new ArgumentNullException("replacement");

            Replacement = replacement;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Executes replacing on the specified string.
        /// </summary>
        /// <param name="stringToReplace">The string to execute replacing on.</param>
        /// <returns>A new string with all parts replaced according to the implementing class definition.</returns>
        public abstract string Execute(string stringToReplace);
        #endregion
    }
}
