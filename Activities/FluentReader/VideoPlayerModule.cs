/*
 * Shows a video, starts it together with an optional separate audio track, and finishes toward
 * OnVideoEnd. The video, and the audio when one is given, are registered as downloads in the
 * constructor so the base setup waits for them.
 */
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    class VideoPlayerModule : BaseMultiStateActivityModule
    {

        public Imagine.Interface.Factory.IVideoFactory _videoFactory;

        private Imagine.Interface.Sprites.IVideo _vid;
        private Imagine.Interface.Sprites.IAudio _vidAudio;

        public QuaviTix.Point VideoLocation { get; set; }
        public int VideoZIndex { get; set; }
        public IActivityModule OnVideoEnd
        {
            get { return Connections["OnVideoEnd"]; }
            set { Connections["OnVideoEnd"] = value; }
        }

        public VideoPlayerModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar,
                                    IVideo video, IAudio vidAudio = null)
            : base(stateManager, audioManager, timeoutManager, navbar)
        {
            _vid = video;
            AddDownloadable(_vid);

            // Without an audio argument, _vidAudio stays null and is neither downloaded nor
            // played.
            if(vidAudio != null)
            {
                _vidAudio = vidAudio;
                AddDownloadable(_vidAudio);
            }

            VideoLocation = Point.Origin;
            VideoZIndex = 1;
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    _vid.Location = VideoLocation;
                    _vid.Visible = true;
                    _vid.ZIndex = VideoZIndex;
                    break;
                case 1:
                    _stateManager.WaitFor(_vid.Play());
                    // Video and audio are both started and handed to WaitFor within this single
                    // interaction.
                    if (_vidAudio != null) _stateManager.WaitFor(_audioManager.Play(_vidAudio, false));
                    break;
                case 2:
                    FinishModule(OnVideoEnd);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Releases only the video, not the audio; the base runs this at wrap-up only when
        /// DisposeOnEnd is set.
        /// </summary>
        public override void Dispose()
        {
            _vid.Dispose();
        }
    }
}
