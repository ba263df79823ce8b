/*
 * Builds text controllers, passing on the game object, font, tween, logging, material and
 * application services injected here. No other state is kept between calls.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Uniject.ActivityFramework;

namespace Uniject.Impl
{
    public class UnityTextControllerFactory : ITextControllerFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly IFontFactory _fontFactory;
        private readonly ITweener _tween;
        private readonly ILogger _logger;
        private readonly IMaterialFactory _materialFactory;
        private readonly IApplication _application;

        public UnityTextControllerFactory(IGameObjectFactory gameObjectFactory, IFontFactory fontFactory, ITweener tween, ILogger logger, IMaterialFactory materialFactory, IApplication application)
        {
            _gameObjectFactory = gameObjectFactory;
            _fontFactory = fontFactory;
            _tween = tween;
            _logger = logger;
            _materialFactory = materialFactory;
            _application = application;
        }

        /// <summary>
        /// Every call returns a new text controller on its own game object.
        /// </summary>
        public ITextController Create()
        {
            // The game object factory itself is passed on rather than an object made here, unlike
            // the text area factory.
            return new UnityTextController(_gameObjectFactory, _fontFactory, _tween, _logger, _materialFactory, _application);
        }
    }
}
