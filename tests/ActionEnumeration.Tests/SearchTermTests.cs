using Tordaza.BowTieXP.Data;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class SearchTermTests
    {
        [Fact]
        public void FilterTextSplitsIntoTermsAndPhrases()
        {
            // The repeated term drops out; an unclosed quote leaves its words as separate terms.
            Assert.Equal(new[] { "pump", "gas leak", "valve" }, QueryParser.GetSearchTerms("pump \"gas leak\" valve pump"));
            Assert.Equal(new[] { "x", "y", "z" }, QueryParser.GetSearchTerms("x \"y z"));
        }
    }
}
