using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Uniject;
using Uniject.Impl;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Makes the immediate-mode GUI window controller on its own GUI-enabled scene object.
    /// </summary>
    public class UnityWindowControllerFactory : IWindowControllerFactory
    {
        /// <summary>
        /// The GUI font size; 30 would select the high-resolution window background instead.
        /// </summary>
        private const int FontSize = 15;

        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly IResourceLoader _resourceLoader;
        private readonly ILayoutManager _layoutManager;

        public UnityWindowControllerFactory(IGameObjectFactory gameObjectFactory, IResourceLoader resourceLoader, ILayoutManager layoutManager)
        {
            _gameObjectFactory = gameObjectFactory;
            _resourceLoader = resourceLoader;
            _layoutManager = layoutManager;
        }

        public IWindowController Create()
        {
            return new UnityWindowController(_gameObjectFactory.Create(true), FontSize, _resourceLoader, _layoutManager);
        }
    }
}
