namespace Imagine.Activities.FixItUp
{
    /// <summary>
    /// The interactions the test acts in: the ones each state repeats while it waits (the
    /// "state.interaction" keys of the test's flow table).
    /// </summary>
    public partial class FixItUp
    {
        public enum ActivityCompleteInteraction
        {
            ACTIVE = 1
        }

        public enum ChoosePicMeaningInteraction
        {
            ACTIVE = 6
        }

        public enum ChopItStateInteraction
        {
            ACTIVE = 10
        }

        public enum FillInBlankInteraction
        {
            ACTIVE = 3
        }

        public enum ReminderInteraction
        {
            ACTIVE = 8
        }

        public enum RightChopItStateInteraction
        {
            ACTIVE = 8
        }

        public enum WrongChopItStateInteraction
        {
            ACTIVE = 4
        }

        public enum WrongParagraphInteraction
        {
            ACTIVE = 5
        }

        public enum WrongWordInteraction
        {
            ACTIVE = 5
        }

        public enum PlayWordInteraction
        {
            AUDIO_PLAYING = 2
        }

        public enum ReadParagraphInteraction
        {
            PLAYAUDIO = 7
        }

        /// <summary>
        /// YAYBOARD is the interaction that repeats once Let's Go is offered (12.6); ADECO536 one
        /// played before it, where the test learns whether the reminder follows.
        /// </summary>
        public enum CorrectParagraphInteraction
        {
            PLAY_AUDIO_YAYBOARD = 6,
            PLAY_AUDIO_ADECO536 = 1
        }
    }
}
