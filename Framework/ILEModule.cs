using Assets.Plugins.Uniject.Implementation;
using Imagine.Activities;
using Imagine.Activities.Framework;
using Imagine.Activities.Media;
using Imagine.Automation;
using Imagine.Interface;
using Imagine.Activities.Sprites;
using Imagine.Interface.UI;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;
using QuaviTix;
using Uniject.Impl;
using UnityEngine;
using Zenject;

namespace Imagine.Framework
{
    /// <summary>
    /// The installer of scene "ILE"'s root container ("InjectionRoot"): logging, the sprite and
    /// component factories, and the services an activity and its orchestrator run on. Each scene
    /// load builds the container anew; what outlives a load is kept in Persistent.
    /// </summary>
    public class ILEModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Install<LoggingModule>();
            Container.Install<ActivityComponentModule>();

            // Each component asks for the game object it lives on: a new one named after it.
            // The keyboard controllers' keyboard is the one the automation types on.
            Container.Bind<UnityComponentProvider>().ToSingleMethod(context =>
            {
                var provider = new UnityComponentProvider();
                provider.Share(() => context.Container.Resolve<Uniject.IKeyboard>());
                return provider;
            });
            Container.Bind<GameObjectBase>().ToMethod(context => new UnityGameObject(
                new GameObject(context.ObjectType != null ? context.ObjectType.Name : "GameObject"),
                context.Container.Resolve<UnityComponentProvider>()));

            Container.Bind<IApplication>().ToSingle<UnityApplication>();
            Container.Bind<IPreferences>().ToSingle<UnityPreferences>();
            Container.Bind<IDateTime>().ToSingle<UnityDateTime>();
            Container.Bind<IResourceLoader>().ToSingle<UnityResourceLoader>();
            Container.Bind<IFile>().ToSingle<FileWrapper>();
            Container.Bind<IDirectory>().ToSingle<DirectoryWrapper>();
            Container.Bind<IMd5Utility>().ToSingle<ImagineMd5Utility>();

            // The automation client's session (its menu and the tests it hands out) loads through
            // the automation loader, which sets each test mode's language. It sends a request with
            // no test type to the client menu, as a Test_ launched from a URL makes.
            Container.Bind<IActivityLoader>().ToSingleMethod(context => Persistent.NextActivity == "AutomationClientMenu"
                || Activities.AutomationClientMenu.AutomationClientMenu.ActivitiesLaunched > 0
                ? context.Container.Resolve<AutomationActivityLoader>() : context.Container.Resolve<ActivityLoader>());
            Container.Bind<ActivityFactory>().ToSingle();
            // One provider per user: it holds the last file loaded, and the IML file list loads
            // its own on every media lookup, which would replace the activity's data.
            Container.Bind<IDynamicDataProvider>().ToTransient<DynamicDataProvider>();
            // The activity's media set is bound while the activity is made (see Bootstrap); the
            // time-out screen uses the global one.
            Container.Bind<IMediaSet>().ToMethod(context => context.Container.Resolve<GlobalMediaContainer>().MediaSet).WhenInjectedInto<TimeOutManager>();
            Container.Bind<IActivitySpecificDataBuilder>().ToSingle<ActivitySpecificDataBuilder>();
            Container.Bind<IProductFeatureInfo>().ToSingle<ProductConfigurator>();
            Container.Bind<ProductConfigurator>().ToSingle();
            Container.Bind<GlobalMediaContainer>().ToSingle();

