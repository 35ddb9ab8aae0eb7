/*
 * Turns a pattern and integer flag bits into .NET regex options, runs Regex.Matches over an input,
 * and wraps the input together with the matches in a MatchSet. The static replace helper builds a
 * searcher with flags 0.
 */
namespace App.Encryption {
    internal sealed class RegexSearcher {
        public RegexSearcher(string pattern): this(pattern, 0) {
        }
        private System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
        private string searchPattern = "";
        public RegexSearcher(string pattern, int flags) {
            options = System.Text.RegularExpressions.RegexOptions.None;
            // Bit 1 selects Singleline, and when it is set bit 2 is ignored, so flags 3 never add
            // Multiline; flags 6 give Multiline plus IgnoreCase.
            bool notSet = !((flags & 1) == 1);
            if (!notSet) {
                options |= System.Text.RegularExpressions.RegexOptions.Singleline;
            }
            else {
                notSet = !((flags & 2) == 2);
                if (!notSet) {
                    options |= System.Text.RegularExpressions.RegexOptions.Multiline;
                }
            }
            notSet = !((flags & 4) == 4);
            if (!notSet) {
                options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            }
            // Added for every flag value, including 0.
            options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
            searchPattern = pattern;
        }
        public MatchSet FindMatches(string input) {
            return new MatchSet(input, System.Text.RegularExpressions.Regex.Matches(input, searchPattern, options));
        }
        public static string ReplaceMatches(string input, string pattern, string replacement) {
            // Flags 0 mean case-sensitive matching with only CultureInvariant set.
            RegexSearcher searcher = new RegexSearcher(pattern, 0);
            MatchSet matches = searcher.FindMatches(input);
            // When HasMatches() is false, the input comes back unchanged.
            if (!matches.HasMatches()) {
                return input;
            }
            else return matches.ReplaceAll(replacement);
        }
    }
}
