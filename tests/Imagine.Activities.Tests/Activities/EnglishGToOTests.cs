using System;
using System.Globalization;
using System.Linq;
using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The English activities G to O, each launched from its URL with its shipped data: it reaches
    /// its first own interaction with every media name it asks for and no exception.
    /// </summary>
    public class EnglishGToOTests
    {
        [Fact]
        public void IntroToMainIdeaLightsTheBatsDiagramOfDataSet3()
        {
            // Data set 3 loads only the main box and details 1 and 2 of the bats diagram; once the
            // book is read, step 16.10 lights those and the lesson goes on.
            var log = ProgramRun.Start("activity=IntroToMainIdea&dataset=3", "await Going to interaction 16.11\nquit\n", 240);
            Assert.Contains("Going to interaction 16.11", log);
        }

        [Fact]
        public void ListenUpPlaysItsMidQuizAnimation()
        {
            // One question, picked at random, goes to the animation (state 10) from its step 4.1.
            var log = ProgramRun.Start("activity=Test_ListenUp&dataset=1", "await Going to interaction 9.0\nquit\n", 300);
            var steps = log.Split('\n').Where(line => line.Contains("Going to interaction")).ToList();
            Assert.Contains(steps.Zip(steps.Skip(1)), step => step.First.EndsWith(" 4.1...") && step.Second.EndsWith(" 10.0..."));
        }

        [Theory]
        [InlineData("GalacticGoal", 1)]
        [InlineData("GoForTheGold", 1)]
        [InlineData("HowToReadAStory", 1)]
        [InlineData("IdentifyRhymingWords", 1)]
        [InlineData("IntroductionToPointsAndReasons", 1)]
        [InlineData("IntroductionToRhyme", 1)]
        [InlineData("IntroToFablesAndFolktales", 1)]
        [InlineData("IntroToInferentialQuestions", 1)]
        [InlineData("IntroToLiteralQuestions", 2)]
        [InlineData("IntroToMainIdea", 1)]
        [InlineData("JazzChants", 1)]
        [InlineData("LetsBounce", 1)]
        [InlineData("LetsTalk", 1)]
        [InlineData("LetterShapesAndSounds", 2)]
        [InlineData("LexileTests", 1)]
        [InlineData("ListenAndFind", 1)]
        [InlineData("ListenToAStory", 1)]
        [InlineData("ListenUp", 7)]
        [InlineData("LostCause", 1)]
        [InlineData("MakingMusic", 1)]
        [InlineData("MapItOut", 1)]
        [InlineData("MeetNewSounds", 1)]
        [InlineData("MegaMazels", 1)]
        [InlineData("MonitorYourProgress", 1)]
        [InlineData("MonsterBlend", 1)]
        [InlineData("MultiDecoder", 1)]
        [InlineData("MyKindOfArt", 1)]
        [InlineData("MyWordBook", 2)]
        [InlineData("MyWordBookReview", 1)]
        [InlineData("NameThatWord", 1)]
        [InlineData("Newsbreak", 1)]
        [InlineData("NewsbreakComprehension", 1)]
        [InlineData("NoteThis", 1)]
        public void Starts(string activity, int dataset)
        {
            ProgramRun.AssertStarts(activity, dataset);
        }

        [Fact]
        public void LexileTestsScoresAStudentWhoHasAnsweredEveryQuestion()
        {
            // Every question was answered this week with its first (correct) answer, stored as 1:
            // the splash goes straight to the outro, which scores the three questions after the
            // practice one.
            var saved = "FirstAccessDS1=" + Uri.EscapeDataString(DateTime.Now.ToString(CultureInfo.InvariantCulture))
                + "&QRTableDS1=" + Uri.EscapeDataString("0:1|1:1|2:1|3:1");
            var log = ProgramRun.Start("activity=LexileTests&dataset=1&activityspecificdata=" + Uri.EscapeDataString(saved),
                "await Going to interaction -9999.43\nawait Playing audio BoosterClickLetsGo\nwait 60\nclick 776 26\n", 240);
            Assert.Contains("Score: Lexile_Level1 3/3", log);
        }
    }
}
