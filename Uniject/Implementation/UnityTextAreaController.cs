/*
 * Draws an immediate-mode text area over a scaled screen rectangle, with a placeholder and colour
 * states. Each OnGUI pass, while visible and not disposed, rescales from the main camera's pixel
 * height against a 600-pixel reference and applies the skin, font, size and colours. It then draws
 * an editable text area when both global user input and this control are enabled, and a plain
 * button showing the text otherwise. Focus is tracked by control name between passes: gaining it
 * clears the placeholder and uses the active colour, and losing it restores the placeholder if the
 * text is empty or switches to the inactive colour.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Imagine.Interface;
using Imagine.Interface.Static;
using QuaviTix;
using Uniject.ActivityFramework;
using Uniject.Impl;
using Imagine.Interface.Primitives;
using System;

namespace Uniject.Implementation
{
    public class UnityTextAreaController : ComponentBase, ITextAreaController
    {
        /// <summary>
        /// ScreenRect and FontSize are multiplied by the camera's pixel height over this value, so
        /// a 900-pixel camera gives a factor of 1.5.
        /// </summary>
        private const double Height = 600;
        private readonly ICameras _cameras;
        private readonly IResourceLoader _resourceLoader;
        private bool _disposed;
        private double _xOffset;
        private double _yOffset;
        private bool _enabled;
        private readonly GUISkin _guiSkin;
        /// <summary>
        /// Focus as seen on the previous pass; compared with the focused control's name so GotFocus
        /// and LostFocus fire once per change.
        /// </summary>
        private bool _hasFocus;
        /// <summary>
        /// Colour used for text, cursor and button text; starts as the start colour and changes
        /// with focus.
        /// </summary>
        private QuaviTix.Color _currentTextColor;
        private readonly QuaviTix.Color _defaultActiveTextColor = new QuaviTix.Color(0, 0, 0, 255);
        private readonly QuaviTix.Color _defaultInactiveColor = new QuaviTix.Color(64, 64, 64, 255);
        private readonly QuaviTix.Color _defaultStartTextColor = new QuaviTix.Color(192, 192, 192, 255);
        private readonly QuaviTix.Color _defaultSelectionColor = new QuaviTix.Color(0, 255, 255, 255);
        private double _scaleFactor = 1;
        private string _text;
        private IFont _font;
        private QuaviTix.FontFamily _fontFamily;
        private UnityFont _unityFont;
        /// <summary>
        /// Control name used to detect focus, and the prefix of the object's name.
        /// </summary>
        private string _name = "TextArea";
        private string _startText = "Click here to start typing";

        public UnityTextAreaController(GameObjectBase gameObject,
                                       ICameras cameras,
                                       IResourceLoader resourceLoader)
            : base(gameObject)
        {
            // The object name is the control name plus "GameObject"; the Name setter keeps the two
            // in step.
            gameObject.Name = _name + "GameObject";
            FontSize = 18;
            _cameras = cameras;
            _resourceLoader = resourceLoader;
            Visible = true;
            // Starts empty and ends as the placeholder in the start colour, which GotFocus later
            // clears.
            Text = string.Empty;
            ActiveTextColor = _defaultActiveTextColor;
            InactiveTextColor = _defaultInactiveColor;
            StartTextColor = _defaultStartTextColor;
            SelectionColor = _defaultSelectionColor;
            _currentTextColor = StartTextColor;
            _guiSkin = resourceLoader.LoadResource<GUISkin>("TextAreaGUISkin");
            // The FontFamily setter loads through _resourceLoader, so it must come after the
            // loader is stored.
            FontFamily = FontFamily.FontLeagueGothic;
            // Needs _cameras, which is assigned above.
            UpdateScaleFactorAndXOffset();
            Text = _startText;
            _hasFocus = false;
        }

        public override void OnGUI()
        {
            if (Visible && !_disposed)
            {
                // Recomputed every pass so changes to the camera's size or viewport position apply
                // at once.
                UpdateScaleFactorAndXOffset();
                GUI.skin = _guiSkin;

                // A font that is not a UnityFont leaves the skin's font as it is; size and colour
                // are still applied.
                if (_unityFont != null)
                {
                    GUI.skin.textArea.font = _unityFont.InternalUnityObject;
                    GUI.skin.button.font = _unityFont.InternalUnityObject;
                }
                // FontSize 18 at scale 1.5 gives 27; the cast truncates, so 18 at 1.25 gives 22.
                GUI.skin.textArea.fontSize = (int)(FontSize * _scaleFactor);
                GUI.skin.button.fontSize = (int)(FontSize * _scaleFactor);
                GUI.skin.label.fontSize = (int)(FontSize * _scaleFactor);

                GUI.skin.textArea.normal.textColor = _currentTextColor.ToUnityColor();
                GUI.skin.button.normal.textColor = _currentTextColor.ToUnityColor();

                // ScreenRect is passed through Scale with the factor and the camera viewport
                // offsets, then converted to a Unity Rect.
                var rect = ScreenRect.Scale(_scaleFactor, _xOffset, _yOffset).ToUnityRect();
                GUILayout.BeginArea(rect);
                if (_userCanInteract())
                {
                    GUI.skin.settings.cursorColor = _currentTextColor.ToUnityColor();
                    GUI.skin.settings.selectionColor = SelectionColor.ToUnityColor();

                    // The name given to the text area on the previous pass lets this comparison
                    // tell whether it holds focus.
                    if (GUI.GetNameOfFocusedControl() == _name)
                    {
                        if (!_hasFocus)
                        {
                            GotFocus();
                        }
                    }
                    else if (_hasFocus)
                    {
                        LostFocus();
                    }

                    EmptyOnscreenKeyboardText();

                    GUI.SetNextControlName(_name);
                    // Capacity defaults to 0 unless set; 0 or less means no maximum length,
                    // otherwise it goes to GUILayout.TextArea as its maximum length.
                    Text = Capacity > 0
                               ? GUILayout.TextArea(Text,
                                                    Capacity,
                                                    GUILayout.Width(rect.width),
                                                    GUILayout.Height(rect.height))
                               : GUILayout.TextArea(Text,
                                                    GUILayout.Width(rect.width),
                                                    GUILayout.Height(rect.height));
                }
                else
                {
                    // With interaction off, cursor and selection become fully transparent and the
                    // text is drawn as a button, so it cannot be edited.
                    GUI.skin.settings.cursorColor = new UnityEngine.Color(0,0,0,0);
                    GUI.skin.settings.selectionColor = new UnityEngine.Color(0, 0, 0, 0);

                    GUI.SetNextControlName(_name);
                    GUILayout.Button(Text,
                                     GUILayout.Width(rect.width),
                                     GUILayout.Height(rect.height));
                }
                GUILayout.EndArea();
            }
        }

        private void EmptyOnscreenKeyboardText()
        {
            // Note: previously we were emptying the text in the keybard because of the limit feature.
            //       we're no longer doing that because it was an odd feature and causing other issues.
        }

        /// <summary>
        /// Empty text reverts to the placeholder in the start colour; any other text stays in the
        /// inactive colour.
        /// </summary>
        private void LostFocus()
        {
            if (Text == string.Empty)
            {
                _currentTextColor = StartTextColor;
                Text = _startText;
            }
            else
            {
                _currentTextColor = InactiveTextColor;
            }
            _hasFocus = false;
        }

        private void GotFocus()
        {
            _currentTextColor = ActiveTextColor;
            // Typed text that exactly equals the placeholder is cleared as well.
            if (Text == StartText)
            {
                Text = string.Empty;
            }
            _hasFocus = true;
        }

        private bool _userCanInteract()
        {
            // _enabled starts false and the constructor does not set it, so the control is
            // read-only until Enable is called.
            return UserInput.IsEnabled && _enabled;
        }

        private void UpdateScaleFactorAndXOffset()
        {
            // For example, a 1200-pixel camera gives a factor of 2; the offsets are the main
            // camera's viewport origin.
            _scaleFactor = _cameras.Main.PixelHeight / Height;
            _xOffset = _cameras.Main.PixelRect.X;
            _yOffset = _cameras.Main.PixelRect.Y;
        }

        public bool Visible { get; set; }

        public int Capacity { get; set; }

        public int FontSize { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic
                // Multilingual Plane are removed; null is stored as is.
                _text = value == null
                            ? value
                            : Regex.Replace(value, "\\p{Cs}", string.Empty);

                if (_text != null && _text.Contains("   "))
                {
                    // A single Replace pass shortens each run of three spaces to two, so four
                    // spaces become three and six become four.
                    _text = _text.Replace("   ", "  ");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                GameObject.Name = value + "GameObject";
            }
        }

        public string StartText
        {
            get
            {
                return _startText;
            }
            set
            {
                // If the placeholder is showing, it is swapped for the new one; typed text is left
                // alone.
                if (Text == StartText)
                {
                    Text = value;
                }
                _startText = value;
            }
        }

        public QuaviTix.Rect ScreenRect { get; set; }

        public QuaviTix.Color ActiveTextColor { get; set; }

        public QuaviTix.Color InactiveTextColor { get; set; }

        public QuaviTix.Color SelectionColor { get; set; }

        public QuaviTix.Color StartTextColor { get; set; }

        public QuaviTix.FontFamily FontFamily 
        {
            get { return _fontFamily; }
            set 
            {
                _fontFamily = value;
                // Loads the font on every assignment; OnGUI applies only a UnityFont, and any
                // other type leaves _unityFont null.
                _font = _resourceLoader.LoadFont(_fontFamily.GetResourcePath());
                _unityFont = _font as UnityFont;
            }
        }

        public void Enable()
        {
            _enabled = true;
        }
        public void Disable()
        {
            _enabled = false;
        }
        public bool IsEnabled
        {
            get { return _enabled; }
        }

        public override void Dispose()
        {
            // The flag stops OnGUI from drawing and makes a second call do nothing.
            if (!_disposed)
            {
                _disposed = true;
                if (_font != null)
                {
                    _font.Dispose();
                }
                base.Dispose();
            }
        }
    }
}
