using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaviTix.Extensions;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using Point = QuaviTix.Point;
using QuaviTix.Tasks;
using UnityEngine.Profiling;

namespace Imagine.Activities
{
    /// <summary>
    /// Base Activity class defining activity methods
    /// </summary>
    public abstract class Activity : IActivity, IDisposable
    {
        private readonly IMediaSetFactory _mediaSetFactory;
        protected readonly IApplication Application;
        protected int _currentIncorrects;
        protected int iu;
        private IProtectedKeysManager _protectedKeysManager;
        private readonly Dictionary<string, object> _sessionVariables;
        private readonly Dictionary<string, string> _activitySpecific;
        private readonly IAuthenticationInfo _authenticationInfo;
        private readonly IRewardDisplayFactory _rewardDisplayFactory;
        protected readonly IMeasurementReporter MeasurementReporter;
        private bool _measurementsReported;
        protected bool _nonSequencedActivity;
        private readonly IRewardInterceptor _rewardInterceptor;
        private readonly IMediaSet _globalMediaSet;
        public const int RewardScreenStateNumber = -9999;
        public const int RewardScreenFinishedStateNumber = -9998;
        private readonly ISequenceDataProvider _activitySequenceDataProvider;
        private readonly ISessionData _sessionData;
        private SkipType? _skippedType;
        private EventHandler<SaveActivityProgressEventArgs> _onSaveActivityProgress;
        private bool _doingRewardScreen;
        public const int MuseumMenuInteractionNumber = 100;
        private EventHandler<ActivityEndedEventArgs> _ended;
        public IMediaSet MediaSet { get; protected internal set; }

        public List<IMediaSet> LoadedMediaSets { get; protected internal set; }
        
        /// <summary>
        /// Gets the activity audio manager
        /// </summary>
        public IAudioManager AudioManager { get; private set; }

        /// <summary>
        /// Gets the activity recording manager
        /// </summary>
        public IRecordingManager RecordingManager { get; private set; }

        /// <summary>
        /// Gets the activity navigation bar
        /// </summary>
        public INavBar NavBar { get; private set; }

        /// <summary>
        /// Gets the activity utility bar
        /// </summary>
        public IUtilBar UtilBar { get; private set; }

        /// <summary>
        /// Gets the reference to the preferences screen
        /// </summary>
        public IPreferenceScreen PreferenceScreen { get; private set; }

        /// <summary>
        /// Gets the activity timeout manager
        /// </summary>
        public ITimeOutManager TimeOutManager { get; private set; }

        /// <summary>
        /// Gets or sets the activity input manager
        /// </summary>
        public IInputManager InputManager { get; set; }

        /// <summary>
        /// Gets the activity logging manager
        /// </summary>
        protected ILogger LoggingManager { get; private set; }

        /// <summary>
        /// Gets the <see cref="IMediaElementLoaderFactory"/> for loading media elements
        /// </summary>
        protected IMediaElementLoaderFactory MediaElementLoaderFactory { get; private set; }

        /// <summary>
        /// Gets the <see cref="IFactory"/> that the activity should use
        /// to create sprites, UI elements, animations, sounds or anything else
        ///</summary>
        public IFactory Factory { get; private set; }

        public virtual bool IsTouchScreen { get { return Application.IsTouchScreen; } }

        public IPauseScreen PauseScreen { get; private set; }

        public IPauseManager PauseManager { set; get; }
        
        public Dictionary<string, object> SessionVariables
        {
            get { return _sessionVariables; }
        }

        public Dictionary<string, string> ActivitySpecific
        {
            get { return _activitySpecific; }
        }

        public IProgressDots ProgressDots { set; get; }

        /// <summary>
        /// Dynamic Data to be used in
        /// </summary>
        public IDynamicDataProvider DynamicDataProvider { get; protected set; }

        public IClientNetworkInfo ClientNetworkInfo { get; private set; }

        public bool IsStudentMode { get {return _authenticationInfo.IsStudentLoggedIn;} }

        public IRewardManager RewardManager { get; set; }
        public IPrintManager PrintManager { get; private set; }

        /// <summary>
        /// Sets saved data for next run through activity
        /// </summary>
        /// <param name="data">From database the student's save data for the current activity</param>
        public void SetSavedData(Dictionary<string, string> data)
        {
            _activitySequenceDataProvider.SavedData = data;
        }

        public void SetMasteryScoresData(Dictionary<string, bool> data)
        {
            // Scores shown during a replay from the review menu are not stored in the sequence
            // data provider, so a review run cannot overwrite the student's earlier mastery or
            // percentage scores.
            if (!FromReviewMenu)
            {
                _activitySequenceDataProvider.MasteryScores = data;
            }

            // Unlike the stored scores, skills are counted even from the review menu. Each
            // mastered entry counts once, and only for the listed activity types, matched by class
            // name.
            foreach (var item in data)
            {
                if (item.Value && (ActivityName == "VocrabIsland" || ActivityName == "WordSurvivor" ||
                                   ActivityName == "MatchItUp" || ActivityName == "WordATron" ||
                                   ActivityName == "RecognizeEverydayWords" || ActivityName == "ShowWhatYouKnow"))
                {
                    _sessionData.EndOfSessionInfo.SkillEarned();
                }
            }
        }

        /// <summary>
        /// Sets mastery data and activity keying metrics for the activity
        /// </summary>
        /// <param name="data">From database the student's save data for the current activity</param>
        public void SetMasteryScoresData(Dictionary<string, ActivityMasteryData> data)
        {
            if (!FromReviewMenu)
            {
                _activitySequenceDataProvider.MasteryScoresWithResponseData = data;
            }
        }

        public void SetPercentageScoresData(Dictionary<string, short[]> data)
        {
            if (!FromReviewMenu)
            {
                var newData = new Dictionary<string, ActivityPercentageData>();
                // Each array must hold at least two values: index 0 is the number correct and
                // index 1 the number possible. For example, {7, 10} means 7 of 10. A shorter array
                // throws.
                foreach (var key in data.Keys)
                {
                    var value = data[key];
                    newData.Add(key, new ActivityPercentageData { NumCorrect = value[0], NumPossible = value[1], Responses = null });
                }
                _activitySequenceDataProvider.PercentageScores = newData;
            }
        }

        public void SetPercentageScoresData(Dictionary<string, ActivityPercentageData> data)
        {
            if (!FromReviewMenu)
            {
                _activitySequenceDataProvider.PercentageScores = data;
            }
        }

        /// <summary>
        /// Occurs when an activity progress event is raised.
        /// </summary>
        public event EventHandler<SaveActivityProgressEventArgs> OnSaveActivityProgress
        {
            add { _onSaveActivityProgress += value; }
            remove { _onSaveActivityProgress -= value; }
        }

        /// <summary>
        /// Sends a dictionary of the activity specific key (i.e. ResumeState) and value (1-N)
        /// This is used to resume to the previous state.
        /// </summary>
        /// <param name="data">A key/value pair dictionary</param>
        public void SendActivityProgressInformation(Dictionary<string, string> data)
        {
            // Progress is raised only for a logged-in student and only with at least one entry, so
            // guest sessions never save resume data.
            if (data != null && data.Any() && _authenticationInfo.IsStudentLoggedIn)
            {
                _onSaveActivityProgress.RaiseEvent(this, new SaveActivityProgressEventArgs { SavedData = data });
            }
        }
        private bool GetActivitySpecific(string name, out string ret)
        {
            ret = null;
            // A null ActivitySpecific is treated as "not found" instead of throwing.
            return ActivitySpecific != null && ActivitySpecific.TryGetValue(name, out ret);
        }
        public string GetActivitySpecific(string name)
        {
            string ret;
            if (GetActivitySpecific(name, out ret)) return ret;
            // This overload throws when the key is missing. Use the overload with a default when a
            // key is optional.
            throw new Exception(string.Format("\"{0}\" not found in ActivityResultInfo.ActivitySpecificDataCollection", name));
        }
        public string GetActivitySpecific(string name, string defaultOut)
        {
            string ret;
            if (GetActivitySpecific(name, out ret)) return ret;

            return defaultOut;
        }
        /// <summary>
        /// Gets a lit of activity specific keys that exist.
        /// <para>Returns a list in case activity has no keys.</para>
        /// </summary>
        /// <returns></returns>
        public List<string> GetActivitySpecificKeys()
        {
            // Unlike the lookups, this throws if ActivitySpecific is null.
            return ActivitySpecific.Keys.ToList();
        }

