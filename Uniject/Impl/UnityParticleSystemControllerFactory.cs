/*
 * Creates particle system controllers. The game object factory, tweener, logger and resource
 * loader are injected once and handed to every controller built. The two Create overloads differ
 * only in what the controller starts from: the game object factory, or a media name in its place.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityParticleSystemControllerFactory : IParticleSystemControllerFactory
    {
        /// <summary>
        /// Used only by the no-argument Create; the named overload does not pass it.
        /// </summary>
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly ITweener _tween;
        private readonly ILogger _logger;
        private readonly IResourceLoader _resourceLoader;

        public UnityParticleSystemControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger, IResourceLoader resourceLoader)
        {
            _gameObjectFactory = gameObjectFactory;
            _tween = tween;
            _logger = logger;
            _resourceLoader = resourceLoader;
        }

        /// <summary>
        /// A particle system on a new, empty game object.
        /// </summary>
        public IParticleSystemController Create()
        {
            return new UnityParticleSystemController(_gameObjectFactory, _tween, _logger, _resourceLoader);
        }

        /// <summary>
        /// A particle system made from the prefab of that name.
        /// </summary>
        public IParticleSystemController Create(string mediaName)
        {
            // The media name takes the place of the game object factory, so the controller builds
            // its object from that name.
            return new UnityParticleSystemController(mediaName, _tween, _logger, _resourceLoader);
        }
    }
}
