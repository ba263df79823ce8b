using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The English activities A to F, each launched from its URL with its shipped data: it reaches
    /// its first own interaction with every media name it asks for and no exception.
    /// </summary>
    public class EnglishAToFTests
    {
        [Theory]
        [InlineData("AffixAction")]
        [InlineData("AlphabetAction")]
        [InlineData("AlphabetBlackout")]
        public void Starts(string activity)
        {
            ProgramRun.AssertStarts(activity);
        }
    }
}
