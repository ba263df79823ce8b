/*
 * Runs a test question in which a spoken prompt is built from the question data's first and last
 * audio clips, and the learner picks one of several option buttons spread across a shared base
 * graphic. Initialize creates every graphic and clip and returns their download wait events, so
 * SetUp and Play must run only after those complete. SetUp lays out the buttons and attaches the
 * press and audio handlers, Play starts the prompt, and Dispose detaches what SetUp and Play
 * attached. On a first-time run a longer sequence highlights options 0, 1 and 2 in turn while
 * three clips play, and input is enabled when the third clip stops.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Requires at least three options on a first-time run, because the highlight handlers index
    /// Options[0], [1] and [2] directly.
    /// </summary>
    internal class IdentifySoundLocationPlayer : TestQuestionPlayer
    {
        IGraphic _buttonBase;
        /// <summary>
        /// Parallel to Options by index: entry i becomes the highlight sprite of option i in SetUp.
        /// </summary>
        List<IGraphic> _theButtonHighlights;

        /// <summary>
        /// Built only when IsFirstTime is set, and null otherwise; Play reads it under the same
        /// check.
        /// </summary>
        protected AudioSequence FirstTimeQuestionAudio;
        protected AudioSequence QuestionAudio;

        //neded instruction audio
        IAudio _listenCarefullyAudio;
        IAudio _whereDoYouHearAudio;
        IAudio _inAudio;
        IAudio _beginningAudio;
        IAudio _middleAudio;
        IAudio _endAudio;
        IAudio _clickHereAudio;
        IAudio _targetWordAudio;
        IAudio _targetSoundAudio;
        /// <summary>
        /// Created only while no question of the test has been answered, so null here means the
        /// submit prompt is not needed.
        /// </summary>
        IAudio _clickHereToSubmit;
        /// <summary>
        /// Lets the submit prompt play on the first option press only.
        /// </summary>
        bool _havePressedAnswer;

        public IdentifySoundLocationPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
            SetUpUnitTestIcon = true;
            // Options must stay in data order, because each highlight handler ties a fixed clip to
            // a fixed option index.
            ShouldRandomize = false;
        }

        public override WaitEvent[] Initialize()
        {
            // Starts from the base class's wait events so the caller waits on both sets of
            // downloads.
            var initializationsWaitEvents = new List<WaitEvent>(base.Initialize());

            Options = new List<ISprite>();
            _buttonBase = Factory.GraphicFactory.Create(MediaSet, "PPT_sectionbutton_base", null, false);
            initializationsWaitEvents.Add(_buttonBase.Download());
            QuestionDisposables.Add(_buttonBase);

            _theButtonHighlights = new List<IGraphic>();

            foreach (TestQuestionTestOption testOption in Data.TestQuestionTestOptions)
            {
                // Single() throws unless the option has exactly one media item; the highlight
                // graphic uses the same name with "_hi" appended.
                IGraphic sprite = Factory.GraphicFactory.Create(MediaSet, testOption.MediaItems.Single().MediaName, null, false);
                IGraphic highlight = Factory.GraphicFactory.Create(MediaSet, testOption.MediaItems.Single().MediaName + "_hi", null, false);

                Options.Add(sprite);
                _theButtonHighlights.Add(highlight);

                QuestionDisposables.Add(sprite);
                QuestionDisposables.Add(highlight);

                initializationsWaitEvents.Add(sprite.Download());
                initializationsWaitEvents.Add(highlight.Download());
            }

            //instructions
            _whereDoYouHearAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_wherehear_audio", GetAudioTypeByAudioName("PPT_instruction_wherehear_audio"), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_whereDoYouHearAudio.Download());
            QuestionDisposables.Add(_whereDoYouHearAudio);

            // Uses the first audio name from the question data; the clip below uses the last, so
            // with only one name both clips load the same media.
            _targetWordAudio = Factory.AudioFactory.Create(MediaSet, Data.MediaItems.GetAudioNames().First(), GetAudioTypeByAudioName(Data.MediaItems.GetAudioNames().First()), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_targetWordAudio.Download());
            QuestionDisposables.Add(_targetWordAudio);

            _targetSoundAudio = Factory.AudioFactory.Create(MediaSet, Data.MediaItems.GetAudioNames().Last(), GetAudioTypeByAudioName(Data.MediaItems.GetAudioNames().Last()), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_targetSoundAudio.Download());
            QuestionDisposables.Add(_targetSoundAudio);

            _inAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_in_audio", GetAudioTypeByAudioName("PPT_instruction_in_audio"), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_inAudio.Download());
            QuestionDisposables.Add(_inAudio);

            // These clips exist only on a first-time run; SetUp and Dispose check IsFirstTime
            // before touching them, since otherwise they are null.
            if (IsFirstTime)
            {
                _listenCarefullyAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_listencarefully_audio", GetAudioTypeByAudioName("PPT_instruction_listencarefully_audio"), AudioRequirement.RandomStarting);
                initializationsWaitEvents.Add(_listenCarefullyAudio.Download());
                QuestionDisposables.Add(_listenCarefullyAudio);

                _beginningAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_beginningofword_audio", GetAudioTypeByAudioName("PPT_instruction_beginningofword_audio"), AudioRequirement.RandomStarting);
                initializationsWaitEvents.Add(_beginningAudio.Download());
                QuestionDisposables.Add(_beginningAudio);

                _middleAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_middleofword_audio", GetAudioTypeByAudioName("PPT_instruction_middleofword_audio"), AudioRequirement.RandomStarting);
                initializationsWaitEvents.Add(_middleAudio.Download());
                QuestionDisposables.Add(_middleAudio);

                _endAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_endofword_audio", GetAudioTypeByAudioName("PPT_instruction_endofword_audio"), AudioRequirement.RandomStarting);
                initializationsWaitEvents.Add(_endAudio.Download());
                QuestionDisposables.Add(_endAudio);

                // The same clip object appears twice, so the target word is heard before and after
                // the sound prompt.
                FirstTimeQuestionAudio = new AudioSequence(_listenCarefullyAudio, _targetWordAudio, _whereDoYouHearAudio, _targetSoundAudio, _inAudio, _targetWordAudio, _beginningAudio, _middleAudio, _endAudio);
            }

            // An empty AnsweredQuestionIds marks the first question of the test, the only one that
            // adds the submit prompt.
            if (TestResults.AnsweredQuestionIds.Count == 0)
            {
                _clickHereToSubmit = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clicksubmit_audio", GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"), AudioRequirement.RandomStarting);
                initializationsWaitEvents.Add(_clickHereToSubmit.Download());
            }

            // Shorter prompt used on later runs and for replays, without the position clips.
            QuestionAudio = new AudioSequence(_whereDoYouHearAudio, _targetSoundAudio, _inAudio, _targetWordAudio);

            _clickHereAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickhere_audio", GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_clickHereAudio.Download());
            QuestionDisposables.Add(_clickHereAudio);

            return initializationsWaitEvents.ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            if (IsFirstTime)
            {
                _beginningAudio.Started += BeginningAudioStarted;
                _beginningAudio.Stopped += BeginningAudioStopped;
                _middleAudio.Started += MiddleAudioStarted;
                _middleAudio.Stopped += MiddleAudioStopped;
                _endAudio.Started += EndAudioStarted;
                _endAudio.Stopped += EndAudioStopped;
            }

            // Centres the base horizontally on x = 400; for a 300-wide base, x = 400 - 150 = 250.
            _buttonBase.Location = new Point(400 - _buttonBase.Width / 2, 300);

            for (int i = 0; i < Options.Count; i++)
            {
                var sprite = (IGraphic)Options[i];

                sprite.HighlightSprite = _theButtonHighlights[i];

                // The i-th data option matches Options[i] because Initialize built Options in this
                // same enumeration order.
                SetSpriteProperties(Data.TestQuestionTestOptions.ToList()[i], Options[i]);

                Options[i].Pressed += OptionPressed;
                Options[i].Enable();
            }

            // Spreads the options along y = 309 from the base's left edge to its right edge, so
            // they sit on top of it.
            Options.EvenlyDistribute(new Point(_buttonBase.X, 309), new Point(_buttonBase.X + _buttonBase.Width, 309));

            // Both prompt clips flash the check button while they play, pointing the learner at
            // it.
            _clickHereAudio.Started += ClickHereAudioStarted;
            _clickHereAudio.Stopped += ClickHereAudioStopped;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started += ClickHereAudioStarted;
                _clickHereToSubmit.Stopped += ClickHereAudioStopped;
            }

        }

        void BeginningAudioStarted(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[0];
            sprite.Highlight();
        }

        void BeginningAudioStopped(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[0];
            sprite.Unhighlight();
        }

        void MiddleAudioStarted(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[1];
            sprite.Highlight();
        }

        void MiddleAudioStopped(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[1];
            sprite.Unhighlight();
        }

        void EndAudioStarted(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[2];
            sprite.Highlight();
        }

        void EndAudioStopped(object sender, AudioEventArgs e)
        {
            var sprite = (IGraphic)Options[2];
            sprite.Unhighlight();
            // The third position clip is the last step of the first-time sequence, so input opens
            // here rather than when QuestionAudio stops.
            EnableUserInput();
        }

        /// <summary>
        /// Opens input once the short prompt finishes on runs that play QuestionAudio.
        /// </summary>
        void QuestionAudioStopped(object sender, AudioSequenceEventArgs e)
        {
            EnableUserInput();
        }

        void OptionPressed(object sender, PressEventArgs e)
        {
            var answer = (ISprite)sender;
            // The first press in the first question plays the submit prompt at once; any other
            // press only registers the click-here clip as the last instruction.
            if (_clickHereToSubmit != null && !_havePressedAnswer)
            {
                AudioManager.PlayInstruction(_clickHereToSubmit, false);
                _havePressedAnswer = true;
            }
            else
            {
                AudioManager.SetLastInstruction(_clickHereAudio);
            }
            // Selection is handled after the audio choice, whichever branch ran.
            SingleSelectionAnswerPressed(answer, e);
        }

        void TargetGraphicPressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(QuestionAudio, false);
        }

        void SpeakerPressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(QuestionAudio, false);
        }

        void ClickHereAudioStarted(object sender, AudioEventArgs e)
        {
            CheckButton.StartFlashing();
        }

        void ClickHereAudioStopped(object sender, AudioEventArgs e)
        {
            CheckButton.StopFlashing();
        }

        public override void Play()
        {
            // A first-time run plays the long sequence but registers the short prompt as the last
            // instruction.
            if (IsFirstTime)
            {
                AudioManager.Play(FirstTimeQuestionAudio, false);
                AudioManager.SetLastInstruction(QuestionAudio);
            }
            else
                AudioManager.PlayInstruction(QuestionAudio, false);

            // Attached after playback starts; on a first-time run QuestionAudio is not what plays,
            // so this handler fires only on later plays of it.
            QuestionAudio.Stopped += QuestionAudioStopped;
        }

        public override void Dispose()
        {
            // Mirrors SetUp's subscriptions under the same IsFirstTime check, since those clips
            // are null otherwise.
            if (IsFirstTime)
            {
                _beginningAudio.Started -= BeginningAudioStarted;
                _beginningAudio.Stopped -= BeginningAudioStopped;
                _middleAudio.Started -= MiddleAudioStarted;
                _middleAudio.Stopped -= MiddleAudioStopped;
                _endAudio.Started -= EndAudioStarted;
                _endAudio.Stopped -= EndAudioStopped;
            }

            foreach (ISprite option in Options)
            {
                option.Pressed -= OptionPressed;
            }

            QuestionAudio.Stopped -= QuestionAudioStopped;

            _clickHereAudio.Started -= ClickHereAudioStarted;
            _clickHereAudio.Stopped -= ClickHereAudioStopped;

            if (_clickHereToSubmit != null)
            {
                _clickHereToSubmit.Started -= ClickHereAudioStarted;
                _clickHereToSubmit.Stopped -= ClickHereAudioStopped;
            }

            // Runs after all handlers are detached from this player's objects.
            base.Dispose();
        }
    }
}
