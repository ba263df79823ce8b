/*
 * A pre-test reminder screen that shows three bullet texts one at a time, in step with four
 * narration clips. Initialize creates the background, the panel and the clips and returns download
 * waits. SetUp, which needs those objects, lays out the hidden texts and hooks the events. Play
 * hides the check button and starts clip 1. After that the two handlers alternate: the end of clip
 * N fades in text N, and the end of a fade starts the next clip. The end of clip 4 reports the
 * question as answered.
 */
using System;
using System.Linq;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class LexileTestsReminderPlayer:TestQuestionPlayer
    {
        private const string BACKGROUND = "LT_background";
        private const string QUESTION_BACKDROP = "LT_questionBackdrop1";
        private const string REMINDER_PREFIX_AUDIO = "LT_reminder";
     
        private const int PANEL_OUTSIDE_MARGIN = 21;
        private const int PANEL_INSIDE_X_MARGIN = 31;
        private const int PANEL_INSIDE_Y_MARGIN = 45;

        private const int FADE_TIME = 500;

        /// <summary>
        /// Holds one string for each entry of _reminderTexts, in display order.
        /// </summary>
        private static readonly string[] REMINDER_STRINGS = new[]
                                                                {
                                                                    "• You have as much time as you need, so do not hurry. If you don’t finish the test today, you can finish it later.",
                                                                    "• Be sure to choose the best answer based on the information given.",
                                                                    "• Review your answer to each question before clicking the check button."
                                                                };
        /// <summary>
        /// One clip more than there are texts: the fourth clip plays after the last text and ends
        /// the question.
        /// </summary>
        private readonly IAudio[] _reminderAudios = new IAudio[4];
        private readonly IText[] _reminderTexts = new IText[3];

        private IGraphic _background;
        private IGraphic _containerSprite;

        public LexileTestsReminderPlayer(QuestionPlayerDependencies dependencies) : base(dependencies) { }

        public override WaitEvent[] Initialize()
        {
            var otherWaitEvents = base.Initialize();

            _background = Factory.GraphicFactory.Create(MediaSet, BACKGROUND);
            _containerSprite = Factory.GraphicFactory.Create(MediaSet, QUESTION_BACKDROP);
            // Creates the clips LT_reminder1 to LT_reminder4, because index 0 maps to suffix 1.
            for (var slideNumber = 0; slideNumber < _reminderAudios.Count(); slideNumber++)
                _reminderAudios[slideNumber] = Factory.AudioFactory.Create(MediaSet,
                                                                           string.Concat(REMINDER_PREFIX_AUDIO, 1 + slideNumber));

            // Adds download waits for the two graphics and all four clips to those returned by the
            // base class.
            return otherWaitEvents.Concat(new[]
                                              {
                                                  new DownloadWaitEvent(_background), 
                                                  new DownloadWaitEvent(_containerSprite)
                                              })
                                  .Concat(_reminderAudios.Select(x => new DownloadWaitEvent(x)).ToArray())
                                  .ToArray();
        }

        /// <summary>
        /// Must run after Initialize, which creates _background, _containerSprite and the clips
        /// used here.
        /// </summary>
        public override void SetUp()
        {
            base.SetUp();

            QuestionDisposables.AddRange(_reminderAudios);

            _background.Location = new QuaviTix.Point(0, 0);
            QuestionDisposables.Add(_background);

            _containerSprite.Location = new QuaviTix.Point(PANEL_OUTSIDE_MARGIN, PANEL_OUTSIDE_MARGIN);
            QuestionDisposables.Add(_containerSprite);

            // Each text is a child of the panel, placed at (31, 45) and 62 less than the panel's
            // width. It starts at opacity 0 so that the handlers can fade it in later.
            for (var index = 0; index < _reminderTexts.Count(); index++)
            {
                _reminderTexts[index] = Factory.TextFactory.Create(REMINDER_STRINGS[index], _containerSprite);
                _reminderTexts[index].Location = new QuaviTix.Point(PANEL_INSIDE_X_MARGIN, PANEL_INSIDE_Y_MARGIN);
                _reminderTexts[index].FontSize = 32;
                _reminderTexts[index].Width = _containerSprite.Width - (PANEL_INSIDE_X_MARGIN * 2);
                _reminderTexts[index].Opacity = 0;
            }
            // Stacks each text 30 below the one before it. For example, if text 0 is 80 high at Y
            // 45, text 1 goes to 45 + 80 + 30 = 155.
            for (var index = 1; index < _reminderTexts.Count(); index++)
            {
                _reminderTexts[index].Y = _reminderTexts[index - 1].Y + _reminderTexts[index - 1].Height + 30;
            }

            foreach (var audio in _reminderAudios)
            {
                audio.Stopped += OnAudioStopped;
            }
            foreach (var text in _reminderTexts)
            {
                text.FadeCompleted += OnFadeDone;
            }
        }

        public override void Play()
        {
            base.Play();

            CheckButton.Visible = false;
            AudioManager.Play(_reminderAudios[0]);
        }

        public override void Dispose()
        {
            foreach (var audio in _reminderAudios)
            {
                audio.Stopped -= OnAudioStopped;
            }
            foreach (var text in _reminderTexts)
            {
                text.FadeCompleted -= OnFadeDone;
            }

            base.Dispose();
        }

        private void OnAudioStopped(object sender, AudioEventArgs e)
        {
            // Removes the prefix from the clip name, so "LT_reminder3" gives "3", which fades in
            // text 2. Any other name throws.
            switch (e.Audio.AudioName.Replace(REMINDER_PREFIX_AUDIO, ""))
            {
                case "1":
                    _reminderTexts[0].FadeIn(FADE_TIME);
                    break;
                case "2":
                    _reminderTexts[1].FadeIn(FADE_TIME);
                    break;
                case "3":
                    _reminderTexts[2].FadeIn(FADE_TIME);
                    break;
                case "4":
                    FireAnswered(this, new EventArgs());
                    break;
                default:
                    throw new Exception(
                        string.Concat("OnAudioStopped called from an unexpected source: ", sender)
                        );
            }
        }

        /// <summary>
        /// Finds the next clip by which text raised the event: text 0 starts clip 2, text 1 starts
        /// clip 3 and text 2 starts clip 4.
        /// </summary>
        private void OnFadeDone(object sender, EventArgs e)
        {
            if (sender == _reminderTexts[0])
                AudioManager.Play(_reminderAudios[1]);
            else if (sender == _reminderTexts[1])
                AudioManager.Play(_reminderAudios[2]);
            else if (sender == _reminderTexts[2])
                AudioManager.Play(_reminderAudios[3]);
            else
                throw new Exception(
                    string.Concat("OnFadeDone called from an unexpected source: ", sender)
                    );
        }
    }
}
