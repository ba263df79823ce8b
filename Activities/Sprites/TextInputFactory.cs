/*
 * Builds text input sprites. Each Create call pairs a new keyboard controller from the injected
 * factory with the text and rectangle factories kept from construction, and passes the layout,
 * tween and state services on to the new input.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.Impl;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Sprites
{
    public class TextInputFactory : SpriteFactoryBase, ITextInputFactory
    {
        protected readonly IKeyboardControllerFactory KeyboardControllerFactory;
        protected readonly TextFactory TextFactory;
        protected readonly RectangleFactory RectangleFactory;

        /// <summary>
        /// The sprite dependencies and the layout, tween, state and pause services go to the base
        /// factory; only the keyboard, text and rectangle factories are stored here for Create.
        /// </summary>
        public TextInputFactory(IKeyboardControllerFactory keyboardControllerFactory, SpriteDependencies spriteDependencies, LayoutManager layoutManager, TweenFactory tweenFactory, StateManager stateManager, 
            TextFactory textFactory, RectangleFactory rectangleFactory, PauseManager pauseManager)
            : base(spriteDependencies, layoutManager, tweenFactory, stateManager, pauseManager)
        {
            KeyboardControllerFactory = keyboardControllerFactory;
            TextFactory = textFactory;
            RectangleFactory = rectangleFactory;
        }

        /// <summary>
        /// Every input is named after SpriteType.TextInput and gets its own new keyboard
        /// controller. All inputs share the one TextFactory.
        /// </summary>
        public ITextInput Create(ISprite parent = null)
        {
            return new TextInput(SpriteType.TextInput.ToString(), parent, KeyboardControllerFactory.Create(), TextFactory, RectangleFactory, LayoutManager, TweenFactory, StateManager);
        }
    }
}
