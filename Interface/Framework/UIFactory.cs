using Imagine.Interface.Manager;
using Imagine.Mercury;
using UnityEngine;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Builds the UI shared by every Mercury scene: the UI root with its camera and panel, the
    /// nav menu and the admin menu, and the UI audio source. A scene's factory builds its own UI
    /// on top of this and returns the scene's controller.
    /// </summary>
    public abstract class UIFactory : IUIFactory
    {
        protected readonly IAnalytics _analytics;
        protected readonly IUIRootFactory _uiRootFactory;
        protected readonly INavMenuFactory _navMenuFactory;
        protected readonly IAdminMenuFactory _adminMenuFactory;
        protected readonly IStudentDataManager _studentDataManager;
        protected IAudioSourceFactory _audioSourceFactory;
        protected readonly ILogger _logger;
        protected readonly IPauseScreen _pauseScreen;

        /// <summary>
        /// The UI root object; its child "Camera" holds the UI camera, and "Camera/Panel" the
        /// panel the menus are built under.
        /// </summary>
        protected GameObject _uiRoot;
        protected GameObject _panel;
        protected Camera _camera;
        protected AudioSource _uiAudioSource;

        protected UIFactory(
            IAnalytics analytics,
            IUIRootFactory uiRootFactory,
            INavMenuFactory navMenuFactory,
            IAdminMenuFactory adminMenuFactory,
            IStudentDataManager studentDataManager,
            IAudioSourceFactory audioSourceFactory,
            ILogger logger,
            IPauseScreen pauseScreen)
        {
            _analytics = analytics;
            _uiRootFactory = uiRootFactory;
            _navMenuFactory = navMenuFactory;
            _adminMenuFactory = adminMenuFactory;
            _studentDataManager = studentDataManager;
            _audioSourceFactory = audioSourceFactory;
            _logger = logger;
            _pauseScreen = pauseScreen;
        }

        /// <summary>
        /// Builds the shared UI. Returns no controller; the scene's factory returns its own.
        /// </summary>
        public virtual IUIController Create(ISceneManager sceneManager)
        {
            _uiRoot = _uiRootFactory.Create();
            var cameraTransform = _uiRoot.transform.Find("Camera");
            _camera = cameraTransform.GetComponent<Camera>();
            _panel = cameraTransform.Find("Panel").gameObject;

            var uiRoot = _uiRoot.GetComponent<UIRoot>();
            _navMenuFactory.Create(uiRoot, _panel);
            _adminMenuFactory.Create(uiRoot, _panel);

            _uiAudioSource = _audioSourceFactory.Get2DAudioSource(AudioSourceType.UI);
            return null;
        }

        public virtual void Dispose()
        {
            if (_uiRoot != null)
            {
                Object.Destroy(_uiRoot);
                _uiRoot = null;
            }
        }
    }
}
