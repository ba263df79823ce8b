namespace Imagine.Activities.ComicTalk
{
    public partial class ComicTalk
    {
        /// <summary>
        /// Steps of the automation test's own state machine. Their order matters: after a click,
        /// ReleaseWrongMouse steps on to the value after the clicking step, and End,
        /// PostFinalResult and StartNextActivity each step on by one.
        /// </summary>
        public static class ActivityAutomationState
        {
            public const int GoToCorrectChoice = 1;
            public const int Move = 2;
            public const int DoneButton = 3;
            public const int DoDoneButton = 4;
            public const int DoRecordButton = 5;
            public const int DoStopButton = 6;
            public const int DoPlayButton = 7;
            public const int RecordPlayAgain = 8;
            public const int End = 9;
            public const int PostFinalResult = 10;
            public const int StartNextActivity = 11;
            public const int ReleaseWrongMouse = 12;
            public const int SpoolImageUpdate = 13;
            public const int Close = 14;
        }
    }
}
