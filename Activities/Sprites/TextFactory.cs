/*
 * Creates text sprites that share the injected layout, blink and flash managers, rectangle
 * factory, tween factory and state manager. Each text gets its own new text controller. Every
 * plain creation path ends in Create(string, ISprite), where a null string is logged and replaced
 * with an empty one. Separable texts are given this factory together with their text and size.
 */
using System;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.StateChange;
using Uniject;
using Uniject.Impl;

namespace Imagine.Activities.Sprites
{
    public class TextFactory : SpriteFactoryBase, ITextFactory
    {
        protected readonly ITextControllerFactory _textControllerFactory;
        protected readonly LayoutManager _layoutManager;
        protected readonly BlinkManager _blinkManager;
        protected readonly FlashManager _flashManager;
        protected readonly ILogger _loggingManager;
        protected readonly RectangleFactory _rectangleFactory;

        public TextFactory(ITextControllerFactory textControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager, BlinkManager blinkManager, FlashManager flashManager, RectangleFactory rectangleFactory,
            TweenFactory tweenFactory, StateManager stateManager, PauseManager pauseManager, ILogger loggingManager)
            : base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            _textControllerFactory = textControllerFactory;
            _layoutManager = layoutManager;
            _blinkManager = blinkManager;
            _flashManager = flashManager;
            _loggingManager = loggingManager;
            _rectangleFactory = rectangleFactory;
        }

        public IText Create(ISprite parentSprite)
        {
            // Passes an empty string so the parent-only call goes through the main overload.
            return Create(String.Empty, parentSprite);
        }

        public IText Create(string text = "", ISprite parentSprite = null)
        {
            // A null text is logged and replaced rather than rejected, so creation continues.
            if (text == null)
            {
                _loggingManager.Warning("Attempted to create Text object with null string. Using empty string instead.");
                text = String.Empty;
            }
            // Each text gets a fresh controller, while the managers and factories are shared
            // between all texts.
            return new Text(text, parentSprite, _textControllerFactory.Create(), _layoutManager, _blinkManager, _flashManager,
                _rectangleFactory, TweenFactory, StateManager);
        }

        /// <summary>
        /// A text with no parent, in the given font size.
        /// </summary>
        public IText Create(string text, double fontSize)
        {
            var created = Create(text, (ISprite)null);
            // The size is applied after construction, to a text created through the main overload
            // with no parent.
            created.FontSize = fontSize;
            return created;
        }

        public ISeparableText CreateSeparableText(string text, int fontSize)
        {
            return new SeparableText(this, text, fontSize);
        }
    }
}
