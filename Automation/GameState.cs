namespace Imagine.Automation
{
    /// <summary>
    /// State numbers shared by the automation tests of game-like activities.
    /// </summary>
    public static class GameState
    {
        /// <summary>
        /// Automation state for setting up the automated player; the first value a test sets.
        /// </summary>
        public const int SETUP_AI = 0;

        /// <summary>
        /// The activity states in the order the games run them; REWARD_SCREEN is the framework's
        /// reward screen state.
        /// </summary>
        public enum Name
        {
            STATE_INTRO = 1,
            STATE_MODE_SHARK = 2,
            STATE_MODE_STRATEGIES = 3,
            STATE_TRANSITION = 4,
            STATE_NEW_QUESTION = 5,
            STATE_CORRECT = 6,
            STATE_INCORRECT = 7,
            STATE_GAME_OUTRO = 8,
            REWARD_SCREEN = Imagine.Activities.Activity.RewardScreenStateNumber
        }
    }
}
