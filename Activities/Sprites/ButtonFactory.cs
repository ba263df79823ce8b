/*
 * Builds ButtonSprite instances, each with its own new rectangle controller and this factory's
 * layout, flash, graphic, tween and state services. Create takes media names for the normal,
 * highlight and depressed states. CreateLocal pairs the normal and depressed media names with
 * resource paths and has no highlight state. Neither path registers the button with the pause
 * manager, unlike the animation factory.
 */
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
    public class ButtonFactory : SpriteFactoryBase, IButtonFactory
    {
        /// <summary>
        /// Protected so subclasses can build buttons with the same services.
        /// </summary>
        protected readonly IRectangleControllerFactory RectangleControllerFactory;
        protected readonly FlashManager FlashManager;
        protected readonly GraphicFactory GraphicFactory;

        public ButtonFactory(IRectangleControllerFactory rectangleControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager, FlashManager flashManager, GraphicFactory graphicFactory, TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager) : base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            RectangleControllerFactory = rectangleControllerFactory;
            FlashManager = flashManager;
            GraphicFactory = graphicFactory;
        }

        /// <summary>
        /// Only the normal media name is required; the highlight name, depressed name and parent
        /// default to null and are passed on unchanged.
        /// </summary>
        public IButtonSprite Create(IMediaSet mediaSet, string mediaNameNormal, string mediaNameHighlight = null, string mediaNameDepressed = null, ISprite parentSprite = null)
        {
            return new ButtonSprite(mediaSet, mediaNameNormal, mediaNameHighlight, mediaNameDepressed, parentSprite,
                 RectangleControllerFactory.Create(), LayoutManager, FlashManager, GraphicFactory, TweenFactory, StateManager);
        }

        /// <summary>
        /// Several string parameters sit next to each other, so swapping a media name and a
        /// resource path still compiles. Keep the order: normal name, normal path, depressed name,
        /// depressed path.
        /// </summary>
        public IButtonSprite CreateLocal(IMediaSet mediaSet, string mediaNameNormal, string normalResourcePath, string mediaNameDepressed = null, string depressedResourcePath = null, ISprite parent = null)
        {
            return new ButtonSprite(mediaSet, mediaNameNormal, normalResourcePath, mediaNameDepressed,
                depressedResourcePath, parent, RectangleControllerFactory.Create(), LayoutManager, FlashManager, GraphicFactory, TweenFactory, StateManager);
        }
    }
}
