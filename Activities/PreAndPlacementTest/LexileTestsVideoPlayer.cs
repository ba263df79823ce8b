/*
 * Plays a single video as a test item that is not recorded, and reports the item answered when the
 * video finishes. The video name is the first one in the item's media list. The video downloads
 * alongside the base wait events. The Check button stays hidden, because the end of the video, not
 * a press, completes the item.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    class LexileTestsVideoPlayer : TestQuestionPlayer
    {
        private readonly string _videoName;
        private IVideo _video;

        public const string FIRST_TIME_VIDEO = "LT_firstTime";
        public const string OUTRO_VIDEO = "LT_outro";
        public const string RETURNING_VIDEO = "LT_returning";

        public LexileTestsVideoPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
            ShouldRecordResults = false;
            //Video file name is arbitrary but... scripted
            _videoName = Data.MediaItems.GetVideoNames().First();
        }

        public override WaitEvent[] Initialize()
        {
            var inheritedWaitEvents = base.Initialize();
            _video = Factory.VideoFactory.Create(AudioManager, MediaSet, _videoName);

            return inheritedWaitEvents
                .Concat(new DownloadWaitEvent[] { new DownloadWaitEvent(_video) })
                .ToArray();
        }

        public override void SetUp()
        {
            _video.Location = new Point(0, 0);
            _video.Finished += OnVideoEnded;
            Videos.Add(_video);
            CheckButton.Visible = false;
            base.SetUp();
        }

        public override void Play()
        {
            _video.Play();
            base.Play();
            // The button is hidden again after base.Play, which overrides any change base.Play
            // makes to its visibility.
            CheckButton.Visible = false;
        }

        public override void Dispose()
        {
            _video.Finished -= OnVideoEnded;
            base.Dispose();
        }

        /// <summary>
        /// The end of the video fires Answered, which is the only way this player completes;
        /// Dispose detaches this handler.
        /// </summary>
        private void OnVideoEnded(object sender, EventArgs e)
        {
            FireAnswered(this, new EventArgs());
        }
    }
}
