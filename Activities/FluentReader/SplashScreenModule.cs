/*
 * Shows a single splash graphic, plays its audio and finishes toward OnSplashScreenEnd. The
 * graphic and audio are registered as downloads in the constructor, so the base setup waits for
 * both. It also waits for the graphic's highlight and gray sprites when those are downloadable.
 */
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.FluentReader
{
    class SplashScreenModule : BaseMultiStateActivityModule
    {

        public IGraphicFactory _graphicFactory;

        private IGraphic _screen;
        private IAudio _screenAudio;

        public Point ScreenLocation { get; set; }
        public int ScreenZIndex { get; set; }
        public IActivityModule OnSplashScreenEnd
        {
            get { return Connections["OnSplashScreenEnd"]; }
            set { Connections["OnSplashScreenEnd"] = value; }
        }

        public SplashScreenModule(IStateManager stateManager, IAudioManager audioManager, IGraphic screen, IAudio splashAudio, ITimeOutManager timeoutManager, INavBar navbar)
            : base(stateManager, audioManager, timeoutManager, navbar)
        {
            _screen = screen;
            AddDownloadable(_screen);

            _screenAudio = splashAudio;
            AddDownloadable(_screenAudio);

            ScreenLocation = Point.Origin;
            ScreenZIndex = 1;
        }

        protected override void InternalRun()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    _screen.Location = ScreenLocation;
                    _screen.Visible = true;
                    _screen.ZIndex = ScreenZIndex;
                    break;
                case 1:
                    _stateManager.WaitFor(_audioManager.Play(_screenAudio, false));
                    break;
                case 2:
                    FinishModule(OnSplashScreenEnd);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Releases the splash graphic; the base runs this at wrap-up only when DisposeOnEnd is
        /// set.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _screen.Dispose();
        }
    }
}
