/*
 * Tracks user inactivity with an activity timer: any input restarts it, audio sequences pause and
 * resume it, and each fire raises TimedOut with a running count. Separately,
 * ShowTeacherTimeOutScreen shows a full-screen overlay; tapping it hides the overlay, resumes the
 * pause manager, raises TimeOutScreenClicked and restarts the timer. Start must be called before
 * input or Restart has any effect, and Dispose unhooks all input and audio handlers.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Imagine.Interface.Enum;
using Uniject;
using Point = QuaviTix.Point;

namespace Imagine.Activities
{
	public class TimeOutManager : IDisposable, ITimeOutManager, ISpritesUsed
	{
	    /// <summary>
	    /// Stacking order for the timeout overlay, set on the rectangle.
	    /// </summary>
	    private const int ZINDEX = 1901;

	    private IActivityTimer _timer;
	    private bool _isStarted;
	    private bool _hasStartBeenCalled;
	    private int _timedOutTimes;

        protected IRectangleSprite TeacherTimeOutScreen;
        protected IGraphic TeacherTimeOutScreenL1;

	    private readonly IAudioManager _audioManager; 
	    private readonly INavBar _navBar;
	    private readonly IPauseManager _pauseManager;
	    private readonly IInputController _inputController;
	    
	    public TimeOutManager(IAudioManager audioManager, IMediaSet mediaSetGlobal, IFactory factory, INavBar navBar, IPauseManager pauseManager, ProductConfigurator productConfigurator, IInputController inputController)
	    {
	        _audioManager = audioManager;
	        _navBar = navBar;
	        _pauseManager = pauseManager;
	        _inputController = inputController;
	        _inputController.InputBegan += RestartTimeoutManager;
	        _inputController.InputMoved += RestartTimeoutManager;
	        _inputController.InputEnded += RestartTimeoutManager;
	        _timedOutTimes = 0;
			_isStarted = false;
            _hasStartBeenCalled = false;
	        // The interval given here is replaced by the one passed to Start.
	        _timer = factory.ActivityTimerFactory.Create(15000, OnActivityTimerHandler, true);
	        _timer.Name = "TimeoutManager";
	        TeacherTimeOutScreen = factory.RectangleFactory.Create(null);
	        TeacherTimeOutScreen.SpriteController.Name = "TimeOutScreen";
	        TeacherTimeOutScreen.Location = new Point(0, 0);
            TeacherTimeOutScreen.ZIndex = ZINDEX; 

	        // Only the Spanish product feature picks a different graphic id; every other product
	        // uses the other one.
	        var timeOutId = productConfigurator.ProductFeature == Product.Spanish ? "Esp_TimeOut" :"TimeOut_Level1";
            TeacherTimeOutScreenL1 = factory.GraphicFactory.Create(mediaSetGlobal, timeOutId, TeacherTimeOutScreen, false);
            TeacherTimeOutScreenL1.Visible = false;

	        TeacherTimeOutScreenL1.Location = new Point(0,0);
	        // The graphic stays hidden and the rectangle stays unshown until
	        // ShowTeacherTimeOutScreen; only the graphic is wired to PressBegan.
	        TeacherTimeOutScreenL1.Resize(800, 600);
	        TeacherTimeOutScreenL1.PressBegan += TeacherTimeOutScreenClicked;
	        TeacherTimeOutScreen.ElementVisible = false;

            audioManager.AudioSequenceStarted += AudioManagerAudioSequenceStarted;
            audioManager.AudioSequenceStopped += AudioManagerAudioSequenceStopped;

            // if a wedge appears on top of the timeout screen, it wouldn't be tappable. So...
	        TeacherTimeOutScreen.SetLayer(SpriteConstants.UILayer);
	    }

	    public event EventHandler TimeOutScreenClicked;
	    public event EventHandler<TimedOutEventArgs> TimedOut;

	    private void RestartTimeoutManager(object sender, InputControllerEventArgs inputControllerEventArgs)
	    {
	        // Input restarts the timer only while the manager is started, so after Stop, touches
	        // do not bring the timer back.
	        if (_timer != null && _isStarted)
	        {
                Restart();
	        }
	    }

	    private void AudioManagerAudioSequenceStarted(object sender, AudioSequenceEventArgs e)
	    {
	        if (_timer != null)
	        {
                // Pausing during audio keeps time spent in an audio sequence from counting toward
                // the timeout.
                PausableExtensions.Pause(_timer);
	        }
	    }

	    private void AudioManagerAudioSequenceStopped(object sender, AudioSequenceEventArgs e)
	    {
	        if (_timer != null)
	        {
                PausableExtensions.Resume(_timer);
	        }
	    }

	    protected void TeacherTimeOutScreenClicked(object sender, PressEventArgs e)
	    {
            TeacherTimeOutScreen.Visible = false;
            TeacherTimeOutScreenL1.Visible = false;
            TeacherTimeOutScreenL1.Disable();

            // The pause manager is resumed before listeners are told of the tap and before the
            // timer restarts.
            _pauseManager.Resume();    

            TimeOutScreenClicked.RaiseEvent(this, new EventArgs());

	        Restart();
	    }

		/// <summary>
		/// The nav bar is made present first (first written Show(visible: false, forceVisible: true):
		/// a hidden bar comes as its minimized tab, a shown one stays shown with the buttons now
		/// offered); the timer runs only after this, since Restart does nothing until Start has been
		/// called once.
		/// </summary>
		public void Start(int timeOutIntervalMs = 15000)
		{
		    _navBar.LegacyShow(true);
            _hasStartBeenCalled = true;
			_isStarted = true;
		    _timedOutTimes = 0;
            _timer.Interval = timeOutIntervalMs;
            _timer.Start();
		}

		public void Stop()
		{
			_isStarted = false;
		    _timedOutTimes = 0;
            // _hasStartBeenCalled stays true, so a later Restart, including the one after a tap on
            // the overlay, starts the timer again.
            _timer.Stop();
		}

		public virtual void Restart()
		{
		    if (_hasStartBeenCalled)
		    {
                _isStarted = true;
                _timedOutTimes = 0;
                _timer.Restart();
            }
		}

		public bool IsStarted()
		{
			return _isStarted;
		}

        public void ChangeInterval(int timeOutIntervalMs)
		{
            _timer.Interval = timeOutIntervalMs;
		}

		public void FakeTimeOut()
		{
		    // Moving NextFire to now makes the timer due immediately; a paused or stopped timer is
		    // left alone.
		    if (_timer.IsPlaying)
		    {
                _timer.NextFire = DateTime.Now;
            }
		}

	    protected void OnActivityTimerHandler(object sender, ActivityTimerEventArgs e)
	    {
	        // The count grows with each fire and is reset by Start, Stop and Restart, so
	        // consecutive fires without input give Times 1, 2, 3.
	        _timedOutTimes++;
            TimedOut.RaiseEvent(this, new TimedOutEventArgs() {Times = _timedOutTimes});
	    }

	    public List<IDownloadable> GetSpritesUsed()
	    {
	        // Only the overlay graphic is listed; the rectangle behind it is not.
	        return new List<IDownloadable> { TeacherTimeOutScreenL1 };
	    }

	    public virtual void ShowTeacherTimeOutScreen(ContentLevel contentLevel)
		{
            // Every content level shows and enables the graphic the same way, and the rectangle is
            // made visible last.
            switch (contentLevel)
            {
                case ContentLevel.READ:
                    TeacherTimeOutScreenL1.Visible = true;
                    TeacherTimeOutScreenL1.Enable();
                    break;
                default:
                    TeacherTimeOutScreenL1.Visible = true;
                    TeacherTimeOutScreenL1.Enable();
                    break;
            }

            TeacherTimeOutScreenL1.Visible = true;
            TeacherTimeOutScreenL1.Enable();
	        TeacherTimeOutScreen.Visible = true;
        }

        public void Dispose()
        {
            // Unhooking the input and audio handlers first keeps events from reaching a manager
            // whose sprites and timer are being disposed; the null checks in those handlers also
            // cover a disposed timer.
            _inputController.InputBegan -= RestartTimeoutManager;
            _inputController.InputMoved -= RestartTimeoutManager;
            _inputController.InputEnded -= RestartTimeoutManager;
            _audioManager.AudioSequenceStarted -= AudioManagerAudioSequenceStarted;
            _audioManager.AudioSequenceStopped -= AudioManagerAudioSequenceStopped;
            TeacherTimeOutScreenL1.Dispose();
            TeacherTimeOutScreenL1 = null;
            TeacherTimeOutScreen.Dispose();
            TeacherTimeOutScreen = null;
            _timer.Dispose();
            _timer = null;
        }
	}
}
