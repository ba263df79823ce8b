/*
 * Lets automation refer to states by short names. Being const ints, they work in switch case
 * labels and need no cast when compared with an int state.
 */
namespace Imagine.Activities.Test_TutorialScrollAndMultipleCorrect
{
    public partial class Test_TutorialScrollAndMultipleCorrect
    {
        /// <summary>
        /// The TutorialScrollAndMultipleCorrect state numbers (the activity's *_STATE constants)
        /// and the reward screen.
        /// </summary>
        public static class States
        {
            public const int Splash = SPLASH_STATE;
            public const int Intro = INTRO_STATE;
            public const int ScrollTutorial1 = SCROLL_TUTORIAL_1_STATE;
            public const int ScrollTutorial2 = SCROLL_TUTORIAL_2_STATE;
            public const int ScrollTutorial3 = SCROLL_TUTORIAL_3_STATE;
            public const int MultipleCorrectTutorial1 = MULTIPLE_CORRECT_TUTORIAL_1_STATE;
            public const int MultipleCorrectPractice1 = MULTIPLE_CORRECT_PRACTICE_1_STATE;
            public const int MultipleCorrectPractice2 = MULTIPLE_CORRECT_PRACTICE_2_STATE;
            /// <summary>
            /// There is one Correct and one Incorrect constant, not one for each tutorial or
            /// practice step.
            /// </summary>
            public const int Correct = CORRECT_STATE;
            public const int Incorrect = INCORRECT_STATE;
            public const int Outro = OUTRO_STATE;
            /// <summary>
            /// RewardScreen is the only value not taken from a *_STATE constant.
            /// </summary>
            public const int RewardScreen = RewardScreenStateNumber;
        }
    }
}
