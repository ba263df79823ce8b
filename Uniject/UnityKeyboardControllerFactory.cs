/*
 * Creates Unity keyboard controllers, handing each one the stored game object factory, tweener and
 * logger.
 */
using Imagine.Interface.Framework;

namespace Uniject
{
    public class UnityKeyboardControllerFactory : IKeyboardControllerFactory
    {
        protected readonly IGameObjectFactory GameObjectFactory;
        protected readonly ITweener Tween;
        protected readonly ILogger Logger;

        public UnityKeyboardControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
        {
            GameObjectFactory = gameObjectFactory;
            Tween = tween;
            Logger = logger;
        }

        /// <summary>
        /// Builds a new controller and game object per call; nothing is cached, so each caller gets
        /// an independent controller.
        /// </summary>
        public IKeyboardController Create()
        {
            return new UnityKeyboardController(GameObjectFactory, Tween, Logger);
        }
    }
}
