/*
 * Base for activity modules run as a step machine: each Run call dispatches on the module's State
 * and then on the state manager's Interaction number. State 0 is the shared setup phase: it may
 * disable input, waits on every download registered so far, plays PreAudio and then moves to state
 * 1. Other positive states belong to the subclass's InternalRun, which ends by calling
 * FinishModule. FINISH runs the shared wrap-up: PostAudio, optional input enabling, Done, then
 * optional disposal. ChangeState resets Interaction to 0, so every phase starts at its first step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.UI;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.FluentReader
{
    abstract class BaseMultiStateActivityModule : IAutomationActivityModule
    {
        /// <summary>
        /// Sentinel state for wrap-up, kept apart from setup state 0 and from the states subclasses
        /// use.
        /// </summary>
        private const int FINISH = int.MinValue;

        private IActivityModule _nextModule;

        private IAudio _preAudio;
        private IAudio _postAudio;
        private IAudio _repeatAudio;

        /// <summary>
        /// Setup interaction 0 waits on this set as it stands at that moment, so anything
        /// registered afterwards is not waited on.
        /// </summary>
        private readonly HashSet<DownloadWaitEvent> _downloadWaits;

        public IStateManager _stateManager;
        public IAudioManager _audioManager;

        public ITimeOutManager _timeoutManager;

        public INavBar _navbar;

        private int State;

        /// <summary>
        /// Returns a new empty dictionary on every read unless a subclass overrides it.
        /// </summary>
        public virtual IDictionary<string, ISprite> Clickables
        {
            get { return new Dictionary<string, ISprite>(); }
        }

        public string ModuleID { get; set; }

        public bool Done { get; private set; }

        public IActivityModule NextModule
        {
            get
            {
                // Done becomes true only at wrap-up interaction 1, after FinishModule has stored
                // the value returned here.
                if (!Done) throw new InvalidOperationException("Can't get NextModule until the current module is done running (when Done is true).");
                return _nextModule;
            }
            private set { _nextModule = value; }
        }

        public virtual bool EnableInputOnEnd { get; set; }
        public virtual bool PauseOnlyOnEnable { get; set; }
        public virtual bool DisableInputOnBeginning { get; set; }

        public bool DisposeOnEnd { get; set; }

        public IAudio PreAudio
        {
            get { return _preAudio; }
            set
            {
                // Download() is called again on the old audio to find the wait to drop. The wait
                // is dropped only when neither of the other two audio slots holds the same object,
                // so a shared audio stays awaited. The other two setters follow the same rule.
                if (_preAudio != null && _postAudio != _preAudio && _repeatAudio != _preAudio)
                {
                    _downloadWaits.Remove(_preAudio.Download());
                }
                _preAudio = value;
                if (value != null) AddDownloadable(_preAudio);
            }
        }
        public IAudio PostAudio
        {
            get { return _postAudio; }
            set
            {
                if (_postAudio != null && _preAudio != _postAudio && _repeatAudio != _postAudio)
                {
                    _downloadWaits.Remove(_postAudio.Download());
                }
                _postAudio = value;
                if (value != null) AddDownloadable(_postAudio);
            }
        }
        public IAudio RepeatAudio
        {
            get { return _repeatAudio; }
            set
            {
                if (_repeatAudio != null && _preAudio != _repeatAudio && _postAudio != _repeatAudio)
                {
                    _downloadWaits.Remove(_repeatAudio.Download());
                }
                _repeatAudio = value;
                if (value != null) AddDownloadable(_repeatAudio);
            }
        }

        /// <summary>
        /// Subclass link properties read this by string key. Reading a key that was never assigned
        /// throws KeyNotFoundException, so each link must be set, even to null, before the module
        /// finishes.
        /// </summary>
        public Dictionary<string, IActivityModule> Connections { get; private set; }

        protected BaseMultiStateActivityModule(IStateManager stateManager, IAudioManager audioManager, ITimeOutManager timeoutManager, INavBar navbar)
        {
            _stateManager = stateManager;
            _audioManager = audioManager;

            _timeoutManager = timeoutManager;

            _navbar = navbar;

            _downloadWaits = new HashSet<DownloadWaitEvent>();

            Done = false;
            NextModule = null;
            State = 0;
            Connections = new Dictionary<string, IActivityModule>();
        }

        public void Run()
        {
            switch (State)
            {
                case 0:
                    SetupModule();
                    break;
                case FINISH:
                    WrapupModule();
                    break;
                default:
                    InternalRun();
                    break;
            }
        }

        private void SetupModule() // SetupModule
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    if (DisableInputOnBeginning) DisableUserInput();
                    WaitForDownloads();
                    break;
                case 1:
                    if (PreAudio != null) _stateManager.WaitFor(_audioManager.Play(PreAudio, false));
                    if (RepeatAudio != null) _audioManager.SetLastInstruction(RepeatAudio);
                    break;
                case 2:
                    // Entering state 1 resets Interaction to 0, so InternalRun begins at its first
                    // step.
                    ChangeState(1);
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Done is raised at interaction 1, before the optional Dispose at interaction 2, so
        /// Dispose only runs if Run is called again after Done.
        /// </summary>
        private void WrapupModule()
        {
            switch (_stateManager.Interaction)
            {
                case 0:
                    if (PostAudio != null) _stateManager.WaitFor(_audioManager.Play(PostAudio, false));
                    break;
                case 1:
                    if (EnableInputOnEnd) EnableUserInput();
                    Done = true;
                    break;
                case 2:
                    if (DisposeOnEnd) Dispose();
                    break;
                default:
                    _stateManager.RepeatInteraction();
                    break;
            }
        }

        protected abstract void InternalRun();

        public virtual void Dispose() // Dispose
        { }

        protected void ChangeState(int state)
        {
            State = state;
            _stateManager.GoToInteraction(0);
        }

        /// <summary>
        /// Registers the item's own download wait. For graphics, it also registers the waits of the
        /// highlight and gray sprites when those are downloadable.
        /// </summary>
        protected void AddDownloadable(IDownloadable downloadable)
        {
            _downloadWaits.Add(downloadable.Download());
            var visible = downloadable as IGraphic;
            if (visible == null) return;

            var highlight = visible.HighlightSprite as IDownloadable;
            if (highlight != null) _downloadWaits.Add(highlight.Download());
            var grayed = visible.GraySprite as IDownloadable;
            if (grayed != null) _downloadWaits.Add(grayed.Download());
        }

        protected void WaitForDownloads()
        {
            _stateManager.WaitFor(_downloadWaits.Cast<WaitEvent>().ToArray());
        }

        /// <summary>
        /// Stores the next module and enters wrap-up; the NextModule getter keeps throwing until
        /// wrap-up sets Done.
        /// </summary>
        protected void FinishModule(IActivityModule transition)
        {
            NextModule = transition;
            ChangeState(FINISH);
        }

        protected void WaitForDelay(int interval, IActivityTimerFactory timerFactory)
        {
            _stateManager.WaitFor(new TimerWaitEvent(timerFactory, interval, true));
        }

        /// <summary>
        /// Adds the key with a null link so that property getters keyed by it do not throw.
        /// </summary>
        protected void AddConnection(string connection)
        {
            Connections[connection] = null;
        }

        protected void EnableUserInput()
        {
            UserInput.Enable();
            // Each enable restarts the timeout manager with 15000 and shows the nav bar using
            // PauseOnlyOnEnable; DisableUserInput undoes all three.
            _timeoutManager.Start(15000);
            _navbar.LegacyShow(false, PauseOnlyOnEnable);
        }

        protected void DisableUserInput()
        {
            UserInput.Disable();
            _timeoutManager.Stop();
            _navbar.LegacyHide();
        }

        /// <summary>
        /// Shared press handlers: senders that are not IHighlightable are ignored.
        /// </summary>
        protected void HighlightableOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            var highlightable = sender as IHighlightable;
            if (highlightable == null) return;
            highlightable.Highlight();
        }

        protected void HighlightableOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var highlightable = sender as IHighlightable;
            if (highlightable == null) return;
            highlightable.Unhighlight();
        }
    }
}
