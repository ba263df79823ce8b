namespace Imagine.Activities.ComicTalk
{
    public partial class ComicTalk
    {
        /// <summary>
        /// Steps of the automation test's own state machine; only their being distinct matters.
        /// </summary>
        public static class ActivityAutomationState
        {
            public const int GoToCorrectChoice = 1;
            public const int RecordPlayAgain = 2;
            public const int ReleaseWrongMouse = 3;
            public const int Move = 4;
            public const int DoneButton = 5;
            public const int DoDoneButton = 6;
            public const int DoRecordButton = 7;
            public const int DoStopButton = 8;
            public const int DoPlayButton = 9;
            public const int SpoolImageUpdate = 10;
            public const int End = 11;
            public const int Close = 12;
            public const int PostFinalResult = 13;
            public const int StartNextActivity = 14;
        }
    }
}
