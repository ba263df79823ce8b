/*
 * Zenject installer for the coaster scene. It installs the shared Mercury bindings and binds plain
 * services as singletons. It maps most interfaces to components already in the scene.
 * ManagerContainer, NavMenu, MessageBox and BoosterMessages are found once while bindings install,
 * and the lambdas capture them. The other scene objects are found by name each time their binding
 * resolves, so each named object must exist by that moment.
 */
using Imagine.Activities;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MazelCoasterModule : MonoInstaller
    {
        /// <summary>
        /// Cached by the ICoroutine factory so every resolution shares one manager and one host
        /// GameObject.
        /// </summary>
        private CoroutineManager _coroutineManager;

        /// <summary>
        /// Empty component passed to CoroutineManager when it is constructed, giving it a
        /// MonoBehaviour to live on.
        /// </summary>
        private class CoroutineHost : MonoBehaviour
        {
        }

        public override void InstallBindings()
        {
            Container.Install<MercuryCommonModule>();

            Container.Bind<IInstantiator>().ToSingle<Instantiator>();

            // ToMethod runs on every resolution; the null check makes the first call create the
            // host object, and later calls return that same manager.
            Container.Bind<ICoroutine>().ToMethod(context =>
            {
                if (_coroutineManager == null)
                {
                    var go = new GameObject {name = "CoRoutineManager"};
                    _coroutineManager = new CoroutineManager(go.AddComponent<CoroutineHost>());
                }
                return _coroutineManager;
            });

            Container.Bind<IColors>().ToSingle<Colors>();
            Container.Bind<ITimer>().ToSingle<Timer>();
            Container.Bind<IPauseableManager>().ToSingle<TimeScalePauseManager>();

            var managerContainer = GameObject.Find("ManagerContainer");
            Container.Bind<ICameraManager>().ToMethod(context => managerContainer.GetComponent<MazelCoasterCameraManager>());
            Container.Bind<ITrackManager>().ToMethod(context => managerContainer.GetComponent<MazelCoasterTrackManager>());
            Container.Bind<ISellbackManager>().ToMethod(context => managerContainer.GetComponent<MazelCoasterSellbackManager>());
            Container.Bind<ITimerTicker>().ToMethod(context => managerContainer.GetComponent<TimerTicker>());
			
            // Fetched once here so that ICharacterManager and ISpinnable resolve to the same
            // component instance.
            var characterManager = managerContainer.GetComponent<MazelCoasterCharacterManager>();
            Container.Bind<ICharacterManager>().ToMethod(context => characterManager);
            Container.Bind<ISpinnable>().ToMethod(context => characterManager);

	        var navMenu = GameObject.Find("NavMenu");
			// All these interfaces resolve to the one MazelCoasterNavMenuController on NavMenu,
			// fetched with GetComponent on each resolution.
			Container.Bind<ICustomizerTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<ILetsGoTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<ICameraTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<IPlayTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<ISellbackTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<IStoreTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<IAdminPasswordMenuTrigger>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());
			Container.Bind<INavMenuController>().ToMethod(context => navMenu.GetComponent<MazelCoasterNavMenuController>());

			Container.Bind<IAdminMenuController>().ToMethod(context => GameObject.Find("AdminMenu").GetComponent<MazelCoasterAdminMenuController>());
			Container.Bind<IAdminPasswordMenuController>().ToMethod(context => GameObject.Find("MazelCoasterAdminPasswordMenu").GetComponent<MazelCoasterAdminPasswordMenuController>());
			Container.Bind<IStoreMenuController>().ToMethod(context => GameObject.Find("StoreMenu").GetComponent<MazelCoasterStoreMenuController>());

			Container.Bind<IClickThroughDetector>().ToMethod(context => GameObject.Find("ClickThroughDetector").GetComponent<ClickThroughDetector>());

			// Injections asking for IConfirmMenu with the id PayToRide get the generic
			// ConfirmMenu; unnamed IConfirmMenu injections get the sellback confirm menu below.
			Container.Bind<IConfirmMenu>("PayToRide").ToMethod(context => GameObject.Find("ConfirmMenu").GetComponent<ConfirmMenu>());
			Container.Bind<IConfirmMenu>().ToMethod(context => GameObject.Find("SellBackConfirmMenu").GetComponent<MazelCoasterSellbackConfirmMenuController>());

			Container.Bind<IHabitatTimers>().ToMethod(context => GameObject.Find("HabitatTimers").GetComponent<MazelCoasterHabitatTimers>());

			Container.Bind<IUISoundSource>().ToMethod(context => GameObject.Find("UISoundSource").GetComponent<UISoundSource>());

	        Container.Bind<IPauseButton>().ToMethod(context => GameObject.Find("PauseButton").GetComponent<PauseButton>());

            var messageBox = GameObject.Find("MessageBox");
            // The two IMessageBox bindings are split by consumer: every type except
            // MessageBoxMonobehaviour gets the scene component. MessageBoxMonobehaviour itself
            // gets a singleton MessageBox, so it is never handed itself.
            Container.Bind<IMessageBox>().ToMethod(context => messageBox.GetComponent<MessageBoxMonobehaviour>()).When(context => context.ObjectType != typeof(MessageBoxMonobehaviour));
            Container.Bind<IMessageBox>().ToSingle<MessageBox>().WhenInjectedInto<MessageBoxMonobehaviour>();
            // Label is looked up as a child of the MessageBox object captured above.
            Container.Bind<IUILabel>("MessageBox").ToMethod(context => messageBox.transform.Find("Label").GetComponent<UILabel>());

			// The slash path makes GameObject.Find look for InputField under
			// MazelCoasterAdminPasswordMenu; AdminPasswordFieldController receives it through the
			// PasswordField id.
			Container.Bind<IUIInput>("PasswordField").ToMethod(context => GameObject.Find("MazelCoasterAdminPasswordMenu/InputField").GetComponent<UIInput>());

			Container.Bind<IUILabel>("LevelDisplay").ToMethod(context => GameObject.Find("NavMenu/RightPanel/Level/Label").GetComponent<UILabel>());

			var boosterMessages = GameObject.Find("BoosterMessages");
			Container.Bind<MazelCoasterBoosterMessages>().ToMethod(context => boosterMessages.GetComponent<MazelCoasterBoosterMessages>());
			// The AudioSource with the MessageBox id comes from the BoosterMessages object, not
			// from the MessageBox object.
			Container.Bind<AudioSource>("MessageBox").ToMethod(context => boosterMessages.GetComponent<AudioSource>());
			// The audio manager component on ManagerContainer serves as the ducking manager.
			Container.Bind<IDuckingManager>().ToMethod(context => managerContainer.GetComponent<MazelCoasterAudioManager>());

			// Configure the timer factory
			Container.Bind<ITimerFactory>().ToSingle<TimerFactory>();
        }

        /// <summary>
        /// Resolves GlobalMediaContainer from the container and returns the task from its global
        /// media download.
        /// </summary>
        private QuaviTix.Tasks.Task<Imagine.Interface.Media.IMediaSet> SetupGlobalMedia()
        {
            var globalMediaContainer = Container.Resolve<GlobalMediaContainer>();
            return globalMediaContainer.DownloadGlobalMediaAndPrepareStubs();
        }
    }
}
