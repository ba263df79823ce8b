namespace Imagine.Activities.Test_MyWordBookReview
{
    public sealed partial class Test_MyWordBookReview
    {
        /// <summary>
        /// The MyWordBookReview state numbers, as the test's [State] handlers declare them.
        /// </summary>
        public static class State
        {
            public const int Intro_State = 1;
            public const int Game_State = 2;
            public const int EndGame_State = 3;
        }
    }
}
