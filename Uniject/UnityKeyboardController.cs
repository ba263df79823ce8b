/*
 * Keyboard controller that wraps an IKeyboard component on a freshly created game object and
 * forwards its input events. Focus drives the flow: gaining focus enables the keyboard and
 * subscribes once to its InputChanged, InputComplete and NextInput, while losing focus disables it
 * and removes those subscriptions. Visibility is mirrored to optional press-area and text sprite
 * controllers that the caller sets. Dispose unhooks the keyboard and clears every subscriber
 * before the base disposal.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Uniject.ActivityFramework;

namespace Uniject
{
    public class UnityKeyboardController : UnitySpriteController, IDisposable, IKeyboardController
    {
        protected readonly IKeyboard Keyboard;

        private ISpriteController _pressAreaController;
        private ISpriteController _textController;
        /// <summary>
        /// Tracks whether the three keyboard handlers are attached, so repeated focus gains do not
        /// attach them twice and forward each event twice.
        /// </summary>
        private bool _alreadyAcceptingInput;
        /// <summary>
        /// Backs Visible on its own; this override never consults the base class value.
        /// </summary>
        private bool _visible;

        public UnityKeyboardController(IGameObjectFactory gameObjectFactory, ITweener tween, ILogger logger) : base(gameObjectFactory.Create(true), tween, logger)
        {
            Keyboard = GameObject.Component<IKeyboard>();
        }

        public event EventHandler<InputArgs> InputComplete;
        public event EventHandler<InputArgs> InputChanged;
        public event EventHandler<InputArgs> NextInput;

        public event EventHandler<EventArgs> OnScreenKeyboardShown;
        public event EventHandler<EventArgs> OnScreenKeyboardHidden;

        public void SetPressAreaController(ISpriteController pressAreaController)
        {
            _pressAreaController = pressAreaController;
        }

        public void SetTextController(ISpriteController textController)
        {
            _textController = textController;
        }

        /// <summary>
        /// Example: calling SetFocus(true) twice attaches the handlers once but calls Enable both
        /// times. SetFocus(false) then removes them and resets the flag, so the next gain attaches
        /// them again.
        /// </summary>
        public virtual void SetFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Enable();
                if (!_alreadyAcceptingInput)
                {
                    Keyboard.InputChanged += KeyboardInputChanged;
                    Keyboard.InputComplete += KeyboardInputComplete;
                    Keyboard.NextInput += KeyboardNextInput;

                    _alreadyAcceptingInput = true;
                }
            }
            else
            {
                // These removals run whether or not handlers were attached, including on a focus
                // loss with no prior gain.
                Disable();
                Keyboard.InputChanged -= KeyboardInputChanged;
                Keyboard.InputComplete -= KeyboardInputComplete;
                Keyboard.NextInput -= KeyboardNextInput;

                _alreadyAcceptingInput = false;
            }
        }

        public void Reset(string text)
        {
            Keyboard.Reset(text);
        }

        public override float ActualWidth
        {
            get { return 0; }
        }

        public override float ActualHeight
        {
            get { return 0; }
        }

        /// <summary>
        /// Passes the keyboard type and starting text to the component; focus must also be set for
        /// input events to reach subscribers.
        /// </summary>
        public virtual void PrepareForKeyboardInput(KeyboardType keyboardType, string startingText)
        {
            Keyboard.PrepareForKeyboardInput(keyboardType, startingText);
        }

        public bool IsOnScreenKeyboard
        {
            get
            {
                // True when the runtime class implements the on-screen keyboard interface.
                return this is IOnScreenKeyboard;
            }
        }

        public void Enable()
        {
            Keyboard.Enable();
        }

        public void Disable()
        {
            Keyboard.Disable();
        }

        public override bool Visible
        {
            get
            {
                return _visible;
            }
            // Stores the value and pushes it to whichever of the two child controllers have been
            // set. Controllers set later do not receive the current value until Visible is
            // assigned again.
            set
            {
                _visible = value;

                if (_pressAreaController != null)
                {
                    _pressAreaController.Visible = value;
                }

                if (_textController != null)
                {
                    _textController.Visible = value;
                }
            }
        }

        /// <summary>
        /// Also clears the on-screen keyboard events, although nothing in this class raises them.
        /// </summary>
        public override void Dispose()
        {
            if (Keyboard != null)
            {
                Keyboard.InputChanged -= KeyboardInputChanged;
                Keyboard.InputComplete -= KeyboardInputComplete;
                Keyboard.NextInput -= KeyboardNextInput;
            }

            InputChanged = InputComplete = NextInput = null;
            OnScreenKeyboardShown = OnScreenKeyboardHidden = null;

            base.Dispose();
        }

        /// <summary>
        /// The three forwarders pass on whatever sender and arguments the keyboard component
        /// supplied.
        /// </summary>
        private void KeyboardInputChanged(object sender, InputArgs args)
        {
            InputChanged.RaiseEvent(sender, args);
        }

        private void KeyboardInputComplete(object sender, InputArgs args)
        {
            InputComplete.RaiseEvent(sender, args);
        }

        private void KeyboardNextInput(object sender, InputArgs args)
        {
            NextInput.RaiseEvent(sender, args);
        }
    }
}
