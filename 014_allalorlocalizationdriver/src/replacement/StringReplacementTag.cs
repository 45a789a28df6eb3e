/*
 * Swaps each literal, case-sensitive occurrence of a fixed tag for the base class's replacement
 * text.
 */
using System;

namespace allalor.localization.driver.replacement
{
    public class StringReplacementTag : AbstractReplacementTag
    {
        #region Properties

        public string TagToReplace { get; private set; }
        #endregion

        #region Construction

        public StringReplacementTag(string tagToReplace, string replacement)
            : base(replacement)
        {
            TagToReplace = tagToReplace;
        }
        #endregion

        #region Methods

        public override string Execute(string stringToReplace)
        {
            // String.Replace returns a new string: tag "{n}" with replacement "Bob" turns "Hi {n}"
            // into "Hi Bob".
            return stringToReplace.Replace(TagToReplace, Replacement);
        }
        #endregion
    }
}
