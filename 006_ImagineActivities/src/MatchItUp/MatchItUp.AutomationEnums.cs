namespace Imagine.Activities.MatchItUp
{
    public partial class MatchItUp
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public static class Match_It_Up_States
        {
            public const int ShowBalloonDefinitions = 1;
            public const int Balloon_Select_Incorrect = 1;
            public const int Balloon_Select_Incorrect_Recovery = 2;
            public const int Balloon_Select_Correct_Second = 3;
            public const int Balloon_Select_Correct_Second_Recovery = 4;
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public static class RewardScreen_States
        {
            public const int Completed = 1;
        }
    }
}
