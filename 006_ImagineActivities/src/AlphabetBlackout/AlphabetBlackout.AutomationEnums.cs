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
    }
}
