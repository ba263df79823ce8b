/*
 * Creates game keyboard controllers from the stored game object factory, each on its own game
 * object.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
namespace Uniject
{
    public class UnityGameKeyboardControllerFactory : IGameKeyboardControllerFactory
    {
        protected readonly IGameObjectFactory GameObjectFactory;

        public UnityGameKeyboardControllerFactory(IGameObjectFactory gameObjectFactory)
        {
            GameObjectFactory = gameObjectFactory;
        }

        /// <summary>
        /// Every call returns a separate controller with its own keyboard component and
        /// subscriptions.
        /// </summary>
        public IGameKeyboardController Create()
        {
            return new UnityGameKeyboardController(GameObjectFactory);
        }
    }
}
