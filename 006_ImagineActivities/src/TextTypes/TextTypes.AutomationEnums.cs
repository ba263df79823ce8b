namespace Imagine.Activities.TextTypes
{
    public partial class TextTypes
    {
        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum LitSubjectWindow_StateInteractions
        {
            Start = 0,
            PlayAudio,
            AudioComplete
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum InformationQuestInteractions
        {
            Start = 0,
            Idle,
            ChallengeClick
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum LitBook1_StateInteractions
        {
            Start = 0,
            ClickedSubject
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum InformationalBookInteractions
        {
            Start = 0,
            ClosedCaptions
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum CreditsInteractions
        {
            Start = 0,
            End
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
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
