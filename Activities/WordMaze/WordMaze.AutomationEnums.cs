namespace Imagine.Activities.WordMaze
{
    public partial class WordMaze
    {
        /// <summary>
        /// Steps of the automation test's own state machine; only their being distinct matters.
        /// </summary>
        public static class AutomationStates
        {
            public const int InProgress = 1;
        }
    }
}
