namespace Imagine.Activities.TextTypes
{
    public partial class TextTypes
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum LitSubjectWindow_StateInteractions
        {
            Start = 0,
            PlayAudio = 6,
            AudioComplete = 9
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum InformationQuestInteractions
        {
            Start = 0,
            Idle = 3,
            ChallengeClick = 4
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum LitBook1_StateInteractions
        {
            Start = 0,
            ClickedSubject = 6
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum InformationalBookInteractions
        {
            Start = 0,
            ClosedCaptions = 4
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum CreditsInteractions
        {
            Start = 0,
            End = 4
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles: a
        /// click's is the interaction the state repeats with input open, after the one enabling it.
        /// </summary>
        public enum SplashScreenInteractions
        {
            Start = 0,
            EnterInfoWindow
        }

        public enum LitBook2_StateInteractions
        {
            Start = 0
        }

        public enum VerifyAnswerInteractions
        {
            Start = 0
        }
    }
}
