/*
 * Relays key up and key down events from an IGameKeyboard component to this controller's own
 * subscribers. The constructor creates a game object, takes its IGameKeyboard component and hooks
 * both events. Enable and Disable pass straight through to the component, and Dispose unhooks the
 * component and clears every subscriber.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject
{
    public class UnityGameKeyboardController : IDisposable, IGameKeyboardController
    {
        protected readonly IGameKeyboard Keyboard;

        public UnityGameKeyboardController(IGameObjectFactory gameObjectFactory)
        {
            // The component must exist on the new object, or the subscription on the next line
            // fails.
            Keyboard = gameObjectFactory.Create(true).Component<IGameKeyboard>();
            Keyboard.KeyUp += KeyboardKeyUp;
            Keyboard.KeyDown += KeyboardKeyDown;
        }

        public event EventHandler<InputArgs> KeyUp;
        public event EventHandler<InputArgs> KeyDown;

        public void Enable()
        {
            Keyboard.Enable();
        }

        public void Disable()
        {
            Keyboard.Disable();
        }

        private void KeyboardKeyUp(object sender, InputArgs args)
        {
            // Forwards the keyboard's original sender and arguments unchanged, not this
            // controller.
            KeyUp.RaiseEvent(sender, args);
        }

        private void KeyboardKeyDown(object sender, InputArgs args)
        {
            KeyDown.RaiseEvent(sender, args);
        }
        
        public void Dispose()
        {
            if (Keyboard == null) return;
            Keyboard.KeyUp -= KeyboardKeyUp;
            Keyboard.KeyDown -= KeyboardKeyDown;
            // Clearing both events drops all subscribers, so nothing is raised to them after
            // Dispose.
            KeyUp = KeyDown = null;
        }
    }
}
