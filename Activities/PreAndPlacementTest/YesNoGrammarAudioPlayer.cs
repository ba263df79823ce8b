/*
 * Builds a yes/no grammar question: two image buttons stacked on the right, with the question text
 * and passage text in a white box to their left and a yellow box behind the passage. Initialize
 * creates the buttons and the prompt and passage audio and returns their download waits. SetUp
 * must run after those downloads, because it lays out sprites by their sizes and wires audio
 * events. Play starts one sequence: the yes/no prompts (first time only), then the question, then
 * the passage. When the passage ends, input is enabled and the passage replays on a timer.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
//Question Template Id: 22103
//Name: Yes No Dialog Image / Has Text

    /// <summary>
    /// This Question displays a dialog either as text, or as text and  images. The user is required to demonstrate that he has understood the overall story of this dialog and determine whether the evaluation statement is “yes” or “no”. The student must press the cartoon “yes” or “no” image button to register his response to the question.
    /// </summary>
    internal class YesNoGrammarAudioPlayer : TestQuestionPlayer
    {
        #region Constants
            /// <summary>
            /// Padding around the text block for the white box and around the passage for the
            /// yellow box. These two are protected so the graphic subclass can rebuild the boxes
            /// with the same padding.
            /// </summary>
            protected const int InternalBoxMargin = 15;
            protected const int InternalYellowBoxMargin = 5;
            private const int ExternalBoxMargin = 30;
        #endregion

        private IAudio _clickYes;
        /// <summary>
        /// A sequence rather than one clip, because Spanish-speaking students hear two "no" prompt
        /// clips.
        /// </summary>
        private AudioSequence _clickNo;

        protected IText PassageText;
        private IAudio _passageAudio;

        protected IText QuestionText;
        private AudioSequence _questionAudio;

        private AudioSequence _introSequence;
        
        protected IRectangleSprite WhiteBox;
        protected IRectangleSprite YellowBox;

        protected IButtonSprite _yesButton;
        protected IButtonSprite _noButton;

        /// <summary>
        /// Started each time the passage audio stops; when it elapses, it plays the passage again.
        /// </summary>
        private IActivityTimer _passageRepeatTimer;

        protected int TotalMargin { get { return ExternalBoxMargin + InternalBoxMargin; } }
        /// <summary>
        /// Reduces to the yes button's X minus 2 × 45. For example, X = 630 gives 800 − 90 − 170 =
        /// 540. It reads the button's position, so it is only meaningful after
        /// Options.EvenlyDistribute in SetUp.
        /// </summary>
        protected double TextRegionWidth { get { return 800 - 2*TotalMargin - (800d - _yesButton.Location.X);} }

        public YesNoGrammarAudioPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseElements = base.Initialize();

            // Buttons and audio are created here, not in SetUp, so their downloads can be awaited
            // before any layout reads their sizes.
            _yesButton = Factory.ButtonFactory.Create(MediaSet, "yes", "yes_hi");
            _noButton = Factory.ButtonFactory.Create(MediaSet, "no", "no_hi");
            
            _clickYes = Factory.AudioFactory.Create(MediaSet, "PT_36", GetAudioTypeByAudioName("PT_36"));
            IAudio[] auds;
            // Both Spanish variants get the two-part "no" prompt; every other L1 gets the single
            // clip.
            if (Student.L1 == Language.Spanish || Student.L1 == Language.LatinAmericanSpanish)
                auds = new[]
                {
                    Factory.AudioFactory.Create(MediaSet, "PT_37a", GetAudioTypeByAudioName("PT_37a")),
                    Factory.AudioFactory.Create(MediaSet, "PT_37b", GetAudioTypeByAudioName("PT_37b"))
                };
            else
                auds = new[]
                {
                    Factory.AudioFactory.Create(MediaSet, "PT_37", GetAudioTypeByAudioName("PT_37"))
                };
            _clickNo = new AudioSequence(auds);

            // Single throws unless the passage lists exactly one audio name.
            var audioName = Data.TestPassage.MediaItems.GetAudioNames().Single();
            _passageAudio = Factory.AudioFactory.Create(MediaSet, audioName, GetAudioTypeByAudioName(audioName));

            QuestionDisposables.Add(_yesButton);
            QuestionDisposables.Add(_noButton);

            return baseElements.Concat(new[]
            {
                new DownloadWaitEvent(_clickYes),
                new DownloadWaitEvent(_clickNo),
                new DownloadWaitEvent(_yesButton),
                new DownloadWaitEvent(_noButton),
                new DownloadWaitEvent(_passageAudio)
            }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            _questionAudio = new AudioSequence(QuestionAudios.ToArray());

            // Each Single throws unless exactly one option carries the "yes" (or "no") media item,
            // so the data must match the button images.
            SetSpriteProperties(
                Data.TestQuestionTestOptions.Single(opt => opt.MediaItems.Any(item => item.MediaName.Equals("yes"))),
                _yesButton);
            SetSpriteProperties(
                Data.TestQuestionTestOptions.Single(opt => opt.MediaItems.Any(item => item.MediaName.Equals("no"))),
                _noButton);

            // Replaces any options from the base with just the two buttons, yes first. Options[0]
            // below is therefore the yes button.
            Options = new List<ISprite>
            {
                _yesButton,
                _noButton,
            };

            // Puts the buttons' centre line at x = 680, using the yes button's width for both.
            var x = 680d - Options[0].Width / 2;

            Options.EvenlyDistribute(new Point(x, 150), new Point(x, 450));

            var texts = new List<ISprite>();

            //Set Up Question Text
            QuestionText = Factory.TextFactory.Create(Data.Text);
            QuestionText.FontSize = 24;
            QuestionText.SetHighlightColor(HighlightColor);
            QuestionText.ZIndex = 2;
            QuestionText.Width = TextRegionWidth;
            QuestionText.TextAlignment = TextAlignment.Center;
            QuestionText.Enable();
            texts.Add(QuestionText);
            QuestionDisposables.Add(QuestionText);

            //Set Up Passage Text
            PassageText = Factory.TextFactory.Create(Data.TestPassage.Text);
            PassageText.FontSize = 24;
            PassageText.SetHighlightColor(HighlightColor);
            PassageText.ZIndex = 2;
            PassageText.Width = TextRegionWidth;
            PassageText.TextAlignment = TextAlignment.Center;
            PassageText.Enable();
            texts.Add(PassageText);

            QuestionDisposables.Add(PassageText);

            // Stacks question and passage between y = 175 and 425 at the left margin. The white
            // box below is sized from these positions.
            texts.EvenlyDistribute(new Point(TotalMargin, 175), new Point(TotalMargin, 425));

            WhiteBox = Factory.RectangleFactory.Create(texts.BoundingRect(InternalBoxMargin));
            WhiteBox.SetColor(BoxBackgoundColor);

            QuestionDisposables.Add(WhiteBox);

            // Padding is only 5 here, so the yellow box sits inside the white box's 15-pixel
            // padding around the same passage.
            YellowBox = Factory.RectangleFactory.Create(new[] {PassageText}.BoundingRect(InternalYellowBoxMargin));
            YellowBox.SetColor(HighlightBoxBackgoundColor);

            QuestionDisposables.Add(YellowBox);

            _introSequence = new AudioSequence();

            // The yes/no button prompts are played only on the first question. Later questions
            // start straight with the question audio.
            if (IsFirstTime)
            {
                _introSequence.Audios.Add(_clickYes);
                _introSequence.Audios.AddRange(_clickNo.Audios);
            }

            _introSequence.Audios.AddRange(_questionAudio.Audios);
            _introSequence.Audios.Add(_passageAudio);

            // A one-second delay before the passage is replayed.
            _passageRepeatTimer = Factory.ActivityTimerFactory.Create(1000, PassageRepeatTimerElapsed, false);
            QuestionDisposables.Add(_passageRepeatTimer);

            _clickYes.Started += ClickYesStarted;
            _clickYes.Stopped += ClickYesStopped;

            // Hooks the first clip's start and the last clip's end, so the "no" button stays
            // highlighted across both Spanish clips. With one clip, both are the same clip.
            _clickNo.Audios.First().Started += ClickNoStarted;
            _clickNo.Audios.Last().Stopped += ClickNoStopped;

            _questionAudio.Started += QuestionAudioStarted;
            _questionAudio.Stopped += QuestionAudioStopped;

            _passageAudio.Started += PassageAudioStarted;
            _passageAudio.Stopped += PassageAudioStopped;
        }

        /// <summary>
        /// Input is enabled only here, at the end of the passage. The timer restart means each
        /// playthrough is followed by another replay a second later.
        /// </summary>
        private void PassageAudioStopped(object s, AudioEventArgs e)
        {
            PassageText.Unhighlight();
            _passageRepeatTimer.Start();
            EnableUserInput();
        }

        private void PassageAudioStarted(object s, AudioEventArgs e)
        {
            PassageText.Highlight();
        }

        private void QuestionAudioStopped(object s, AudioSequenceEventArgs e)
        {
            QuestionText.Unhighlight();
        }

        private void QuestionAudioStarted(object s, AudioSequenceEventArgs e)
        {
            QuestionText.Highlight();
        }

        private void ClickNoStopped(object s, AudioEventArgs e)
        {
            _noButton.Unhighlight();
        }

        private void ClickNoStarted(object s, AudioEventArgs e)
        {
            _noButton.Highlight();
        }

        private void ClickYesStopped(object s, AudioEventArgs e)
        {
            _yesButton.Unhighlight();
        }

        private void ClickYesStarted(object s, AudioEventArgs e)
        {
            _yesButton.Highlight();
        }

        private void PassageRepeatTimerElapsed(object s, ActivityTimerEventArgs e)
        {
            AudioManager.Play(_passageAudio);
        }

        public override void Play()
        {
            base.Play();
            // Only the question sequence is recorded as the last instruction, not the intro with
            // its prompts and passage.
            AudioManager.SetLastInstruction(_questionAudio);
            AudioManager.Play(_introSequence);
        }

        /// <summary>
        /// Detaches from the same clip instances that SetUp hooked, including the first and last
        /// clips of the "no" sequence.
        /// </summary>
        public override void Dispose()
        {
            _clickYes.Started -= ClickYesStarted;
            _clickYes.Stopped -= ClickYesStopped;

            _clickNo.Audios.First().Started -= ClickNoStarted;
            _clickNo.Audios.Last().Stopped -= ClickNoStopped;

            _questionAudio.Started -= QuestionAudioStarted;
            _questionAudio.Stopped -= QuestionAudioStopped;

            _passageAudio.Started -= PassageAudioStarted;
            _passageAudio.Stopped -= PassageAudioStopped;

            base.Dispose();
        }
    }
}
