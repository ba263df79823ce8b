/*
 * Builds the Unity controllers for images: plain image, pointer, page and drawable image
 * controllers. The constructor stores five services. Each Create method returns a new controller
 * built from the game object factory, tweener and logger, and the page and drawable methods also
 * pass one extra stored service. No controller is kept or reused between calls.
 */
using Imagine.Interface.Framework;
using Uniject.ActivityFramework;
using Imagine.Interface.Factory;

namespace Uniject.Impl
{
    public class UnityImageControllerFactory : IImageControllerFactory
    {
        /// <summary>
        /// These three fields go to every controller this factory builds.
        /// </summary>
        readonly IGameObjectFactory _gameObjectFactory;
        readonly ITweener _tween;
        readonly ILogger _logger;
        private readonly IDrawableSurfaceFactory _drawableSurfaceFactory;
    	private readonly ILayerMask _layerMask;

    	/// <summary>
    	/// The arguments are kept for the factory's lifetime, so controllers created at any later
    	/// time share the same service objects.
    	/// </summary>
    	public UnityImageControllerFactory(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger, IDrawableSurfaceFactory drawableSurfaceFactory, ILayerMask layerMask)
        {
            _gameObjectFactory = gameObjectFactory;
            _tween = tween;
            _logger = logger;
            _drawableSurfaceFactory = drawableSurfaceFactory;
        	_layerMask = layerMask;
        }

        public IImageController Create()
        {
            // The image, pointer and page controllers share the same services; only the page
            // controller gets the layer mask.
            return new UnityImageController(_gameObjectFactory, _tween, _logger);
        }

        public IPointerController CreatePointer()
        {
            return new UnityPointerController(_gameObjectFactory, _tween, _logger);
        }

        /// <summary>
        /// Every page controller from this factory receives the same layer mask object held since
        /// construction.
        /// </summary>
        public IPageController CreatePage()
        {
            return new UnityPageController(_gameObjectFactory, _tween, _logger, _layerMask);
        }

        public IImageDrawingController CreateDrawable()
        {
            // Only the drawable controller gets the surface factory.
            return new UnityImageDrawingController(_gameObjectFactory, _tween, _logger, _drawableSurfaceFactory);
        }
    }
}