        private bool GetSessionVariable(string name, out object ret)
        {
            ret = null;
            if (SessionVariables.ContainsKey(name))
            {
                ret = SessionVariables[name];
                return true;
            }
            return false;
        }
        public object GetSessionVariable(string name, object defaultOut = null)
        {
            object ret;
            if (GetSessionVariable(name, out ret)) return ret;

            return defaultOut;
        }

        /// <summary>
        /// Each of these helpers builds a fresh dictionary. Passing the same key twice throws,
        /// because collection initializers call Add.
        /// </summary>
        public static Dictionary<string, string> propList(string prop1, string value1)
        {
            return new Dictionary<string, string>() { { prop1, value1 } };
        }


        public static Dictionary<string, string> propList(string prop1, string value1, string prop2, string value2)
        {
            return new Dictionary<string, string>() { { prop1, value1 }, { prop2, value2 } };
        }

        public static Dictionary<string, string> propList(string prop1, string value1, string prop2, string value2, string prop3, string value3)
        {
            return new Dictionary<string, string>() { { prop1, value1 }, { prop2, value2 }, { prop3, value3 } };
        }

        public static Dictionary<string, string> propList(string prop1, string value1, string prop2, string value2, string prop3, string value3, string prop4, string value4)
        {
            return new Dictionary<string, string>() { { prop1, value1 }, { prop2, value2 }, { prop3, value3 }, { prop4, value4 } };
        }

        public static Dictionary<string, string> propList(string prop1, string value1, string prop2, string value2, string prop3, string value3, string prop4, string value4, string prop5, string value5)
        {
            return new Dictionary<string, string>() { { prop1, value1 }, { prop2, value2 }, { prop3, value3 }, { prop4, value4 }, { prop5, value5 } };
        }

        /// <summary>
        /// A very special feature to allow an activity to determine 
        /// if it is invoked legitimately or if it is repeated as part of a review experience
        /// </summary>
        public bool FromReviewMenu
        {
			// This is false whenever no student is logged in, and setting it without a login is
			// ignored, so guest runs never count as reviews.
			get
			{
                return _authenticationInfo.IsStudentLoggedIn && _sessionData.FromReviewMenu;
			}

			set
            {
                if (_authenticationInfo.IsStudentLoggedIn)
                {
                    _sessionData.FromReviewMenu = value;
                }
            }
        }

        public string ActivityName
        {
            // Because this is the runtime type name, renaming a derived activity class changes its
            // name here, including the names matched in SetMasteryScoresData.
            get { return GetType().Name; }
        }

        /// <summary>
        /// Gets the current dataset
        /// </summary>
        public int DataSet
        {
            get { return Imagine.Interface.Static.Persistent.DataSet; }
        }

        public int TimesThrough
        {
            // Logged-in students use the session's count, and guests fall back to the persistent
            // value.
            get { return _authenticationInfo.IsStudentLoggedIn ? _sessionData.TimesThrough : Imagine.Interface.Static.Persistent.TimesThrough; }
        }

        public ContentLevel ContentLevel
        {
            // The content level is always L2, so the teacher timeout screen is always shown at
            // this level.
            get { return ContentLevel.L2; } 
        }

        public virtual bool IsPrintingEnabled 
		{
			// Printing is available when the protected-keys manager is enabled, even if the
			// session does not allow printing.
			get { return _protectedKeysManager.IsEnabled || _sessionData.PrintingEnabled; }
		}

        public virtual bool IsFirstTimeEver
        {
            get
            {
                bool sessionIsFirstTime;
                bool.TryParse(GetActivitySpecific("IsFirstTimeEver", "false"), out sessionIsFirstTime);

                // A first run is the first time through for a student, or dataset 1 for a guest.
                // The activity-specific "IsFirstTimeEver" flag forces it on. A missing or
                // unparsable flag reads as false.
                return (_authenticationInfo.IsStudentLoggedIn ? TimesThrough == 0 : DataSet == 1) || sessionIsFirstTime;
            }
        }

        /// <summary>
        /// Gets the state manager
        /// </summary>
        public IStateManager StateManager { get; private set; }

        /// <summary>
        /// Gets the blink manager
        /// </summary>
        public IBlinkManager BlinkManager { get; set; }
        
		/// <summary>
		/// Gets the random factory.
		/// </summary>
		protected IRandomFactory RandomFactory { get; private set; }

        /// <summary>
        /// Gets the state manager's current interaction, or -1 while it waits on events
        /// </summary>
        protected int Interaction
        {
            get { return StateManager.Interaction; }
        }

        /// <summary>
        /// Makes the state manager wait for the given events before the next interaction
        /// </summary>
        protected void WaitFor(params WaitEvent[] waitEvents)
        {
            StateManager.WaitFor(waitEvents);
        }
        
        public virtual void PerformActivitySpecificAction()
        {
        }

        #region WaitFor_AudioMethods
        /// <summary>
        /// Convenience method for waiting for an audio to finish.
        /// </summary>
        /// <param name="a">Audio to wait for</param>
        public void WaitForAudio(IAudio a)
        {
            WaitForAudio(new AudioSequence(new IAudio[] { a }));
        }

        /// <summary>
        /// Convenience method for waiting for a number of audios to finish.
        /// </summary>
        /// <param name="a">Audios to wait for as an array</param>
        public void WaitForAudio(params IAudio[] a)
        {
            WaitForAudio(new AudioSequence(a));
        }

        /// <summary>
        /// Convenience method for waiting for an audio sequence to finish.
        /// </summary>
        public void WaitForAudio(AudioSequence aseq)
        {
            // The state manager does not move on until the whole sequence has finished playing.
            StateManager.WaitFor(AudioManager.Play(aseq));
        }


        /// <summary>
        /// Convenience method to make code more readable. 
        /// Waits for a single audio to finish playing before 
        /// continuing to the next instruction
        /// </summary>
        /// <param name="audio">IAudioManager object that should contain the audio with the given name</param>
        /// <param name="name">Name of the audio</param>
        public void WaitForAudio(IAudioAssetManager audio, string name)
        {
            WaitForAudio(audio[name]);
        }

        /// <summary>
        /// Convenience method to make code more readable. 
        /// Waits for an audio sequence to finish playing before 
        /// continuing to the next instruction
        /// </summary>
        /// <param name="audio">IAudioManager object that should contain the audio with the given name</param>
        /// <param name="names">Audios to play</param>
        public void WaitForAudio(IAudioAssetManager audio, params string[] names)
        {
            // Names are played in the order given. A name missing from the asset manager fails in
            // the indexer before anything plays.
            var audios = new List<IAudio>();
            foreach (var name in names)
            {
                audios.Add(audio[name]);
            }
            WaitForAudio(audios.ToArray());
        }


        /// <summary>
        /// Convenience method to make code more readable. 
        /// Stores the last instruction for the activity
        /// </summary>
        /// <param name="a">IAudioManager object that should contain the audio with the given name</param>
        public void WaitForInstruction(IAudio a)
        {
            // The instruction is stored after its playback is queued, so the Listen, L1 and
            // timeout replays repeat the most recent instruction.
            WaitForAudio(a);
            AudioManager.SetLastInstruction(a);
        }

        /// <summary>
        /// Convenience method to make code more readable. 
        /// Stores the last instruction for the activity
        /// </summary>
        /// <param name="a">Audios to play</param>
        public void WaitForInstruction(params IAudio[] a)
        {
            WaitForInstruction(new AudioSequence(a));
        }

