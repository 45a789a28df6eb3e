/*
 * Contract for a transform applied to localized strings when it applies.
 */
namespace allalor.localization.driver.replacement
{
    public interface IReplacementTag
    {
        string Execute(string stringToReplace);
        bool RequiresExecutionOn(string stringToReplace);

        string Replacement { get; }
    }
};
