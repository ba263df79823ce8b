/*
 * Holds the services that every sprite factory shares. It gives subclasses one helper that ties a
 * new sprite's pause handling to its lifetime. AddToPauseManagerAndSetUpRemoval adds an IPausable
 * sprite to the pause manager and subscribes to its Disposed event. OnDisposed then removes the
 * sprite and unsubscribes, so a disposed sprite is not kept by the manager.
 */
using System;
using Imagine.Activities.Media;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
    public abstract class SpriteFactoryBase
    {
        protected PauseManager PauseManager;

        protected SpriteFactoryBase(SpriteDependencies spriteDependencies, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager)
        {
            SpriteDependencies = spriteDependencies;
            LayoutManager = layoutManager;
            TweenFactory = tweenFactory;
            StateManager = stateManager;
            PauseManager = pauseManager;
        }

        public SpriteDependencies SpriteDependencies { get; set; }

        public LayoutManager LayoutManager { get; set; }

        protected TweenFactory TweenFactory { get; set; }

        protected StateManager StateManager { get; set; }

        /// <summary>
        /// Sprites that are not pausable are skipped entirely: no registration and no Disposed
        /// subscription.
        /// </summary>
        protected void AddToPauseManagerAndSetUpRemoval(Sprite sprite)
        {
            if (sprite is IPausable)
            {
                PauseManager.Add((IPausable) sprite);
                sprite.Disposed += OnDisposed;
            }
        }

        /// <summary>
        /// Removes only senders that are pausable, matching the registration check, and detaches
        /// the handler so the sprite no longer holds a reference to this factory.
        /// </summary>
        private void OnDisposed(object sender, EventArgs eventArgs)
        {
            var pausable = sender as IPausable;
            if (pausable != null)
            {
                PauseManager.Remove(pausable);
                ((Sprite) sender).Disposed -= OnDisposed;
            }
        }
    }
}
