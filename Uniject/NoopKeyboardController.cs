/*
 * Keyboard controller that accepts no real input. Its setup, focus and enable calls do nothing,
 * and it reports zero size and no on-screen keyboard. Its events fire only when a caller invokes
 * the matching Fire method or InputCompleteStarted. It still builds its sprite controller base on
 * a game object freshly created from the factory, so it can stand wherever an IKeyboardController
 * is required.
 */
using System;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.ActivityFramework;

namespace Uniject
{
    public class NoopKeyboardController : UnitySpriteController, IDisposable, IKeyboardController
    {
        public NoopKeyboardController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger) : base(gameObjectFactory.Create(true), tween, logger)
        {
        }

        public event EventHandler<InputArgs> InputComplete;
        public event EventHandler<InputArgs> InputChanged;
        public event EventHandler<InputArgs> NextInput;

        public event EventHandler<EventArgs> OnScreenKeyboardShown;
        public event EventHandler<EventArgs> OnScreenKeyboardHidden;

        /// <summary>
        /// Ignores the keyboard type and starting text; nothing here stores text for Reset or later
        /// reads.
        /// </summary>
        public void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText)
        {
        }

        public void SetFocus(bool hasFocus)
        {
        }

        public void Reset(string text)
        {
        }

        /// <summary>
        /// Raises InputComplete with null arguments, so handlers must not read the InputArgs.
        /// </summary>
        public void InputCompleteStarted()
        {
            InputComplete.RaiseEvent(this, null);
        }

        public void FireInputChanged()
        {
            InputChanged.RaiseEvent(this, null);
        }

        /// <summary>
        /// As with the other Fire methods, the event carries null arguments and this controller as
        /// sender.
        /// </summary>
        public void FireNextInput()
        {
            NextInput.RaiseEvent(this, null);
        }

        public void FireOnScreenKeyboardShown()
        {
            OnScreenKeyboardShown.RaiseEvent(this, null);
        }

        public void FireOnScreenKeyboardHidden()
        {
            OnScreenKeyboardHidden.RaiseEvent(this, null);
        }

        public void SetPressAreaController(ISpriteController pressAreaController)
        {
            
        }

        public void SetTextController(ISpriteController textController)
        {
            
        }

        public bool IsOnScreenKeyboard
        {
            get
            {
                return false;
            }
        }

        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public override float ActualWidth
        {
            get { return 0f; }
        }

        public override float ActualHeight
        {
            get { return 0f; }
        }
    }
}
