namespace Imagine.Activities.FixItUp
{
    public partial class FixItUp
    {
        public enum ActivityCompleteInteraction
        {
            ACTIVE = 0
        }

        public enum ChoosePicMeaningInteraction
        {
            ACTIVE = 0
        }

        public enum ChopItStateInteraction
        {
            ACTIVE = 0
        }

        public enum FillInBlankInteraction
        {
            ACTIVE = 0
        }

        public enum ReminderInteraction
        {
            ACTIVE = 0
        }

        public enum RightChopItStateInteraction
        {
            ACTIVE = 0
        }

        public enum WrongChopItStateInteraction
        {
            ACTIVE = 0
        }

        public enum WrongParagraphInteraction
        {
            ACTIVE = 0
        }

        public enum WrongWordInteraction
        {
            ACTIVE = 0
        }

        public enum PlayWordInteraction
        {
            AUDIO_PLAYING = 0
        }

        public enum ReadParagraphInteraction
        {
            PLAYAUDIO = 0
        }

        /// <summary>
        /// The values are the activity's interaction numbers within the state the test handles;
        /// they are not recorded in the activity, so they are numbered in the order the test handles them.
        /// </summary>
        public enum CorrectParagraphInteraction
        {
            PLAY_AUDIO_YAYBOARD = 0,
            PLAY_AUDIO_ADECO536 = 1
        }
    }
}
