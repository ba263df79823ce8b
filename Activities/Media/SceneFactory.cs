/*
 * Creates every scene as a streamed scene. It looks up the asset bundle record for the name, gets
 * a media element loader for it from the loader factory, and builds a StreamedScene. That scene
 * gets the shared state manager and logger, plus a disposer resolved from the DI container.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Uniject;
using Zenject;

namespace Imagine.Activities.Media
{
    public class SceneFactory : ISceneFactory
    {
        private IMediaElementLoaderFactory _mediaElementLoaderFactory;
        private IStateManager _stateManager;
        private ILogger _logger;
        private DiContainer _container;

        public SceneFactory(IMediaElementLoaderFactory mediaElementLoaderFactory, IStateManager stateManager, ILogger logger, DiContainer container)
        {
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _stateManager = stateManager;
            _logger = logger;
            _container = container;
        }

        public IScene Create(IMediaSet mediaSet, string mediaName)
        {
    	    // No other scene kind is chosen here; Create always takes the streamed path.
    	    var scene = CreateStreamedScene(mediaSet, mediaName);
            return scene;
        }

        private IScene CreateStreamedScene(IMediaSet mediaSet, string mediaName)
        {
            var assetBundleRecord = mediaSet.LookupAssetBundle(mediaName);

            var mediaElementLoader = _mediaElementLoaderFactory.Create(assetBundleRecord);

            // The disposer is resolved on each call; whether that gives a new instance depends on
            // the container binding.
            return new StreamedScene(mediaName, mediaElementLoader, _stateManager, _logger, _container.Resolve<IStreamedSceneDisposer>());
        }
    }
}
