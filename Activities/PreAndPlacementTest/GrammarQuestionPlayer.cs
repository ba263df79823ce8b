/*
 * Grammar questions. SetUp shows centred question text, stacks the text-box options in a column
 * beneath it, and places a background box behind them. The question audio highlights the text
 * while it plays and calls EnableUserInput each time it stops. GrammarAudioPlayer adds playback of
 * that audio when Play runs.
 */
using System;
using System.Linq;
using Imagine.Activities.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Point = QuaviTix.Point;
using Color = QuaviTix.Color;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal abstract class GrammarQuestionPlayer : TestQuestionPlayer
    {
        protected IAudio QuestionAudio;
        protected IText QuestionText;

        protected int OptionIndent = 25;
        protected int BoxMargin = 100;
        protected int TextMargin = 50;
        /// <summary>
        /// The vertical gap between the bottom of the question text and the first option.
        /// </summary>
        protected int OptionGap = 20;

        protected IRectangleSprite WhiteBox;

        protected GrammarQuestionPlayer(QuestionPlayerDependencies dependencies) 
            : base(dependencies)
        {
        }

        public override void SetUp()
        {
            base.SetUp();

            // Single throws unless there is exactly one question audio.
            QuestionAudio = QuestionAudios.Single();

            QuestionText = Factory.TextFactory.Create(Data.Text);
            QuestionText.FontSize = 24;
			QuestionText.SetHighlightColor(HighlightColor);
			QuestionText.ZIndex = 2;
			QuestionText.Location = new Point(UserInput.Width / 2 - QuestionText.Width / 2, 100 - QuestionText.Height / 2);
            QuestionText.Enable();
            QuestionDisposables.Add(QuestionText);

            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);

            // Finds the widest option, so that the whole column can be left-aligned around it;
            // Options[0] throws when there are no options.
            var widestOption = Options[0];
            foreach (var option in Options)
                if (option.Width > widestOption.Width)
                    widestOption = option;

            // Centres the widest option under the question text. For example, text at X 200 with
            // width 400 has its centre at 400, and a widest option of 300 gives optionsX 250.
            var optionsX = QuestionText.X + QuestionText.Width / 2 - widestOption.Width / 2;
			Options.EvenlyDistribute(new Point(optionsX, QuestionText.ScreenRect.Bottom + OptionGap),
                new Point(optionsX, 500));

            WhiteBox = Factory.RectangleFactory.Create(Options.BoundingRect(15));
            WhiteBox.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(WhiteBox);

			QuestionAudio.Started += QuestionAudioStarted;
			QuestionAudio.Stopped += QuestionAudioStopped;
        }

        /// <summary>
        /// Every stop re-enables input, replays included.
        /// </summary>
        private void QuestionAudioStopped(object s, AudioEventArgs e)
        {
            QuestionText.Unhighlight();
            EnableUserInput();
        }

        private void QuestionAudioStarted(object s, AudioEventArgs e)
        {
            QuestionText.Highlight();
        }

		public override void Dispose()
		{
			QuestionAudio.Started -= QuestionAudioStarted;
			QuestionAudio.Stopped -= QuestionAudioStopped;
			base.Dispose();
		}
    }

    internal class GrammarAudioPlayer : GrammarQuestionPlayer
    {
        public GrammarAudioPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override void Play()
        {
			base.Play();
			AudioManager.PlayInstruction(QuestionAudio, false);
        }
    }
}
