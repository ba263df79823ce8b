/*
 * Sets up and runs the jungle habitat scene. The constructor hands the state manager a wait event
 * built around this object and hooks the Let's Go button to TearDown. Initialize creates the UI,
 * audio sources, monkeys, camera and lighting. It also registers three objects whose readiness
 * gates the scene. Each read of IsDownloaded checks those objects, and the first read that finds
 * all of them ready starts the UI, music and ambient audio. TearDown disposes the kept disposables
 * and the asset loader.
 */
using Imagine.Activities;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Imagine.Mercury;
using Imagine.Interface.Event;
using Imagine.Interface.Media;

namespace Imagine.Mercury.JungleHabitat
{
    public class SceneManager : IDisposable, IDownloadable, IInitializable, ISceneManager
    {
        private IUIFactory _uiFactory;
        private IUIController _uiController;
        private IAssetLoader _assetLoader;
        private IPauseableManager _pauseableManager;
        private IAudioSourceFactory _audioSourceFactory;
        private IAudioSourceManager _audioSourceManager;
        private ILetsGoButton _letsGoButton;
        private List<IDisposable> _disposables;
        private IMonkeyFactory _monkeyFactory;
        private IPlaceableItemsManager _placeableItemsManager;
        private ICameraFactory _cameraFactory;
        private ILightingFactory _lightingFactory;
        private IStudentData _studentData;
        private BatchingBuddy _batchingBuddy;

        private bool _sceneStarted;
        private List<IReady> _waitingFor = new List<IReady>();

        public SceneManager(
            IUIFactory uiFactory,
            IAssetLoader assetLoader,
            IPauseableManager pauseableManager,
            IAudioSourceFactory audioSourceFactory,
            IAudioSourceManager audioSourceManager,
            ILetsGoButton letsGoButton,
            IStateManager stateManager,
            BatchingBuddy batchingBuddy,
            IMonkeyFactory monkeyFactory,
            IPlaceableItemsManager placeableItemsManager,
            ICameraFactory cameraFactory,
            ILightingFactory lightingFactory,
            IStudentData studentData)
        {
            _uiFactory = uiFactory;
            _assetLoader = assetLoader;
            _pauseableManager = pauseableManager;
            _audioSourceFactory = audioSourceFactory;
            _audioSourceManager = audioSourceManager;
            _letsGoButton = letsGoButton;
            _batchingBuddy = batchingBuddy;
            _monkeyFactory = monkeyFactory;
            _placeableItemsManager = placeableItemsManager;
            _cameraFactory = cameraFactory;
            _lightingFactory = lightingFactory;
            _studentData = studentData;

            // Download wraps this manager in a DownloadWaitEvent. The state manager waits on that
            // event rather than on the manager directly.
            stateManager.WaitFor(Download());

            _disposables = new List<IDisposable>();
            // TearDown runs whenever the button raises OnLetsGo, whether the student pressed it or
            // LetsGo forced it.
            _letsGoButton.OnLetsGo += TearDown;
        }

        public void Dispose()
        {
        }

        public void Initialize()
        {
            UnPause();
            // StartScene calls Start on the controller created here, so it depends on this
            // assignment having run.
            _uiController = _uiFactory.Create(this);
            _audioSourceFactory.Get2DAudioSource(AudioSourceType.Music);
            _audioSourceFactory.Get2DAudioSource(AudioSourceType.Ambient);

            _studentData.ArrivedAtRewards();
     
            // These three are registered before they are initialized or created. IsDownloaded
            // stays false until each of them reports IsReady.
            WaitFor(_placeableItemsManager);
            WaitFor(_monkeyFactory);
            WaitFor(_batchingBuddy);
            _placeableItemsManager.Initialize();
            // Only the monkey factory's result goes into _disposables, so it is the only object
            // TearDown disposes besides the asset loader.
            _disposables.Add(_monkeyFactory.Create());
            _cameraFactory.Create();
            _lightingFactory.Create();

            // The frame rate display lives on its own GameObject. Nothing in this class keeps a
            // reference to it or disposes it.
            GameObject frameRate = new GameObject("FrameRate");
            frameRate.AddComponent<FrameRateDisplay>();
        }

        public void Pause()
        {
            _pauseableManager.Pause();
        }

        public void UnPause()
        {
            _pauseableManager.Unpause();
        }

        /// <summary>
        /// Goes through the Let's Go button, whose OnLetsGo runs TearDown before the activity
        /// moves on.
        /// </summary>
        public void LetsGo()
        {
            _letsGoButton.ForceLetsGo();
        }

        private void TearDown()
        {
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }

            _assetLoader.Dispose();
        }
        protected void WaitFor(IReady item)
        {
            _waitingFor.Add(item);
        }

        public bool IsDownloaded
        {
            get
            {
                // If any registered item is not ready, the result is false. With an empty list the
                // result stays true.
                bool isReady = true;

                foreach (IReady waitForItem in _waitingFor)
                {
                    if (!waitForItem.IsReady)
                    {
                        isReady = false;
                    }
                }

                // The getter has a side effect. _sceneStarted makes StartScene run only on the
                // first ready read, however often the property is polled afterwards.
                if (isReady && !_sceneStarted)
                {
                    _sceneStarted = true;
                    StartScene();
                }

                return isReady;
            }
        }

        protected void StartScene()
        {
            _uiController.Start();
            _audioSourceManager.MusicStart(_assetLoader.MusicAudioClip);
            _audioSourceManager.AmbientStart(_assetLoader.AmbientAudioClip);
        }

        public Interface.Event.DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }
    }
}
