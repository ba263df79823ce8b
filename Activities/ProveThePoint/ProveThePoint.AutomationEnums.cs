/*
 * Gives automation int names for the activity's states, each equal to the activity's matching
 * *_STATE constant.
 */
namespace Imagine.Activities.ProveThePoint
{
    public partial class ProveThePoint
    {
        /// <summary>
        /// The activity's states, as the automation test names them.
        /// </summary>
        public static class StateManagerState
        {
            /// <summary>
            /// Because these are const ints in a static class, the class cannot be instantiated and
            /// the values can be used directly as switch case labels.
            /// </summary>
            public const int Splash = ProveThePoint.SPLASH_STATE;
            public const int ReadParagraph = ProveThePoint.READ_PARAGRAPH_STATE;
            public const int Highlight = ProveThePoint.HIGHLIGHT_STATE;
            public const int CorrectHighlight = ProveThePoint.CORRECT_HIGHLIGHT_STATE;
            public const int IncorrectHighlight = ProveThePoint.INCORRECT_HIGHLIGHT_STATE;
            /// <summary>
            /// The highlight step and the add-reason step follow the same four-state pattern: the
            /// step itself, correct, incorrect, and too many incorrect.
            /// </summary>
            public const int TooManyIncorrectHighlight = ProveThePoint.TOO_MANY_INCORRECT_HIGHLIGHT_STATE;
            public const int AddReason = ProveThePoint.ADD_REASON_STATE;
            public const int CorrectAddReason = ProveThePoint.CORRECT_ADD_REASON_STATE;
            public const int IncorrectAddReason = ProveThePoint.INCORRECT_ADD_REASON_STATE;
            public const int TooManyIncorrectAddReason = ProveThePoint.TOO_MANY_INCORRECT_ADD_REASON_STATE;
            public const int Outro = ProveThePoint.OUTRO_STATE;
        }
    }
}
