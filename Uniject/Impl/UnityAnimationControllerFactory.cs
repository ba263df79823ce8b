/*
 * Builds Unity animation controllers for code that depends on IAnimationControllerFactory. It
 * keeps the game object factory, tweener and logger it is given and passes the same three to each
 * controller it creates.
 */
using Imagine.Interface.Framework;
using Uniject.ActivityFramework;
using Imagine.Interface.Factory;

namespace Uniject.Impl
{
    public class UnityAnimationControllerFactory : IAnimationControllerFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly ITweener _tween;
        private readonly ILogger _logger;

        /// <summary>
        /// The services are stored as given and used only later, when Create builds a controller.
        /// </summary>
        public UnityAnimationControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
        {
            _gameObjectFactory = gameObjectFactory;
            _tween = tween;
            _logger = logger;
        }

        /// <summary>
        /// Every call returns a new controller sharing the injected services.
        /// </summary>
        public IAnimationController Create()
        {
            return new UnityAnimationController(_gameObjectFactory, _tween, _logger);
        }
    }
}
