/*
 * Sets up the Jungle Habitat scene's Zenject bindings. It installs the shared framework module
 * first, then, only when no level is loading, binds each service either to a concrete singleton or
 * to a scene object found by name. String identifiers separate several bindings of one contract.
 * Some objects (BoosterMessages, the camera, the canvas and its menus and buttons) are looked up
 * once during installation, so they must exist then. The lambdas passed to ToMethod search the
 * scene only when the container resolves them.
 */
#region

using Imagine.Mercury.Utility;
using Imagine.Unity3D.SimplyAStar;
using Imagine.Interface;
using UnityEngine;
using Zenject;

#endregion

using IInstantiator = Imagine.Interface.IInstantiator;

namespace Imagine.Mercury.JungleHabitat
{
    public class JungleHabitatModule : MonoInstaller
    {
        public override void InstallBindings()
        {
            Debug.Log("JungleHabitatModule start InstallBindings");

            Container.Install<ILFrameworkModule>();

            // While Application.isLoadingLevel is true, only the framework module is installed and
            // none of the bindings below are made.
            if (!Application.isLoadingLevel)
            {
                // Rebind, unlike Bind, first removes any existing IInstantiator binding, so
                // Instantiator replaces an earlier one instead of adding a second.
                Container.Rebind<IInstantiator>().ToSingle<Instantiator>();

                // The search runs at resolve time. GameObject.Find returns only active objects, so
                // if EventBus is missing or inactive then, GetComponent is called on null and
                // throws.
                Container.Bind<IEventBus>().ToMethod(x => GameObject.Find("EventBus").GetComponent<EventBus>());

                Container.Bind<IUIRootFactory>().ToSingle<UIRootFactory>();
                Container.Bind<IMessageBox>().ToMethod(x => GameObject.Find("MessageBox").GetComponent<uMessageBox>());

                // Found once here, so BoosterMessages must be present and active during
                // installation. Both bindings below reuse this one reference.
                var boosterMessages = GameObject.Find("BoosterMessages");
                Container.Bind<BoosterMessages>().ToMethod(x => boosterMessages.GetComponent<BoosterMessages>());
                // The "BoosterMessages" identifier keeps this AudioSource apart from other
                // AudioSource bindings, and injection sites must ask for the same id.
                Container.Bind<AudioSource>("BoosterMessages")
                    .ToMethod(x => boosterMessages.GetComponent<AudioSource>());

                Container.Bind<Utilities>().ToSingle<Utilities>();

                // The camera component is fetched eagerly, and the same instance is returned on
                // every resolve.
                var camera = GameObject.Find("JungleHabitatCamera").GetComponent<Camera>();
                Container.Bind<Camera>().ToMethod(x => camera);


                Container.Bind<IStorePrefabFactory>().ToSingle<StorePrefabFactory>();
                Container.Bind<ITimerFactory>().ToSingle<TimerFactory>();
                Container.Bind<IAudioSourceFactory>().ToSingle<AudioSourceFactory>();
                Container.Bind<IAudioSourceManager>().ToSingle<AudioSourceManager>();
                Container.Bind<IUISoundSource>().ToMethod(x => GameObject.Find("uGUISoundSource").GetComponent<UISoundSource>());
                Container.Bind<IPauseableManager>().ToSingle<TimeScalePauseManager>();
                Container.Bind<IDuckingManager>().ToSingle<DefaultDuckingManager>();
                Container.Bind<IMonoBehaviourHookFactory>().ToSingle<MonoBehaviourHookFactory>();
                Container.Bind<IClimbableTreeManager>().ToSingle<ClimbableTreeManager>();
                Container.Bind<ILaunchableBananaFactory>().ToSingle<LaunchableBananaFactory>();

                Container.Bind<IValidPositionProvider>()
                    .ToMethod(x => GameObject.Find("WaypointPathfinder").GetComponent<WaypointPathfinder>());
                // FindObjectOfType returns the first active BatchingBuddy, or null if there is
                // none.
                Container.Bind<BatchingBuddy>().ToMethod(x => Object.FindObjectOfType<BatchingBuddy>());

                Container.Bind<IAssetLoader>()
                    .ToMethod (context => GameObject.Find ("AssetLoader").GetComponent<JungleHabitatAssetLoader>());

                Container.Bind<IUIFactory>().ToSingle<JungleHabitatUIFactory>();
                Container.Bind<IMonkeyAIFactory>().ToSingle<MonkeyJungleHabitatAIFactory>();
                Container.Bind<IMonkeyFactory>().ToSingle<MonkeyFactory>();
                Container.Bind<IMonkeyData>().ToSingle<MonkeyData>();
                Container.Bind<IHatData>().ToSingle<HatData>();
                // ToTransient creates a new JungleHabitatCameraFactory for each resolve, unlike
                // the ToSingle bindings around it.
                Container.Bind<ICameraFactory>().ToTransient<JungleHabitatCameraFactory>();
                Container.Bind<ILightingFactory>().ToSingle<JungleHabitatLightingFactory>();

                Container.Bind<ITutorialStateData>().ToSingle<TutorialStateData>();
                // The canvas is found by path. Transform.Find, used below, also finds inactive
                // children, so hidden menus under the canvas are still located.
                var canvas = GameObject.Find ("uGUI/Canvas");
                var navMenu = canvas.transform.Find("JungleHabitatNavMenu").gameObject;
                var sellbackConfirmMenu = canvas.transform.Find("uSellBackConfirmMenu").gameObject;
                var storeMenu = canvas.transform.Find("uStoreMenu").gameObject;
                var adminMenu = canvas.transform.Find("uAdminMenu").gameObject;
                var adminPasswordMenu = canvas.transform.Find("uAdminPasswordMenu").gameObject;
                Container.Bind<IConfirmMenu>("Sellback")
                    .ToMethod(x => sellbackConfirmMenu.GetComponent<JungleHabitatSellbackConfirmMenu>());
                Container.Bind<IAdminMenu>().ToMethod(x => adminMenu.GetComponent<uAdminMenu>());
                Container.Bind<IAdminPasswordMenu>().ToMethod(x => adminPasswordMenu.GetComponent<uAdminPasswordMenu>());

                // A slash-separated name makes Transform.Find walk down the hierarchy: first
                // CenterPanel, then LetsGoButton inside the nav menu.
                var letsGoButton = navMenu.transform.Find("CenterPanel/LetsGoButton").gameObject;
                Container.Bind<ILetsGoButton>().ToMethod(x => letsGoButton.GetComponent<uLetsGoButton>());
                // The same button object serves as ILetsGoButton and as the "LetsGo"
                // INavMenuControl, through two different components.
                Container.Bind<INavMenuControl>("LetsGo")
                    .ToMethod(x => letsGoButton.GetComponent<uNavMenuButton>());

                var pauseButton = navMenu.transform.Find("CenterPanel/PauseButton").gameObject;
                Container.Bind<IPauseButton>().ToMethod(x => pauseButton.GetComponent<uPauseButton>());


                var storeButton = navMenu.transform.Find("CenterPanel/StoreButton").gameObject;
                // The "Store" id is reused across several contracts, because an id only has to be
                // unique within one contract.
                Container.Bind<IUITreeNode>("Store").ToMethod(x => storeButton.GetComponent<uUITreeNode>());

                var tutorialArrows = canvas.transform.Find("TutorialArrows").gameObject;
                var storeButtonTutorialArrow = storeButton.transform.Find("TutorialArrow").gameObject;
                Container.Bind<ITutorialArrow>("Store")
                    .ToMethod(x => storeButtonTutorialArrow.GetComponent<uTutorialArrow>());

                Container.Bind<ActivatableAction>("Store")
                    .ToMethod(x => storeButton.GetComponent<ActivatableAction>());

                var customizerButton = navMenu.transform.Find("CenterPanel/CustomizeButton").gameObject;
                var customizerButtonTutorialArrow = customizerButton.transform.Find("TutorialArrow").gameObject;
                Container.Bind<ITutorialArrow>("Customizer")
                    .ToMethod(x => customizerButtonTutorialArrow.GetComponent<uTutorialArrow>());

                Container.Bind<ActivatableAction>("Customizer")
                    .ToMethod(x => customizerButton.GetComponent<ActivatableAction>());

                var sellBackButton = navMenu.transform.Find("CenterPanel/SellButton").gameObject;
                Container.Bind<ActivatableAction>("Sellback")
                    .ToMethod(x => sellBackButton.GetComponent<ActivatableAction>());

                var bananaButtonTutorialArrow = storeMenu.transform.Find("TutorialArrow").gameObject;
                Container.Bind<ITutorialArrow>("BananaButton")
                    .ToMethod(x => bananaButtonTutorialArrow.GetComponent<uTutorialArrow>());

                var bananaPlacementTutorialArrow = tutorialArrows.transform.Find("BananaPlacementTutorialArrow").gameObject;
                Container.Bind<ITutorialArrow>("BananaPlacement")
                    .ToMethod(x => bananaPlacementTutorialArrow.GetComponent<uTutorialArrow>());

                var bananapultTutorialArrow = tutorialArrows.transform.Find("BananapultTutorialArrow").gameObject;
                Container.Bind<ITutorialArrow>("Bananapult")
                    .ToMethod(x => bananapultTutorialArrow.GetComponent<uTutorialArrow>());

                Container.Bind<IInstructionFactory>().ToSingle<InstructionFactory>();
                Container.Bind<IRewardGameTimer>().ToSingle<JungleHabitRewardGameTimer>();

                Container.Bind<IColors>().ToSingle<Colors>();
                // This finds uStoreMenu with GameObject.Find at resolve time, not through the
                // canvas like storeMenu above, so the menu must be active then.
                Container.Bind<IItemManager>("Store").ToMethod(x => GameObject.Find("uStoreMenu").GetComponent<ItemManager>());

                Container.Bind<ISellbackManager>().ToSingle<JungleHabitatSellbackManager>();

                Container.Bind<IPlaceableItemFactory>().ToSingle<JungleHabitatPlaceableItemFactory>();
                Container.Bind<ISaticObjectPlacementIndicatorFactory>().ToSingle<SaticObjectPlacementIndicatorFactory>();
                Container.Bind<IPlaceableItemsManager>().ToSingle<PlaceableItemsManager>();

                Container.Bind<ISandSculptureFactory>().ToSingle<SandSculptureFactory>();

                Container.Bind<IInstruction>().ToSingle<JungleHabitatInstruction>();

                Container.Bind<ISceneManager>().ToSingle<SceneManager>();
                // Both lines use ToSingle with the same concrete type, so they share one
                // SceneManager. Binding it as IInitializable lets Zenject call its Initialize once
                // the graph is built.
                Container.Bind<IInitializable>().ToSingle<SceneManager>();

                Debug.Log("JungleHabitatModule installed bindings");
            }
        }
    }
}
