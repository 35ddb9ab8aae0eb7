/*
 * Checks how RegexSearcher turns flag bits into regex options and how ReplaceMatches substitutes.
 */
using App.Encryption;
using Xunit;

namespace App.Tests
{
    public class RegexSearcherTests
    {
        [Fact]
        public void FlagsChooseTheOptionsAndBitOneWinsOverBitTwo()
        {
            Assert.True(new RegexSearcher("^b", 2).FindMatches("a\nb").HasMatches());
            // Flags 3 sets bits 1 and 2, yet ^b no longer matches after the newline. Bit 1's
            // single-line mode, which also lets a.b span "\n", wins over bit 2's multi-line mode.
            Assert.False(new RegexSearcher("^b", 3).FindMatches("a\nb").HasMatches());
            Assert.True(new RegexSearcher("a.b", 1).FindMatches("a\nb").HasMatches());
            Assert.True(new RegexSearcher("B", 4).FindMatches("abc").HasMatches());
            Assert.False(new RegexSearcher("B", 0).FindMatches("abc").HasMatches());
        }

        [Fact]
        public void ReplaceMatchesReplacesEveryMatchOrReturnsTheInput()
        {
            Assert.Equal("<1>-<22>", RegexSearcher.ReplaceMatches("1-22", "(\\d+)", "<$1>"));
            Assert.Equal("abc", RegexSearcher.ReplaceMatches("abc", "\\d", "x"));
        }
    }
}
