namespace Imagine.Activities3D.WordCup3D
{
    /// <summary>
    /// State numbers of the WordCup 3D activity.
    /// </summary>
    public static class WordCup3DActivityState
    {
        /// <summary>
        /// The framework's reward screen state.
        /// </summary>
        public const int RewardScreenState = Imagine.Activities.Activity.RewardScreenStateNumber;
    }
}