            // The managers an activity and the framework around it share.
            Container.Bind<IStateManager>().ToSingle<StateManager>();
            Container.Bind<StateManager>().ToSingle();
            Container.Bind<IPauseManager>().ToSingle<PauseManager>();
            Container.Bind<PauseManager>().ToSingle();
            Container.Bind<IProtectedKeysManager>().ToSingle<ProtectedKeysManager>();
            Container.Bind<ProtectedKeysManager>().ToSingle();
            Container.Bind<ITimeOutManager>().ToSingle<TimeOutManager>();
            Container.Bind<IRewardManager>().ToSingle<RewardManager>();
            Container.Bind<IRewardInterceptor>().ToSingle<RewardInterceptor>();
            Container.Bind<IInputManager>().ToSingle<InputManager>();
            Container.Bind<IAudioManager>().ToSingle<AudioManager>();
            Container.Bind<AudioManager>().ToSingle();
            Container.Bind<int>().ToMethod(context => Persistent.TimesThrough).WhenInjectedInto<AudioManager>();
            Container.Bind<IBlinkManager>().ToSingle<Imagine.Activities.Sprites.BlinkManager>();
            Container.Bind<ILayoutManager>().ToSingle<LayoutManager>();
            Container.Bind<LayoutManager>().ToSingle();
            Container.Bind<Imagine.Activities.Sprites.BlinkManager>().ToSingle();
            Container.Bind<Imagine.Activities.Sprites.FlashManager>().ToSingle();
            Container.Bind<InputManager>().ToSingle();
            Container.Bind<IPauseScreen>().ToSingle<PauseScreen>();
            Container.Bind<PauseScreen>().ToSingle();
            // The learner's bar: the standard buttons, wired to its press events.
            Container.Bind<NavBar>().ToSingleMethod(context => new NavBar(context.Container.Resolve<GraphicFactory>(),
                context.Container.Resolve<ButtonFactory>(), context.Container.Resolve<GlobalMediaContainer>()));
            Container.Bind<INavBar>().ToMethod(context => context.Container.Resolve<NavBar>());
            Container.Bind<IUtilBar>().ToSingle<UtilBar>();
            Container.Bind<UtilBar>().ToSingle();
            Container.Bind<IFactory>().ToSingle<Factory>();
            Container.Bind<Factory>().ToSingle();
            Container.Bind<ICameras>().ToSingle<ILECameras>();
            Container.Bind<IPrintManager>().ToSingle<PrintManager>();
            Container.Bind<PrintManager>().ToSingle();
            Container.Bind<Assets.Source.Framework.ClientDebugInfo>().ToSingle();
            Container.Bind<ITroubleshootingInfo>().ToSingle<Assets.Source.Framework.ClientDebugInfo>();

            // Media: the IML lists and lookup files, the media servers, the loaders.
            Container.Bind<IImlFileList>().ToSingle<Assets.Source.Framework.Factories.IMLFileList>();
            Container.Bind<IMediaElementLoaderFactory>().ToSingle<MediaElementLoaderFactory>();
            Container.Bind<MediaElementLoaderFactory>().ToSingle();
            Container.Bind<IMediaPathResolver>().ToSingle<MediaPathResolver>();
            Container.Bind<MediaPathResolver>().ToSingle();
            Container.Bind<IMediaServerChooser>().ToSingle<MediaServerChooser>();
            Container.Bind<IMediaServerLocator>().ToSingle<MediaServerLocatorTaskAdapter>();
            Container.Bind<IMediaCacher>().ToSingle<MediaCacher>();
            Container.Bind<ICacheContainer>().ToSingle<CacheContainer>();
            // A streamed scene is disposed (its bundle unloaded) when scene ILE goes.
            Container.Bind<IStreamedSceneDisposer>().ToSingleMethod(context => new GameObject("StreamedSceneDisposer").AddComponent<Uniject.StreamedSceneDisposer>());
            Container.Bind<IStub>().ToSingle<Stub>();
            Container.Bind<Stub>().ToSingle();
            Container.Bind<ITarAnimationParser>().ToSingle<NoopTarAnimationParser>();
            Container.Bind<IWebClientFactory>().ToSingle<WebClientFactorySwitcher>();
            // Cloud calls carry the logged-in user's token, renewed as it ages.
            Container.Bind<IRestClientFactory>().ToSingleMethod(context => new OAuthAuthenticatedRestClientFactory(
                new TokenRefreshingRestClientFactory(context.Container.Resolve<IOAuthTokenInfo>(),
                    context.Container.Resolve<Assets.Plugins.Uniject.Cloud.UnityRestClientFactory>(),
                    context.Container.Resolve<ICloudUrlProvider>(), context.Container.Resolve<ICloudClientIdProvider>()),
                context.Container.Resolve<IOAuthTokenInfo>(), context.Container.Resolve<IApplication>()));
            Container.Bind<INetworkEvents>().ToSingle<Assets.Source.Framework.NetworkLoadingProgress>();
            Container.Bind<IProblemNotifier>().ToSingle<Assets.Source.Framework.EndUserProblemNotifier>();
            // The session's data outlives each activity's reload of scene ILE, and the end of
            // session scene reads the same (StaticSessionData keeps it in one static object).
            Container.Bind<ISessionData>().ToSingle<StaticSessionData>();
            Container.Bind<ISingleSignOnLoginDetails>().ToSingle<Assets.Source.Framework.Tweens.StaticSingleSignOn>();
            Container.Bind<ICompletedActivityDataBuilder>().ToSingle<CompletedActivityDataBuilder>();
            Container.Bind<IPreviousActivityData>().ToSingle<PreviousActivityData>();
            Container.Bind<ISupportedActivitiesProvider>().ToSingle<SupportedActivitiesProvider>();

