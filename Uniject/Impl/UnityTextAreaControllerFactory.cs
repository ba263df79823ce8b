/*
 * Supplies text area controllers. Each is built on a game object made here by the factory and
 * given the shared cameras and resource loader.
 */
using Imagine.Interface;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Uniject.Implementation;

namespace Uniject.Impl
{
    public class UnityTextAreaControllerFactory : ITextAreaControllerFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        /// <summary>
        /// Shared by every controller made; this factory only passes it on.
        /// </summary>
        private readonly ICameras _cameras;
        private readonly IResourceLoader _resourceLoader;

        public UnityTextAreaControllerFactory(IGameObjectFactory gameObjectFactory, ICameras cameras, IResourceLoader resourceLoader)
        {
            _gameObjectFactory = gameObjectFactory;
            _cameras = cameras;
            _resourceLoader = resourceLoader;
        }

        /// <summary>
        /// The text area draws itself in OnGUI, so its game object is made GUI-enabled.
        /// </summary>
        public ITextAreaController Create()
        {
            return new UnityTextAreaController(_gameObjectFactory.Create(true), _cameras, _resourceLoader);
        }
    }
}
