using System.Linq;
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
        [InlineData("AffixAction", 1)]
        [InlineData("AlphabetAction", 1)]
        [InlineData("AlphabetBlackout", 1)]
        [InlineData("AlphabetQuiz", 1)]
        [InlineData("AnimatedEverydayWords", 1)]
        [InlineData("AnswerOnYourOwn", 1)]
        [InlineData("ArtWithAPurpose", 1)]
        [InlineData("BeARecordingArtist", 1)]
        [InlineData("Blaster", 1)]
        [InlineData("BouncyBlends", 1)]
        [InlineData("BrilliantBugs", 1)]
        [InlineData("BuildAMonster", 1)]
        [InlineData("ClozePassage", 1)]
        [InlineData("ComicTalk", 1)]
        [InlineData("CompoundBreakdown", 1)]
        [InlineData("CompoundWorld", 1)]
        [InlineData("CongratulationsScreen", 1)]
        [InlineData("ContextClues", 1)]
        [InlineData("ContractionAction", 1)]
        [InlineData("ContractionCreation", 1)]
        // Its comics are written for data sets 3, 6 ... 48 only.
        [InlineData("CreateAComic", 3)]
        [InlineData("DailyConversation2", 1)]
        [InlineData("DiscoverSimilarSounds", 1)]
        [InlineData("EndOfProduct", 1)]
        [InlineData("EverydayWordsInScenes", 1)]
        [InlineData("EvidenceNeeded", 1)]
        [InlineData("ExploreEverydayWords", 1)]
        [InlineData("FigurativeFinds", 1)]
        [InlineData("FigurativelySpeaking", 1)]
        [InlineData("FireBall", 1)]
        [InlineData("FixItUp", 1)]
        [InlineData("FluentReader", 1)]
        [InlineData("FreeTheAliens", 1)]
        public void Starts(string activity, int dataset)
        {
            ProgramRun.AssertStarts(activity, dataset);
        }

        [Fact]
        public void BlasterSkippingItsIntroPlaysTheGameLoop()
        {
            // SkipIntro goes from the setup straight to the game loop (5), which speaks the first target word.
            var log = ProgramRun.Start("activity=Blaster&dataset=1&activityspecificdata=SkipIntro%3Dtrue", "await Going to interaction 5.0\nwait 60\nquit\n");
            Assert.Contains("Going to interaction 5.2", log);
            Assert.DoesNotContain("Exception", log);
        }

        [Fact]
        public void DailyConversation2StopAfterATimedOutTakeEntersPlaybackOnce()
        {
            // The first take runs into the six-second limit; the second is ended with Stop, which
            // must enter Playback (state 7) once. Screen y counts up from the stage's bottom (600).
            var log = ProgramRun.Start("activity=DailyConversation2&dataset=1",
                "await Going to interaction 1.8\nwait 1\nclick 65 495\nawait Going to interaction 2.5\nwait 1\nclick 330 90\n" +
                "await Going to interaction 7.7\nawait Going to interaction 2.5\nwait 1\nclick 330 90\n" +
                "await Going to interaction 6.6\nwait 1\nclick 440 90\nwait 8\nquit\n");
            var afterStop = log.Substring(log.IndexOf("Pressed: stop"));
            Assert.Single(afterStop.Split('\n').Where(line => line.Contains("Going to interaction 7.0")));
        }

        [Fact]
        public void FigurativelySpeakingWithoutAFastStartGoesToItsIntro()
        {
            // Data set 6 names no fast-start point, so the splash video leads to the intro (100).
            var log = ProgramRun.Start("activity=FigurativelySpeaking&dataset=6", "await Going to interaction 100.1\nquit\n");
            Assert.Contains("Going to interaction 100.1", log);
        }
    }
}
