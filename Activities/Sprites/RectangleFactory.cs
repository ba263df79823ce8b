/*
 * Builds plain and drawable rectangle sprites, each on a new controller. The Rect overload sets
 * size and location through an object initializer, so the sprite is first constructed with its
 * defaults. Drawable rectangles get a drawing controller from CreateDrawable and, unlike plain
 * rectangles, no flash manager. Nothing here is registered with the pause manager.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Uniject.Impl;

namespace Imagine.Activities.Sprites
{
    public class RectangleFactory : SpriteFactoryBase, IRectangleFactory
    {
        private readonly IRectangleControllerFactory _rectangleControllerFactory;
        private readonly FlashManager _flashManager;

        public RectangleFactory(IRectangleControllerFactory rectangleControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager, FlashManager flashManager, TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager) :
            base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _rectangleControllerFactory = rectangleControllerFactory;
            _flashManager = flashManager;
        }

        public IRectangleSprite Create(QuaviTix.Rect rect, ISprite parent = null)
        {
            // The initializer runs after the constructor: width and height first, then a location
            // built from the rect's X and Y.
            return new RectangleSprite(parent, _rectangleControllerFactory.Create(), LayoutManager, _flashManager, TweenFactory, StateManager)
            {
                Width = rect.Width,
                Height = rect.Height,
                Location = new QuaviTix.Point(rect.X, rect.Y)
            };
        }

        public IRectangleSprite Create(ISprite parent = null)
        {
            return new RectangleSprite(parent, _rectangleControllerFactory.Create(), LayoutManager, _flashManager, TweenFactory, StateManager);
        }

        public IDrawableRectangle CreateDrawable(ISprite parent = null)
        {
            // The controller from CreateDrawable supplies the texture size, the checkpoints and
            // the strokes for the drawable rectangle.
            return new DrawableRectangle(parent, _rectangleControllerFactory.CreateDrawable(), LayoutManager, TweenFactory, StateManager);
        }
    }
}
