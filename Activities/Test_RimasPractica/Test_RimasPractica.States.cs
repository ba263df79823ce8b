namespace Imagine.Activities.Test_RimasPractica
{
    public partial class Test_RimasPractica
    {
        /// <summary>
        /// The RimasPractica state numbers and the interactions the test handles in them: the
        /// init interaction 0, and 1, where ChooseAnswer and End wait with user input open.
        /// </summary>
        public static class States
        {
            public const int InitState = 1;
            public const int SetupQuestionState = 2;
            public const int ChooseAnswerState = 3;
            public const int FirstIncorrectState = 4;
            public const int SecondIncorrectState = 5;
            public const int CorrectState = 6;
            public const int EndState = 8;

            public const int InitStateInitInteraction = 0;
            public const int SetupQuestionStateInitInteraction = 0;
            public const int ChooseAnswerStateInitInteraction = 0;
            public const int ChooseAnswerStateSubmitInteraction = 1;
            public const int FirstIncorrectStateInitInteraction = 0;
            public const int SecondIncorrectStateInitInteraction = 0;
            public const int CorrectStateInitInteraction = 0;
            public const int EndStateInitInteraction = 0;
            public const int EndStateMatchToolInteraction = 1;
        }
    }
}
