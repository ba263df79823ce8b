namespace Imagine.Activities.Test_SilabasYAplausos
{
    public partial class Test_SilabasYAplausos
    {
        /// <summary>
        /// The SilabasYAplausos state number (its one state, ActivityState = 1).
        /// </summary>
        public static class State
        {
            public const int PlayVideo = 1;
        }

        /// <summary>
        /// The interactions of State_PlayVideo: 0 loads the instructions, 1 jumps to Play (10),
        /// 10 loads the video, 11 plays it, 12 disposes it, 13 plays the instructions, and the
        /// state then waits on 14.
        /// </summary>
        public static class Interaction
        {
            public const int BeginningOfState = 0;
            public const int Interact1Video1 = 1;
            public const int PlayVideoBars = 10;
            public const int Video1Start = 11;
            public const int Video1Play = 12;
            public const int Video1Pause = 13;
            public const int Video1Unpause = 14;
        }
    }
}
