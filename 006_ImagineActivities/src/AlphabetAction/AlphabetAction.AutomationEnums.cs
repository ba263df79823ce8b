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
            WordGraphics = 1
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum MainStates
        {
            AfterCorrectTile = 1
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum ActionStates
        {
            WaitingForPlayer = 1
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum PostStates
        {
            WaitingForPlayer = 1
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum RewardStates
        {
            AfterCorrectAnimation = 1,
            Transition
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum TestStates
        {
            DrawStarting = 1,
            DrawingLetters,
            WaitingForTrace
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum EndStates
        {
            CheckScreenAssets = 1,
            TimeReset
        }
    }
}
