namespace Imagine.Activities.Test_SilabasRepaso
{
    public partial class Test_SilabasRepaso
    {
        /// <summary>
        /// The SilabasRepaso state numbers (the activity's *State constants).
        /// </summary>
        public static class State
        {
            public const int Intro = IntroState;
            public const int PullBack = PullBackState;
            public const int Fired = FiredState;
            public const int Correct = CorrectState;
            public const int Incorrect = InCorrectState;
            public const int LetsGo = LetsGoState;
        }

        /// <summary>
        /// Interaction numbers within a state; each name carries its number.
        /// </summary>
        public static class Interaction
        {
            public const int BeginningOfState = 0;
            public const int Interact2_collectBox = 2;
            public const int Interact2_playButton = 2;
            public const int Interact4_timeValueAdd = 4;
            public const int Interact5_shootBox = 5;
            public const int Interact6_aBox = 6;
        }
    }
}
