namespace Imagine.Activities.Test_RimasIntroduccion
{
    public partial class Test_RimasIntroduccion
    {
        /// <summary>
        /// The RimasIntroduccion state numbers (Intro, Play, Part2Video, EndState) and the
        /// interactions the test handles in them: the init interaction 0; in Play, 1 follows an
        /// accepted answer and 5 waits, input open, for the next drag; in the end state, 6 waits,
        /// input open, for the end icons.
        /// </summary>
        public static class States
        {
            public const int InitState = 1;
            public const int PlayState = 2;
            public const int Part2VideoState = 3;
            public const int EndState = 4;

            public const int InitStateInitInteraction = 0;
            public const int PlayStateInitInteraction = 0;
            public const int PlayStateQuestionInteraction = 1;
            public const int PlayStateQuestion2Interaction = 5;
            public const int Part2VideoStateInitInteraction = 0;
            public const int EndStateInitInteraction = 0;
            public const int EndStateSubmitInteraction = 6;
        }
    }
}
