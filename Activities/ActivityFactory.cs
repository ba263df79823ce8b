/*
 * Builds a ready-to-run activity from its name. Create maps the name to a type, resolves shared
 * services from the Zenject container and makes a new RecordingManager for this activity. It then
 * loads the activity's dynamic JSON data, binds an ActivityDependencies bundle in a child scope
 * and resolves the activity type. The constructor only stores injected services, so all
 * per-activity work happens in Create, and each call produces a separate recording manager and
 * media set resolution.
 */
using System;
using System.Collections.Generic;
using Assets.Source.Framework;
using Imagine.Activities.Helpers;
using Imagine.Activities.Media;
using Imagine.Framework;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using Debug = System.Diagnostics.Debug;
using IRecordingManager = Imagine.Interface.Manager.IRecordingManager;
using MicrophoneFactory = Imagine.Interface.Primitives.MicrophoneFactory;

namespace Imagine.Activities
{
    public class ActivityFactory
    {
        private readonly IMediaSetFactory _mediaSetFactory;
        private readonly IStateManager _stateManager;
        private readonly IPauseManager _pauseManager;
        private readonly IProtectedKeysManager _protectedKeysManager;
        private readonly ILogger _logger;
        private readonly IFactory _factory;
        private readonly IMicrophone _microphone;
        private readonly IMediaElementLoaderFactory _mediaElementLoaderFactory;
        private readonly IRandomFactory _randomFactory;
        private readonly IActivityTimerFactory _activityTimerFactory;
        private readonly IMediaSet _globalMediaSet;
        private readonly IApplication _application;
        /// <summary>
        /// Not readonly, unlike the other fields, but it is assigned only in the constructor.
        /// </summary>
        private ITimeOutManager _timeOutManager = null;
        private readonly Zenject.DiContainer _container;
        private readonly ProductConfigurator _productConfigurator;

        public ActivityFactory(IMediaSetFactory mediaSetFactory, ProductConfigurator productConfigurator, StateManager stateManager, ICameras cameras, PauseManager pauseManager, ProtectedKeysManager protectedKeysManager, ILogger logger, Factory factory,
        IMicrophone microphone, MediaElementLoaderFactory mediaElementLoaderFactory, IRandomFactory randomFactory, IActivityTimerFactory activityTimerFactory, GlobalMediaContainer globalMediaContainer, IApplication application, ITimeOutManager timeOutManager, Zenject.DiContainer container)
        {
            this._mediaSetFactory = mediaSetFactory;
            this._stateManager = stateManager;
            this._pauseManager = pauseManager;
            this._protectedKeysManager = protectedKeysManager;
            this._logger = logger;
            this._factory = factory;
            this._microphone = microphone;
            this._mediaElementLoaderFactory = mediaElementLoaderFactory;
            this._randomFactory = randomFactory;
            this._activityTimerFactory = activityTimerFactory;
            // Captures the global media set as it is when this factory is constructed; a later
            // assignment to the container's MediaSet does not reach this field.
            this._globalMediaSet = globalMediaContainer.MediaSet;
            this._application = application;
            this._timeOutManager = timeOutManager;
            this._productConfigurator = productConfigurator;
            _container = container;
        }

        /// <summary>
        /// Throws ArgumentException when the name maps to no type, before any service is resolved
        /// or any state is changed.
        /// </summary>
        public Activity Create(string activityName, int dataset)
        {
            Activity activity = null;

            // A null type here means the name is not in the activity list.
            Type type = ActivityNameMap.GetActivityTypeFromName(activityName);
            if(type == null)
            {
                throw new ArgumentException("Could not find activity '"+ activityName + "' in activity list. It must be invalid");
            }

            // Resolved per call, so the recording manager and the dependency bundle below share
            // this same media set instance.
            IMediaSet mediaSet = _container.Resolve<IMediaSet>();

            var clientDebugInfo = _container.Resolve<Assets.Source.Framework.ClientDebugInfo>();
            var navBar = _container.Resolve<NavBar>();
            var utilBar = _container.Resolve<UtilBar>();
            var soundManager = _container.Resolve<AudioManager>();

            // A new recording manager is made on every Create, wired to this activity's media set
            // and the shared pause manager.
            RecordingManager recordingManager = new RecordingManager(soundManager, _pauseManager, mediaSet,
                _microphone, _mediaElementLoaderFactory, _activityTimerFactory, _logger, _container.Resolve<IDateTime>());

            // Debug info is repointed at the newest activity's recording manager and the shared
            // state manager on every Create.
            clientDebugInfo._recordingManager = recordingManager;
            clientDebugInfo._stateManager = _stateManager;

            // Syncs the protected-keys switch with the persisted setting before the activity is
            // built, so the new activity starts with the stored value.
            _protectedKeysManager.IsEnabled = Persistent.ProtectedKeysEnabled;

            var preferenceScreen = _container.Resolve<IPreferenceScreen>();
            var pauseScreen = _container.Resolve<PauseScreen>();
            var inputManager = _container.Resolve<IInputManager>();
            var rewardManager = _container.Resolve<IRewardManager>();

            // The ActivityDependencies binding belongs to this scope; the activity is resolved
            // inside the using block, before the scope is disposed.
            using (var subContainer = _container.CreateScope())
            {
                var dynamicDataProvider = _container.Resolve<IDynamicDataProvider>();
                // The filename comes from the type with any Test-prefixed subclass walked back to
                // its base. For example, a class TestTheSeq deriving from a concrete TheSeq loads
                // DynamicData/TheSeq.json.
                dynamicDataProvider.LoadJsonFile("DynamicData/" + ActivityFilenameHelpers.GetActivityFilename(type) + ".json");

                var printManager = _container.Resolve<PrintManager>();

                // The bundle mixes services captured by this factory, freshly resolved services
                // and values read from Persistent at this moment. Its last argument reads
                // GlobalMediaContainer.MediaSet now, not the value captured in the constructor.
                subContainer.Bind<ActivityDependencies>().ToInstance(new ActivityDependencies(_stateManager, 
                    soundManager, _timeOutManager, _pauseManager, recordingManager, inputManager, _protectedKeysManager, 
                    mediaSet, navBar, utilBar, Persistent.SessionVariables,
                    Persistent.ActivitySpecific, dynamicDataProvider, _factory, 
                    _logger, _mediaSetFactory, _mediaElementLoaderFactory, _randomFactory, _application, 
                    preferenceScreen, pauseScreen, rewardManager, printManager, _container.Resolve<ISequenceDataProvider>(),
                    _container.Resolve<ISessionData>(), _container.Resolve<Imagine.Framework.ServerCommunication.IAuthenticationInfo>(), 
                    _container.Resolve<IBlinkManager>(), _container.Resolve<IRecordingsUploader>(), _container.Resolve<Imagine.Interface.Media.IStub>(),
                    _container.Resolve<IMeasurementReporter>(), _container.Resolve<IClientNetworkInfo>(), _container.Resolve<IRewardInterceptor>(),
                    _container.Resolve<GlobalMediaContainer>().MediaSet));

                // The cast throws InvalidCastException if the resolved object is not an Activity.
                activity = (Activity)_container.Resolve(type);
            }

            // The error message reports Persistent.NextActivity, not the activityName argument.
            if (activity == null)
                throw new ArgumentException(string.Format("Activity {0} does not exist.", Persistent.NextActivity));

            return activity;
        }
    }
}
