/*
 * Builds movie controllers by creating a game object and pairing it with the movie plugin factory,
 * tweener and logger given to this factory.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;

namespace Uniject
{
    public class UnityMovieControllerFactory : IMovieControllerFactory
    {
        protected readonly IGameObjectFactory _gameObjectFactory;
        protected readonly ITweener _iTweener;
        protected readonly ILogger _logger;
        private readonly IMoviePluginFactory _moviePluginFactory;

        public UnityMovieControllerFactory(IGameObjectFactory gameObjectFactory, ITweener iTweener, ILogger logger, IMoviePluginFactory moviePluginFactory)
        {
            _gameObjectFactory = gameObjectFactory;
            _iTweener = iTweener;
            _logger = logger;
            _moviePluginFactory = moviePluginFactory;
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different controller. The game object is created
        /// with false, whereas the keyboard factories in this code pass true.
        /// </summary>
        public virtual IMovieController Create()
        {
            var go = _gameObjectFactory.Create(false);
            return new Uniject.Impl.UnityMovieController(go, _moviePluginFactory, _iTweener, _logger);
        }
    }
}
