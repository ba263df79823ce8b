/*
 * Base class for the UI state controllers. It tracks the current and previous UIState, handles the
 * admin, pause, exit, audio and Let's Go buttons from the input controller, event bus and pause
 * screen, and leaves Start to subclasses. Every state change goes through MoveTo, which broadcasts
 * the new state and announces entry to or exit from the monkey customization states. Pause and
 * Continue rely on _previousState holding the state from before the pause, and subclasses call
 * OutOfTime to force the Let's Go step. Dispose removes every handler the constructor adds.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Uniject;
using Zenject;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public abstract class UIController : IDisposable, IUIController
    {
        protected IEventBus _eventBus;
        protected IAnalytics _analytics;
        ICamera _camera;
        IInputController _inputController;
        protected UIState _currentState;
        /// <summary>
        /// Holds only one step of history, because each MoveTo overwrites it with the state being
        /// left.
        /// </summary>
        protected UIState _previousState;
        ISceneManager _sceneManager;
        protected IStudentDataManager _studentDataManager;
        IAudioSourceManager _audioSourceManager;
        protected ILogger _logger;
        IPauseScreen _pauseScreen;

        protected Dictionary<TutorialArrowType, ITutorialArrow> _tutorialArrows;

        protected AudioSource _uiAudioSource;
        protected AudioClip _buttonPress;

        /// <summary>
        /// Set by OutOfTime and never cleared here; it picks the Let's Go analytics label.
        /// </summary>
        bool _outOfTime;

        /// <summary>
        /// Subscribes eleven handlers, all of which Dispose removes again. The input controller is
        /// the one injected under MercuryContextNames.NONE.
        /// </summary>
        protected UIController(IEventBus eventBus,
                               IAnalytics analytics,
                               ICamera camera,
                               [Inject(MercuryContextNames.NONE)] IInputController inputController,
                               ISceneManager sceneManager,
                               IStudentDataManager studentDataManager,
                               IAudioSourceManager audioSourceManager,
                               Dictionary<TutorialArrowType, ITutorialArrow> tutorialArrows,
                               ILogger logger,
                               IPauseScreen pauseScreen,
                               AudioSource uiAudioSource,
                               AudioClip buttonPress)
        {
            _eventBus = eventBus;
            _analytics = analytics;
            _camera = camera;
            _inputController = inputController;
            _sceneManager = sceneManager;
            _studentDataManager = studentDataManager;
            _audioSourceManager = audioSourceManager;
            _tutorialArrows = tutorialArrows;
            _logger = logger;
            _pauseScreen = pauseScreen;
            _uiAudioSource = uiAudioSource;
            _buttonPress = buttonPress;

            _inputController.ProtectedKeys += OnProtectedKeys;

            _eventBus.OnAdminMenuClosePressed += AdminMenuClosePressed;
            _eventBus.OnAdminMenuResetStudentDataPressed += AdminMenuResetStudentDataPressed;
            _eventBus.OnAdminMenuDebugStudentDataPressed += AdminMenuDebugStudentDataPressed;

            _eventBus.OnAdminPasswordMenuClosePressed += AdminPasswordMenuClosePressed;
            _eventBus.OnAdminPasswordMenuSubmit+= AdminPasswordMenuSubmit;

            _eventBus.OnPlayAudioButtonPressed += PlayAudioButtonPressed;
            _eventBus.OnPauseButtonPressed += PauseButtonPressed;

            _pauseScreen.ContinuePressed += ContinueButtonPressed;
            _pauseScreen.ExitPressed += ExitButtonPressed;
            _eventBus.OnLetsGoPressed += LetsGoPressed;
        }

        public abstract void Start();

        public virtual void Dispose()
        {
            _inputController.ProtectedKeys -= OnProtectedKeys;
            _eventBus.OnAdminMenuClosePressed -= AdminMenuClosePressed;
            _eventBus.OnAdminPasswordMenuClosePressed -= AdminPasswordMenuClosePressed;
            _eventBus.OnAdminMenuResetStudentDataPressed -= AdminMenuResetStudentDataPressed;
            _eventBus.OnAdminMenuDebugStudentDataPressed -= AdminMenuDebugStudentDataPressed;
            _eventBus.OnAdminPasswordMenuSubmit-= AdminPasswordMenuSubmit;
            _eventBus.OnPlayAudioButtonPressed -= PlayAudioButtonPressed;
            _eventBus.OnPauseButtonPressed -= PauseButtonPressed;
            _pauseScreen.ContinuePressed -= ContinueButtonPressed;
            _pauseScreen.ExitPressed -= ExitButtonPressed;
            _eventBus.OnLetsGoPressed -= LetsGoPressed;
        }

        public void Refresh()
        {
            _camera.Enabled = false;
            _camera.Enabled = true;
        }

        protected void MoveTo(UIState state)
        {
            _previousState = _currentState;
            _currentState = state;
            // Listeners receive the state's enum name as a string.
            _eventBus.OnUIStateChanged.RaiseEvent(null, new EnumEventArgs(state.ToString()));

            // Start and end events fire only when crossing the boundary of the skin, fur and hat
            // states. For example, None to MonkeyHats raises Started, MonkeyHats to MonkeyFurColor
            // raises neither, and MonkeyFurColor to Pause raises Ended.
            if (IsMonkeyCustomizationState(state) && !IsMonkeyCustomizationState(_previousState))
            {
                _eventBus.OnMonkeyCustomizationStarted.RaiseEvent(null, new EventArgs());
            }
            else if (!IsMonkeyCustomizationState(state) && IsMonkeyCustomizationState(_previousState))
            {
                _eventBus.OnMonkeyCustomizationEnded.RaiseEvent(null, new EventArgs());
            }
        }

        bool IsMonkeyCustomizationState(UIState state)
        {
            return state == UIState.MonkeySkinColor || state == UIState.MonkeyFurColor
                    || state == UIState.MonkeyHats;
        }

        #region UI Navigation Pages

        void OnProtectedKeys(object sender, ProtectedKeysEventArgs e)
        {
            // Only the admin-menu key action is handled: the game pauses, the password screen
            // opens and the two tutorial arrows are stopped.
            if (e.Action == Interface.Enum.ProtectedKeyAction.OpenAdminMenu)
            {
                MoveTo(UIState.AdminPassword);
                _sceneManager.Pause();
                StopTutorials();
            }
        }

        void AdminMenuClosePressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            _sceneManager.UnPause();
            MoveTo(UIState.None);
        }

        /// <summary>
        /// Virtual, so subclasses can extend it; the base version plays the click and calls Clear
        /// on the student data manager.
        /// </summary>
        protected virtual void AdminMenuResetStudentDataPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            _studentDataManager.Clear();
        }

        protected virtual void AdminMenuDebugStudentDataPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            _studentDataManager.Debug();
        }

        void AdminPasswordMenuClosePressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            _sceneManager.UnPause();
            MoveTo(UIState.None);
        }

        void AdminPasswordMenuSubmit(object sender, AdminPasswordMenuSubmitArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            // A matching password keeps the scene paused and opens the admin menu. Any other input
            // unpauses and returns to None.
            if (e.Password == "ADMIN_PASSWORD_PLACEHOLDER")
            {
                _sceneManager.Pause();
                MoveTo(UIState.Admin);
            }
            else
            {
                _sceneManager.UnPause();
                MoveTo(UIState.None);
            }
        }

        void StopTutorials()
        {
            // Both arrow types must be in the dictionary, because its indexer throws
            // KeyNotFoundException for a missing key.
            _tutorialArrows[TutorialArrowType.MonkeyCustomize].Stop();
            _tutorialArrows[TutorialArrowType.Store].Stop();
        }

        void PlayAudioButtonPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
        }

        void PauseButtonPressed(object sender, EventArgs e)
        {            
            _uiAudioSource.PlayOneShot(_buttonPress);

            // Every nav button is made inactive while paused. ContinueButtonPressed reactivates
            // Pause and reverts the other four.
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Pause, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Monkey, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Bananapult, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Trash, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.LetsGo, ButtonState.Inactive));

            _sceneManager.Pause();
            // MoveTo records the state being left, and ContinueButtonPressed returns to it.
            MoveTo(UIState.Pause);
            _pauseScreen.Show(PauseScreenMode.Pause);
        }

        void ContinueButtonPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            _sceneManager.UnPause();
            
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Pause, ButtonState.Active));
            _eventBus.OnNavMenuStateButtonRevertRequested.RaiseEvent(null, new NavMenuStateButtonRevertRequestedArgs(NavMenuButtons.Monkey));
            _eventBus.OnNavMenuStateButtonRevertRequested.RaiseEvent(null, new NavMenuStateButtonRevertRequestedArgs(NavMenuButtons.Bananapult));
            _eventBus.OnNavMenuStateButtonRevertRequested.RaiseEvent(null, new NavMenuStateButtonRevertRequestedArgs(NavMenuButtons.Trash));
            _eventBus.OnNavMenuStateButtonRevertRequested.RaiseEvent(null, new NavMenuStateButtonRevertRequestedArgs(NavMenuButtons.LetsGo));
            
            // Returns to the state that was left when pausing, provided no other MoveTo happened
            // in between.
            MoveTo(_previousState);
        }

        void ExitButtonPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            // MoveTo would overwrite _previousState with Pause. Restoring it keeps the pre-pause
            // state as the target for a later return.
            UIState previousState = _previousState;

            _sceneManager.Pause();
            MoveTo(UIState.ExitConfirm);
            _previousState = previousState;            
        }

        void LetsGoPressed(object sender, EventArgs e)
        {
            _uiAudioSource.PlayOneShot(_buttonPress);
            string action;
            
            // The label shows whether Let's Go was pressed before or after OutOfTime ran.
            if (_outOfTime)
            {
               action = "After Timeout";
            } else
            {
               action = "Before Timeout";
            }
            _analytics.Event(MuseumRewardsAnalyticsEventCategory.JungleHabitatNavBar.ToString(), MuseumRewardsAnalyticsEventAction.LetsGoButtonPressed.ToString(), action);
            _sceneManager.LetsGo();
        }

        protected void OutOfTime()
        {
            // Stops music and ambient sound and forces the ForceLetsGo state. It then highlights
            // Let's Go and disables Monkey, Bananapult and Trash, leaving the Pause button as it
            // is.
            _outOfTime = true;
            _audioSourceManager.MusicClear();
            _audioSourceManager.AmbientClear();

            MoveTo(UIState.ForceLetsGo);
            
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.LetsGo, ButtonState.Highlight));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Monkey, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Bananapult, ButtonState.Inactive));
            _eventBus.OnNavMenuStateButtonChangeRequested.RaiseEvent(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Trash, ButtonState.Inactive));
        }
        #endregion
    }
}
