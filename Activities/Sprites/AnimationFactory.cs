/*
 * Builds Animation sprites from a media set and a media name. Each animation gets a new animation
 * controller plus the layout, flash, tween, state and media-loader services held by this factory
 * and its base class. Every animation goes through the base class's pause registration before it
 * is returned, so a pausable animation joins the pause manager and leaves it when disposed.
 */
using Imagine.Activities.Media;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
    public class AnimationFactory : SpriteFactoryBase, IAnimationFactory
    {
        private readonly IAnimationControllerFactory _animationControllerFactory;
        private readonly MediaElementLoaderFactory _mediaElementLoaderFactory;
        private readonly FlashManager _flashManager;

        public AnimationFactory(IAnimationControllerFactory animationControllerFactory, SpriteDependencies spriteDependencies, PauseManager pauseManager,
            LayoutManager layoutManager, MediaElementLoaderFactory mediaElementLoaderFactory, TweenFactory tweenFactory, FlashManager flashManager, StateManager stateManager) : 
            base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)        
        {
            _animationControllerFactory = animationControllerFactory;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _flashManager = flashManager;
        }


        /// <summary>
        /// A new controller is made for each call, so no two animations share one, while the other
        /// services are the same instances for all of them.
        /// </summary>
        public IAnimation Create(IMediaSet mediaSet, string mediaName, ISprite parent = null)
        {
            var animation = new Animation(mediaSet, mediaName, parent, _animationControllerFactory.Create(),
                LayoutManager, _flashManager, TweenFactory, StateManager, _mediaElementLoaderFactory);
            // Registration happens only when the animation implements IPausable; the base method
            // checks this.
            AddToPauseManagerAndSetUpRemoval(animation);
            return animation;
        }
    }
}
