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
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum IntroStates
        {
            WordGraphics = 26
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum MainStates
        {
            AfterCorrectTile = 7
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum ActionStates
        {
            WaitingForPlayer = 5
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum PostStates
        {
            WaitingForPlayer = 6
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum RewardStates
        {
            AfterCorrectAnimation = 2,
            Transition = 8
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum TestStates
        {
            DrawStarting = 17,
            DrawingLetters = 100,
            WaitingForTrace
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: the
        /// ones the state waits in for the learner (where a click takes its two passes), or the step
        /// the test checks.
        /// </summary>
        public enum EndStates
        {
            CheckScreenAssets = 1,
            TimeReset = 4
        }
    }
}
