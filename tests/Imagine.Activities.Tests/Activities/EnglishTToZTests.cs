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
