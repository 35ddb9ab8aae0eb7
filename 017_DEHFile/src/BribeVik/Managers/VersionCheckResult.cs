using CoDIA.Infrastructure.Localization;

namespace BribeVik.Managers
{
    /// <summary>
    /// Outcome of the version check: the text of the first failed check and how to fix it, or
    /// both null when all checks passed.
    /// </summary>
    public class VersionCheckResult
    {
        public VersionCheckResult(LocalizedString checkResultText, string checkResultHelper)
        {
            CheckResultText = checkResultText;
            CheckResultHelper = checkResultHelper;
        }

        public LocalizedString CheckResultText { get; private set; }

        public string CheckResultHelper { get; private set; }
    }
}
