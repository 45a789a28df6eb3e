using System;
using System.Text.RegularExpressions;

namespace allalor.localization.driver.replacement
{
    /// <summary>
    /// Represents a replacement that searches a localized text for tags matching a regular expression and replaces those tags with a pre-defined replacement string.
    /// </summary>
    public class RegExpReplacementTag : AbstractReplacementTag
    {
        #region Properties
        /// <summary>
        /// Gets the regular expression that defines which tags to replace within strings.
        /// </summary>
        /// <value>
        /// The tag to replace.
        /// </value>
        public Regex TagToReplace { get; private set; }
        #endregion

        #region Construction

        /// <summary>
        /// tagToReplace is not checked here; a null value fails only when Execute runs.
        /// </summary>
        public RegExpReplacementTag(Regex tagToReplace, string replacement)
            : base(replacement)
        {
            TagToReplace = tagToReplace;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Executes the replacing on the specified string.
        /// </summary>
        /// <param name="stringToReplace">The string to execute replacing on.</param>
        /// <returns>
        /// A new string where the tag was replaced by it's defined replacement definition.
        /// </returns>
        public override string Execute(string stringToReplace)
        {
            // Replaces every match; "$" sequences in Replacement are treated as substitution
            // patterns by Regex.Replace.
            return TagToReplace.Replace(stringToReplace, Replacement);
        }
        #endregion
    }
}
