using QuaviTix.Extensions;
using Xunit;

namespace Imagine.Activities.Tests.Core
{
    /// <summary>
    /// A text's character positions are found word by word through the words the text splits
    /// into, punctuation marks among them; each must be found where it stands.
    /// </summary>
    public class TextPositionTests
    {
        [Fact]
        public void WholeWordIndexOfFindsAPunctuationMarkRightAfterAWordButNoWordInsideAnother()
        {
            var text = "Trees are important to our town. Trees help people.";

            Assert.Equal(31, text.WholeWordIndexOf(".", 0));
            Assert.Equal(-1, text.WholeWordIndexOf("pe", 0));
        }
    }
}