            // The engine's own services.
            Container.Bind<IGameObjectFactory>().ToSingle<UnityGameObjectFactory>();
            Container.Bind<UnityInput>().ToSingle();
            Container.Bind<IInput>().ToSingleMethod(context => new AutomationInput(context.Container.Resolve<UnityInput>(), context.Container.Resolve<ILogger>()));
            Container.Bind<IMicrophone>().ToSingle<UnityMicrophone>();
            Container.Bind<ILayerMask>().ToSingle<UnityLayerMask>();
            Container.Bind<ITweener>().ToSingle<UnityTween>();
            Container.Bind<IKeyboardControllerFactory>().ToSingle<Uniject.UnityKeyboardControllerFactory>();
            Container.Bind<IGameKeyboardControllerFactory>().ToSingle<Uniject.UnityGameKeyboardControllerFactory>();
            Container.Bind<IDrawableSurfaceFactory>().ToSingle<DrawableSurfaceFactory>();
            Container.Bind<IMoviePluginFactory>().ToSingle<UnityMoviePluginFactory>();
            Container.Bind<IOverlayScreenController>().ToSingle<UnityOverlayScreenController>();
            Container.Bind<IPaths>().ToSingle<UnityPaths>();
            Container.Bind<IResourceLoaderFactory>().ToSingle<UnityResourceLoaderFactory>();
            Container.Bind<Uniject.IInputController>().ToSingle<UnityInputController>();
            Container.Bind<Uniject.IWindowControllerFactory>().ToSingle<UnityWindowControllerFactory>();
            Container.Bind<IAnalytics>().ToSingle<Assets.Source.Framework.AnalyticsProxy>();
            Container.Bind<IMeasurementReporter>().ToSingle<MeasurementReporter>();
            Container.Bind<ILoadingScreen>().ToSingle<LoadingScreen>();
            Container.Bind<ITime>().ToSingle<UnityTime>();
            Container.Bind<IDelayHandler>().ToSingle<UnityDelayHandler>();
            Container.Bind<IAnimationControllerFactory>().ToSingle<UnityAnimationControllerFactory>();
            Container.Bind<IFontFactory>().ToSingle<UnityFontFactory>();
            Container.Bind<IImageControllerFactory>().ToSingle<UnityImageControllerFactory>();
            Container.Bind<IMovieControllerFactory>().ToSingle<Uniject.UnityMovieControllerFactory>();
            Container.Bind<IRandomFactory>().ToSingle<RandomFactory>();
            Container.Bind<IMaterialFactory>().ToSingle<UnityMaterialFactory>();
            Container.Bind<IBoosterBitFactory>().ToSingle<BoosterBitFactory>();
            Container.Bind<IRecordingManager>().ToSingle<RecordingManager>();
            Container.Bind<IRewardScreen>().ToSingle<RewardScreen>();
            Container.Bind<IProgress>().ToSingle<Assets.Source.Framework.NetworkLoadingProgress>();
            Container.Bind<INetworkServer>().ToSingle<NoopNetworkServer>();
            Container.Bind<IScreen>().ToSingle<UnityScreen>();
            Container.Bind<IAccelerometerController>().ToSingle<UnityAccelerometerController>();
            Container.Bind<ITextControllerFactory>().ToSingle<UnityTextControllerFactory>();
            Container.Bind<IRectangleControllerFactory>().ToSingle<UnityRectangleControllerFactory>();
            Container.Bind<ITextAreaControllerFactory>().ToSingle<UnityTextAreaControllerFactory>();
            Container.Bind<IParticleSystemControllerFactory>().ToSingle<UnityParticleSystemControllerFactory>();
            Container.Bind<ISoundChannelFactory>().ToSingle<UnitySoundChannelFactory>();
            Container.Bind<IClientNetworkInfo>().ToSingle<UnityClientNetworkInfo>();
            Container.Bind<IPreferenceScreen>().ToSingle<PreferenceScreen>();

