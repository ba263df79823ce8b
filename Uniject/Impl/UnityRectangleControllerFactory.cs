/*
 * Builds rectangle controllers from shared game object, tween and logging services. Plain and
 * drawable rectangles come from separate methods and controller types. No state beyond the
 * injected services is kept, so the methods can be called in any order, and each call returns a
 * new controller.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Uniject.ActivityFramework;

namespace Uniject.Impl
{
    public class UnityRectangleControllerFactory : IRectangleControllerFactory
    {
        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly ITweener _tween;
        private readonly ILogger _logger;
        private readonly IDrawableSurfaceFactory _drawableSurfaceFactory;

        public UnityRectangleControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger, IDrawableSurfaceFactory drawableSurfaceFactory)
        {
            _gameObjectFactory = gameObjectFactory;
            _tween = tween;
            _logger = logger;
            _drawableSurfaceFactory = drawableSurfaceFactory;
        }

        public IRectangleController Create()
        {
            return new UnityRectangleController(_gameObjectFactory, _tween, _logger);
        }

        public IRectangleDrawingController CreateDrawable()
        {
            // Only the drawable controller gets the surface factory.
            return new UnityRectangleDrawingController(_gameObjectFactory, _tween, _logger, _drawableSurfaceFactory);
        }
    }
}
