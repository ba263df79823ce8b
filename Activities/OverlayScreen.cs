/*
 * Switches the full-screen overlay between a loading screen, an end-of-session screen and a
 * reward-themed loading screen. SetOverlayScreen is the single dispatch point. Each Show* method
 * first hides a different overlay that is visible, then records the new type. The two loading
 * variants also hook LoadingScreenTick to the controller's update tick, so progress and status
 * follow the shared IProgress. Hide undoes this and turns the UI camera back on. The constructor
 * opens on the loading screen, and Show lets the reward interceptor override the type that was
 * asked for.
 */
using Uniject.Impl;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities
{
    public class OverlayScreen
    {
        private readonly IOverlayScreenController _overlayController;
        private readonly ProductConfigurator _configurator;
        /// <summary>
        /// The last type shown; Show with no argument reopens this one.
        /// </summary>
        private OverlayScreenType _currentOverlayScreenType;
        private IRewardInterceptor _rewardInterceptor;
        private ILoadingScreen _loadingScreen;
        private IProgress _loadingProgress;
        private ICameras _cameras;

        public OverlayScreen(
            IOverlayScreenController overlayController, 
            ProductConfigurator configurator, 
            IRewardInterceptor rewardInterceptor,
            ILoadingScreen loadingScreen,
            IProgress loadingProgress,
            ICameras cameras)
        {
            _overlayController = overlayController;
            _configurator = configurator;
            _rewardInterceptor = rewardInterceptor;
            _loadingScreen = loadingScreen;
            _loadingProgress = loadingProgress;
            _cameras = cameras;
            SetOverlayScreen(OverlayScreenType.LoadingScreen);
            Show();
        }

        private OverlayScreenType currentScreenType;
        private bool _visible;
        /// <summary>
        /// The type that the WaitTimeReached handler reopens; ShowDelayed sets it to LoadingScreen.
        /// </summary>
        private OverlayScreenType _delayOverlayType;

        #region Public Methods and Properties

        public bool Visible { get { return _visible; } }

        public void SetOverlayScreen(OverlayScreenType screenType)
        {
            // always turn off UI camera - it will get turned on if the loading screen is shown, and hidden if not
            _cameras.CameraUI.Enabled = false;

            // Any value not listed shows nothing and leaves the UI camera off.
            switch (screenType)
            {
                case OverlayScreenType.LoadingScreen:
                    ShowLoadingScreen();
                    break;
                case OverlayScreenType.EndOfSession:
                    ShowEndOfSession();
                    break;
                case OverlayScreenType.ImagineMuseumLoadingScreen:
                    ShowImagineMuseumLoadingScreen();
                    break;
            }
        }

        private void ShowLoadingScreen()
        {
            // Hides only when a different overlay is up, so asking again for the same type keeps
            // it showing without a hide and show cycle.
            if (_visible && _currentOverlayScreenType != OverlayScreenType.LoadingScreen)
                Hide();

            _currentOverlayScreenType = OverlayScreenType.LoadingScreen;

            _loadingScreen.Show(_configurator.LoadingScreenType);

			// Removing the handler before adding it keeps a single LoadingScreenTick subscription
			// even when this runs twice in a row, as it does in the constructor through
			// SetOverlayScreen followed by Show.
			_overlayController.UpdateTick -= LoadingScreenTick;
            _overlayController.UpdateTick += LoadingScreenTick;
            // For loading screens the controller's own overlay stays hidden and only
            // _loadingScreen is displayed.
            _overlayController.Visible = false;
            _visible = true;
            _currentOverlayScreenType = OverlayScreenType.LoadingScreen;
        }

		private void ShowEndOfSession()
        {
            if (_visible && _currentOverlayScreenType != OverlayScreenType.EndOfSession)
                Hide();

            _currentOverlayScreenType = OverlayScreenType.EndOfSession;
            // End of session uses the controller's overlay with a material path from the
            // configurator, and it does not hook the progress tick.
            _overlayController.SetOverlayScreen(_configurator.EndOfSessionMaterialPath);
            _overlayController.Visible = true;
            _visible = true;
            _currentOverlayScreenType = OverlayScreenType.EndOfSession;
        }

        private void ShowImagineMuseumLoadingScreen ()
        {
            if (_visible && _currentOverlayScreenType != OverlayScreenType.ImagineMuseumLoadingScreen)
                Hide();
            _currentOverlayScreenType = OverlayScreenType.ImagineMuseumLoadingScreen;

            // Chooses the loading art from the selected reward: for example Museum shows
            // BuildMuseum, and any value not listed falls back to the configured loading screen
            // type.
            switch (_rewardInterceptor.SelectedReward ()) {
                case RewardSelection.Unselected:
                    _loadingScreen.Show (LoadingScreenType.ReceiveRewards);
					break;
				case RewardSelection.Kitchen: 
					_loadingScreen.Show (LoadingScreenType.BuildKitchen);
					break;
				case RewardSelection.Museum:
					_loadingScreen.Show (LoadingScreenType.BuildMuseum);
					break;
				default:
					_loadingScreen.Show (_configurator.LoadingScreenType);
					break;
            }

            _overlayController.UpdateTick -= LoadingScreenTick;
            _overlayController.UpdateTick += LoadingScreenTick;
            _overlayController.Visible = false;
            _visible = true;
            _currentOverlayScreenType = OverlayScreenType.ImagineMuseumLoadingScreen;
        }

        public void SetLoadingScreenText(string text)
        {
            _loadingScreen.LoadingText = text;
        }

        public void Show(OverlayScreenType? overlayScreenType = null)
        {
            // While the interceptor says it is time for rewards, the requested type is ignored and
            // the reward loading screen is shown instead.
            if (_rewardInterceptor.TimeForRewards())
                SetOverlayScreen(OverlayScreenType.ImagineMuseumLoadingScreen);
            else SetOverlayScreen(overlayScreenType.HasValue ? overlayScreenType.Value : _currentOverlayScreenType);
        }

        /// <summary>
        /// Shows the loading screen after msToWait milliseconds; the controller's WaitTimeReached
        /// event calls the private ShowDelayed overload below.
        /// </summary>
        public void ShowDelayed(int msToWait)
        {
            _delayOverlayType = OverlayScreenType.LoadingScreen;
            _overlayController.WaitTimeReached += ShowDelayed;
            _overlayController.Wait(msToWait);
        }

        public void Hide()
        {
            // Stops any pending Wait started by ShowDelayed before the overlay is hidden.
            _overlayController.StopWaiting();
            _loadingScreen.Hide();

            _overlayController.UpdateTick -= LoadingScreenTick;
            _overlayController.Visible = false;
            _visible = false;
            // Turns back on the UI camera that SetOverlayScreen turned off.
            _cameras.CameraUI.Enabled = true;
        }

        /// <summary>
        /// Runs on each controller update tick while a loading screen is up. It copies PercentDone
        /// and the translated current task into the loading screen.
        /// </summary>
        protected void LoadingScreenTick()
        {
            _loadingScreen.Progress = _loadingProgress.PercentDone;
            _loadingScreen.Status = _configurator.Translate(_loadingProgress.CurrentTask);
        }

        /// <summary>
        /// WaitTimeReached handler; it reopens the type that ShowDelayed stored.
        /// </summary>
        private void ShowDelayed(object sender, System.EventArgs eventArgs)
        {
            Show(_delayOverlayType);
        }

        #endregion
    }
}
