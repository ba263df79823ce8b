/*
 * Opens a pretest: shows a splash image and plays an introduction chosen by the first question's
 * format, followed by the clips PT_7 and PT_49. The constructor resolves the intro clip name,
 * Initialize creates the audio and splash and queues their downloads, and SetUp chains the three
 * clips into one sequence and hooks its events. When PT_49 starts, the check button appears
 * centered near the bottom and flashes until that clip stops. When the whole sequence stops,
 * Answered fires.
 */
using System.Linq;
using Imagine.Activities.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;


namespace Imagine.Activities.PreAndPlacementTest
{
    internal class PretestIntroduction : TestQuestionPlayer
    {
        private IAudio _introAudio;
        private IAudio _ifQuestionsTooHardDontWorry;
        private IAudio _clickHereWhenYoureDone;
        private readonly string _introAudioName;

        private IGraphic _pretestSplash;

        private AudioSequence _pretestAudioSequence;

        public PretestIntroduction(QuestionPlayerDependencies dependencies, ClientTestFormatType firstQuestionLayout)
            : base(dependencies)
        {
            // Resolved in the constructor because Initialize reads the stored name to create the
            // intro audio; GetIntroAudioName uses no instance state.
            this._introAudioName = this.GetIntroAudioName(firstQuestionLayout);

            this.ShouldRecordResults = false;
        }

        public override WaitEvent[] Initialize()
        {
            var dlEvents = base.Initialize();

            this._introAudio = this.Factory.AudioFactory.Create(this.MediaSet, this._introAudioName, this.GetAudioTypeByAudioName(this._introAudioName), AudioRequirement.Optional);
            this._ifQuestionsTooHardDontWorry = this.Factory.AudioFactory.Create(this.MediaSet, "PT_7", this.GetAudioTypeByAudioName("PT_7"), AudioRequirement.Optional);
            this._clickHereWhenYoureDone = this.Factory.AudioFactory.Create(this.MediaSet, "PT_49", this.GetAudioTypeByAudioName("PT_49"), AudioRequirement.Optional);

            this._pretestSplash = this.Factory.GraphicFactory.Create(this.MediaSet, "prestest_splash");
            // Only the splash joins QuestionDisposables; the three audios are only downloaded.
            this.QuestionDisposables.Add(this._pretestSplash);

            return dlEvents.Concat(new[] {
                new DownloadWaitEvent(this._introAudio),
                new DownloadWaitEvent(this._ifQuestionsTooHardDontWorry),
                new DownloadWaitEvent(this._clickHereWhenYoureDone),
                new DownloadWaitEvent(this._pretestSplash)
                }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();
            this._pretestSplash.Location = new Point();
            this._pretestSplash.ZIndex = 2;

            // Start by hiding check button, and setting ZIndex
            this.CheckButton.Visible = false;
            // ZIndex 3 keeps the button above the splash at 2 once it is shown.
            this.CheckButton.ZIndex = 3;

            this._pretestAudioSequence = new AudioSequence(this._introAudio, this._ifQuestionsTooHardDontWorry, this._clickHereWhenYoureDone);
            this._pretestAudioSequence.Stopped += this.PretestAudioSequenceStopped;
            this._clickHereWhenYoureDone.Started += this.ClickHereWhenYoureDoneStarted;
            this._clickHereWhenYoureDone.Stopped += this.ClickHereWhenYoureDoneStopped;

            // Set to an empty list, as PlacementTestIslandWalk also does.
            this.Options = new System.Collections.Generic.List<ISprite>();
        }

        private void ClickHereWhenYoureDoneStopped(object sender, AudioEventArgs audioEventArgs)
        {
            this.CheckButton.StopFlashing();
        }

        private void ClickHereWhenYoureDoneStarted(object sender, AudioEventArgs audioEventArgs)
        {
            // Do our voodoo that we do!
            this.CheckButton.Location = new Point(400, 550)
                - CheckButton.ScreenRect.RelativeCenter;

            // Offsets the highlight by -4 in each direction from the button.
            this.CheckButton.ButtonHighlight.Location = new Point(-4, -4);

            this.CheckButton.Visible = true;

            // Flashing lasts until PT_49 stops, when ClickHereWhenYoureDoneStopped ends it.
            this.CheckButton.StartFlashing();
        }

        /// <summary>
        /// Raised once the sequence ends, after PT_49 has finished playing.
        /// </summary>
        private void PretestAudioSequenceStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            // Fire the event, and that should be enough
            FireAnswered(this, new System.EventArgs());
        }

        public override void Play()
        {
            base.Play();

            this.AudioManager.Play(this._pretestAudioSequence, false);
        }

        /// <summary>
        /// Maps the first question's format to an intro clip from PT_1 to PT_6; the six grammar and
        /// sentence-completion formats share PT_6, and any other format returns an empty string.
        /// </summary>
        public string GetIntroAudioName(ClientTestFormatType firstQuestionType)
        {
            string andYAudioString = string.Empty;

            switch (firstQuestionType)
            {
                case ClientTestFormatType.MultipleChoiceLetterRecognition:
                    andYAudioString = "PT_1";
                    break;
                case ClientTestFormatType.MultipleChoiceWordRecognition:
                case ClientTestFormatType.MultipleChoiceOSRSentenceCompletion:
				case ClientTestFormatType.MultipleChoiceOSRWordRecognition:
                    andYAudioString = "PT_2";
                    break;
                case ClientTestFormatType.MultipleChoiceBeginningBookAudio:
				case ClientTestFormatType.MultipleChoiceBeginningBook:
                    andYAudioString = "PT_3";
                    break;
                case ClientTestFormatType.MultipleChoiceAcademicVocabGraphic:
                case ClientTestFormatType.MultipleChoiceAcademicVocabAudio:
                case ClientTestFormatType.MultipleChoiceBasicVocabAudio:
                    andYAudioString = "PT_4";
                    break;
                case ClientTestFormatType.MultipleChoiceListeningCompGraphic:
                case ClientTestFormatType.MultipleChoiceListeningCompAudio:
                    andYAudioString = "PT_5";
                    break;
                case ClientTestFormatType.YesNoGrammarAudio:
                case ClientTestFormatType.YesNoGrammarGraphic:
                case ClientTestFormatType.MultipleChoiceGrammarAudio:
                case ClientTestFormatType.MultipleChoiceGrammarText:
                case ClientTestFormatType.MultipleChoiceGrammarSubject:
                case ClientTestFormatType.SentenceCompletion:
                    andYAudioString = "PT_6";
                    break;
            }

            return andYAudioString;
        }

        public override void Dispose()
        {
            // Removes the three subscriptions made in SetUp before the base disposal runs.
            this._pretestAudioSequence.Stopped -= this.PretestAudioSequenceStopped;
            this._clickHereWhenYoureDone.Started -= this.ClickHereWhenYoureDoneStarted;
            this._clickHereWhenYoureDone.Stopped -= this.ClickHereWhenYoureDoneStopped;
            base.Dispose();
        }
    }

}
