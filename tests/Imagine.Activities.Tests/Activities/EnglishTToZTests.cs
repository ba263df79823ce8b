using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The English activities T to Z, each launched from its URL with its shipped data: it reaches
    /// its first own interaction with every media name it asks for and no exception.
    /// </summary>
    public class EnglishTToZTests
    {
        [Fact]
        public void TimeToReadStartsTheGlossaryTimeOut()
        {
            // The open glossary goes on past step 8.5 to start its time-out at 8.6 and waits at
            // 8.7, where the test closes it.
            var log = ProgramRun.Start("activity=Test_TimeToRead&dataset=1", string.Empty, 240);
            Assert.Contains("Going to interaction 8.6", log);
            Assert.Contains("Final result: True", log);
        }

        [Theory]
        [InlineData("TextExpert")]
        [InlineData("TextExplorer")]
        [InlineData("TextTypes")]
        [InlineData("ThemeSong")]
        [InlineData("TimeSeekers")]
        [InlineData("TimeSeekers2")]
        [InlineData("TimeToRead")]
        [InlineData("TuneIn")]
        [InlineData("TutorialScrollAndMultipleCorrect")]
        [InlineData("TutorialSelectableTable")]
        [InlineData("TypesOfEvidence")]
        [InlineData("UnderstandingContext")]
        [InlineData("UnderstandWhatIRead")]
        [InlineData("UnderwaterAdventure")]
        [InlineData("VocabDash")]
        [InlineData("VocrabIsland")]
        [InlineData("VowelDrop")]
        [InlineData("WhatShouldYouSay")]
        [InlineData("WhatsTheProblem")]
        [InlineData("WhatsTheStory")]
        [InlineData("WhatsYourEvidence")]
        [InlineData("WordAlert")]
        [InlineData("WordATron")]
        [InlineData("WordChop")]
        [InlineData("WordCup")]
        [InlineData("WordMaze")]
        [InlineData("WordSurvivor")]
        [InlineData("WordVideos")]
        [InlineData("WordWarehouse")]
        [InlineData("YakkityYak")]
        [InlineData("YourTurnToTalk")]
        [InlineData("ActivityFrameworkTester")]
        [InlineData("ComponentTester")]
        public void Starts(string activity)
        {
            ProgramRun.AssertStarts(activity);
        }
    }
}
