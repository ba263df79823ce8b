/*
 * Passes key presses from a game keyboard controller on as this component's own KeyDown and KeyUp
 * events, but only when the application reports a physical keyboard and only for keys that pass a
 * filter. The constructor hooks the controller's events, and the handlers filter the input and
 * raise it again. Dispose unhooks the handlers under the same condition, while Enable and Disable
 * go straight to the controller.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Framework;
using Uniject;

namespace Imagine.Framework.Components.Implementation
{
    public class GameKeyboardComponent : IGameKeyboardComponent
    {
        public event EventHandler<InputArgs> KeyDown;
        public event EventHandler<InputArgs> KeyUp;
		
		protected readonly IGameKeyboardController _keyboardController;
        protected bool _hasPhysicalKeyboard;

        public GameKeyboardComponent(IGameKeyboardController keyboardController, IApplication application)
        {
            _keyboardController = keyboardController;
            // The flag is read once here. Later changes to the application's keyboard state
            // neither hook nor unhook the handlers, and Dispose relies on this stored value.
            _hasPhysicalKeyboard = application.HasPhysicalKeyboard;

            if (_hasPhysicalKeyboard)
            {
                _keyboardController.KeyUp += KeyboardKeyUp;
                _keyboardController.KeyDown += KeyboardKeyDown;
            }
        }

        /// <summary>
        /// This reaches the controller even without a physical keyboard, when no handler is hooked
        /// and no event comes out.
        /// </summary>
        public void Enable()
        {            
            _keyboardController.Enable();
        }

        public void Disable()
        {
            _keyboardController.Disable();
        }

        private void KeyboardKeyDown(object sender, InputArgs args)
        {
            // Events are hooked only when a physical keyboard exists, so the flag test here
            // repeats that guard.
            if (CheckInput(args) && _hasPhysicalKeyboard)
            KeyDown.RaiseEvent(this, args);
        }
        private void KeyboardKeyUp(object sender, InputArgs args)
        {            
            if (CheckInput(args) && _hasPhysicalKeyboard)
            KeyUp.RaiseEvent(this, args);
        }

        /// <summary>
        /// Passes single-character letters plus space, the arrow keys and enter. Digits,
        /// punctuation and multi-character input are dropped.
        /// </summary>
        private bool CheckInput(InputArgs args)
        {
            // && binds tighter than ||, so the length check applies only to the letter test.
            // Space, arrows and Enter pass whatever InputText holds.
            return args.InputText.Length == 1 && char.IsLetter(args.LastInputChar) ||
                   args.LastInput == KeyCode.Space ||
                   args.LastInput == KeyCode.UpArrow ||
                   args.LastInput == KeyCode.DownArrow ||
                   args.LastInput == KeyCode.LeftArrow ||
                   args.LastInput == KeyCode.RightArrow ||
                   args.LastInput == KeyCode.Enter;
        }

        public void Dispose()
        {
            // Unhooks only what the constructor hooked, under the same keyboard condition.
            if (_hasPhysicalKeyboard)
            {
                _keyboardController.KeyUp -= KeyboardKeyUp;
                _keyboardController.KeyDown -= KeyboardKeyDown;
            }
        }
    }
}
