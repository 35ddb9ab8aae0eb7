namespace App.Encryption {
    /// <summary>
    /// The matches of one search, with the input they were found in.
    /// </summary>
    internal sealed class MatchSet {
        private string input;
        private System.Text.RegularExpressions.MatchCollection matches;
        public MatchSet(string input, System.Text.RegularExpressions.MatchCollection matches) {
            this.input = input;
            this.matches = matches;
        }
        /// <summary>
        /// True when the search found anything.
        /// </summary>
        public bool HasMatches() {
            return matches.Count > 0;
        }
        /// <summary>
        /// The input with every match replaced; the replacement may name groups ($1, ${name}).
        /// </summary>
        public string ReplaceAll(string replacement) {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            int last = 0;
            foreach (System.Text.RegularExpressions.Match match in matches) {
                result.Append(input, last, match.Index - last).Append(match.Result(replacement));
                last = match.Index + match.Length;
            }
            return result.Append(input, last, input.Length - last).ToString();
        }
    }
}