        /// <summary>
        /// Convenience method to make code more readable. 
        /// Stores the last instruction for the activity
        /// </summary>
        public void WaitForInstruction(AudioSequence aseq)
        {
            WaitForAudio(aseq);
            AudioManager.SetLastInstruction(aseq);
        }

        /// <summary>
        /// Convenience method to make code more readable. 
        /// Stores the last instruction for the activity.
        /// </summary>
        /// <param name="audio">IAudioManager object that should contain the audio with the given name</param>
        /// <param name="name">Name of the audio</param>
        public void WaitForInstruction(IAudioAssetManager audio, string name)
        {
            WaitForInstruction(audio[name]);
        }

        /// <summary>
        /// Convenience method to make code more readable. 
        /// Stores the last instruction for the activity.
        /// </summary>
        /// <param name="audio">IAudioManager object that should contain the audio with the given name</param>
        /// <param name="names">Audios to play</param>        
        public void WaitForInstruction(IAudioAssetManager audio, params string[] names)
        {
            var audios = new List<IAudio>();
            foreach (var name in names)
            {
                audios.Add(audio[name]);
            }
            WaitForInstruction(audios.ToArray());
        }
        #endregion

        #region Input Methods
        private void PressBegan(object sender, PressEventArgs e)
        {
            // Presses are forwarded only while the state number is positive, which keeps them out
            // of the framework state 0 and the negative reward-screen states.
            if (StateManager.State > 0)
            {
                PressBegan(e.Point, e.SpritesUnderPoint.TopSprite);
            }
        }

        /// <summary>
        /// Base class for implementing PressBegan functionality
        /// </summary>
        /// <param name="pressPoint">Point where press began</param>
        /// <param name="sprite">Sprite, if any, that was under the pointer when the press began</param>
        public virtual void PressBegan(Point pressPoint, ISprite sprite)
        {
        }

        private void PressMoved(object sender, PressEventArgs e)
        {
            if (StateManager.State > 0)
            {
                PressMoved(e.Point, e.SpritesUnderPoint.TopSprite);
            }
        }
        
        /// <summary>
        /// Base class for implementing PressMoved functionality
        /// </summary>
        /// <param name="pressPoint">Point where press moved</param>
        /// <param name="sprite">Sprite, if any, that was under the pointer when the press moved</param>
        public virtual void PressMoved(Point pressPoint, ISprite sprite)
        {
        }

        private void PressEnded(object sender, PressEventArgs e)
        {
            if (StateManager.State > 0)
            {
                PressEnded(e.Point, e.SpritesUnderPoint.TopSprite);
            }
        }

        /// <summary>
        /// Base class for implementing PressEnded functionality
        /// </summary>
        /// <param name="pressPoint">Point where press moved</param>
        /// <param name="sprite">Sprite, if any, that was under the pointer when the press moved</param>
        public virtual void PressEnded(Point pressPoint, ISprite sprite)
        {
        }

        private void DoubleTapped(object sender, PressEventArgs e)
        {
            if (StateManager.State > 0)
            {
                DoubleTapped(e.Point, e.SpritesUnderPoint.TopSprite);
            }
        }

        /// <summary>
        /// Base class for implementing PressEnded functionality
        /// </summary>
        /// <param name="pressPoint">Point where press moved</param>
        /// <param name="sprite">Sprite, if any, that was under the pointer when the press moved</param>
        public virtual void DoubleTapped(Point pressPoint, ISprite sprite)
        {
        }
        #endregion

        #region AudioManager_eventHandler
        public virtual void AudioManager_AudioSequenceStopped(object sender, AudioSequenceEventArgs e)
        {
        }

        public virtual void AudioManager_AudioSequenceStarted(object sender, AudioSequenceEventArgs e)
        {
        }

        public virtual void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
        }

