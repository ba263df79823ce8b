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
    }
}
