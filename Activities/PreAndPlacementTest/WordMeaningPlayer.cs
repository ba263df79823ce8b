/*
 * Shows a sentence above a row of picture options, each drawn inside a frame that has a highlight
 * frame. Initialize creates the instruction audio from the question's first audio name, the
 * sentence, and a frame, highlight frame and picture for each option, returning download waits for
 * all of them. SetUp positions everything and passes the frames to SetUpAnswerGraphics as the
 * answer options. On the first visit, input is disabled while the instruction plays; otherwise it
 * is enabled immediately. Play and Dispose use the same first-visit test.
 */
using QuaviTix;
using Imagine.Activities.Activities.PreAndPlacementTest;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Manager;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Activities.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class WordMeaningPlayer : TestQuestionPlayer
    {
        private IAudio _instructionAudio;
        private IText _sentenceText;
        private List<IGraphic> _optionGraphics;
        private List<IGraphic> _optionIconFrame;
        private List<IGraphic> _optionIconFrameHi;

        public WordMeaningPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var createdEvents = new List<WaitEvent>(base.Initialize());
            var downloadables = new List<DownloadWaitEvent>();

            _instructionAudio = Factory.AudioFactory.Create(
                MediaSet,
                Data.MediaItems.GetAudioNames().First(),
                AudioType.Effects);

            // This is registered even on later visits, when the audio is not played.
            AudioManager.SetLastInstruction(_instructionAudio);

            QuestionDisposables.Add(_instructionAudio);
            createdEvents.Add(_instructionAudio.Download());

            //Create sentence
            _sentenceText = Factory.TextFactory.Create(Data.Text);
            QuestionDisposables.Add(_sentenceText);


            //Create options
            _optionGraphics = new List<IGraphic>();
            _optionIconFrame = new List<IGraphic>();
            _optionIconFrameHi = new List<IGraphic>();

            // The three lists stay index-aligned, so entry i in each belongs to option i.
            for (int i = 0; i < Data.TestQuestionTestOptions.Count; i++)
            {
                var frame = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame");
                QuestionDisposables.Add(frame);
                downloadables.Add(new DownloadWaitEvent(frame));
                _optionIconFrame.Add(frame);

                var frameHi = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame_hi");
                QuestionDisposables.Add(frameHi);
                downloadables.Add(new DownloadWaitEvent(frameHi));
                _optionIconFrameHi.Add(frameHi);

                // The highlight frame becomes a child of its frame and that frame's highlight
                // sprite.
                frameHi.ChangeParentTo(frame, false);
                frame.HighlightSprite = frameHi;


                // The picture is the option's first named graphic, parented to its frame.
                var graphic = Factory.GraphicFactory.Create(MediaSet, Data.TestQuestionTestOptions
                    .ToList()[i].MediaItems.GetGraphicNames().First(), frame);
                _optionGraphics.Add(graphic);
                QuestionDisposables.Add(graphic);
                downloadables.Add(new DownloadWaitEvent(graphic));
            }



            return createdEvents.Concat(downloadables.ToArray()).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            _sentenceText.Location = new Point(0, 150);
            _sentenceText.Width = 800;
            _sentenceText.Center();

            // The first frame's height centres the row on y = 325.
            var yPosition = 325 - _optionIconFrame[0].Height / 2;
            _optionIconFrame.EvenlyDistribute(new Point(0, yPosition), new Point(800, yPosition));


            // The frames are positioned before they are turned into answer options.
            Options = SetUpAnswerGraphics(Data.TestQuestionTestOptions.ToList(), _optionIconFrame);


            //Lay out the icons
            for (int i = 0; i < Data.TestQuestionTestOptions.Count; i++)
            {
                _optionIconFrameHi[i].Location = GetIconPointInFrame(_optionIconFrame[i], _optionIconFrameHi[i]);
                _optionIconFrameHi[i].ZIndex = 0;

                // Each picture is scaled to a 150 by 150 box before it is placed in its frame.
                _optionGraphics[i].Resize(150, 150, true, true, false);
                _optionGraphics[i].Location = GetIconPointInFrame(_optionIconFrame[i], _optionGraphics[i]);
            }


            // Play and Dispose test IsFirstTime in the same way, so the handlers are hooked and
            // unhooked together.
            if (IsFirstTime)
            {
                _instructionAudio.Started += IntroAudioStarted;
                _instructionAudio.Stopped += IntroAudioStopped;
            }
            else
            {
                EnableUserInput();
            }

        }

        private void IntroAudioStarted(object sender, AudioEventArgs e)
        {
            DisableUserInput();
        }

        private void IntroAudioStopped(object sender, AudioEventArgs e)
        {
            EnableUserInput();
        }

        public override void Play()
        {
            base.Play();

            if (IsFirstTime)
            {
                AudioManager.Play(_instructionAudio, false);
            }
        }

        public override void Dispose()
        {
            if (IsFirstTime)
            {
                _instructionAudio.Started -= IntroAudioStarted;
                _instructionAudio.Stopped -= IntroAudioStopped;
            }

            base.Dispose();
        }
    }
}
