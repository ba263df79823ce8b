namespace Imagine.Activities.Test_MatchItUp
{
    public partial class Test_MatchItUp
    {
        /// <summary>
        /// The MatchItUp state numbers (the activity's *StateNum constants) and the reward screen.
        /// </summary>
        public static class State
        {
            public const int _01_intro = IntroStateNum;
            public const int _02_heardefinition = HearDefinitionStateNum;
            public const int _03_gvame_instruction = GameInstructionStateNum;
            public const int _04_show_example = ShowExampleStateNum;
            public const int _05_wordpicked = WordPickedStateNum;
            public const int _06_doublewrong = DoubleWrongReviewStateNum;
            public const int _07_end = EndStateNum;
            public const int RewardScreen = RewardScreenStateNumber;
        }

        /// <summary>
        /// Start is the first interaction of a state. PracticeTypingStateComplete is the
        /// ShowExampleState interaction that enables the balloons (6), where the test finds the
        /// balloon holding the word; EnterState is the EndState interaction that repeats once Let's
        /// Go is offered (6), where each call takes one step of the final check.
        /// </summary>
        public static class Interaction
        {
            public const int Start = 0;

            public static class WritingState
            {
                public const int PracticeTypingStateComplete = 6;
                public const int EnterState = 6;
            }
        }
    }
}
