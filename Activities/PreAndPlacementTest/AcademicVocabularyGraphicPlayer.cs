/*
 * Runs a test question that shows one picture and plays an audio prompt. Initialize creates the
 * picture and its frame and returns download waits for both, after the base class's waits. SetUp
 * stacks three things from top to bottom: the question text, the framed picture, and a shaded row
 * of answer boxes. As in the audio-only player, the end of the audio sequence calls
 * EnableUserInput. Play starts the sequence, and Dispose unhooks the handler before base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using System.Xml.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Activities.Framework;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class AcademicVocabularyGraphicPlayer : TestQuestionPlayer
    {
        private IGraphic _questionIcon;

        private IGraphic _questionIconFrame;

        private AudioSequence _questionAudio;

        private IText _questionText;

        public AcademicVocabularyGraphicPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        { }

        public override WaitEvent[] Initialize()
        {
            IEnumerable<WaitEvent> initializeEvents = base.Initialize();

            // Single() throws unless the question's media items name exactly one graphic.
            _questionIcon = Factory.GraphicFactory.Create(MediaSet, Data.MediaItems.GetGraphicNames().Single(), readable: false);
            _questionIconFrame = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame");

            QuestionDisposables.Add(_questionIcon);
            QuestionDisposables.Add(_questionIconFrame);

            var downloadWaitEvents = new DownloadWaitEvent[] {
        		        new DownloadWaitEvent(_questionIcon),
                        new DownloadWaitEvent(_questionIconFrame),
            };
            
            // Base waits come first, then these two, so the caller can wait on every asset before
            // SetUp touches sizes.
            return initializeEvents.Concat(downloadWaitEvents).ToArray();
        }


        public override void SetUp()
        {
            base.SetUp();

            _questionAudio = new AudioSequence(QuestionAudios.ToArray());
            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);
            var height = Options[0].Height / 2;
            
            // The row is centred on y 395, below the picture that starts at y 150.
            Options.EvenlyDistribute(begin: new Point(0, 395 - height),
                end: new Point(800, 395 - height));

            var containingFrame = Factory.RectangleFactory.Create(Options.BoundingRect(15));
            containingFrame.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(containingFrame);

            _questionText = Factory.TextFactory.Create(Data.Text);
            _questionText.Width = 700;
            _questionText.ZIndex = 2;
            _questionText.FontSize = 24;
            // The text is centred on y 100, at the top of the layout.
            _questionText.Location = new Point(containingFrame.X, 100 - _questionText.Height / 2);
            QuestionDisposables.Add(_questionText);

            _questionIconFrame.ZIndex = 2;
            // The picture is parented to the frame and resized before either is placed.
            // GetIconPointInFrame then works from their final sizes and the frame's final
            // position.
            _questionIcon.ChangeParentTo(_questionIconFrame);
            _questionIcon.Resize(150, 150);
            // This centres the frame horizontally over the options frame, then nudges it 7 pixels
            // left.
            _questionIconFrame.Location = new Point(containingFrame.X + containingFrame.Width / 2 - _questionIconFrame.Width / 2 - 7, 150);
            _questionIcon.Location = GetIconPointInFrame(_questionIconFrame, _questionIcon);

            _questionAudio.Stopped += QuestionAudioStopped;
        }

        private void QuestionAudioStopped(object s, AudioSequenceEventArgs e)
        {
            EnableUserInput();
        }

        public override void Play()
        {
            base.Play();

            AudioManager.PlayInstruction(_questionAudio);
        }

        public override void Dispose()
        {
            _questionAudio.Stopped -= QuestionAudioStopped;
            base.Dispose();
        }
    }
}
