/*
 * Builds an on-screen QWERTY keyboard from 26 button sprites, each with a centred letter label,
 * plus an optional space bar, laid out over a background graphic. Each Key wraps one button and
 * its label and turns button presses into InputArgs carrying the label text. The sprite relays
 * these as its own KeyPressBegan and KeyPressed events once LayoutKeys has positioned the keys and
 * wired them up. When the application reports a physical keyboard, typed letters, arrows and, with
 * a space bar, space are also relayed as KeyPressed. Enable and Disable switch both the buttons
 * and the physical-keyboard subscription, and Dispose detaches everything before the base graphic
 * is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Imagine.Activities.Media;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Uniject;
using Uniject.ActivityFramework;
using Imagine.Interface.Media;

namespace Imagine.Activities.Sprites
{
    public class KeyboardSprite : Graphic, IKeyboardSprite
    {
        /// <summary>
        /// Pairs one button with its label text and re-raises the button's press events with the
        /// label's text and key code, so listeners learn which key was hit without needing the
        /// button.
        /// </summary>
        public class Key : IDisposable
        {
            public Key(IButtonSprite button, IText letter)
            {
                Button = button;
                Letter = letter;

                Button.PressBegan += KeyPressBegan;
                Button.Pressed += KeyPressed;
            }

            public event EventHandler<InputArgs> PressBegan;
            public event EventHandler<InputArgs> Pressed;

            public IText Letter { get; set; }
            public IButtonSprite Button { get; set; }

            /// <summary>
            /// Taken from the first character of the label, so it reflects whatever text LayoutKeys
            /// gave the key; the space bar maps from ' '.
            /// </summary>
            public KeyCode KeyCode
            {
                get { return Letter.GetText()[0].ToImagineKeyCode(); }
            }

            private void KeyPressBegan(object sender, PressEventArgs args)
            {
                PressBegan.RaiseEvent(this,
                    new InputArgs(Letter.GetText(), KeyCode, false));
            }

            private void KeyPressed(object sender, PressEventArgs args)
            {
                Pressed.RaiseEvent(this,
                    new InputArgs(Letter.GetText(), KeyCode, false));
            }

            /// <summary>
            /// Button states that are null are skipped, so a button with only a normal image counts
            /// as downloaded once that image is.
            /// </summary>
            public bool IsDownloaded
            {
                get
                {
                    bool isDownloaded = true;
                    if (Button.ButtonNormal != null)
                    {
                        isDownloaded = isDownloaded && Button.ButtonNormal.IsDownloaded;
                    }
                    if (Button.ButtonHighlight != null)
                    {
                        isDownloaded = isDownloaded && Button.ButtonHighlight.IsDownloaded;
                    }
                    if (Button.ButtonDepressed != null)
                    {
                        isDownloaded = isDownloaded && Button.ButtonDepressed.IsDownloaded;
                    }
                    return isDownloaded;
                }
            }

            /// <summary>
            /// Unsubscribes before disposing the button so the disposed button cannot call back
            /// into this key. Both parts are then nulled, which makes a second Dispose do nothing.
            /// </summary>
            [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "Correct")]
            public void Dispose()
            {
                if (Button != null)
                {
                    Button.PressBegan -= KeyPressBegan;
                    Button.Pressed -= KeyPressed;
                    Button.Dispose();
                    Button = null;
                }

                if (Letter != null)
                {
                    Letter.Dispose();
                    Letter = null;
                }
            }

            public void Highlight()
            {
                Button.Highlight();
            }

            public void Unhighlight()
            {
                Button.Unhighlight();
            }

            public void Enable()
            {
                Button.Enable();
            }

            public void Disable()
            {
                Button.Disable();
            }
        }

        private const char _space = ' ';

        private const KeyCode _up = KeyCode.UpArrow;
        private const KeyCode _down = KeyCode.DownArrow;
        private const KeyCode _left = KeyCode.LeftArrow;
        private const KeyCode _right = KeyCode.RightArrow;

        protected readonly IKeyboardController _keyboardController;
        private readonly List<Key> _keyboardButtons;

        /// <summary>
        /// The letters in QWERTY order. The key for _alphabet[i] is _keyboardButtons[i], and the
        /// space bar, when present, follows at index _alphabet.Length, which is 26.
        /// </summary>
        private readonly char[] _alphabet =
        {
            'q', 'w', 'e', 'r', 't', 'y', 'u', 'i', 'o', 'p',
            'a', 's', 'd', 'f', 'g', 'h', 'j', 'k', 'l', 'z',
            'x', 'c', 'v', 'b', 'n', 'm'
        };

        /// <summary>
        /// Fixed at construction from the application. When it is false, _keyboardController is
        /// never assigned and stays null.
        /// </summary>
        private readonly bool _hasPhysicalKeyboard;

        private bool _hasBeenInitialized;
        private readonly bool _hasSpaceBar;
        /// <summary>
        /// Tracks whether InputChanged is subscribed, so Enable never adds the handler a second
        /// time.
        /// </summary>
        private bool _inputEnabled;

        /// <summary>
        /// Builds the 26 letter keys through the other constructor, then appends the space bar key
        /// with its own images, which is what places it at index 26.
        /// </summary>
        public KeyboardSprite(
            IMediaSet mediaset,
            string background,
            string keyButtonNormal,
            string keyButtonHighlight,
            string keyButtonDepressed,
            string spacebarNormal,
            string spacebarHighlight,
            string spacebarDepressed,
            IImageController image,
            IKeyboardController keyboardController,
            ButtonFactory buttonFactory,
            TextFactory textFactory,
            StateManager stateManager,
            LayoutManager layoutManager,
            BlinkManager blinkManager,
            FlashManager flashManager,
            MediaElementLoaderFactory mediaElementLoaderFactory,
            IApplication application,
            TweenFactory tweenFactory,
            ISprite parent = null,
            bool readable = false)
            : this(
                mediaset,
                background,
                keyButtonNormal,
                keyButtonHighlight,
                keyButtonDepressed,
                image,
                keyboardController,
                buttonFactory,
                textFactory,
                stateManager,
                layoutManager,
                blinkManager,
                flashManager,
                mediaElementLoaderFactory,
                application,
                tweenFactory,
                parent,
                readable)
        {
            var button = buttonFactory.Create(mediaset,
                spacebarNormal, spacebarHighlight, spacebarDepressed, this);
            var letter = textFactory.Create(button);

            _keyboardButtons.Add(new Key(button, letter));

            _hasSpaceBar = true;
        }

        /// <summary>
        /// Creates one button per letter, each parented to this sprite, with its label parented to
        /// the button. Label text and positions are set only later, by LayoutKeys.
        /// </summary>
        public KeyboardSprite(
            IMediaSet mediaset,
            string background,
            string keyButtonNormal,
            string keyButtonHighlight,
            string keyButtonDepressed,
            IImageController image,
            IKeyboardController keyboardController,
            ButtonFactory buttonFactory,
            TextFactory textFactory,
            StateManager stateManager,
            LayoutManager layoutManager,
            BlinkManager blinkManager,
            FlashManager flashManager,
            MediaElementLoaderFactory mediaElementLoaderFactory,
            IApplication application,
            TweenFactory tweenFactory,
            ISprite parent = null,
            bool readable = false)
            : base(mediaset,
                background,
                image,
                readable,
                parent,
                layoutManager,
                blinkManager,
                flashManager,
                mediaElementLoaderFactory,
                tweenFactory,
                stateManager)
        {
            _keyboardButtons = new List<Key>();

            for (int i = 0; i < _alphabet.Length; i++)
            {
                var button = buttonFactory.Create(mediaset,
                    keyButtonNormal, keyButtonHighlight, keyButtonDepressed, this);
                var letter = textFactory.Create(button);

                _keyboardButtons.Add(new Key(button, letter));
            }

            // With a physical keyboard, the controller is subscribed and focused right away, so
            // typed input is relayed from construction onward, even before LayoutKeys runs.
            _hasPhysicalKeyboard = application.HasPhysicalKeyboard;
            if (_hasPhysicalKeyboard)
            {
                _keyboardController = keyboardController;
                _keyboardController.InputChanged += InputChanged;

                _inputEnabled = true;

                _keyboardController.PrepareForKeyboardInput(KeyboardType.Normal, string.Empty);
                _keyboardController.SetFocus(true);
            }
        }

        public event EventHandler<InputArgs> KeyPressBegan;
        public event EventHandler<InputArgs> KeyPressed;

        public override SpriteType SpriteType
        {
            get { return SpriteType.Keyboard; }
        }

        /// <summary>
        /// Positions the keys only once; later calls return at once, even with different arguments.
        /// This is also where key press events are subscribed, so the on-screen keys raise nothing
        /// until it runs.
        /// </summary>
        public void LayoutKeys(
            Point letterOffsetPoint,
            double startX = 41,
            double startY = 10,
            double hButtonSpacing = 63,
            double vButtonSpacing = 50,
            int fontsize = 24)
        {
            if (_hasBeenInitialized)
            {
                return;
            }

            double currentX = startX;
            double currentY = startY;

            int row = 0;
            int j = 0;

            bool alreadyBegunSpacing = false;

            // Rows hold 10, 9 and 7 letters. With the defaults, the q row starts at x 41, y 10 and
            // steps by 63. The a row starts at x 63 (hButtonSpacing, not startX) and y 60, and the
            // z row starts at 2 * 63 - 2 * 63 / 5 = 100.8 and y 110.
            for (int i = 0; i < _alphabet.Length; i++)
            {
                _keyboardButtons[i].Letter.FontSize = fontsize;
                _keyboardButtons[i].Letter.Width = _keyboardButtons[i].Button.Width;
                _keyboardButtons[i].Letter.Height = _keyboardButtons[i].Button.Height;
                _keyboardButtons[i].Letter.TextAlignment = TextAlignment.Center;
                _keyboardButtons[i].Letter.VerticalContentAlignment = VerticalContentAlignment.Center;
                // The label is a child of the button, so this offset is relative to the button.
                // Matching the label's size to the button lets the centre alignment place the text
                // in the middle of the key.
                _keyboardButtons[i].Letter.Location = letterOffsetPoint;
                _keyboardButtons[i].Letter.SetText("" + _alphabet[i]);

                _keyboardButtons[i].Button.Location = new Point(currentX, currentY);
                _keyboardButtons[i].PressBegan += ButtonPressBegan;
                _keyboardButtons[i].Pressed += ButtonPressed;

                currentX += hButtonSpacing;

                j++;

                // The first row is 10 wide. Once it wraps, alreadyBegunSpacing lowers every later
                // row to 9, so the a row wraps right after l.
                int alphabetRowSize = 10;

                if (alreadyBegunSpacing)
                {
                    alphabetRowSize = 9;
                }

                if (j >= alphabetRowSize)
                {
                    alreadyBegunSpacing = true;
                    j = 0;
                    currentX = hButtonSpacing;
                    row++;
                    // Only the third row is indented; the second row starts at hButtonSpacing.
                    if (row > 1)
                    {
                        currentX = (hButtonSpacing * 2) - (((2 * hButtonSpacing) / 5));
                    }
                    currentY += vButtonSpacing;
                }
            }

            // The last row has 7 letters and never wraps, so currentY still holds that row's y.
            // The space bar goes one row below it, at x = 4h - 2h/5, which is 226.8 with y 160
            // under the defaults.
            if (_hasSpaceBar)
            {
                _keyboardButtons[_alphabet.Length].Letter.FontSize = fontsize;
                _keyboardButtons[_alphabet.Length].Letter.Width = _keyboardButtons[_alphabet.Length].Button.Width;
                _keyboardButtons[_alphabet.Length].Letter.Height = _keyboardButtons[_alphabet.Length].Button.Height;
                _keyboardButtons[_alphabet.Length].Letter.TextAlignment = TextAlignment.Center;
                _keyboardButtons[_alphabet.Length].Letter.VerticalContentAlignment = VerticalContentAlignment.Center;
                _keyboardButtons[_alphabet.Length].Letter.Location = letterOffsetPoint;
                _keyboardButtons[_alphabet.Length].Letter.SetText("" + _space);

                _keyboardButtons[_alphabet.Length].Button.Location = new Point((hButtonSpacing * 4) - ((2 * hButtonSpacing) / 5), currentY + vButtonSpacing);
                _keyboardButtons[_alphabet.Length].PressBegan += ButtonPressBegan;
                _keyboardButtons[_alphabet.Length].Pressed += ButtonPressed;
            }

            _hasBeenInitialized = true;
        }

        /// <summary>
        /// Relays only letters, the four arrow keys and, when a space bar exists, space; every
        /// other key is dropped. It raises KeyPressed alone, never KeyPressBegan, and passes the
        /// controller's whole input text in lower case rather than a single character.
        /// </summary>
        private void InputChanged(object sender, InputArgs args)
        {
            if (char.IsLetter(args.LastInputChar) ||
                (_hasSpaceBar && args.LastInput == KeyCode.Space) ||
                (args.LastInput == _up || args.LastInput == _down || args.LastInput == _left || args.LastInput == _right))
            {
                KeyPressed.RaiseEvent(this, new InputArgs(args.InputText.ToLower(), args.LastInput, false));
            }
        }

        private void ButtonPressBegan(object sender, InputArgs args)
        {
            KeyPressBegan.RaiseEvent(this, args);
        }

        private void ButtonPressed(object sender, InputArgs args)
        {
            KeyPressed.RaiseEvent(this, args);
        }

        /// <summary>
        /// A linear search by the key code of each label's first character that returns the first
        /// match, or null. The space bar is included when present.
        /// </summary>
        public IButtonSprite GetKeyButton(KeyCode letter)
        {
            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                if (_keyboardButtons[i].Letter.GetText()[0].ToImagineKeyCode() == letter)
                {
                    return _keyboardButtons[i].Button;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the whole label text exactly, so letters must be lower case and the space bar is
        /// " ".
        /// </summary>
        public IText GetKeyLetter(string letter)
        {
            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                if (_keyboardButtons[i].Letter.GetText() == letter)
                {
                    return _keyboardButtons[i].Letter;
                }
            }

            return null;
        }

        /// <summary>
        /// Enables every key. With a physical keyboard, it refocuses and resubscribes input only if
        /// Disable turned it off, since adding the handler twice would relay each keystroke twice.
        /// The list is null only while the base constructor is running, so the null check covers
        /// calls made then.
        /// </summary>
        public override void Enable()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Enable();
            }

            if (_hasPhysicalKeyboard && !_inputEnabled)
            {
                _keyboardController.SetFocus(true);
                _keyboardController.InputChanged += InputChanged;
                _inputEnabled = true;
            }
        }

        /// <summary>
        /// Disables every key and releases physical keyboard focus. Removing the handler when it is
        /// not subscribed has no effect in C#.
        /// </summary>
        public override void Disable()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Disable();
            }

            if (_hasPhysicalKeyboard)
            {
                _keyboardController.SetFocus(false);
                _keyboardController.InputChanged -= InputChanged;
                _inputEnabled = false;
            }
        }

        /// <summary>
        /// Switches only the on-screen keys, leaving the physical keyboard subscription as it is.
        /// </summary>
        public void EnableButtons()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Enable();
            }
        }

        /// <summary>
        /// Like EnableButtons, this leaves physical keyboard input untouched.
        /// </summary>
        public void DisableButtons()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Disable();
            }
        }

        public void Highlight()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Highlight();
            }
        }

        public void Unhighlight()
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Unhighlight();
            }
        }

        /// <summary>
        /// _scale holds the previous absolute scale. Positions are multiplied by the ratio of new
        /// to old, while button sizes and label scale are set to the absolute value. Going from 1
        /// to 2 moves a button at (41, 10) to (82, 20), and a later Scale(1) moves it back.
        /// </summary>
        public void Scale(double scalar)
        {
            double previousScale = _scale;
            _scale = scalar;

            Resize(scalar, false);

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                _keyboardButtons[i].Button.Resize(scalar, false);
                _keyboardButtons[i].Button.Location = _keyboardButtons[i].Button.Location.Scale(scalar/previousScale);
                _keyboardButtons[i].Letter.Scale = scalar;
                _keyboardButtons[i].Letter.Location = _keyboardButtons[i].Letter.Location.Scale(scalar/previousScale);
            }
        }

        /// <summary>
        /// Applies to every key whose label equals the text exactly; an unknown letter changes
        /// nothing.
        /// </summary>
        public void SetLetterFontSize(string letter, int fontSize)
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                if (_keyboardButtons[i].Letter.GetText() == letter)
                {
                    _keyboardButtons[i].Letter.FontSize = fontSize;
                }
            }
        }

        public void SetLetterColor(string letter, Color color)
        {
            if (_keyboardButtons == null)
            {
                return;
            }

            for (int i = 0; i < _keyboardButtons.Count; i++)
            {
                if (_keyboardButtons[i].Letter.GetText() == letter)
                {
                    _keyboardButtons[i].Letter.SetColor(color);
                }
            }
        }

        /// <summary>
        /// True only when the background and every key's button images report that they are
        /// downloaded.
        /// </summary>
        public override bool IsDownloaded
        {
            get
            {
                bool isDownloaded = base.IsDownloaded;
                for (int i = 0; i < _keyboardButtons.Count; i++)
                {
                    isDownloaded = isDownloaded && _keyboardButtons[i].IsDownloaded;
                }
                return isDownloaded;
            }
        }

        /// <summary>
        /// Releases focus and the input subscription, then detaches and disposes each key and
        /// clears its slot. It drops every outside subscriber to KeyPressBegan and KeyPressed
        /// before the base graphic is disposed.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "Correct")]
        protected override void Dispose(bool disposing)
        {
            if (_keyboardController != null)
            {
                _keyboardController.SetFocus(false);
                _keyboardController.InputChanged -= InputChanged;
            }

            if (_keyboardButtons != null)
            {
                for (int i = 0; i < _keyboardButtons.Count; i++)
                {
                    if (_keyboardButtons[i] != null)
                    {
                        _keyboardButtons[i].PressBegan -= ButtonPressBegan;
                        _keyboardButtons[i].Pressed -= ButtonPressed;
                        _keyboardButtons[i].Dispose();
                        _keyboardButtons[i] = null;
                    }
                }
            }

            KeyPressBegan = null;
            KeyPressed = null;

            base.Dispose(disposing);
        }
    }
}
