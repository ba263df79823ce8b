/*
 * Bundles every service, UI element, data store and factory an activity needs into one object,
 * which BaseTemplateActivity passes to the Activity base constructor. The constructor copies each
 * argument into the public property of the same name, with no checks, so a null argument leaves
 * that property null. Every property keeps a public setter, so any of them can be replaced after
 * construction.
 */
using System.Collections.Generic;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.UI;
using Imagine.Interface.Event;


namespace Imagine.Activities
{
    public class ActivityDependencies
    {
        #region Statics

        #endregion

        #region Properties

        //Managers
        public IStateManager StateManager { get; set; }
        public IAudioManager AudioManager { get; set; }
        public ITimeOutManager TimeOutManager { get; set; }
        public IPauseManager PauseManager { get; set; }
        public IRecordingManager RecordingManager { get; set; }
        public IInputManager InputManager { get; set; }
        public IProtectedKeysManager ProtectedKeysManager { get; set; }


        //UI
        public INavBar NavBar { get; set; }
        public IRewardInterceptor RewardInterceptor { get; set; }
        public IUtilBar UtilBar { get; set; }
        
        //Data
        public Dictionary<string, object> SessionVariables { get; set; }
        /// <summary>
        /// Maps strings to strings, unlike SessionVariables, whose values are object. Both
        /// dictionaries are reference types stored as given, so a change made through either
        /// property is seen by the code that built them, and the reverse.
        /// </summary>
        public Dictionary<string, string> ActivitySpecific { get; set; }
        public IDynamicDataProvider DynamicDataProvider { get; set; }

        //Factories
        public IFactory Factory { get; set; }
        public ILogger Logger { get; set; }
        public IMediaSetFactory MediaSetFactory { get; set; }
        public IMediaElementLoaderFactory MediaElementLoaderFactory { get; set; }
        /// <summary>
        /// MediaSet and GlobalMediaSet share the IMediaSet type, so swapping the two constructor
        /// arguments still compiles and only shows up at run time.
        /// </summary>
        public IMediaSet MediaSet { get; set; }
        public IMediaSet GlobalMediaSet { get; set; }
        public IRandomFactory RandomFactory { get; set; }    
        public IApplication Application { get; set; }
        public IPreferenceScreen PreferenceScreen { get; set; }
        public IPauseScreen PauseScreen { get; set; }
        public IRewardManager RewardManager { get; set; }
        public IPrintManager PrintManager { get; set; }
        public ISequenceDataProvider SequenceDataProvider { get; set; }
        public ISessionData SessionData { get; set; }
        public IAuthenticationInfo AuthenticationInfo { get; set; }
        public IBlinkManager BlinkManager { get; set; }
        public IRecordingsUploader RecordingsUploader { get; set; }
        public IStub Stub { get; set; }
        public IMeasurementReporter MeasurementReporter { get; set; }
        public IClientNetworkInfo ClientNetworkInfo { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// The parameters follow their own order, not the order of the properties: mediaSet sits
        /// among the managers, and rewardInterceptor and globalMediaSet come last. Positional
        /// callers must match this list exactly. No argument is validated or defaulted.
        /// </summary>
        public ActivityDependencies(IStateManager stateManager,
                                    IAudioManager audioManager,
                                    ITimeOutManager timeOutManager,
                                    IPauseManager pauseManager,
                                    IRecordingManager recordingManager,
                                    IInputManager inputManager,
                                    IProtectedKeysManager protectedKeysManager,
                                    IMediaSet mediaSet,
                                    INavBar navBar,
                                    IUtilBar utilBar,
                                    Dictionary<string, object> sessionVariables,
                                    Dictionary<string, string> activitySpecific,
                                    IDynamicDataProvider dynamicDataProvider,
                                    IFactory factory,
                                    ILogger logger,
                                    IMediaSetFactory mediaSetFactory,
                                    IMediaElementLoaderFactory mediaElementLoaderFactory,
                                    IRandomFactory randomFactory,
                                    IApplication application,
                                    IPreferenceScreen preferenceScreen,
                                    IPauseScreen pauseScreen,
                                    IRewardManager rewardManager,
                                    IPrintManager printManager,
                                    ISequenceDataProvider sequenceDataProvider,
                                    ISessionData sessionData,
                                    IAuthenticationInfo authenticationInfo,
                                    IBlinkManager blinkManager,
                                    IRecordingsUploader recordingsUploader,
                                    IStub stub,
                                    IMeasurementReporter measurementReporter,
                                    IClientNetworkInfo clientNetworkInfo,
                                    IRewardInterceptor rewardInterceptor,
                                    IMediaSet globalMediaSet
            )
        {
            // Managers
            StateManager = stateManager;
            AudioManager = audioManager;
            TimeOutManager = timeOutManager;
            PauseManager = pauseManager;
            RecordingManager = recordingManager;
            InputManager = inputManager;
            ProtectedKeysManager = protectedKeysManager;
            // MediaSet is assigned with the managers because that is where its parameter sits,
            // even though the property is declared under Factories.
            MediaSet = mediaSet;

            //UI
            NavBar = navBar;
            UtilBar = utilBar;

            //Data
            SessionVariables = sessionVariables;
            ActivitySpecific = activitySpecific;
            DynamicDataProvider = dynamicDataProvider;

            //Factories
            Factory = factory;
            Logger = logger;
            MediaSetFactory = mediaSetFactory;
            MediaElementLoaderFactory = mediaElementLoaderFactory;
            RandomFactory = randomFactory;
            Application = application;
            PreferenceScreen = preferenceScreen;
            PauseScreen = pauseScreen;
            RewardManager = rewardManager;
            PrintManager = printManager;
            SequenceDataProvider = sequenceDataProvider;
            SessionData = sessionData;
            AuthenticationInfo = authenticationInfo;
            BlinkManager = blinkManager;
            RecordingsUploader = recordingsUploader;
            Stub = stub;
            MeasurementReporter = measurementReporter;
            ClientNetworkInfo = clientNetworkInfo;
            RewardInterceptor = rewardInterceptor;
            // Each property declared above gets exactly one assignment here. A new property also
            // needs a parameter and an assignment, or it stays null until set from outside.
            GlobalMediaSet = globalMediaSet;
        }
    }
    #endregion
}