            // Launch URLs: the preferences a URL carries are set before the activity it names is
            // looked at.
            Container.Bind<IUrlHandler>().ToSingle<SetUrlParameterPreferences>();
            Container.Bind<QuaviTix.Web.IApplicationParameters>().ToSingle<SetUrlParameterPreferences>();
            Container.Bind<IUrlHandler>().ToSingle<ActivityLaunchingUrlParser>();
            Container.Bind<IUrlHandler>().ToSingle<SingleSignOnURLParser>();
            Container.Bind<IUrlHandler>().ToSingle<TokenLoginURLParser>();
            Container.Bind<UrlDelegator>().ToSingle();

            Container.Bind<ICloudDetector>().ToSingle<CloudDetector>();
            Container.Bind<ICloudSiteCodeProvider>().ToSingle<PreferencesCloudSiteCodeProvider>();
            Container.Bind<ICloudUrlProvider>().ToSingle<CloudUrlProvider>();
            Container.Bind<IOAuthTokenInfo>().ToSingle<OAuthTokenInfo>();
            Container.Bind<IAuthenticationInfo>().ToMethod(context => new EngineOrCloudAuthenticationInfoSwitcher(
                context.Container.Resolve<ICloudDetector>(),
                context.Container.Resolve<EngineAuthenticationInfo>(),
                context.Container.Resolve<IOAuthTokenInfo>()));
            Container.Bind<EngineAuthenticationInfo>().ToSingle();
            // The cloud service is the one server communication the client has; recordings go
            // through the wave converter on their way to it.
            Container.Bind<IServerCommunication>().ToSingleMethod(context => new RecordingConversionDecorator(
                context.Container.Resolve<CloudCommunication>(), context.Container.Resolve<IWaveConverter>()));
            Container.Bind<CloudCommunication>().ToSingle();
            Container.Bind<IWaveConverter>().ToSingle<UnityWaveConverter>();
            Container.Bind<ISequenceDataProvider>().ToSingle<SequenceDataProvider>();
            Container.Bind<ISessionTimes>().ToSingle<SessionTimes>();
            Container.Bind<ITeacherSessionData>().ToSingle<StaticTeacherSessionData>();
            Container.Bind<IRecordingsUploader>().ToSingle<Assets.Source.Framework.ServerCommunication.RecordingsUploader>();
            Container.Bind<Imagine.Services.RequestsAndResponses.IEngineProxy>().ToSingle<EngineProxy>();
            Container.Bind<IStudentData>().ToSingle<StudentData>();
            // Student data (the reward games' store) is kept by the cloud when the cloud is used,
            // else locally.
            Container.Bind<IStudentDataProvider>().ToMethod(context => context.Container.Resolve<ICloudDetector>().UseCloud
                ? (IStudentDataProvider)context.Container.Resolve<Assets.Source.Framework.ServerCommunication.CloudStudentDataProvider>()
                : context.Container.Resolve<Assets.Source.Framework.ServerCommunication.LocalStudentDataProvider>());
            Container.Bind<AuthenticationManager>().ToSingle();
            // The login of Initial: the engine's or the cloud's, by the server the user gave.
            Container.Bind<IServerLogin>().ToSingleMethod(context => new EngineOrCloudDetector(
                context.Container.Resolve<EngineLoginAdapter>(), context.Container.Resolve<CloudLogin>(),
                context.Container.Resolve<IPreferences>(), context.Container.Resolve<ICloudSiteCodeProvider>()));
            Container.Bind<EngineLoginAdapter>().ToSingle();
            Container.Bind<EngineLogin>().ToSingle();
            Container.Bind<CloudLogin>().ToSingle();
            Container.Bind<ICloudClientIdProvider>().ToSingle<CloudClientIdProvider>();
            Container.Bind<ISingleSignOnDetails>().ToSingle<Assets.Source.SingleSignOnDetails>();
            Container.Bind<IDemoAuthorization>().ToSingle<DemoAuthorization>();
            Container.Bind<ISettingsProcessor>().ToSingle<Assets.Source.Framework.ServerCommunication.SettingsProcessor>();
            Container.Bind<IConfigReader>().ToMethod(context => new GameObject("ConfigReader").AddComponent<ConfigReader>());
            // Caching the product's media before the login (CachingMode Full).
            Container.Bind<IPreGameAction>().ToSingle<DownloadMediaAction>();
            Container.Bind<IDownloadMediaView>().ToSingle<DownloadMediaView>();
            Container.Bind<IMediaLocator>().ToSingle<MediaLocator>();
            // The lookup files are read for the platform's media kinds, as IMLFileFactory reads them.
            Container.Bind<IMLFileReader>().ToSingleMethod(context => new IMLFileReader(
                IMLFile.AudioCompressionType, IMLFile.VideoCompressionType, IMLFile.AssetBundleCompressionType));
            Container.Bind<ICacheListProvider>().ToSingle<CacheListProvider>();
            Container.Bind<IMediaUnarchiver>().ToSingle<MediaUnarchiver>();
            Container.Bind<IReaderFactory>().ToSingleMethod(context => new SharpCompressReaderFactory(
                context.Container.Resolve<MediaPathResolver>().LocalMediaDirectory, context.Container.Resolve<IFile>(), context.Container.Resolve<IDirectory>()));
            Container.Bind<IFileDownloaderFactory>().ToSingle<TcpFileDownloaderFactory>();
            Container.Bind<DownloadQueue>().ToSingle();
            Container.Bind<DownloadHash>().ToSingle();
            Container.Bind<Imagine.Automation.Interface.IAutomationDetector>().ToSingle<AutomationDetector>();
            // The automation that plays a Test_ activity: it drives the input and keyboard through
            // their automation wrappers, which pass the device through until it takes over.
            Container.Bind<IAutomation>().ToSingle<Automation.Automation>();
            Container.Bind<IAutomationControl>().ToSingle<AutomationControl>();
            Container.Bind<IAutomationInterrupter>().ToSingle<NoopInterrupter>();
            Container.Bind<IDeviceUtilities>().ToSingle<NoopDeviceUtilities>();
            // On an object that gets the engine's GUI events, so a learner's typing passes through.
            Container.Bind<Uniject.IKeyboard>().ToSingleMethod(context =>
            {
                var keyboard = new GameObject("Keyboard");
                return new AutomationKeyboard(new UnityGameObject(keyboard, context.Container.Resolve<UnityComponentProvider>(), true),
                    keyboard, context.Container.Resolve<ILogger>());
            });
            Container.Bind<ApplicationGeneralEvents>().ToSingle();
        }
    }
}
