/*
 * Supplies no-op keyboard controllers, passing its stored game object factory, tweener and logger
 * to each one.
 */
using Imagine.Interface.Framework;

namespace Uniject
{
    public class NoopKeyboardControllerFactory : IKeyboardControllerFactory
    {
        protected readonly IGameObjectFactory GameObjectFactory;
        protected readonly ITweener Tween;
        protected readonly ILogger Logger;

        public NoopKeyboardControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger)
        {
            GameObjectFactory = gameObjectFactory;
            Tween = tween;
            Logger = logger;
        }

        /// <summary>
        /// Each call builds a new controller on its own freshly created game object; nothing is
        /// cached or shared between calls.
        /// </summary>
        public IKeyboardController Create()
        {
            return new NoopKeyboardController(GameObjectFactory, Tween, Logger);
        }
    }
}
