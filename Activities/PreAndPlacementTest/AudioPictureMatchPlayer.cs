/*
 * Runs one placement-test question in which the user hears two target sounds and picks the
 * matching picture. Initialize creates the instruction and target audios and, for each answer
 * option, a picture plus a plain and a highlighted frame, and returns their download waits. SetUp
 * must come after Initialize: it wires option presses, lays out the frames and creates a 750 ms
 * pause timer. Play starts the full instruction on a first run and only the targets afterwards.
 * When the second target ends, input is enabled and the timer replays both targets once, and
 * picking a picture highlights only that picture's frame.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.PreAndPlacementTest
{
    //AudioPictureMatching
    internal class AudioPictureMatchPlayer : TestQuestionPlayer
    {
        /// <summary>
        /// Prompt made the last instruction after later picks; its start and stop make the check
        /// button flash.
        /// </summary>
        private IAudio _clickHere;
        private IAudio _clickThePicture;
        /// <summary>
        /// Created only when no question has been answered yet, so each null check on it limits the
        /// submit prompt to that first question.
        /// </summary>
        private IAudio _clickHereToSubmit;
        private IAudio _targetAudio1;
        private IAudio _targetAudio2;
        /// <summary>
        /// Built in SetUp only when IsFirstTime; on other runs it stays null.
        /// </summary>
        private AudioSequence _theInstruction;
        private AudioSequence _targetAudios;
        private bool _targetStated;
        /// <summary>
        /// Set after the first pick, so the submit prompt plays at most once per question.
        /// </summary>
        private bool _havePressedAnswer;
        /// <summary>
        /// Parallel to Options: entry i is the plain or highlighted frame for picture i.
        /// </summary>
        private List<IGraphic> _theFrames;
        private List<IGraphic> _theFramesHi;
        /// <summary>
        /// Started when the second target sound ends; when it fires it replays both targets.
        /// </summary>
        protected IActivityTimer AudioPauseTimer;

        public AudioPictureMatchPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
        {
            // Turns on the base flag for the unit-test speaker, whose presses arrive in
            // OnUnitTestSpeakerPressed.
            SetUpUnitTestSpeaker = true;
        }

        protected override int TimeoutInterval
        {
            // Overrides the base class's timeout value with 15000.
            get { return 15000; }
        }

        public override WaitEvent[] Initialize()
        {
            var newWaitEvents = new List<WaitEvent>(base.Initialize());

            _clickHere = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickhere_audio",
                GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"), AudioRequirement.Required);

            _clickThePicture = Factory.AudioFactory.Create(MediaSet,
                "PPT_instruction_clickpicturesounds_audio",
                GetAudioTypeByAudioName("PPT_instruction_clickpicturesounds_audio"), AudioRequirement.Required);

            // An empty AnsweredQuestionIds marks the first question, the only case that loads the
            // submit prompt.
            if (TestResults.AnsweredQuestionIds.Count == 0)
            {
                _clickHereToSubmit = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clicksubmit_audio",
                    GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"), AudioRequirement.Required);

                newWaitEvents.Add(_clickHereToSubmit.Download());
            }

            // First and Last throw when MediaItems is empty; with a single media item both targets
            // load the same media name.
            _targetAudio1 = Factory.AudioFactory.Create(MediaSet, Data.MediaItems.ToList().First().MediaName,
                GetAudioTypeByAudioName(Data.MediaItems.ToList().First().MediaName), AudioRequirement.Required);

            _targetAudio2 = Factory.AudioFactory.Create(MediaSet, Data.MediaItems.ToList().Last().MediaName,
                GetAudioTypeByAudioName(Data.MediaItems.ToList().Last().MediaName), AudioRequirement.Required);

            Options = new List<ISprite>();
            _theFrames = new List<IGraphic>();
            _theFramesHi = new List<IGraphic>();

            foreach (var option in Data.TestQuestionTestOptions)
            {
                // Single requires each option to carry exactly one media item and throws
                // otherwise.
                var pic = Factory.GraphicFactory.Create(MediaSet, option.MediaItems.Single().MediaName);
                var frame = Factory.GraphicFactory.Create(MediaSet, "PPT_icon_frame");
                var frameHi = Factory.GraphicFactory.Create(MediaSet, "PPT_icon_frame_hi");

                _theFrames.Add(frame);
                _theFramesHi.Add(frameHi);

                Options.Add(pic);

                // The graphics are registered for disposal here, while the audios are registered
                // in SetUp.
                QuestionDisposables.Add(pic);
                QuestionDisposables.Add(frame);
                QuestionDisposables.Add(frameHi);

                newWaitEvents.Add(pic.Download());
                newWaitEvents.Add(frame.Download());
                newWaitEvents.Add(frameHi.Download());
            }


            newWaitEvents.Add(_clickThePicture.Download());
            newWaitEvents.Add(_clickHere.Download());

            newWaitEvents.Add(_targetAudio1.Download());
            newWaitEvents.Add(_targetAudio2.Download());

            return newWaitEvents.ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            QuestionDisposables.Add(_clickHere);
            QuestionDisposables.Add(_clickThePicture);
            QuestionDisposables.Add(_targetAudio1);
            QuestionDisposables.Add(_targetAudio2);



            //list containing question instructions as audio sequence
            if (IsFirstTime)
                _theInstruction = new AudioSequence(_clickThePicture, _targetAudio1, _targetAudio2);

            // Targets-only sequence, played by Play on later runs and by the pause timer.
            _targetAudios = new AudioSequence(_targetAudio1, _targetAudio2);

            for (var i = 0; i < Options.Count; i++)
            {
                // Options was filled in the same order as TestQuestionTestOptions, so index i
                // pairs each picture with its option data.
                SetSpriteProperties(Data.TestQuestionTestOptions.ToList()[i], Options[i]);

                Options[i].Pressed += OptionPressed;
                Options[i].Enable();
            }

            // Joins each picture with its frames; OptionPressed later finds the frame through the
            // picture's ParentSprite and compares it against _theFrames.
            SetUpPicturesWithFrames(_theFrames, _theFramesHi);

            //Must set positions after setting sizes first
            _theFrames.EvenlyDistribute(new Point(0, 150), new Point(800, 150));


            // StartTimer unsubscribes itself, so only the first end of the second target enables
            // input and starts the pause.
            _targetAudio2.Stopped += StartTimer;
            _clickHere.Started += ClickHereAudio_Started;
            _clickHere.Stopped += ClickHereAudio_Stopped;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started += ClickHereToSubmitStarted;
                _clickHereToSubmit.Stopped += ClickHereToSubmitStopped;
            }

            //question timers
            AudioPauseTimer = Factory.ActivityTimerFactory.Create(750,
                (s, e) =>
                {
                    AudioManager.Play(_targetAudios, false);
                    return;
                });
        }

        public override void Play()
        {
            base.Play();

            // A first run hears the click-the-picture prompt before the targets; later runs hear
            // only the targets.
            AudioManager.Play(IsFirstTime ? _theInstruction : _targetAudios, false);
            AudioManager.SetLastInstruction(_theInstruction);
        }

        public override void Dispose()
        {
            //question events
            _clickHere.Started -= ClickHereAudio_Started;
            _clickHere.Stopped -= ClickHereAudio_Stopped;

            foreach (var button in Options)
                button.Pressed -= OptionPressed;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started -= ClickHereToSubmitStarted;
                _clickHereToSubmit.Stopped -= ClickHereToSubmitStopped;
            }

            //question timers
            if (AudioPauseTimer != null) AudioPauseTimer.Dispose();

            base.Dispose();
        }


        public override void OnUnitTestSpeakerPressed(object sender, PressEventArgs e)
        {
            // Builds a new two-target sequence each press instead of reusing _targetAudios.
            AudioManager.Play(new AudioSequence(_targetAudio1, _targetAudio2), false);
        }


        private void StartTimer(object sender, AudioEventArgs e)
        {
            // Input opens only once both targets have played; the timer then replays them after
            // the pause.
            AudioPauseTimer.Start();
            EnableUserInput();

            _targetAudio2.Stopped -= StartTimer;
        }

        private void ClickHereToSubmitStopped(object sender, AudioEventArgs e)
        {
            CheckButton.StopFlashing();
        }

        private void ClickHereToSubmitStarted(object sender, AudioEventArgs e)
        {
            CheckButton.StartFlashing();
        }

        private void ClickHereAudio_Started(object sender, AudioEventArgs audioEventArgs)
        {
            CheckButton.StartFlashing();
        }

        private void ClickHereAudio_Stopped(object sender, AudioEventArgs audioEventArgs)
        {
            CheckButton.StopFlashing();
        }

        private void OptionPressed(object sender, PressEventArgs pressEventArgs)
        {
            // The sender is the picture sprite whose Pressed event was wired in SetUp.
            var option = (ISprite) sender;
            var selectedFrame = (IGraphic) option.ParentSprite;

            // Clears every other frame so only one frame is highlighted at a time.
            foreach (var frame in _theFrames)
            {
                if (frame != selectedFrame)
                {
                    frame.Unhighlight();
                }
            }

            selectedFrame.Highlight();

            // The first pick on the first question plays the submit prompt; any other pick only
            // makes the click-here prompt the last instruction.
            if (_clickHereToSubmit != null && !_havePressedAnswer)
            {
                AudioManager.PlayInstruction(_clickHereToSubmit, false);
                _havePressedAnswer = true;
            }
            else
            {
                AudioManager.SetLastInstruction(_clickHere);
            }

            // After the highlight change, the choice goes to the base single-answer handling.
            SingleSelectionAnswerPressed(option, pressEventArgs);
        }
    }
}
