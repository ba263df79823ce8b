namespace Imagine.Activities.MisPrimerosLibritos
{
    public partial class MisPrimerosLibritos
    {
        /// <summary>
        /// The book states the listen test handles, by number.
        /// </summary>
        public static class StateName
        {
            public const int LoadingScreen = 1;
            public const int IntroDecodableLTAS = 1101;
            public const int DisplayCoverDecodableLTAS = 1102;
            public const int ModelThoughtDecodableLTAS = 1103;
            public const int ReadPageDecodableLTAS = 1104;
            public const int LetsGoDecodableLTAS = 1105;
            public const int ClickWordDecodableLTAS = 1110;
        }

        /// <summary>
        /// The read-and-record book states, as the automation test names them.
        /// </summary>
        public enum AppStates
        {
            Initialize = 1,
            IntroDecodableRAR = 1201,
            DisplayCoverDecodableRAR = 1202,
            ModelThoughtsDecodableRAR = 1203,
            ReadPageDecodableRAR = 1204,
            RecordInstructionDecodableRAR = 1205,
            RecordingTooShortDecodableRAR = 1206,
            RecordingTooLongDecodableRAR = 1207,
            RecordingJustRightDecodableRAR = 1208
        }

        /// <summary>
        /// Steps of the automation test's own state machine; only their being distinct matters.
        /// </summary>
        public enum AppProcessing
        {
            RecordDecision,
            RecordingPage,
            DelayRecording,
            StopRecording,
            PlayPage,
            WaitOnPlayback,
            PageTurnDecision
        }
    }
}
