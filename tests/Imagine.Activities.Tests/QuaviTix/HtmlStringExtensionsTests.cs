using QuaviTix.Extensions;
using Xunit;

namespace Imagine.Activities.Tests.QuaviTix
{
    /// <summary>
    /// The tags a text's words are bolded, coloured and sized with.
    /// </summary>
    public class HtmlStringExtensionsTests
    {
        [Fact]
        public void TaggingAWordLeavesTheTextsOtherLettersAsTheyAre()
        {
            var result = "Die Straße ist lang.".TagWord("lang", 1, "<b>{0}</b>", true, true);

            Assert.Equal("Die Straße ist <b>lang</b>.", result.FormattedString);
        }
    }
}
