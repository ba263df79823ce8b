namespace Imagine.Activities.MatchItUp
{
    public partial class MatchItUp
    {
        /// <summary>
        /// The interactions the test acts in: the ones a state repeats while it waits for a press
        /// (HearDefinitionState 5, ShowExampleState 9), where each call makes or releases one
        /// click. ShowExampleState leaves at 9, so the recovery interactions after it only release
        /// a click still held.
        /// </summary>
        public static class Match_It_Up_States
        {
            public const int ShowBalloonDefinitions = 5;
            public const int Balloon_Select_Incorrect = 9;
            public const int Balloon_Select_Incorrect_Recovery = 10;
            public const int Balloon_Select_Correct_Second = 11;
            public const int Balloon_Select_Correct_Second_Recovery = 12;
        }

        /// <summary>
        /// The reward screen's interaction that repeats once Let's Go is offered again (after
        /// AssertFlashLetsGo, 42).
        /// </summary>
        public static class RewardScreen_States
        {
            public const int Completed = 43;
        }
    }
}
