namespace Imagine.Activities.Test_WordMaze
{
    public partial class Test_WordMaze
    {
        /// <summary>
        /// The WordMaze state numbers of the states the test handles, named for what the test does
        /// in them (values from the activity's *State constants).
        /// </summary>
        public static class ActivityState
        {
            public const int FirstJump = IntroState;
            public const int EnterPrompt = SelectWordState;
            public const int Drag = SelectedCorrectState;
            public const int Drop = SelectedIncorrectState;
            public const int Challenge = DragWordState;
            public const int DraggedCorrect = DraggedCorrectState;
            public const int ChallengeAnswerIncorrect = DraggedIncorrectState;
            public const int FinalReward = RewardScreenState;
        }
    }
}
