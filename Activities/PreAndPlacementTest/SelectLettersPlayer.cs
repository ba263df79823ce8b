/*
 * Runs a letter-selection question by downloading instruction audio and a ribbon graphic, laying
 * the letter options out in a row, playing the question audio, and reacting to the first letter
 * press. Initialize and InitializeAudio create the audio objects that SetUp later wires up, so
 * SetUp must run after both, because it subscribes to _clickHere with no null check. The check
 * button flashes while the click-here or click-submit audio is playing. After any press, every
 * letter is unsubscribed, so only the first press triggers instruction audio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Data;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Math = System.Math;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class SelectLettersPlayer : LetterRecognitionPlayer
    {
        protected IGraphic _theRibbon;

        private IAudio _clickHere;
        protected IAudio _clickTheLetter;
        protected IAudio _clickHereToSubmit;

        protected override int TimeoutInterval
        {
            get { return 15000; }
        }

		/// <summary>
		/// Delegates to the two-argument constructor with randomize set to false.
		/// </summary>
		public SelectLettersPlayer(QuestionPlayerDependencies dependencies)
			: this(dependencies, false)
		{
		}

		/// <summary>
		/// Initialize uses this flag to decide whether to create _clickTheLetter and the ribbon,
		/// but SetUp adds _clickTheLetter to disposables and inserts it into QuestionAudio whatever
		/// the flag holds.
		/// </summary>
		protected bool _useOriginalClickTheLetter = true;

		public SelectLettersPlayer(QuestionPlayerDependencies dependencies, bool randomize)
			: base(dependencies)
		{
            SetUpUnitTestSpeaker = true;
            ShouldRandomize = randomize;
            SetUpBackgroundBox = false;
        }

        public override WaitEvent[] Initialize()
        {
            var waits = new List<WaitEvent>(base.Initialize());

	        if (_useOriginalClickTheLetter)
	        {
		        _clickTheLetter = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickletter_audio",
			        GetAudioTypeByAudioName("PPT_instruction_clickletter_audio"));

		        waits.Add(_clickTheLetter.Download());

		        _theRibbon = Factory.GraphicFactory.Create(MediaSet, "PPT_ribbon", null, false);

		        waits.Add(_theRibbon.Download());
			}

	        // the audio to click submit is only played the first time
			if (TestResults.AnsweredQuestionIds.Count == 0)
	        {
		        // This audio is created only while no question in the test has been answered, so a
		        // non-null _clickHereToSubmit marks the first question in SetUp, OnLetterPressed
		        // and Dispose.
		        _clickHereToSubmit = Factory.AudioFactory.Create(MediaSet,
			        "PPT_instruction_clicksubmit_audio",
			        GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"));

		        waits.Add(_clickHereToSubmit.Download());
	        }

	        return waits.ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            if (_theRibbon != null)
            {
                // The ribbon sits at y 130, just above the letters, which are placed at y 140.
                _theRibbon.Location = new Point(0, 130);
                QuestionDisposables.Add(_theRibbon);
            }

            foreach (var option in Options)
            {
                option.SetColor(PPUTCommon.COLOR_LETTER);
                option.Y = 140;
                option.ZIndex = 3;
                option.Pressed += OnLetterPressed;
            }

            _clickHere.Started += ClickHere_Started;
            _clickHere.Stopped += ClickHere_Stopped;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started += ClickHere_Started;
                _clickHereToSubmit.Stopped += ClickHere_Stopped;
            }

            QuestionDisposables.Add(_clickHere);
            QuestionDisposables.Add(_clickTheLetter);
            // Inserting at index 0 makes click-the-letter the first audio in the sequence, while
            // OnUnitTestSpeakerPressed replays only the last entry.
            QuestionAudio.Audios.Insert(0, _clickTheLetter);

            SetupTimers();
        }

        public override void Play()
        {
            // Hide the navigation bar to avoid distractors
            NavBar.LegacyShow(false, false);

            AudioManager.PlayInstruction(QuestionAudio, false);
        }

        public override void OnUnitTestSpeakerPressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(QuestionAudio.Audios.Last(), false);
        }

        private void ClickHere_Stopped(object sender, AudioEventArgs audioEventArgs)
        {
            CheckButton.StopFlashing();
        }

        private void ClickHere_Started(object sender, AudioEventArgs e)
        {
            CheckButton.StartFlashing();
        }

        private void OnLetterPressed(object sender, PressEventArgs pressEventArgs)
        {
            // The first press on the first question plays the submit prompt; any other press only
            // registers _clickHere through SetLastInstruction.
            if (_clickHereToSubmit != null && !_haveSelectedAnswer)
            {
                AudioManager.PlayInstruction(_clickHereToSubmit, false);

                _haveSelectedAnswer = true;
            }
            else
            {
                AudioManager.SetLastInstruction(_clickHere);
            }

            // Unsubscribing every option makes later presses skip this handler, so the submit
            // prompt plays at most once.
            foreach (var option in Options)
            {
                option.Pressed -= OnLetterPressed;
            }
        }

        protected override void QuestionAudioStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            // User input is enabled only after the whole question audio sequence has stopped.
            EnableUserInput();
        }

        protected override DownloadWaitEvent[] InitializeAudio()
        {
            _clickHere = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickhere_audio",
                GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"));

            // _clickHere is the only download wait this override returns.
            return new[] {new DownloadWaitEvent(_clickHere)};
        }

		protected bool _haveSelectedAnswer;

        protected virtual void SetupTimers()
        {
            // Disposes the inherited flash and letter-gap timers; here the check button flashes
            // only in response to the Started and Stopped events of the instruction audio.
            CheckButtonFlashTimer.SafeDispose();
            LetterGapTimer.SafeDispose();
        }

        public override void Dispose()
        {
            // Handlers are detached before base disposal, which presumably releases _clickHere
            // through QuestionDisposables.
            _clickHere.Started -= ClickHere_Started;
            _clickHere.Stopped -= ClickHere_Stopped;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started -= ClickHere_Started;
                _clickHereToSubmit.Stopped -= ClickHere_Stopped;
            }

            base.Dispose();
        }
    }
}
