using Imagine.Interface.Media;

namespace Imagine.Activities.AlphabetBlackout
{
    public partial class AlphabetBlackout
    {
        /// <summary>
        /// Groups of assets, by data set.
        /// </summary>
        public enum AssetGroup
        {
            DataSet1,
            DataSet2
        }

        /// <summary>
        /// Interactions of the answer-correct state, in the order they run.
        /// </summary>
        public enum GotItCorrectStates
        {
            FeedbackSfx,
            UpdateSkills,
            Flip,
            Done
        }

        /// <summary>
        /// Interactions of the answer-incorrect state, in the order they run.
        /// </summary>
        public enum GotItWrongStates
        {
            FeedbackSfx,
            SetupMarkIncorrectAsync,
            MarkTilesIncorrect,
            Flip,
            UpdateSkills,
            FindWhereToGo
        }

        /// <summary>
        /// The states, by the numbers of their [State] attributes.
        /// </summary>
        public enum States
        {
            Introduction = 1,
            MainGame = 2,
            Pre = 3,
            Action = 4,
            Post = 5,
            Reward = 6,
            Exit = ActivityCompleteState
        }

        /// <summary>
        /// The interactions the automation acts in, by state.
        /// </summary>
        public static class Constants
        {
            public static class States
            {
                public const int RewardScreen = RewardScreenStateNumber;
                public const int Exit = ActivityCompleteState;

                public enum Main
                {
                    // The targets are on the board once the timer starts; the state then repeats
                    // the next interaction while it waits for a click.
                    SelectCorrectLetter_Pre = (int)ShowTargetAudios.StartTimer,
                    WaitingForPlayerAnswer = (int)ShowTargetAudios.StartTimer + 1
                }

                public enum Pre
                {
                    PreWaitForAnswer = (int)GotItCorrectStates.Done
                }

                public enum Action
                {
                    WaitingForPlayerAnswer = (int)GotItWrongStates.FindWhereToGo
                }

                public enum Reward
                {
                    // The reward screen's interaction that repeats once Let's Go is offered again.
                    Complete = 43
                }

                public enum Complete
                {
                    // The time is saved at 2; 3 repeats while Let's Go is offered.
                    AfterTime = (int)NoConnectionCompleteAudio.SaveStateDataPlayAudio,
                    AssessmentCheckTime = (int)NoConnectionCompleteAudio.SaveStateDataPlayAudio + 1
                }
            }
        }
    }
}
