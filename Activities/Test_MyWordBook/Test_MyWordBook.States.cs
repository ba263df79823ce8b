/*
 * Gives the MyWordBook state numbers short names; each is a constant bound to another constant, so
 * changing that source value changes these at compile time.
 */
namespace Imagine.Activities.Test_MyWordBook
{
    public partial class Test_MyWordBook
    {
        /// <summary>
        /// The MyWordBook state numbers (the activity's *StateIndex constants).
        /// </summary>
        public static class State
        {
            public const int Intro = IntroStateIndex;
            /// <summary>
            /// Named ItemClicked, but bound to the graphic-item index.
            /// </summary>
            public const int ItemClicked = GraphicItemClickedStateIndex;
            public const int AnimationItemClicked = AnimationItemClickedStateIndex;
            public const int ActivityOver = ActivityOverStateIndex;
        }
    }
}
