/*
 * Builds KeyboardSprite instances for on-screen keyboards. Each keyboard gets a new image
 * controller and a new keyboard controller. It also gets the button and text factories, the
 * application object, and the shared state, layout, blink, flash, loader and tween services. The
 * two Create overloads differ only in whether separate spacebar media names are given. Keyboards
 * are not registered with the pause manager here.
 */
using System;
using Imagine.Activities.Media;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Activities.Sprites
{
    public class KeyboardFactory : SpriteFactoryBase, IKeyboardFactory
    {
        protected readonly IKeyboardControllerFactory _keyboardControllerFactory;
        protected readonly IImageControllerFactory _imageControllerFactory;
        protected readonly MediaElementLoaderFactory _mediaElementLoaderFactory;
        protected readonly IApplication _application;
        protected readonly BlinkManager _blinkManager;
        protected readonly FlashManager _flashManager;
        protected readonly ButtonFactory _buttonFactory;
        protected readonly TextFactory _textFactory;

        public KeyboardFactory(SpriteDependencies spriteDependencies, IKeyboardControllerFactory keyboardControllerFactory, MediaElementLoaderFactory mediaElementLoaderFactory, LayoutManager layoutManager, IImageControllerFactory imageControllerFactory, ButtonFactory buttonFactory, TextFactory textFactory, IApplication application,
                                TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager, BlinkManager blinkManager, FlashManager flashManager) : 
            base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _keyboardControllerFactory = keyboardControllerFactory;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _imageControllerFactory = imageControllerFactory;
            _application = application;
            _buttonFactory = buttonFactory;
            _textFactory = textFactory;
            _blinkManager = blinkManager;
            _flashManager = flashManager;
        }

        /// <summary>
        /// String and string are the same type, so this overload differs from the next one only by
        /// lacking the three spacebar arguments; parent and readable default to null and false in
        /// both.
        /// </summary>
        public IKeyboardSprite Create(IMediaSet mediaset, String background, String keyButtonNormal, String keyButtonHighlight,
                                      String keyButtonDepressed, ISprite parent = null, bool readable = false)
        {
            return new KeyboardSprite(mediaset, background, keyButtonNormal, keyButtonHighlight, keyButtonDepressed,
                _imageControllerFactory.Create(), _keyboardControllerFactory.Create(), _buttonFactory, _textFactory, StateManager, LayoutManager, _blinkManager, _flashManager,
                _mediaElementLoaderFactory, _application, TweenFactory, parent, readable);
        }
        public IKeyboardSprite Create(IMediaSet mediaset, string background, string keyButtonNormal, string keyButtonHighlight,
                                      string keyButtonDepressed, string spacebarNormal, string spacebarHighlight,
                                      string spacebarDepressed, ISprite parent = null, bool readable = false)
        {
            // The spacebar names come right after the key button names, all as strings, so their
            // order must match the KeyboardSprite constructor exactly.
            return new KeyboardSprite(mediaset, background, keyButtonNormal, keyButtonHighlight, keyButtonDepressed,
                spacebarNormal, spacebarHighlight, spacebarDepressed, _imageControllerFactory.Create(), _keyboardControllerFactory.Create(), _buttonFactory,
                _textFactory, StateManager, LayoutManager, _blinkManager, _flashManager, 
                _mediaElementLoaderFactory, _application, TweenFactory, parent, readable);
        }

    }
}
