namespace Imagine.Activities.AlphabetAction
{
    public partial class AlphabetAction
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public enum ActStates
        {
            INTRO = AlphabetAction.STATE_INTRO,
            MAIN = AlphabetAction.STATE_CORRECT,
            ACTION = AlphabetAction.STATE_INCORRECT,
            POST = AlphabetAction.STATE_CLICKARROW,
            REWARD = AlphabetAction.STATE_FINDLETTERS,
            TEST = AlphabetAction.STATE_TRACELETTER,
            EXIT = AlphabetAction.STATE_VIEWLETTER,
            END = AlphabetAction.STATE_FINISH
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum IntroStates
        {
            WordGraphics
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum MainStates
        {
            AfterCorrectTile
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum ActionStates
        {
            WaitingForPlayer
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum PostStates
        {
            WaitingForPlayer
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum RewardStates
        {
            AfterCorrectAnimation,
            Transition
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum TestStates
        {
            DrawStarting,
            DrawingLetters,
            WaitingForTrace
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum EndStates
        {
            CheckScreenAssets,
            TimeReset
        }
    }
}
