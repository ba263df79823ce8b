/*
 * Builds the image-based sprites: plain and readable graphics, drawable graphics, pointers, pages,
 * graphics loaded from a resource path, and composite counters and clocks. Each single sprite gets
 * a new controller from the image controller factory plus the shared layout, blink, flash, loader,
 * tween and state services. Counters and clocks receive this factory itself, with the rectangle
 * factory or the timer factory, to build their parts. Of these, only pointers are registered with
 * the pause manager here.
 */
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Uniject.Impl;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
    public class GraphicFactory : SpriteFactoryBase, IGraphicFactory
    {
        protected readonly IImageControllerFactory _imageControllerFactory;
        protected readonly MediaElementLoaderFactory _mediaElementLoaderFactory;
        protected readonly PauseManager _pauseManager;
        private readonly RectangleFactory _rectangleFactory;
        private readonly IActivityTimerFactory _activityTimerFactory;
        protected readonly BlinkManager _blinkManager;
        protected readonly FlashManager _flashManager;
        protected readonly IResourceLoader _resourceLoader;

        /// <summary>
        /// The resource loader is copied out of spriteDependencies once, so later assigning the
        /// public SpriteDependencies property does not change which loader this factory uses.
        /// </summary>
        public GraphicFactory(IImageControllerFactory imageControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager, BlinkManager blinkManager, FlashManager flashManager, MediaElementLoaderFactory mediaElementLoaderFactory, StateManager stateManager, PauseManager pauseManager, TweenFactory tweenFactory, RectangleFactory rectangleFactory, IActivityTimerFactory activityTimerFactory) : 
            base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _imageControllerFactory = imageControllerFactory;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _pauseManager = pauseManager;
            _rectangleFactory = rectangleFactory;
            _activityTimerFactory = activityTimerFactory;
            _blinkManager = blinkManager;
            _flashManager = flashManager;
            _resourceLoader = spriteDependencies.ResourceLoader;
        }

        /// <summary>
        /// The readable flag, false by default, is passed through to the Graphic unchanged.
        /// </summary>
        public IGraphic Create(IMediaSet mediaSet, string mediaName, ISprite parent = null, bool readable=false)
        {
            return new Graphic(mediaSet, mediaName, _imageControllerFactory.Create(), readable, parent, LayoutManager, _blinkManager, _flashManager, 
                _mediaElementLoaderFactory, TweenFactory, StateManager);
        }

        /// <summary>
        /// Uses the drawable variant of the image controller; invert and drawOffset go to the
        /// sprite unchanged.
        /// </summary>
        public IDrawableGraphic CreateDrawable(IMediaSet mediaSet, string mediaName, bool invert, Point drawOffset, ISprite parent = null)
        {
            return new DrawableGraphic(mediaSet, mediaName, invert, drawOffset, _imageControllerFactory.CreateDrawable(), parent, 
                LayoutManager, _blinkManager, _flashManager, StateManager, _mediaElementLoaderFactory, TweenFactory);
        }

        public IPointer CreatePointer(IMediaSet mediaSet, string mediaName, ISprite parent = null)
        {
            var pointer = new Pointer(mediaSet, mediaName, _imageControllerFactory.CreatePointer(), parent, LayoutManager, 
                _blinkManager, _flashManager, _mediaElementLoaderFactory, TweenFactory, StateManager);
            // A pointer joins the pause manager only if it implements IPausable, and it is removed
            // again when disposed.
            AddToPauseManagerAndSetUpRemoval(pointer);
            return pointer;
        }

        public IPageSprite CreatePage(IMediaSet mediaSet, string mediaName, ISprite parent = null)
        {
            return new PageSprite(mediaSet, mediaName, _imageControllerFactory.CreatePage(), parent, LayoutManager, _blinkManager, _flashManager, _mediaElementLoaderFactory, TweenFactory, StateManager);
        }

        /// <summary>
        /// Skips the media loader path. The controller is first initialized empty and then given
        /// the texture loaded from resourcePath, in that order, before the Graphic is built;
        /// readable is fixed at false.
        /// </summary>
        public IGraphic Create(IMediaSet mediaSet, string mediaName, string resourcePath, ISprite parent = null)
        {
            var controller = _imageControllerFactory.Create();
            controller.InitializeEmpty();
            controller.InitializeBitmap(_resourceLoader.LoadTexture2D(resourcePath),false);
            return new Graphic(mediaSet, mediaName, controller, false,parent, LayoutManager, _blinkManager, _flashManager, _mediaElementLoaderFactory, TweenFactory, StateManager);
        }

        /// <summary>
        /// The counter gets the rectangle factory and this factory so it can build its own pieces;
        /// every other argument passes through unchanged.
        /// </summary>
        public IGraphicalCounter CreateGraphicalCounter(IMediaSet mediaSet, string mediaName, Point startLocation, int number = 0, int digitOffset = 16, int minimumNumberOfDigits = 0, bool visibility = true, bool waitForDownload = true)
        {
            return new GraphicalCounter( mediaSet, _rectangleFactory, this, mediaName, startLocation, number, digitOffset, minimumNumberOfDigits, visibility, waitForDownload);
        }

        /// <summary>
        /// Defaults are counting up, hours hidden and z-index 5; the timer factory goes to the
        /// clock for its timing.
        /// </summary>
        public IGraphicalClock CreateGraphicalClock(IMediaSet mediaSet, bool countUp = true, bool showHours = false, int zIndex = 5)
        {
            return new GraphicalClock(mediaSet, this, _activityTimerFactory, countUp, showHours, zIndex);
        }
    }
}
