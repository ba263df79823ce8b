/*
 * Runs a test question whose prompt is a video, with a replay button over it. Play starts the
 * video, and its Started handler sets full opacity and turns user input off. When the video
 * finishes, it dims to 0.6 opacity, input comes back on, and the replay button appears. A spoken
 * replay prompt then plays, and the button flashes for as long as that audio runs. Pressing the
 * button hides it and plays the video again, which restarts the same cycle. Every handler attached
 * in SetUp is detached in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Sprites;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Activities.Framework;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class AcademicVocabularyVideoPlayer : TestQuestionPlayer
    {
        private IGraphic _videoFrame;

        private IGraphic _videoFrameHi;

        private IVideo _questionVideo;

        private IButtonSprite _replayButton;

        private IAudio _replayAudio;

        public AcademicVocabularyVideoPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        { }

        public override WaitEvent[] Initialize()
        {
            IEnumerable<WaitEvent> initializeEvents = base.Initialize();
                
            _videoFrame = Factory.GraphicFactory.Create(MediaSet, "Video_screen");
            _videoFrameHi = Factory.GraphicFactory.Create(MediaSet, "Video_screen_hi");
            _questionVideo = Factory.VideoFactory.Create(AudioManager, MediaSet, Data.MediaItems.GetVideoNames().Single());
            _replayButton = Factory.ButtonFactory.Create(MediaSet, "play_button", "play_button_hi");
            // The audio type for the replay prompt is looked up from its name.
            _replayAudio = Factory.AudioFactory.Create(MediaSet, "PT_35", this.GetAudioTypeByAudioName("PT_35"));

            QuestionDisposables.Add(_videoFrame);
            // The video is kept in Videos rather than QuestionDisposables, apart from the frame
            // and button.
            Videos.Add(_questionVideo);
            QuestionDisposables.Add(_replayButton);

            var downloadWaitEvents = new DownloadWaitEvent[] {
        		        new DownloadWaitEvent(_videoFrame),
                        new DownloadWaitEvent(_videoFrameHi),
                        new DownloadWaitEvent(_questionVideo),
                        new DownloadWaitEvent(_replayButton),
                        new DownloadWaitEvent(_replayAudio)
            };
            
            return initializeEvents.Concat(downloadWaitEvents).ToArray();
        }


        public override void SetUp()
        {
            base.SetUp();

            _videoFrame.Location = new Point(121, 20);
            _videoFrame.ZIndex = 2;
            // The highlight frame is reached only through HighlightSprite, never placed on its
            // own.
            _videoFrame.HighlightSprite = _videoFrameHi;
            // The video sits 13 pixels right and 14 pixels down from the frame's corner, at 525 by
            // 271, inside the screen graphic.
            _questionVideo.Location = new Point(134, 34);
            _questionVideo.Width = 525;
            _questionVideo.Height = 271;
            _questionVideo.ZIndex = 2;
            _replayButton.Location = new Point(335, 109);
            _replayButton.ZIndex = 3;
            // The button is enabled but stays hidden until the first play of the video finishes.
            _replayButton.Visible = false;
            _replayButton.Enable();

            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);
            var height = Options[0].Height / 2;

            // The answer row is centred on y 448, below the video frame.
            Options.EvenlyDistribute(begin: new Point(0, 448 - height),
                end: new Point(800, 448 - height));
                         
            var containingFrame = Factory.RectangleFactory.Create(Options.BoundingRect(15));
            containingFrame.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(containingFrame);

            _questionVideo.Started += QuestionVideoStarted;
            _questionVideo.Finished += QuestionVideoFinished;
            _replayAudio.Started += ReplayAudioStarted;
            _replayAudio.Stopped += ReplayAudioStopped;
            _replayButton.Pressed += ReplayButtonPressed;
        }

        void ReplayButtonPressed(object s, PressEventArgs e)
        {
            // The button can be pressed while the replay prompt is still playing, before
            // ReplayAudioStopped has stopped the flashing.
            if (_replayButton.IsFlashing)
                _replayButton.StopFlashing();

            _replayButton.Visible = false;

            _questionVideo.Play();
        }

        private void ReplayAudioStopped(object s, AudioEventArgs e)
        {
            _replayButton.StopFlashing();
        }

        private void ReplayAudioStarted(object s, AudioEventArgs e)
        {
            _replayButton.StartFlashing();
        }

        private void QuestionVideoFinished(object s, EventArgs e)
        {
            _questionVideo.Opacity = 0.6;
            _replayButton.Visible = true;

            EnableUserInput();

            // EnableUserInput runs before the video is stopped and the prompt starts, so answers
            // can be given while the prompt is still speaking.
            _questionVideo.Stop();
            AudioManager.PlayInstruction(_replayAudio);

        }

        private void QuestionVideoStarted(object s, EventArgs e)
        {
            _questionVideo.Opacity = 1;
            // This also runs on each replay, so input is off whenever the video is playing.
            DisableUserInput();
        }

        public override void Play()
        {
            base.Play();

            _questionVideo.Play();
        }

        public override void Dispose()
        {
            _questionVideo.Started -= QuestionVideoStarted;
            _questionVideo.Finished -= QuestionVideoFinished;
            _replayAudio.Started -= ReplayAudioStarted;
            _replayAudio.Stopped -= ReplayAudioStopped;
            _replayButton.Pressed -= ReplayButtonPressed;

            base.Dispose();
        }
    }
}