        public virtual void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
        }
        #endregion

        protected virtual void Init()
        {
        }

        /// <summary>
        /// Dependencies are taken in this order for a reason. StateManager gets its Activity before
        /// CreateStateMappings, so the mappings can find this instance's [State] methods. Every
        /// event subscription made here is removed in Dispose, except for a few made outside it.
        /// </summary>
        protected Activity(ActivityDependencies dependencies)
        {
            Profiler.BeginSample("Activity.ctor");
            _activitySequenceDataProvider = dependencies.SequenceDataProvider;
            _sessionData = dependencies.SessionData;
            _skippedType = null;
            MediaSet = dependencies.MediaSet;
            // The main media set is the first entry, so Dispose releases it together with any sets
            // loaded later.
            LoadedMediaSets = new List<IMediaSet> { MediaSet };
            LoggingManager = dependencies.Logger;
            _sessionVariables = dependencies.SessionVariables;
            _activitySpecific = dependencies.ActivitySpecific;
            DynamicDataProvider = dependencies.DynamicDataProvider;
            PauseManager = dependencies.PauseManager;

            StateManager = dependencies.StateManager;
            StateManager.Activity = this;
            StateManager.CreateStateMappings();
            StateManager.FinishedDownloadingMedia += StateManager_FinishedDownloadingMedia;

            Factory = dependencies.Factory;

            _rewardInterceptor = dependencies.RewardInterceptor;

            _globalMediaSet = dependencies.GlobalMediaSet;

            NavBar = dependencies.NavBar;
            NavBar.PauseButtonPressed += OnPauseButton;
            NavBar.ListenButtonPressed += OnListenButton;
            NavBar.L1ButtonPressed += OnL1Button;
            NavBar.PrinterButtonPressed += OnPrinterButton;
            NavBar.PlayAgainButtonPressed += OnPlayAgainButton;
            NavBar.MoveOnButtonPressed += OnMoveOnButton;
            NavBar.LetsGoButtonPressed += OnLetsGoButton;
            NavBar.MuseumButtonPressed += OnMuseumButton;

            UtilBar = dependencies.UtilBar;
            UtilBar.LetsGoButtonPressed += LetsGo;

            PreferenceScreen = dependencies.PreferenceScreen;

            // This subscription is made before any outside subscriber can attach, so rewards are
            // saved first when the activity ends.
            Ended += SaveEarnedRewards;

            AudioManager = dependencies.AudioManager;
            AudioManager.AudioStarted += AudioManager_AudioStarted;
            AudioManager.AudioStopped += AudioManager_AudioStopped;
            AudioManager.AudioSequenceStarted += AudioManager_AudioSequenceStarted;
            AudioManager.AudioSequenceStopped += AudioManager_AudioSequenceStopped;

            RecordingManager = dependencies.RecordingManager;

            TimeOutManager = dependencies.TimeOutManager;
            TimeOutManager.TimeOutScreenClicked += TimedIn;
            TimeOutManager.TimedOut += TimedOut;

            InputManager = dependencies.InputManager;
            InputManager.PressBegan += PressBegan;
            InputManager.PressMoved += PressMoved;
            InputManager.PressEnded += PressEnded;
            InputManager.DoubleTapped += DoubleTapped;

            PauseScreen = dependencies.PauseScreen;
            PauseScreen.ContinuePressBegan += PauseScreenOnPressBegan;
            PauseScreen.ExitPressBegan += PauseScreenOnPressBegan;

            _protectedKeysManager = dependencies.ProtectedKeysManager;
            _protectedKeysManager.ActivitySkipped += LetsGo;
            _protectedKeysManager.Interrupted += ProtectedKeysManagerOnInterrupted;
            _protectedKeysManager.TimedOut += ProtectedKeysManagerOnTimedOut;

            _mediaSetFactory = dependencies.MediaSetFactory;
            MediaElementLoaderFactory = dependencies.MediaElementLoaderFactory;
            RandomFactory = dependencies.RandomFactory;

            Application = dependencies.Application;
            RewardManager = dependencies.RewardManager;
            PrintManager = dependencies.PrintManager;
            _authenticationInfo = dependencies.AuthenticationInfo;
            BlinkManager = dependencies.BlinkManager;
            _recordingsUploader = dependencies.RecordingsUploader;
            MeasurementReporter = dependencies.MeasurementReporter;
            ClientNetworkInfo = dependencies.ClientNetworkInfo;
            _stub = dependencies.Stub;
            Profiler.EndSample();
        }

        private void StateManager_FinishedDownloadingMedia(object sender, DateTimeEventArgs e)
        {
            // Media can finish downloading more than once per activity, for example after
            // LoadMediaSet adds records, so this flag makes the load and network timings report
            // only for the first completed download.
            if (!_measurementsReported)
            {
                _measurementsReported = true;

                MeasurementReporter.Report(StateManager.InitialLoadingTime, MeasurementStandards.ActivityDownloadMediaTime);

                float timeForDownloadInSeconds = StateManager.InitialDownloadingTime/1000.0f;
                var bytes = MediaElementLoaderFactory.GetBytesDownloaded();
                // The throughput is in kilobytes per second, and the integer division drops
                // partial kilobytes first. For example, 2,097,152 bytes over an initial download
                // of 4000 ms gives 2048 / 4.0 = 512.
                float approximateThroughput = (bytes/1024)/timeForDownloadInSeconds;
                ClientNetworkInfo.ApproximateThroughput = (int) (approximateThroughput);
                
                // Get Next Activity load time = End Date from the previous activity - current start date of the new activity
                if (_sessionData.LastGetNextActivityTime != default(DateTime))
                {
                    var currentActivityStartTime = e.DateTime;
                    if (currentActivityStartTime != default(DateTime))
                    {
                        // For example, a previous request that ended at 10:00:00.000 and an
                        // activity start at 10:00:03.250 store 3250 milliseconds.
                        ClientNetworkInfo.LastActivityLoadTime = (int) (currentActivityStartTime - _sessionData.LastGetNextActivityTime).TotalMilliseconds;
                    }
                }

                ReportClientNetworkInfo();
            }
        }

        /// <summary>
        /// A value of zero is treated as "not measured", so those measurements are skipped rather
        /// than reported as zero.
        /// </summary>
        private void ReportClientNetworkInfo()
        {
            if (ClientNetworkInfo.LastActivityLoadTime != 0) MeasurementReporter.Report(ClientNetworkInfo.LastActivityLoadTime, MeasurementStandards.TotalActivityLoadTime);
            if (ClientNetworkInfo.ApproximateThroughput != 0) MeasurementReporter.Report(ClientNetworkInfo.ApproximateThroughput, MeasurementStandards.MediaThroughput);
            if (ClientNetworkInfo.GetNextActivityRoundTripTime != 0) MeasurementReporter.Report(ClientNetworkInfo.GetNextActivityRoundTripTime, MeasurementStandards.GetNextActivityRoundTrip);
            if (ClientNetworkInfo.ActivityCompletedRoundTripTime != 0) MeasurementReporter.Report(ClientNetworkInfo.ActivityCompletedRoundTripTime, MeasurementStandards.ActivtyCompletedRoundTrip);
            if (ClientNetworkInfo.ManagerRoundTripTime != 0) MeasurementReporter.Report(ClientNetworkInfo.ManagerRoundTripTime, MeasurementStandards.ManagerApiRoundTrip);
        }
        /// <summary>
        /// Indicates that the activity has loaded
        /// </summary>
        public void OnLoaded()
        {
            // Downloading starts before Init, so media that Init requests is already covered by
            // the initial load timing.
            DownloadMedia();
            Init();
        }

        /// <summary>
        /// Specifies what will occur when the activity is in the initial framework state
        /// </summary>
        [State(0)]
        public virtual void InitializeFrameworkState()
        {
            // Interaction 0 does nothing. Interaction 1 queues downloads for the shared UI.
            // Interaction 2 builds the navigation bar, and interaction 3 sizes and shows the bars
            // before moving to the activity's first own state. Each step runs only after the waits
            // queued by the step before it have finished, so NavBar.Init does not run until its
            // sprites are downloaded.
            switch (StateManager.Interaction)
            {
                case 0:
                    break;

                case 1:
                    // Input stays disabled from here until the activity enables it, so no presses
                    // arrive while shared media is still downloading.
                    UserInput.Disable();

                    List<IDownloadable> sprites = NavBar.GetSpritesUsed();
                    foreach (IDownloadable sprite in sprites)
                    {
                        StateManager.WaitFor(sprite.Download());
                    }

                    sprites = TimeOutManager.GetSpritesUsed();
                    foreach (IDownloadable sprite in sprites)
                    {
                        StateManager.WaitFor(sprite.Download());
                    }

                    sprites = UtilBar.GetSpritesUsed();
                    foreach (IDownloadable sprite in sprites)
                    {
                        StateManager.WaitFor(sprite.Download());
                    }

                    sprites = PauseScreen.GetSpritesUsed();
                    foreach (IDownloadable sprite in sprites)
                    {
                        StateManager.WaitFor(sprite.Download());
                    }

                    StateManager.WaitFor(_stub.Download());

					break;

                case 2:
                    NavBar.Init();

                    break;

                case 3:
                    // Both bars are scaled by the same factor, 0.6, so they match in size.
                    NavBar.Resize(0.6, true);
                    UtilBar.Resize(0.6, true);
                    NavBar.LegacyShow(false, true);

                    StateManager.GoToNextState();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #region The Reward Screen
        /// <summary>
        /// RewardScreenStateNumber and RewardScreenFinishedStateNumber are negative, so they cannot
        /// clash with the activity's own states, which are expected to be positive. Input handlers
        /// ignore every state at or below zero, so presses during these states and state 0 are not
        /// forwarded to the activity.
        /// </summary>
        [State(RewardScreenStateNumber)]
        public void RewardScreenState()
        {
            RewardManager.RewardScreenState();
        }

        [State(RewardScreenFinishedStateNumber)]
        public void RewardScreenFinishedState()
        {
            // Interaction 0 leaves the activity through the normal LetsGo. By then the reward
            // screen has already been handled, which lets the stored _skippedType reach the Ended
            // event. Any later interaction only repeats.
            switch (StateManager.Interaction)
            {
                case 0:
                    LetsGo();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Media_call_methods
        public IGraphic InitializeGraphic(string mediaName, ISprite parent = null, bool readablePixels = false, bool waitForDownload = true,
                                          bool autoLoad = true, bool? visible = null, bool? enable = null, bool createWhenParentCreates = true)
        {
            // autoLoad: false leaves the download unwaited like waitForDownload: false. Visibility and
            // the enabled state are changed only when the caller names them. createWhenParentCreates
            // has no effect: every graphic is created here, at once, under the parent it is given.
            IGraphic graphic = InitializeGraphic(MediaSet, mediaName, parent, readablePixels, waitForDownload && autoLoad);
            if (visible.HasValue)
            {
                graphic.Visible = visible.Value;
            }
            if (enable.HasValue)
            {
                if (enable.Value)
                {
                    graphic.Enable();
                }
                else
                {
                    graphic.Disable();
                }
            }
            return graphic;
        }

        public IGraphic InitializeGraphic(string name)
        {
            return InitializeGraphic(name, null, false, true);
        }

        public IGraphic InitializeGraphic(string mediaName, bool readablePixels)
        {
            return InitializeGraphic(mediaName, null, readablePixels, true);
        }

        public IPageSprite InitializePageSprite(string mediaName, ISprite parent = null, bool waitForDownload = true)
        {
            IPageSprite page = Factory.GraphicFactory.CreatePage(MediaSet, mediaName, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(page.Download());
            }
            return page;
        }

        public IPageSprite InitializePageSprite(string mediaName, IMediaSet mediaSet, ISprite parent = null, bool waitForDownload = true)
        {
            IPageSprite page = Factory.GraphicFactory.CreatePage(mediaSet, mediaName, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(page.Download());
            }
            return page;
        }

        public IGraphic InitializeGraphic(IMediaSet mediaSet, string mediaName, ISprite parent = null, bool readablePixels = false, bool waitForDownload = true)
        {
            IGraphic graphic = Factory.GraphicFactory.Create(mediaSet, mediaName, parent, readablePixels);
            if (waitForDownload)
            {
                StateManager.WaitFor(graphic.Download());
            }
            return graphic;
        }

        /// <summary>
        /// Method to initialize new Pointer instances.
        /// </summary>
        /// <param name="mediaName"></param>
        /// <param name="parent"></param>
        /// <param name="waitForDownload"></param>
        /// <returns></returns>
        public IPointer InitializePointer(string mediaName, ISprite parent = null, bool waitForDownload = true)
        {
            return InitializePointer(MediaSet, mediaName, parent, waitForDownload);
        }

        /// <summary>
        /// Method to initialize new Pointer instances with different media set.
        /// </summary>
        /// <param name="mediaSet"></param>
        /// <param name="mediaName"></param>
        /// <param name="parent"></param>
        /// <param name="waitForDownload"></param>
        /// <returns></returns>
        public IPointer InitializePointer(IMediaSet mediaSet, string mediaName, ISprite parent = null, bool waitForDownload = true)
        {
            IPointer pointer = Factory.GraphicFactory.CreatePointer(mediaSet, mediaName, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(pointer.Download());
            }
            return pointer;
        }

        public IDrawableGraphic InitializeDrawableGraphic(string mediaName, bool invertColors = false, Point drawOffset = default(Point), ISprite parent = null, bool waitForDownload = true)
        {
            return InitializeDrawableGraphic(MediaSet, mediaName, invertColors, drawOffset, parent, waitForDownload);
        }

        public IDrawableGraphic InitializeDrawableGraphic(IMediaSet mediaSet, string mediaName, bool invertColors = false, Point drawOffset = default(Point), ISprite parent = null, bool waitForDownload = true)
        {
            IDrawableGraphic graphic = Factory.GraphicFactory.CreateDrawable(mediaSet, mediaName, invertColors, drawOffset, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(graphic.Download());
            }
            return graphic;
        }

        public IDrawableRectangle InitializeDrawableRectangle(int width, int height, ISprite parent = null)
        {
            IDrawableRectangle rect = Factory.RectangleFactory.CreateDrawable(parent);
            rect.PrepareForDrawing(width, height);

            return rect;
        }

        public IRectangleSprite InitializeRectangleSprite(ISprite parent = null)
        {
            return Factory.RectangleFactory.Create(parent);
        }

        public IRectangleSprite InitializeRectangleSprite(QuaviTix.Rect rect, ISprite parent = null)
        {
            return Factory.RectangleFactory.Create(rect, parent);
        }

        public IParticleSystem InitializeParticleSystem(string mediaName, ISprite parent = null)
        {
            return Factory.ParticleSystemFactory.Create(mediaName, parent);
        }

        public IParticleSystem InitializeParticleSystem(ISprite parent = null)
        {
            return Factory.ParticleSystemFactory.Create(parent);
        }

        public IGraphicalCounter InitializeGraphicalCounter(string mediaName, Point startLocation, int number = 0, int digitOffset = 16,
                                                            int minimumNumberOfDigits = 0, bool visibility = true, bool waitForDownload = true)
        {
            IGraphicalCounter graphic = Factory.GraphicFactory.CreateGraphicalCounter(MediaSet, mediaName, startLocation, number, digitOffset, minimumNumberOfDigits, visibility, waitForDownload);
            if (waitForDownload)
            {
                StateManager.WaitFor(graphic.Download());
            }
            return graphic;
        }

        public IVideo InitializeVideo(string videoName, ISprite parent = null, bool waitForDownload = true)
        {
            var video = Factory.VideoFactory.Create(AudioManager, MediaSet, videoName, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(video.Download());
            }
            return video;
        }

        public IButtonSprite InitializeButtonSprite(string mediaNameNormal, string mediaNameHighlight = null, string mediaNameDepressed = null, ISprite parent = null, bool waitForDownload = true, bool? visible = null)
        {
            IButtonSprite button = InitializeButtonSprite(MediaSet, mediaNameNormal, mediaNameHighlight, mediaNameDepressed, parent, waitForDownload);
            // Visibility is changed only when the caller names it.
            if (visible.HasValue)
            {
                button.Visible = visible.Value;
            }
            return button;
        }

        public IButtonSprite InitializeButtonSprite(IMediaSet mediaSet, string mediaNameNormal, string mediaNameHighlight = null, string mediaNameDepressed = null, ISprite parent = null, bool waitForDownload = true)
        {
            IButtonSprite button = Factory.ButtonFactory.Create(mediaSet, mediaNameNormal, mediaNameHighlight, mediaNameDepressed, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(button.Download());
            }
            return button;
        }

        public IScene InitializeScene(string mediaName)
        {
            IScene scene = Factory.SceneFactory.Create(MediaSet, mediaName);
            // A null scene is returned without waiting, so callers must check for null.
            if (scene != null)
            {
                StateManager.WaitFor(scene.Download());
            }
            return scene;
        }

        /// <summary>
        /// Initializes a new IAudio instance
        /// </summary>
        /// <param name="mediaName">Name of the IAudio media</param>
        /// <param name="audioType">Type of the IAudio media</param>
        /// <param name="requirement">Audio requirement for the IAudio object</param>
        /// <param name="waitForDownload">Directs whether to wait on the download of this IAudio before continuing</param>
        /// <returns>Returns the newly initialized IAudio object</returns>
        public virtual IAudio InitializeAudio(string mediaName, AudioType audioType = AudioType.Unknown, AudioRequirement requirement = AudioRequirement.None, bool waitForDownload = true,
                                              bool required = false, bool throwIfNull = false, bool looping = false, bool isLastInstruction = false,
                                              bool showCaptionInViewer = false)
        {
            // required: true asks for AudioRequirement.Required; throwIfNull fails at once when no
            // audio could be made; looping sets the audio to loop; isLastInstruction stores it as
            // the instruction the Listen, L1 and timeout replays repeat. showCaptionInViewer has no
            // effect: nothing in the client shows audio captions in a viewer.
            IAudio audio = InitializeAudio(MediaSet, mediaName, audioType, required ? AudioRequirement.Required : requirement, waitForDownload);
            if (throwIfNull && audio == null)
            {
                throw new InvalidOperationException(string.Format("Audio \"{0}\" could not be initialized", mediaName));
            }
            if (looping)
            {
                audio.SetLoop();
            }
            if (isLastInstruction)
            {
                AudioManager.SetLastInstruction(audio);
            }
            return audio;
        }

        /// <summary>
        /// Initializes a new IAudio instance of unknown type from the activity's media set
        /// </summary>
        /// <param name="name">Name of the IAudio media</param>
        public IAudio InitializeAudio(string name)
        {
            return InitializeAudio(name, AudioType.Unknown, AudioRequirement.None);
        }

        /// <summary>
        /// Initializes a new IAudio instance of the given type from the activity's media set
        /// </summary>
        /// <param name="name">Name of the IAudio media</param>
        /// <param name="type">Type of the IAudio media</param>
        public IAudio InitializeAudio(string name, AudioType type)
        {
            return InitializeAudio(name, type, AudioRequirement.None);
        }

        /// <summary>
        /// Initializes a new IAudio instance
        /// </summary>
        /// <param name="mediaSet">MediaSet from which to initialize the IAudio object</param>
        /// <param name="mediaName">Name of the IAudio media</param>
        /// <param name="audioType">Type of the IAudio media</param>
        /// <param name="requirement">Audio requirement for the IAudio object</param>
        /// <param name="waitForDownload">Directs whether to wait on the download of this IAudio before continuing</param>
        /// <returns>Returns the newly initialized IAudio object</returns>
        public virtual IAudio InitializeAudio(IMediaSet mediaSet, string mediaName, AudioType audioType = AudioType.Unknown, AudioRequirement requirement = AudioRequirement.None, bool waitForDownload = true)
        {
            IAudio audio = Factory.AudioFactory.Create(mediaSet, mediaName, audioType, requirement);
            if (waitForDownload)
            {
                StateManager.WaitFor(audio.Download());
            }
            return audio;
        }

        public AudioSequence InitializeAudioSequence()
        {
            return InitializeAudioSequence(true);
        }

        public AudioSequence InitializeAudioSequence(bool waitForDownload)
        {
            var audioSequence = new AudioSequence();
            if (waitForDownload)
            {
                StateManager.WaitFor(audioSequence.Download());
            }
            return audioSequence;
        }

        /// <summary>
        /// This overload always waits for the download and has no waitForDownload option.
        /// </summary>
        public AudioSequence InitializeAudioSequence(params IAudio[] audios)
        {
            var audioSequence = new AudioSequence(audios);
            StateManager.WaitFor(audioSequence.Download());
            return audioSequence;
        }

        public AudioSequence InitializeAudioSequence(string mediaName, AudioType audioType = AudioType.Unknown, bool waitForDownload = true)
        {
            var audioSequence = new AudioSequence(MediaSet, mediaName, audioType, Factory.AudioFactory);
            if (waitForDownload)
            {
                StateManager.WaitFor(audioSequence.Download());
            }
            return audioSequence;
        }

        public IAnimation InitializeAnimation(string mediaName, ISprite parent = null, bool waitForDownload = true)
        {
            return InitializeAnimation(MediaSet, mediaName, parent, waitForDownload);
        }

        public IAnimation InitializeAnimation(IMediaSet mediaSet, string mediaName, ISprite parent = null, bool waitForDownload = true)
        {
            IAnimation animation = Factory.AnimationFactory.Create(mediaSet, mediaName, parent);
            if (waitForDownload)
            {
                StateManager.WaitFor(animation.Download());
            }
            return animation;
        }
        #endregion

        #region Atom_call_methods
        public IText InitializeText(string text, double width, double height, Point location, ISprite parent = null, double fontSize = 24, int r = 0, int g = 0, int b = 0, bool wordWrap = true)
        {
            // Colour channels are 0 to 255 and alpha is always fully opaque. The default colour is
            // black at 24 points.
            IText newText = Factory.TextFactory.Create(text, parent);
            newText.FontSize = fontSize;
            newText.WordWrap = wordWrap;
            newText.Location = location;
            newText.Width = width;
            newText.Height = height;
            newText.SetColor(r, g, b, 255);
            newText.WordWrap = wordWrap;
            return newText;
        }

        public IText InitializeText(string text, double fontSize, bool wordWrap, ISprite parent = null, int r = 0, int g = 0, int b = 0)
        {
            IText newText = Factory.TextFactory.Create(text, parent);

            newText.FontSize = fontSize;
            newText.WordWrap = wordWrap;
            newText.SetColor(r, g, b, 255);
            newText.WordWrap = wordWrap;

            return newText;
        }

        public IText InitializeText(string text, double fontSize, ISprite parent = null)
        {
            IText newText = Factory.TextFactory.Create(text, parent);

            newText.FontSize = fontSize;

            return newText;
        }

        public IText InitializeText(string text = "", ISprite parent = null)
        {
            IText newText = Factory.TextFactory.Create(text, parent);

            return newText;
        }

        public ITextInput InitializeTextInput(ISprite parent = null)
        {
            ITextInput textInput = Factory.TextInputFactory.Create(parent);

            return textInput;
        }

        public ITextArea InitializeTextArea()
        {
            var textArea = Factory.TextAreaFactory.Create();

            return textArea;
        }

        public IKeyboardSprite InitializeKeyboard(string background, string keyButtonNormal, string keyButtonHighlight, string keyButtonDepressed, string spacebarNormal = null, string spacebarHighlight = null, string spacebarDepressed = null, bool visibility = true, bool waitForDownload = true)
        {
            // If spacebarNormal is null, the keyboard is built without a spacebar and the other
            // spacebar names are ignored.
            IKeyboardSprite keyboard = spacebarNormal == null ? Factory.KeyboardFactory.Create(MediaSet, background, keyButtonNormal, keyButtonHighlight, keyButtonDepressed) : Factory.KeyboardFactory.Create(MediaSet, background, keyButtonNormal, keyButtonHighlight, keyButtonDepressed, spacebarNormal, spacebarHighlight, spacebarDepressed);

            if (waitForDownload)
            {
                StateManager.WaitFor(keyboard.Download());
            }

            // Visibility is set after the download wait is queued, so a hidden keyboard still
            // downloads.
            keyboard.Visible = visibility;

            return keyboard;
        }

		/// <summary>
		/// Initializes an <see cref="IActivityTimer"/>.
		/// It is strongly recommended that you call Stop on the Timer before destroying the parent activity, 
		/// although disposing the Timer also automatically stops it.
		/// </summary>
		/// <param name="milliseconds">The interval between ActivityTimer events in milliseconds.</param>
		/// <param name="activityTimerEventHandler">The handler to call when the ActivityTimer event occurs.</param>
		/// <param name="repeats">True if the timer event should be repeated.</param>
		/// <returns>The newly created ActivityTimer</returns>
		public IActivityTimer InitializeActivityTimer(int milliseconds, ActivityTimerEventHandler activityTimerEventHandler = null, bool repeats = false)
		{
			return Factory.ActivityTimerFactory.Create(milliseconds, activityTimerEventHandler, repeats);
		}

        
        /// <summary>
        /// Initializes an <see cref="IMicVisualizer"/>
        /// </summary>
        /// <param name="visualizationGraphic">Graphic which will be indexed to represent mic volume</param>
        /// <param name="mediaSet">Virtual media collection containing visualizationGraphic</param>
        /// <param name="visualizationGraphicMediaName">name of visualizationGraphic in mediaSet</param>
        /// <param name="visualizationType">enum representing a visualization type</param>
        /// <param name="numberOfGraphics">number of graphics created from visualizationGraphic</param>
        /// <param name="xOffset">x position offset</param>
        /// <param name="yOffset">y position offset</param>
        /// <param name="parent">parent for visualizer</param>
        /// <param name="useFakeSampling">sampling simulator for Mac and Windows. Ignored in Android</param>
        /// <returns>returns an IMicVisualizer</returns>
        public IMicVisualizer InitializeMicVisualizer(IGraphic visualizationGraphic, IMediaSet mediaSet, string visualizationGraphicMediaName, VisualizationType visualizationType = VisualizationType.Wall, int numberOfGraphics = 0,
            double xOffset = 0, double yOffset = 0, ISprite parent = null, bool useFakeSampling = false)
        {
            return Factory.MicVisualizerFactory.Create(visualizationGraphic, mediaSet, visualizationGraphicMediaName, visualizationType, numberOfGraphics, xOffset, yOffset, parent, useFakeSampling);
        }
        /// <summary>
        /// Insert a pause
        /// </summary>
        /// <param name="interval">the intended interval to pause for</param>
        /// <param name="interruptible">whether this wait event is prematurely cut-off if we move to the next activity</param>
        /// <returns></returns>
        public TimerWaitEvent Delay(int interval, bool interruptible = true)
        {
            // When interruptible is true, the delay ends early if the activity moves on.
            return new TimerWaitEvent(Factory.ActivityTimerFactory, interval, interruptible);
        }

        public IBooster InitializeBooster(bool waitForDownload = true)
        {
            var booster = Factory.BoosterFactory.Create(_mediaSetFactory, StateManager, RandomFactory, AudioManager, Factory, MediaElementLoaderFactory);
            if (waitForDownload)
            {
                StateManager.WaitFor(booster.Download());
            }
            return booster;
        }

        #endregion

        #region Activity Exit
        /// <summary>
        /// Called from the activity to exit the activity, will immediately go to the reward screen if there is one
        /// </summary>
        public virtual void LetsGo()
        {
            LetsGo(null);
        }

		private void LetsGo(object sender, LetsGoButtonPressedEventArgs e)
		{
            LetsGo(e.SkippedType);
        }

        private void LetsGo(object sender, ProtectedKeysEventArgs e)
        {
            LetsGo(e.SkippedType);
        }

        protected virtual void FinalActivityActions()
        {
        }

        /// <summary>
        /// Called from the activity to exit the activity, will immediately go to the reward screen if there is one
        /// </summary>
        public virtual void LetsGo(SkipType? skippedType)
        {
            // When rewards must be shown, this call only opens the reward screen. The Ended event
            // is raised later, after the reward screen reaches RewardScreenFinishedState and calls
            // LetsGo() again. That second call passes null, so the skip type is remembered here in
            // _skippedType and reused when the activity finally ends.
            if (RewardManager.NeedToDisplayRewards)
            {
                // A second LetsGo while the reward screen is already up does nothing, so the
                // reward screen cannot be opened twice.
                if (!RewardManager.RewardScreenIsShowing)
                {
                    // Outside the reward path, the Ended event uses the argument when one is
                    // given and falls back to _skippedType otherwise.
                    _skippedType = skippedType;
                    DisableUserInput(true);
                    // While the reward screen is up, the Listen button no longer calls the
                    // overridable OnListenButton. It replays the last instruction directly, so
                    // activity overrides do not run during the reward screen.
                    NavBar.ListenButtonPressed -= OnListenButton;
                    NavBar.ListenButtonPressed += OnRewardListenButton;
                    RewardManager.ShowRewardScreen();
                }
            }
            else
            {
                UserInput.Disable();

                TimeOutManager.Stop();
                FinalActivityActions();

                // SaveEarnedRewards was subscribed to Ended in the constructor before any outside
                // handler could subscribe, so rewards are saved before later subscribers see the
                // end of the activity.
                _ended.RaiseEvent(this, new ActivityEndedEventArgs { SkippedType = skippedType ?? _skippedType, NonSequencedActivity = _nonSequencedActivity });
            }
        }

        /// <summary>
        /// Called from the activity to exit the activity and go directly to the next activity (skipping the reward screen if it exists and ignoring the needToDisplayRewards flag).
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="dataset"></param>
        /// <param name="activitySpecific"></param>
        /// <param name="reviewableActivityNode"></param>
        /// <param name="skippedType"></param>
        public void LetsGo(string activity, int dataset, Dictionary<string, string> activitySpecific = null,
                           Guid? reviewableActivityNode = null, SkipType? skippedType = null)
        {
            UserInput.Disable();

            TimeOutManager.Stop();
            FinalActivityActions();

            // Ended is raised even when no student is logged in. Only
            // SendActivityProgressInformation checks for a login.
            _ended.RaiseEvent(this, new ActivityEndedEventArgs
            {
                Activity = activity,
                DataSet = dataset,
                ActivitySpecific = activitySpecific,
                ReviewableActivityNode = reviewableActivityNode,
                SkippedType = skippedType,
                NonSequencedActivity = _nonSequencedActivity
            });
        }


        public event EventHandler<ActivityEndedEventArgs> Ended
        {
            add { _ended += value; }
            remove { _ended -= value; }
        }
        #endregion

        public int Random(int max)
        {
            return RandomFactory.Next(max);
        }

        public int Random(int min, int max)
        {
            return RandomFactory.Next(min, max);
        }

        protected IRecordingsUploader _recordingsUploader;

        public void StoreRecordings(params RecordingInfo[] recordingData)
        {
            // An empty array, or any call when no student is logged in, queues nothing.
            if (recordingData.Length <= 0 || !IsStudentMode)
            {
                return;
            }

			var recordings = new List<RecordingInfo>();
            foreach (var recording in recordingData)
            {
				// Recordings with no audio bytes are dropped. If every recording is empty, the
				// uploader is not called at all.
				if (recording.RawAudioData.Length > 0)
				{
					recordings.Add(recording);
				}
            }

            if (recordings.Count > 0)
            {
                _recordingsUploader.QueueRecording(recordings.ToArray());
            }
        }

        #region UI_EvenHandlers
        /// <summary>
        /// PauseScreen click sound is played on button press began
        /// to avoid this, move the code for PauseScreenOnPressBegan to PauseScreenOnPressEnded
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="pauseScreenClickedEventArgs">Event data</param>
        private void PauseScreenOnPressBegan(object sender, PauseScreenClickedEventArgs pauseScreenClickedEventArgs)
        {
            // The click sound plays when the press begins, at half volume, for both Continue and
            // Exit.
            AudioManager.PlaySfx(pauseScreenClickedEventArgs.PressAudio, 0.5f, false, false);
        }

        /// <summary>
        /// Pause screen button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnPauseButton(object sender, EventArgs eventArgs)
        {
            // Play is paused before the pause screen appears, so nothing advances behind it.
            PauseManager.Pause();

            PauseScreen.Show(PauseScreenMode.PnPPlayPause);
        }

        /// <summary>
        /// Listen button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnListenButton(object sender, EventArgs eventArgs)
        {
            OnListenButton();
        }

        public virtual void OnListenButton()
        {
            AudioManager.ReplayLastInstruction();
        }

        private void OnRewardListenButton(object sender, EventArgs eventArgs)
        {
            AudioManager.ReplayLastInstruction();
        }

        /// <summary>
        /// L1 button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnL1Button(object sender, EventArgs eventArgs)
        {
            OnL1Button();
        }

        public virtual void OnL1Button()
        {
            AudioManager.ReplayLastInstructionL1();
        }

        /// <summary>
        /// PlayAgain button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnPlayAgainButton(object sender, EventArgs eventArgs)
        {
            OnPlayAgainButton();
        }

        public virtual void OnPlayAgainButton()
        {
        }

        /// <summary>
        /// MoveOn button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnMoveOnButton(object sender, EventArgs eventArgs)
        {
            OnMoveOnButton();
        }

        public virtual void OnMoveOnButton()
        {
        }

        /// <summary>
        /// LetsGo button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="letsGoButtonPressedEventArgs">Event arguments</param>
        private void OnLetsGoButton(object sender, LetsGoButtonPressedEventArgs letsGoButtonPressedEventArgs)
        {
            OnLetsGoButton();
        }

        /// <summary>
        /// Museum button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnMuseumButton(object sender, EventArgs eventArgs)
        {
            // The selected reward is recorded before the press is forwarded to the navigation bar.
            _rewardInterceptor.StudentChoseToVisitRewards(_rewardInterceptor.SelectedReward());
            NavBar.FakeGoToMuseumPress();
        }

        /// <summary>
        /// LetsGo button event handler
        /// </summary>
        public virtual void OnLetsGoButton()
        {
            LetsGo();
        }

        /// <summary>
        /// Printer button event handler
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnPrinterButton(object sender, EventArgs eventArgs)
        {
            OnPrinterButton();
        }

        /// <summary>
        /// On iPad, garbage collection is forced before the print job is generated. The printer
        /// button is then disabled, so a worksheet prints only once per activity.
        /// </summary>
        public virtual void OnPrinterButton()
        {
            if (Application.IsIPad)
            {
                System.GC.Collect();
            }

            PrintManager.GenerateAndPrint(this);
            NavBar.DisableButton(NavBarButton.PrinterButton);
            NavBar.LegacyShow(false, false);
        }
        #endregion

        private void SaveEarnedRewards(object sender, ActivityEndedEventArgs e)
        {
            RewardManager.SaveRewards();
        }

        /// <summary>
        /// Starts the downloading loop
        /// </summary>
        protected virtual void DownloadMedia()
        {
            // Only records with a non-negative priority are fetched up front. Records with a
            // negative priority are left out of the initial load, so their own creation code has
            // to bring them in.
            List<MediaRecord> mediaToDownload = MediaSet.GetMediaRecords().Where(r => r.Priority >= 0).ToList();

            // Past this record count the load is still attempted. Only a warning is logged, so the
            // activity is not stopped.
            if (mediaToDownload.Count > 450)
            {
                LoggingManager.Warning("More than 450 media records to be downloaded. This will almost certainly cause a crash on Android.");
            }

			// Timing starts after the records are filtered and before the first loader is created,
			// so filtering is outside the measured time and every loader is inside it.
			StateManager.StartTimingInitialLoad();

			foreach (MediaRecord mediaRecord in mediaToDownload)
            {
                IMediaElementLoader loader = MediaElementLoaderFactory.Create(mediaRecord);
                loader.Load();
            }
        }

        private void ProtectedKeysManagerOnTimedOut(object sender, EventArgs eventArgs)
        {
            // A protected-key timeout goes through the same timeout path as an idle timeout,
            // including the count of timeouts.
            TimeOutManager.FakeTimeOut();
        }

        private void ProtectedKeysManagerOnInterrupted(object sender, EventArgs eventArgs)
        {
            StateManager.Interrupt();
        }

        #region TimeOut_TimeIn
        /// <summary>
        /// Called when the ITimeOutManager has timed out
        /// </summary>
        /// <param name="sender">the object that raised the event</param>
        /// <param name="e">the TimedOutEventArgs passed by the ITimeOutManager</param>
        private void TimedOut(object sender, TimedOutEventArgs e)
        {

			// While the reward screen is up, the overridable TimedOut is bypassed and the
			// navigation bar is left as it is, so activity-specific timeout handling cannot run
			// over the reward screen.
			if (RewardManager.RewardScreenIsShowing)
			{
				BaseTimedOut(e.Times, false);
			}
			else
			{
				TimedOut(e.Times);
			}
        }

        /// <summary>
        /// Called when the ITimeOutManager has timed out
        /// </summary>
        /// <param name="timedOutTimes">the number of times during the current activity that the user has timed out</param>
        public virtual void TimedOut(int timedOutTimes)
        {
            BaseTimedOut(timedOutTimes);
        }

        /// <summary>
        /// The first two timeouts replay the last instruction. Only the third timeout, and only for
        /// a logged-in student, shows the teacher screen and pauses. From the fourth timeout on,
        /// nothing is done here.
        /// </summary>
        private void BaseTimedOut(int timedOutTimes, bool showNavbar = true)
        {
            if (showNavbar)
            {
                NavBar.LegacyShow(false, false);
            }

            if (timedOutTimes < 3)
            {
                AudioManager.ReplayLastInstructionTimeOut();
            }
            else if (timedOutTimes == 3 && _authenticationInfo.IsStudentLoggedIn)
            {
                TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                PauseManager.Pause();
            }
        }

        private void TimedIn(object sender, EventArgs e)
        {
            TimedIn();
        }

        /// <summary>
        /// Called when clicking the timeout screen and after the user has timed-in
        /// </summary>
        public virtual void TimedIn()
        {
            // Clicking the timeout screen only replays the instruction. Resuming from the pause
            // set by BaseTimedOut is not done here.
            AudioManager.ReplayLastInstructionTimeOut();
        }
        #endregion

        #region User_Input
        /// <summary>
        /// Disables user input and timeout checking
        /// </summary>
        /// <param name="hideNavBar">Whether to hide navbar</param>
        public virtual void DisableUserInput(bool hideNavBar = true)
        {
            // Stopping the timeout manager together with input ensures a student is never timed
            // out while unable to respond.
            UserInput.Disable();

            TimeOutManager.Stop();

            if (hideNavBar)
            {
                NavBar.LegacyHide(false);
            }
        }

        /// <summary>
        /// Enables user input and timeout checking
        /// </summary>
        /// <param name="timeOutIntervalMs">optional time out interval in milliseconds</param>
        /// <param name="showNavBarMinimized">Whether to show a minimized navbar</param>
        public virtual void EnableUserInput(int timeOutIntervalMs = 15000, bool showNavBarMinimized = false)
        {
            UserInput.Enable();

            TimeOutManager.Start(timeOutIntervalMs);
            NavBar.LegacyShow(showNavBarMinimized, false);
        }

        /// <summary>
        /// Enables user input; with willTimeout false the timeout checking stays off
        /// </summary>
        /// <param name="willTimeout">Whether the student can time out while input is enabled</param>
        public void EnableUserInput(bool willTimeout)
        {
            EnableUserInput();

            if (!willTimeout)
            {
                TimeOutManager.Stop();
            }
        }

        #endregion

        #region Media_types_methods
        public TaskWaitEvent<IMediaSet> LoadMediaSet(string mediaSetName, int dataset, bool lookupByType = true)
        {
            Task<IMediaSet> mediaSet = _mediaSetFactory.LookupMedia(mediaSetName, dataset, lookupByType);
            // ExecuteSynchronously runs the continuation on the thread that completes the lookup,
            // so the set is added to LoadedMediaSets before the wait event the caller holds can
            // finish. Every set added this way is disposed with the activity.
            mediaSet.ContinueWith(task =>
            {
                LoadedMediaSets.Add(task.Result);
            }, TaskContinuationOptions.ExecuteSynchronously);
            return new TaskWaitEvent<IMediaSet>(mediaSet);
        }

        public TaskWaitEvent<IMediaSet> AddMediaFromAnotherMediaSet(string mediaSetName, bool lookupType = true, bool addItemsToMediaSetUsedByParent = true)
        {
            Task<IMediaSet> otherSet = _mediaSetFactory.LookupMedia(mediaSetName, DataSet, lookupType);
            otherSet.ContinueWith(task =>
            {
                LoadedMediaSets.Add(task.Result);
                // The other set's records are merged into the main MediaSet, so media from it can
                // be created through the overloads that default to MediaSet, which is the set the
                // parent activity class reads. addItemsToMediaSetUsedByParent: false only loads it.
                if (addItemsToMediaSetUsedByParent)
                {
                    MediaSet.AddMediaRecords(task.Result.GetMediaRecords());
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
            return new TaskWaitEvent<IMediaSet>(otherSet);
        }

        #endregion

        #region IDisposable Members

        private bool _disposed;
        private readonly IStub _stub;

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (_disposed) return;

            if (disposing)
            {
                AudioManager.AudioStarted -= AudioManager_AudioStarted;
                AudioManager.AudioStopped -= AudioManager_AudioStopped;
                AudioManager.AudioSequenceStarted -= AudioManager_AudioSequenceStarted;
                AudioManager.AudioSequenceStopped -= AudioManager_AudioSequenceStopped;

                NavBar.PauseButtonPressed -= OnPauseButton;
                NavBar.ListenButtonPressed -= OnListenButton;
                NavBar.L1ButtonPressed -= OnL1Button;
                NavBar.PrinterButtonPressed -= OnPrinterButton;
                NavBar.PlayAgainButtonPressed -= OnPlayAgainButton;
                NavBar.MoveOnButtonPressed -= OnMoveOnButton;
                NavBar.LetsGoButtonPressed -= OnLetsGoButton;
                NavBar.MuseumButtonPressed -= OnMuseumButton;
                NavBar.ListenButtonPressed -= OnRewardListenButton;
                UtilBar.LetsGoButtonPressed -= LetsGo;

                TimeOutManager.TimeOutScreenClicked -= TimedIn;
                TimeOutManager.TimedOut -= TimedOut;

                InputManager.PressBegan -= PressBegan;
                InputManager.PressMoved -= PressMoved;
                InputManager.PressEnded -= PressEnded;
                InputManager.DoubleTapped -= DoubleTapped;

                PauseScreen.ContinuePressBegan -= PauseScreenOnPressBegan;
                PauseScreen.ExitPressBegan -= PauseScreenOnPressBegan;

                _protectedKeysManager.ActivitySkipped -= LetsGo;
                _protectedKeysManager.Interrupted -= ProtectedKeysManagerOnInterrupted;
                _protectedKeysManager.TimedOut -= ProtectedKeysManagerOnTimedOut;
                (AudioManager as IDisposable).Dispose();

                // Every media set loaded by this activity is disposed here, including the main
                // one. References are cleared afterwards, so later use of MediaSet or StateManager
                // fails.
                foreach (var mediaSet in LoadedMediaSets)
                {
                    mediaSet.Dispose();
                }
                LoadedMediaSets = null;
                MediaSet = null;
                (StateManager as IDisposable).Dispose();
                StateManager = null;
                (TimeOutManager as IDisposable).Dispose();
                (RecordingManager as IDisposable).Dispose();
            }

            _disposed = true;
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// The state manager starts before media download and Init, so waits registered in Init and
        /// in state 0 are accepted.
        /// </summary>
        public void StartActivityProcessing()
        {
            StateManager.Start();
            OnLoaded();
        }
    }
}
