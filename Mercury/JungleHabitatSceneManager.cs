/*
 * Builds and starts the jungle habitat scene on top of the shared SceneManager. Zenject calls
 * Initialize, which runs SetUp. SetUp runs the base setup, tells student data that rewards were
 * reached and passes the items manager, monkey factory and batching helper to WaitFor. It then
 * initializes the placeable items, creates the monkey, camera and lighting, and refreshes the UI.
 * StartScene later starts the UI and the music and ambient clips taken from the asset loader.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Activities;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public class JungleHabitatSceneManager : SceneManager, IInitializable
    {
        private readonly IMonkeyFactory _monkeyFactory;
        private readonly IPlaceableItemsManager _placeableItemsManager;
        private readonly ICameraFactory _cameraFactory;
        private readonly ILightingFactory _lightingFactory;
        private readonly IStudentData _studentData;
        private readonly BatchingBuddy _batchingBuddy;

        /// <summary>
        /// A new list is built on every read, so a caller may modify the result without affecting
        /// later reads.
        /// </summary>
        public override List<AssetBundleEnum> RequiredAssetBundles { 
            get { 
                return new List<AssetBundleEnum>() { AssetBundleEnum.Museum, AssetBundleEnum.JungleHabitat }; 
            } 
        }

        public JungleHabitatSceneManager(
            IEventBus eventBus,
            IStudentData studentData,
            IMonkeyFactory monkeyFactory,
            IUIFactory uiFactory,
            IPlaceableItemsManager placeableItemsManager,
            IRewardTimerFactory timerFactory,
            ICameraFactory cameraFactory,
            ILightingFactory lightingFactory,
            IAssetLoader assetLoader,
            ILogger logger,
            IPauseableManager pauseableManager,
            IAudioSourceFactory audioSourceFactory,
            IAudioSourceManager audioSourceManager,
            Activity activity,
            IStateManager stateManager,
            BatchingBuddy batchingBuddy
        )
            : base(
                eventBus,
                timerFactory,
                uiFactory,
                assetLoader,
                logger,
                pauseableManager,
                audioSourceFactory,
                audioSourceManager,
                activity,
                stateManager
            )
        {
            _batchingBuddy = batchingBuddy;
            _monkeyFactory = monkeyFactory;
            _placeableItemsManager = placeableItemsManager;
            _cameraFactory = cameraFactory;
            _lightingFactory = lightingFactory;
            _studentData = studentData;
        }

        protected override void SetUp()
        {
            base.SetUp();
            _studentData.ArrivedAtRewards();
            
            // The three WaitFor calls run before any of those objects is used, and the placeable
            // items are initialized before the monkey, camera and lighting are created.
            WaitFor(_placeableItemsManager);
            WaitFor(_monkeyFactory);
            WaitFor(_batchingBuddy);

            _placeableItemsManager.Initialize();
            // Only the monkey factory's result is added to _disposables; the return values of the
            // camera and lighting factories are not kept.
            _disposables.Add(_monkeyFactory.Create());
            _cameraFactory.Create();
            _lightingFactory.Create();
            _uiController.Refresh();

            // The frame-rate display object is created unnamed, and no reference to it is kept
            // here.
            GameObject frameRateDisplayGo = new GameObject();
            frameRateDisplayGo.AddComponent<FrameRateDisplay>();
        }

        /// <summary>
        /// Zenject calls IInitializable.Initialize after the container has built and injected this
        /// object, so SetUp runs with every constructor argument available.
        /// </summary>
        public void Initialize() {
            SetUp();
        }

        protected override void StartScene() {
            _uiController.Start();
            _audioSourceManager.MusicStart(_assetLoader.MusicAudioClip);
            _audioSourceManager.AmbientStart(_assetLoader.AmbientAudioClip);
        }
    }
}
