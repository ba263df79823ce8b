namespace Imagine.Activities.Test_MeetNewSounds
{
    internal partial class Test_MeetNewSounds
    {
        /// <summary>
        /// The state numbers of DiscoverAndMeetSimilarSounds, named after its state methods.
        /// </summary>
        public static class State
        {
            public const int _01_introduction = 1;
            public const int _02_instruction = 2;
            public const int _03_hearagain = 3;
            public const int _04_sayitwithme = 4;
            public const int _05_exploration = 5;
            public const int _06_correct = 6;
            public const int _07_incorrect = 7;
            public const int _08_reward = 8;
        }

        /// <summary>
        /// Start is the first interaction of a state.
        /// </summary>
        public static class Interaction
        {
            public const int Start = 0;
        }
    }
}
