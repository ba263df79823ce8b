using System.Linq;
using Imagine.Activities.Tests.Start;
using Xunit;

namespace Imagine.Activities.Tests.Activities
{
    /// <summary>
    /// The English activities P to S, each launched from its URL with its shipped data: it reaches
    /// its first own interaction with every media name it asks for and no exception.
    /// </summary>
    public class EnglishPToSTests
    {
        [Theory]
        [InlineData("PhonicsCommercials")]
        [InlineData("PointsAndReasons")]
        [InlineData("PreAndPlacementTest")]
        [InlineData("PresentingVowels")]
        [InlineData("ProveThePoint")]
        [InlineData("PutItThere")]
        [InlineData("PutItTogether")]
        [InlineData("ReadAlongComprehension")]
        [InlineData("ReadingAce")]
        [InlineData("ReadyToSpell")]
        [InlineData("RecognizeEverydayWords")]
        [InlineData("RecognizeLetters")]
        [InlineData("RecognizeLetterSounds")]
        [InlineData("RecordingStudio")]
        [InlineData("RewardSystemVideo")]
        [InlineData("RockNRecord")]
        [InlineData("RockNTalk")]
        [InlineData("Sandbox")]
        [InlineData("SayWhat")]
        [InlineData("SetTheStageScenes")]
        [InlineData("ShowWhatYouKnow")]
        [InlineData("SillyAnimals")]
        [InlineData("SingAndChant")]
        [InlineData("SolveIt")]
        [InlineData("Songs")]
        [InlineData("SortItOut")]
        [InlineData("SoundChase")]
        [InlineData("SoundCheck")]
        [InlineData("SoundPlay")]
        [InlineData("SoundStretch")]
        [InlineData("SpecialEffects")]
        [InlineData("SpellBall")]
        [InlineData("SpellBallShowdown")]
        [InlineData("StopTheTimeBugs")]
        [InlineData("StoryCircles")]
        [InlineData("SyllableCount")]
        [InlineData("SyllableDrop")]
        [InlineData("SyllableFun")]
        [InlineData("SyllableSplit")]
        [InlineData("SyllableStory")]
        public void Starts(string activity)
        {
            ProgramRun.AssertStarts(activity);
        }

        [Fact]
        public void ShowWhatYouKnowSpeakerPlaysItsWordOnceInTheSecondQuestion()
        {
            // The first question is answered by trying the words left to right (a wrong pick
            // disables the other wrong one); a speaker pressed in the second plays one clip.
            var log = ProgramRun.Start("activity=ShowWhatYouKnow&dataset=1",
                "await Going to interaction 1.13\nclick 131 101\nawait Finished playing audio: 'Word\n" +
                "click 398 101\nawait Finished playing audio: 'Word\nclick 669 101\n" +
                "await Going to interaction 1.13\nclick 132 185\nwait 60\nquit\n");
            var press = log.IndexOf("PressBegan: ButtonSprite_speaker");
            Assert.True(press >= 0, log);
            Assert.Single(log.Substring(press).Split('\n').Where(line => line.Contains("Playing audio Word")));
        }
    }
}
