namespace Imagine.Activities.Test_ListenToAStory
{
    public partial class Test_ListenToAStory
    {
        /// <summary>
        /// The ListenToAStory state numbers the test handles, as its State1..State302 handlers
        /// number them: state 4 is the activity's look-for-words state and state 11 its lets-go
        /// state.
        /// </summary>
        public static class ActivityStates
        {
            public const int Intro = IntroState;
            public const int PresentTargetWords = PresentTargetWordsState;
            public const int PlayedForeverTargetWord = LookForWordsState;
            public const int LookForWords = LetsGoState;
            public const int PlayStoryAnimation = PlayStoryAnimationState;
            public const int SetupFirstPage = SetupFirstPageState;
            public const int ReadingThroughBook = ReadingThroughTheBookState;
            public const int WordClicked = WordClickedState;
        }
    }
}
