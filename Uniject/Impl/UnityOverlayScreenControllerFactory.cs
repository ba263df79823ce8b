/*
 * Builds overlay screen controllers on the game object named "OverlayScreen", obtained through the
 * game-object factory's FindOrCreate, and passes along the injected resource loader and time
 * source.
 */
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Uniject.Impl
{
    public class UnityOverlayScreenControllerFactory : IOverlayScreenControllerFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly IResourceLoader _resourceLoader;
		private readonly ITime _time;

		public UnityOverlayScreenControllerFactory(IGameObjectFactory gameObjectFactory, IResourceLoader resourceLoader, ITime time)
        {
            _gameObjectFactory = gameObjectFactory;
            _resourceLoader = resourceLoader;
        	_time = time;
        }

        public IOverlayScreenController Create()
        {
            // Every call constructs a new controller.
            return new UnityOverlayScreenController(_gameObjectFactory.FindOrCreate("OverlayScreen", false), _resourceLoader, _time);
        }
    }
}
