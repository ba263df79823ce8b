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
        [InlineData("AlphabetQuiz")]
        [InlineData("AnimatedEverydayWords")]
        [InlineData("AnswerOnYourOwn")]
        [InlineData("ArtWithAPurpose")]
        [InlineData("BeARecordingArtist")]
        [InlineData("Blaster")]
        [InlineData("BouncyBlends")]
        [InlineData("BrilliantBugs")]
        [InlineData("BuildAMonster")]
        [InlineData("ClozePassage")]
        [InlineData("ComicTalk")]
        [InlineData("CompoundBreakdown")]
        [InlineData("CompoundWorld")]
        [InlineData("CongratulationsScreen")]
        [InlineData("ContextClues")]
        public void Starts(string activity)
        {
            ProgramRun.AssertStarts(activity);
        }
    }
}
