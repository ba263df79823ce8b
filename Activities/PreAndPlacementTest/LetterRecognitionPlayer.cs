/*
 * Runs a letter-recognition question: the question audio plays, then after a gap the letter alone
 * is replayed while the user picks among answer text boxes. Initialize appends the downloads from
 * the overridable InitializeAudio to the base ones. SetUp then builds the sequence from the base
 * question audios, takes its last audio as the letter, lays out the options and creates the gap
 * timer. On a first run Play puts a listen-again prompt at the front of the sequence, and it is
 * removed once the sequence stops, so replays skip it. The gap timer is replaced after each firing
 * so it can run again.
 */
#region

using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class LetterRecognitionPlayer : TestQuestionPlayer
    {
        private IAudio _listenToQuestionAgain;

        private IAudio _letterAudio;
        /// <summary>
        /// Also handed to AudioManager as the last instruction, so edits to its Audios list change
        /// what a replay plays.
        /// </summary>
        protected AudioSequence QuestionAudio;
        protected IActivityTimer LetterGapTimer;

        /// <summary>
        /// Pause between the end of QuestionAudio and the letter replay; subclasses can change it.
        /// </summary>
        protected virtual int LetterGapInterval
        {
            get { return 1000; }
        }


        /// <summary>
        /// Subclasses can clear this before SetUp to skip the box drawn behind the options.
        /// </summary>
        protected bool SetUpBackgroundBox = true;

        public LetterRecognitionPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseEvents = base.Initialize();
            var interfaceEvents = InitializeAudio();

            return baseEvents.Concat(interfaceEvents).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            QuestionAudio = new AudioSequence(QuestionAudios.ToArray());
            // The letter is the last audio in the sequence; the listen-again prompt is only
            // inserted at the front later, so it never lands here.
            _letterAudio = QuestionAudio.Audios.Last();

            TargetAudioName = _letterAudio;
            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 95);
            // Row y is 300 minus half the first option's height, so options 100 high give 250.
            var bottomY = 300 - Options[0].Height/2;

            Options.EvenlyDistribute(new Point(0, bottomY), new Point(800, bottomY));

            if (SetUpBackgroundBox)
            {
                var backgroundSprite = Factory.RectangleFactory.Create(Options.BoundingRect(15));
                backgroundSprite.SetColor(BoxBackgoundColor);

                QuestionDisposables.Add(backgroundSprite);
            }

            LetterGapTimer = CreateLetterGapTimer();

            QuestionDisposables.Add(LetterGapTimer);

            QuestionAudio.Stopped += QuestionAudioStopped;

            if (_listenToQuestionAgain != null)
            {
                _listenToQuestionAgain.Started += ListenToQuestionAgainStarted;
                _listenToQuestionAgain.Stopped += ListenToQuestionAgainStopped;
            }
        }

        public override void Play()
        {
            base.Play();

            // Only a first run gets the listen-again prompt in front of the question.
            if (IsFirstTime)
                QuestionAudio.Audios.Insert(0, _listenToQuestionAgain);

            AudioManager.SetLastInstruction(QuestionAudio);
            AudioManager.PlayInstruction(QuestionAudio, false);
        }

        private void ListenToQuestionAgainStopped(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Unhighlight(NavBarButton.Speaker);
        }

        private void ListenToQuestionAgainStarted(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Highlight(NavBarButton.Speaker);
        }


        protected virtual void QuestionAudioStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        { 
            // Input opens as soon as the sequence ends; the timer then replays the letter after
            // LetterGapInterval.
            LetterGapTimer.Start();
            EnableUserInput();

            // The same sequence object is the last instruction, so removing the prompt keeps later
            // replays from repeating it.
            if (QuestionAudio.Audios.Contains(_listenToQuestionAgain))
                QuestionAudio.Audios.Remove(_listenToQuestionAgain);
        }

        private void OnLetterGapTimerEnded(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            AudioManager.Play(_letterAudio, false);
            // The fired timer is disposed and swapped for a new one so the next stop of
            // QuestionAudio can start a fresh gap; Dispose cleans up whichever timer is current.
            LetterGapTimer.SafeDispose();
            LetterGapTimer = CreateLetterGapTimer();
        }

        /// <summary>
        /// Subclasses override this to load their own audios; its wait events are appended to the
        /// base ones in Initialize.
        /// </summary>
        protected virtual DownloadWaitEvent[] InitializeAudio()
        {
            _listenToQuestionAgain = Factory.AudioFactory.Create(MediaSet, "PT_26",
                GetAudioTypeByAudioName("PT_26"), AudioRequirement.Required);

            return new[]
            {
                new DownloadWaitEvent(_listenToQuestionAgain),
            };
        }

        public override void Dispose()
        {
            QuestionAudio.Stopped -= QuestionAudioStopped;
            LetterGapTimer.SafeDispose();

            if (_listenToQuestionAgain != null)
            {
                _listenToQuestionAgain.Started -= ListenToQuestionAgainStarted;
                _listenToQuestionAgain.Stopped -= ListenToQuestionAgainStopped;
            }

            base.Dispose();
        }

        private IActivityTimer CreateLetterGapTimer()
        {
            return Factory.ActivityTimerFactory.Create(LetterGapInterval, OnLetterGapTimerEnded);
        }
    }
}
