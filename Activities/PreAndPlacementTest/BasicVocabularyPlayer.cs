/*
 * Four question players for a placement test, each following the same cycle. Initialize creates
 * media and returns the base wait events plus one download wait event per created item. SetUp lays
 * out the sprites, builds or extends the audio sequences, and hooks the audio events that
 * highlight text and gate input. Dispose unhooks the handlers before calling the base. SetUp reads
 * the lists that Initialize fills, so Initialize must run first. BasicVocabularyPlayer shows each
 * option as a framed picture. The three paged-passage players add a spoken prompt to the intro
 * sequence, and one of them also reads each option aloud.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.WireEntities;
using Point = QuaviTix.Point;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Shows the question as centred text over a row of framed picture answers, and plays the
    /// question audio as an instruction.
    /// </summary>
    internal class BasicVocabularyPlayer : TestQuestionPlayer
    {
        /// <summary>
        /// These three lists are parallel: index i in each belongs to option i, in the order of
        /// Data.TestQuestionTestOptions.
        /// </summary>
        private List<IGraphic> _answers;
        private List<IGraphic> _answerFrames;
        private List<IGraphic> _answerFrameHighlights;

        private AudioSequence _questionAudio;
        private IText _questionText;

        /// <summary>
        /// Separates the first end of the question audio, which goes through EnableUserInput and
        /// DisableUserInput, from later replays, which toggle UserInput directly.
        /// </summary>
        private bool _questionAudioPlayedOnce;

        public BasicVocabularyPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {    
            var baseEvents = base.Initialize();

            _answers = new List<IGraphic>();
            _answerFrames = new List<IGraphic>();
            _answerFrameHighlights = new List<IGraphic>();

            var downloadWaitEvents = new List<DownloadWaitEvent>();

            // Each option gets a frame, a highlight frame and its own picture. All three go into
            // QuestionDisposables so they are released with the question. For example, three
            // options add nine download wait events.
            for (var i = 0; i < Data.TestQuestionTestOptions.Count; i++)
            {
                const string iconMediaId = "image_icon_frame";
                var frame = Factory.GraphicFactory.Create(MediaSet, iconMediaId);
                _answerFrames.Add(frame);
                QuestionDisposables.Add(frame);
                downloadWaitEvents.Add(new DownloadWaitEvent(frame));

                const string iconHighlightMediaId = "image_icon_frame_hi";
                var frameHighlight = Factory.GraphicFactory.Create(MediaSet, iconHighlightMediaId);
                _answerFrameHighlights.Add(frameHighlight);
                QuestionDisposables.Add(frameHighlight);
                downloadWaitEvents.Add(new DownloadWaitEvent(frameHighlight));

                var testQuestionTestOptionList = Data.TestQuestionTestOptions.ToList();
                // Only the first graphic name of the option is used, and First throws if the
                // option has no graphic names.
                var iconId = testQuestionTestOptionList[i].MediaItems.GetGraphicNames().ToList().First();
                var graphic = Factory.GraphicFactory.Create(MediaSet, iconId);
                _answers.Add(graphic);
                QuestionDisposables.Add(graphic);
                downloadWaitEvents.Add(new DownloadWaitEvent(graphic));
            }

            // The base events stay in front of this player's download events.
            return baseEvents.Concat(downloadWaitEvents.ToArray()).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            _questionAudioPlayedOnce = false;

            // TargetAudioName is the last audio of the sequence, and Last throws if QuestionAudios
            // is empty.
            _questionAudio = new AudioSequence(QuestionAudios.ToArray());
            TargetAudioName = _questionAudio.Audios.Last();

			_questionText = Factory.TextFactory.Create(Data.Text);
			_questionText.ZIndex = 2;
			_questionText.FontSize = 32;
			_questionText.SetHighlightColor(HighlightColor);
			_questionText.Enable();
            // Centres the text horizontally at y 100. For example, an input width of 800 and a
            // text width of 300 give x 250.
            _questionText.Location = new Point(UserInput.Width / 2 - _questionText.Width / 2, 100);
			QuestionDisposables.Add(_questionText);

            for (var i = 0; i < _answers.Count; i++)
            {
                var answer = _answers[i];
                var frame = _answerFrames[i];
                var frameHighlight = _answerFrameHighlights[i];

                // The picture and the highlight become children of the frame, so their locations
                // below are relative to it.
                answer.ChangeParentTo(frame);
                frame.Enable();
                answer.ZIndex = 2;
				answer.Resize(150, 150, true, true);
                answer.Location = GetIconPointInFrame(frame, answer);
                frameHighlight.ChangeParentTo(frame);
				frame.HighlightSprite = frameHighlight;
            }
			
            // The frames, not the pictures, are passed as the answer graphics, so the frames are
            // what Options holds.
            Options = SetUpAnswerGraphics(Data.TestQuestionTestOptions.ToList(), _answerFrames);

			const int frameMinimumY = 370;
            // Centres the row vertically on y 370 using the first frame's height. For example, a
            // height of 200 gives a top of 270. With no options, index 0 throws.
            var frameY = frameMinimumY - _answerFrames[0].Height / 2;
            // Spreads the frames along one row between x 20 and the input width minus 20.
            _answerFrames.EvenlyDistribute(new Point(20, frameY), new Point(UserInput.Width - 20, frameY));
			// Runs after EvenlyDistribute, and the offset is relative to each frame because the
			// highlight is its child.
			_answerFrames.ForEach(frame => frame.HighlightSprite.Location = new Point(-7, -8));
			// The background box is sized from the text's bounding rectangle, using 15 as the
			// BoundingRect argument.
			var textBackgroundRectangle = Factory.RectangleFactory.Create(new[] { _questionText }.BoundingRect(15));
			textBackgroundRectangle.SetColor(BoxBackgoundColor);
			QuestionDisposables.Add(textBackgroundRectangle);

			// Hooked only after the sequence exists; Dispose removes both handlers.
			_questionAudio.Started += QuestionAudioStarted;
			_questionAudio.Stopped += QuestionAudioStopped;
        }

        /// <summary>
        /// The flag is set after the branch, so the first stop takes the EnableUserInput path and
        /// every later stop only re-enables UserInput.
        /// </summary>
        private void QuestionAudioStopped(object s, AudioSequenceEventArgs e)
        {
            if (!_questionAudioPlayedOnce)
				EnableUserInput();
            else
                UserInput.Enable();
			
			_questionText.Unhighlight();
            _questionAudioPlayedOnce = true;
        }

        /// <summary>
        /// The input gating here mirrors QuestionAudioStopped, and the text stays highlighted until
        /// the sequence stops.
        /// </summary>
        private void QuestionAudioStarted(object s, AudioSequenceEventArgs e)
        {
            if (!_questionAudioPlayedOnce)
                DisableUserInput();
            else
                UserInput.Disable();

            _questionText.Highlight();
        }

        public override void Play()
        {
			base.Play();
			AudioManager.PlayInstruction(_questionAudio, false);
        }

		public override void Dispose()
		{
			// Unhooks the question audio handlers before the base disposes the question objects.
			_questionAudio.Started -= QuestionAudioStarted;
			_questionAudio.Stopped -= QuestionAudioStopped;
			base.Dispose();
		}
	}

    /// <summary>
    /// Paged passage whose question audio and each option's audio are read aloud, highlighting the
    /// text being spoken.
    /// </summary>
    internal class BeginningBookAudioPlayer : PagedPassagePlayer
    {
        private IAudio _clickThisButtonToHearQuestion;

        private List<IAudio> _optionAudios;

        public BeginningBookAudioPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseEvents = base.Initialize();

            const string clickThisButtonToHearQuestionMediaId = "PT_32";
            _clickThisButtonToHearQuestion = Factory.AudioFactory.Create(MediaSet, clickThisButtonToHearQuestionMediaId, GetAudioTypeByAudioName(clickThisButtonToHearQuestionMediaId));

            _optionAudios = new List<IAudio>();
            var downloadWaitEvents = new List<WaitEvent>();

            foreach (var option in Data.TestQuestionTestOptions)
            {
                // Single throws unless each option carries exactly one audio name.
                var optionAudioId = option.MediaItems.GetAudioNames().Single();
                var optionAudio = Factory.AudioFactory.Create(MediaSet, optionAudioId, GetAudioTypeByAudioName(optionAudioId));
                _optionAudios.Add(optionAudio);
                downloadWaitEvents.Add(new DownloadWaitEvent(optionAudio));
            }

            // The result order is the base events, then the prompt, then one event per option
            // audio.
            return baseEvents
                .Concat(new DownloadWaitEvent[] { new DownloadWaitEvent(_clickThisButtonToHearQuestion) })
                .Concat(downloadWaitEvents)
                .ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            // QuestionAudioSequence then plays the question audios, the option audios and
            // ClickRightAnswer, in that order. For example, two question clips and three options
            // give six entries.
            IntroAudioSequence.Audios.Add(_clickThisButtonToHearQuestion);
            QuestionAudioSequence.Audios.AddRange(QuestionAudios);
            QuestionAudioSequence.Audios.AddRange(_optionAudios);

            QuestionAudioSequence.Audios.Add(ClickRightAnswer);

            _clickThisButtonToHearQuestion.Started += MoveOnAudioStarted;
            _clickThisButtonToHearQuestion.Stopped += MoveOnAudioStopped;

            // Highlighting runs from the start of the first question clip to the end of the last,
            // so the text stays lit across several clips.
            QuestionAudios.First().Started += QuestionAudioStarted;
            QuestionAudios.Last().Stopped += QuestionAudioStopped;

            for (var i = 0; i < _optionAudios.Count; i++)
            {
                var optionAudio = _optionAudios[i];
                optionAudio.Started += OptionAudioStarted;
                optionAudio.Stopped += OptionAudioStopped;
            }
        }

        private void QuestionAudioStopped(object s, AudioEventArgs e)
        {
            QuestionText.Unhighlight();
        }

        private void QuestionAudioStarted(object s, AudioEventArgs e)
        {
            QuestionText.Highlight();
        }

        private void OptionAudioStarted(object s, AudioEventArgs e)
        {
			// The position of the audio in _optionAudios picks the option at the same position,
			// which relies on Options following the order of TestQuestionTestOptions; the option
			// is used as IText here.
			var option = this.Options[_optionAudios.IndexOf(e.Audio)];
            (option as IText).Highlight();
        }

        private void OptionAudioStopped(object s, AudioEventArgs e)
        {
			var option = this.Options[_optionAudios.IndexOf(e.Audio)];
            (option as IText).Unhighlight();
        }

		public override void Dispose()
		{
			// Removes the prompt and option handlers before the base disposes.
			_clickThisButtonToHearQuestion.Started -= MoveOnAudioStarted;
			_clickThisButtonToHearQuestion.Stopped -= MoveOnAudioStopped;

			foreach (var audio in _optionAudios) {
				audio.Started -= OptionAudioStarted;
				audio.Stopped -= OptionAudioStopped;
			}
			base.Dispose();
		}
	}

    /// <summary>
    /// Paged passage with a spoken prompt in the intro sequence.
    /// </summary>
    internal class BeginningBookPlayer : PagedPassagePlayer
    {
        private IAudio _clickThisButtonToReadQuestion;

        public BeginningBookPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseEvents = base.Initialize();

            const string readThisButtonToClickPageMediaId = "PT_40";
            _clickThisButtonToReadQuestion = Factory.AudioFactory.Create(MediaSet, readThisButtonToClickPageMediaId, GetAudioTypeByAudioName(readThisButtonToClickPageMediaId));

            return baseEvents.Concat(new DownloadWaitEvent[] { new DownloadWaitEvent(_clickThisButtonToReadQuestion) }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            IntroAudioSequence.Audios.Add(_clickThisButtonToReadQuestion);
            // ClickRightAnswer is appended only when IsNewPassage is true.
            if (IsNewPassage)
                QuestionAudioSequence.Audios.Add(ClickRightAnswer);

            _clickThisButtonToReadQuestion.Started += MoveOnAudioStarted;
            _clickThisButtonToReadQuestion.Stopped += MoveOnAudioStopped;
        }

		public override void Dispose()
		{
			_clickThisButtonToReadQuestion.Started -= MoveOnAudioStarted;
			_clickThisButtonToReadQuestion.Stopped -= MoveOnAudioStopped;
			base.Dispose();
		}
	}

    /// <summary>
    /// Paged passage set up the same way as BeginningBookPlayer: the same prompt id, and
    /// ClickRightAnswer added only when IsNewPassage is true.
    /// </summary>
    internal class LeveledBookPlayer : PagedPassagePlayer
    {
        private IAudio _clickThisButtonToReadQuestion;

        public LeveledBookPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseEvents = base.Initialize();

            const string readThisButtonToClickPageMediaId = "PT_40";
            _clickThisButtonToReadQuestion = Factory.AudioFactory.Create(MediaSet, readThisButtonToClickPageMediaId, GetAudioTypeByAudioName(readThisButtonToClickPageMediaId));

            return baseEvents.Concat(new DownloadWaitEvent[] { new DownloadWaitEvent(_clickThisButtonToReadQuestion) }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            IntroAudioSequence.Audios.Add(_clickThisButtonToReadQuestion);
            if (IsNewPassage)
                QuestionAudioSequence.Audios.Add(ClickRightAnswer);

            _clickThisButtonToReadQuestion.Started += MoveOnAudioStarted;
            _clickThisButtonToReadQuestion.Stopped += MoveOnAudioStopped;
        }

		public override void Dispose()
		{
			_clickThisButtonToReadQuestion.Started -= MoveOnAudioStarted;
			_clickThisButtonToReadQuestion.Stopped -= MoveOnAudioStopped;
			base.Dispose();
		}
	}
}
