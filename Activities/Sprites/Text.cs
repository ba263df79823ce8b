/*
 * Displays a text sprite that keeps its own copy of the text, font size, box size and requested
 * location, and pushes each of them to an ITextController. Any change that can move the
 * controller's alignment offsets goes back through SetText or UpdateLocation, so the native
 * position is rebuilt from the stored location. Whole-text highlight and gray are not stored as
 * flags. They are read back from the controller's color or its formatted text. Per-word styling is
 * passed to the controller as a word plus occurrence number. Disabled words and backdrop
 * rectangles are kept in local collections keyed by WordOccurrence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Extensions;
using Imagine.Interface.Activities;
using Imagine.Interface.Adapter.BusinessModels.GenericContainer;
using Imagine.Interface.Adapter.Environment;
using Imagine.Interface.Assets.Interactive3D;
using Imagine.Interface.Common;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Uniject.ActivityFramework;

namespace Imagine.Activities.Sprites
{
    /// <summary>
    /// Sprite whose look and layout come from the injected text controller; the constructor must
    /// store that controller before any property setter runs, because almost every setter uses it.
    /// </summary>
    public class Text : Sprite, IBlinkable, IGrayable, IText
    {
        /// <summary>
        /// Applied as the last step of the constructor, after the text is set.
        /// </summary>
        public const int DEFAULT_FONT_SIZE = 24;

        private readonly ITextController _textController;

        private readonly FlashManager _flashManager;

        private readonly BlinkManager _blinkManager;

        private readonly RectangleFactory _factory;

        /// <summary>
        /// The raw text last passed to SetText; FitTextToWidth pads it for a while and then puts it
        /// back.
        /// </summary>
        protected string _text;

        /// <summary>
        /// B is not set in this initializer, so it keeps the Color type's default for B.
        /// </summary>
        private readonly Color _defaultHighlightColor = new Color { R = 0xFF, G = 0xFF, A = 0xFF };

        private readonly Color _defaultGrayColor = new Color { R = 0x7F, G = 0x7F, B = 0x7F, A = 0xFF };

        private readonly Color _defaultTextColor = new Color(0, 0, 0);

        /// <summary>
        /// Compared against the controller's color and formatted text to decide IsHighlighted, so
        /// changing it changes what counts as highlighted.
        /// </summary>
        private Color _highlightColor;

        /// <summary>
        /// Used the same way for IsGrayed, and also by GrayText and IsTextGrayed.
        /// </summary>
        private Color _grayColor;

        /// <summary>
        /// Created by ScaleTo and disposed in OnResizeCompleted.
        /// </summary>
        protected ResizeTween ScaleTween;

        /// <summary>
        /// Unscaled size as last set; the FontSize getter multiplies it by Scale, while the
        /// controller receives it truncated to an int.
        /// </summary>
        private double _fontSize;

        /// <summary>
        /// Zero means no explicit width was set, and the Width getter then reports the controller's
        /// ActualWidth instead.
        /// </summary>
        private double _width;

        private double _height;

        /// <summary>
        /// Starts false, so the constructor's WordWrap = true gets past the equality guard and
        /// reaches the controller.
        /// </summary>
        private bool _wordWrap;

        /// <summary>
        /// The location the caller asked for, before the controller's alignment offsets are added.
        /// </summary>
        private Point _location;

        /// <summary>
        /// DisableWord adds entries without checking for an existing one, so an occurrence can
        /// appear more than once, and EnableWord removes only one entry per call.
        /// </summary>
        private readonly List<WordOccurrence> _disabledWords = new List<WordOccurrence>();

        private Point _regPoint = new Point(0, 0);

        private Color _foregroundColor = Colors.White;

        private Color _backdropHighlightColor = new Color(250, 250, 128);

        /// <summary>
        /// The key is the phrase occurrence passed to BackdropHighlight, not the individual words
        /// it covers; having a key is what IsBackdropHighlighted reports.
        /// </summary>
        private readonly Dictionary<WordOccurrence, List<IRectangleSprite>> _backdropHighlights = new Dictionary<WordOccurrence, List<IRectangleSprite>>();

        /// <summary>
        /// Debug rectangles from DebugTextPositions, created on first use and disposed on the next
        /// call.
        /// </summary>
        private List<IRectangleSprite> _rects = null;

        /// <summary>
        /// Makes Dispose run its body only once.
        /// </summary>
        private bool _disposed;

        public Text(string text, ISprite parentSprite, ITextController textController, LayoutManager layoutManager, BlinkManager blinkManager, FlashManager flashManager, RectangleFactory factory, TweenFactory tweenFactory, StateManager stateManager) 
            : base(text, parentSprite, textController, layoutManager, tweenFactory, stateManager)
        {
            // Assigned first because WordWrap, SetColor, SetText and FontSize below all use the
            // controller.
            _textController = textController;

            _blinkManager = blinkManager;
            _flashManager = flashManager;

            _factory = factory;

            WordWrap = true;
            SetColor(_defaultTextColor);
            SetGrayColor(_defaultGrayColor);
            SetHighlightColor(_defaultHighlightColor);

            // Runs after WordWrap and the colors are in place, so the first layout uses them;
            // FontSize at the end reapplies the location once more.
            SetText(text);

            Disable();

            PressEventRegionType = TextPressEventRegionType.WHOLE_TEXT;

            SetDefaultBlinkAction();

            FontSize = DEFAULT_FONT_SIZE;
        }

        #region Highlight

        /// <summary>
        /// The setter ignores the value, because the state is always derived from the current
        /// colors.
        /// </summary>
        bool IHighlightable.IsHighlighted
        {
            get => IsHighlighted;
            set {}
        }

        /// <summary>
        /// Backing state for the public IsFlashing property, which only forwards to this.
        /// </summary>
        bool IHighlightable.IsFlashing { get; set; }

        /// <summary>
        /// Ungrays first so the gray state is cleared, then overwrites the controller color with
        /// the highlight color; does nothing when already highlighted.
        /// </summary>
        void IHighlightable._Highlight()
        {
            if (!IsHighlighted)
            {
                if (IsGrayed) { ((IGrayable)this).Ungray(); }

                _textController.Color = _highlightColor;
            }
        }

        /// <summary>
        /// Restores the base color only when highlighted, but always calls UnHighlightAllText, so
        /// word-level coloring is cleared even when the whole text was not highlighted.
        /// </summary>
        void IHighlightable._Unhighlight()
        {
            if (IsHighlighted)
            {
                _textController.Color = _color;
            }

            UnHighlightAllText();
        }

        void IHighlightable.AddToFlashManager()
        {
            _flashManager.StartFlashing(this);
        }

        void IHighlightable.RemoveFromFlashManager()
        {
            _flashManager.StopFlashing(this);
        }

        #endregion

        #region Grayable

        /// <summary>
        /// Routes through the Gray and Ungray extension methods rather than calling _Gray and
        /// _Ungray directly.
        /// </summary>
        bool IGrayable.IsGrayed
        {
            get => IsGrayed;
            set
            {
                if (value) { this.Gray(); }
                else { this.Ungray(); }
            }
        }

        /// <summary>
        /// Unhighlights first, which also clears all word-level coloring, and then applies the gray
        /// color.
        /// </summary>
        void IGrayable._Gray()
        {
            if (!IsGrayed)
            {
                if (IsHighlighted) { ((IHighlightable)this)._Unhighlight(); }
                _textController.Color = _grayColor;
            }
        }

        void IGrayable._Ungray()
        {
            if (IsGrayed)
            {
                _textController.Color = _color;
            }
        }

        #endregion

        #region IText implementation

        /// <summary>
        /// Picks how ScreenRect builds the press region; the constructor sets WHOLE_TEXT.
        /// </summary>
        public TextPressEventRegionType PressEventRegionType { get; set; }

        /// <summary>
        /// Re-sets the same text after the change so UpdateLocation runs against the new alignment
        /// offsets; LineSpacing, TextAlignment, VerticalContentAlignment and WordWrap do the same.
        /// </summary>
        public FontFamily FontFamily
        {
            get => _textController.FontFamily;
            set
            {
                _textController.FontFamily = value;
                SetText(GetText());
            }
        }

        public Color BackgroundColor
        {
            get => _textController.BackgroundColor;
            set => _textController.BackgroundColor = value;
        }

        public float LineSpacing
        {
            get => _textController.LineSpacing;
            set
            {
                _textController.LineSpacing = value;
                SetText(GetText());
            }
        }

        public int LineCount => _textController.LineCount;

        /// <summary>
        /// The getter is scaled and the setter is not. With Scale 0.5, setting 24 reads back as 12.
        /// Setting 13.7 stores 13.7 but gives the controller 13.
        /// </summary>
        public double FontSize
        {
            get => _fontSize * Scale;
            set
            {
                _fontSize = value;
                _textController.FontSize = (int)value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Reads the controller's ActualWidth unscaled when no width was set, and otherwise _width
        /// times Scale. The guard compares against the unscaled value, so with _width 200 and Scale
        /// 2, writing back the reported 400 is not a no-op.
        /// </summary>
        public override double Width
        {
            get => _width == 0 ? _textController.ActualWidth : _width * Scale;
            set
            {
                if (_width.Equals(value)) { return; }

                _width = value;
                _textController.Width = value;
                UpdateLocation();
            }
        }

        public override double Height
        {
            get => _height == 0 ? _textController.ActualHeight : _height * Scale;
            set
            {
                if (_height.Equals(value)) { return; }

                _height = value;
                _textController.Height = value;
                UpdateLocation();
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even neighbour,
        /// so 12.5 becomes 12. When both the actual size and Width are zero, this reports 0.
        /// </summary>
        public override int NaturalWidth =>
            // If ActualWidth is 0 or NaN (because scaled to 0), use Width value
            double.IsNaN(_textController.ActualWidth) || _textController.ActualWidth == 0 ?
                double.IsNaN(Width) ? 0 : Convert.ToInt32(Width) :
                Convert.ToInt32(_textController.ActualWidth);


        /// <summary>
        /// Same fallback as NaturalWidth, applied to heights.
        /// </summary>
        public override int NaturalHeight =>
            double.IsNaN(_textController.ActualHeight) || _textController.ActualHeight == 0 ?
                double.IsNaN(Height) ? 0 : Convert.ToInt32(Height) :
                Convert.ToInt32(_textController.ActualHeight);

        public override SpriteType SpriteType => Sprites.SpriteType.Text;

        public TextAlignment TextAlignment
        {
            get => _textController.Alignment;
            set
            {
                _textController.Alignment = value;
                SetText(GetText());
            }
        }

        /// <summary>
        /// Fits to the current Width, so the text never grows past its present box.
        /// </summary>
        public double FitTextToWidth()
        {
            return FitTextToWidth(Width);
        }

        /// <summary>
        /// Pads three spaces on each side and measures from index 1 to Length-1, both inside the
        /// padding. The unscaled size drops by 1 until that span fits the width and both points
        /// share a line. For "Hi" the padded text has length 8, so positions 1 and 7 are compared.
        /// The result is the scaled FontSize.
        /// </summary>
        public double FitTextToWidth(double width)
        {
            // pad string with spaces to get letter calculation right
            var originalText = GetText();
            SetText("   " + originalText + "   ");

            var firstCharacterPoint = ConvertPositionToLocation(1);
            var lastCharacterPoint = ConvertPositionToLocation(GetText().Length - 1);

            var originalFontSize = _fontSize;

            // A last point lower than the first one means the padded text wrapped onto another
            // line, which also counts as not fitting.
            while ((lastCharacterPoint.X - firstCharacterPoint.X > width || lastCharacterPoint.Y > firstCharacterPoint.Y) && FontSize > 0)
            {
                FontSize = _fontSize - 1;
                firstCharacterPoint = ConvertPositionToLocation(1);
                lastCharacterPoint = ConvertPositionToLocation(GetText().Length - 1);
            }

            // If shrinking reached zero without fitting, the original size is restored rather than
            // leaving the text invisible.
            if (FontSize <= 0)
            {
                FontSize = originalFontSize;
            }

            SetText(originalText);
            // Set after the text is restored, so the final wrap uses the real text at the target
            // width.
            Width = width;

            return FontSize;
        }

        /// <summary>
        /// Shrinks the unscaled size by 1 until NaturalHeight is at most height, and restores the
        /// original size if it reaches zero; returns the scaled FontSize.
        /// </summary>
        public double FitTextToHeight(double height)
        {
            var originalFontSize = _fontSize;
            while (NaturalHeight > height && FontSize > 0)
            {
                FontSize = _fontSize - 1;
            }

            if (FontSize <= 0)
            {
                FontSize = originalFontSize;
            }

            return FontSize;
        }

        public VerticalContentAlignment VerticalContentAlignment
        {
            get => _textController.VerticalContentAlignment;
            set
            {
                _textController.VerticalContentAlignment = value;
                SetText(GetText());
            }
        }

        public bool WordWrap
        {
            get => _wordWrap;
            set
            {
                if (_wordWrap == value) { return; }

                _wordWrap = value;
                _textController.WordWrap = value;
                SetText(GetText());
            }
        }

        public bool IsWrapped => _textController.IsWrapped;

        #endregion

        #region Custom Alignment

        /// <summary>
        /// Fills the parent's box from its origin and lets the controller center the text inside
        /// that box, instead of moving the sprite.
        /// </summary>
        public void CenterOnParent()
        {
            if (ParentSprite != null)
            {
                Location = new Point(0, 0);

                Width = ParentSprite.Width;
                Height = ParentSprite.Height;

                TextAlignment = TextAlignment.Center;
                VerticalContentAlignment = VerticalContentAlignment.Center;
            }
        }

        /// <summary>
        /// Narrows the width only when the text plus both margins is wider than the parent. With
        /// parent 300, margin 20 and natural width 280, 320 &gt; 300, so Width becomes 260. The
        /// sprite is then placed so that its natural width is centered.
        /// </summary>
        public void CenterAndLeftJustifyOnParent(uint minMargin = 0)
        {
            if (ParentSprite != null)
            {
                WordWrap = true;

                Height = ParentSprite.Height;

                // Text must be centered vertically
                VerticalContentAlignment = VerticalContentAlignment.Center;

                // Text must be left-justified
                TextAlignment = TextAlignment.Left;

                if (NaturalWidth + minMargin * 2 > ParentSprite.Width)
                {
                    // When the margins alone exceed the parent, no margin is possible, so the text
                    // is only clamped to the parent width.
                    if (ParentSprite.Width < minMargin * 2)
                    {
                        Logger.DebugFormat("CenterAndLeftJustifyOnParent: Margin too big. Not possible to give the text a margin on both sides of {0} with a parent sprite width of {1}", minMargin, ParentSprite.Width);
                        if (NaturalWidth > ParentSprite.Width)
                        {
                            Width = ParentSprite.Width;
                        }
                    }
                    else
                    {
                        Width = ParentSprite.Width - minMargin * 2;
                    }
                }

                // Text must be centered on the ParentSprite
                var halfParentWidth = ParentSprite.Width / 2;
                // Divides by 2.0 because NaturalWidth is an int and integer division would drop
                // the half pixel.
                var halfTextWidth = NaturalWidth / 2.0;
                var xCentered = halfParentWidth - halfTextWidth;
                Location = new Point(xCentered, 0);
            }
        }

        #endregion

        #region Custom Center Alignment

        /// <summary>
        /// Changes only the alignments, not the box size or location.
        /// </summary>
        public void Center()
        {
            TextAlignment = TextAlignment.Center;
            VerticalContentAlignment = VerticalContentAlignment.Center;
        }

        #endregion

        #region ISprite implementation
        /// <summary>
        /// Stores the requested point and places the native object at that point plus the
        /// controller's alignment offsets. This is why anything that changes those offsets
        /// reassigns Location.
        /// </summary>
        public override Point Location
        {
            get => _location;
            set
            {
                _location = value;

                // Location refers to the actual reg point of the text and not the reg point that the caller set (if any).
                // If the reg point is different than the actual reg point, then the text will not be placed in the requested location from the caller's perspective.

                var xOffset = _textController == null ? 0 : _textController.XAlignmentOffset;
                // The null checks let the setter run before the controller field is assigned.
                var yOffset = _textController == null ? 0 : _textController.YAlignmentOffset;
                var actualLocation = new Point(_location.X + xOffset, _location.Y + yOffset);

                // Keeps the current z so only x and y move.
                SpriteController.LocalPosition = Translator.LocationToNative(actualLocation, RegPoint, SpriteController.LocalPosition.z, ParentSprite);
            }
        }

        public double XAlignmentOffset =>_textController.XAlignmentOffset;

        public double YAlignmentOffset => _textController.YAlignmentOffset;

        /// <summary>
        /// Reassigns the stored location so the new reg point takes effect at once.
        /// </summary>
        public override Point RegPoint
        {
            get => _regPoint;
            set
            {
                _regPoint = value;

                Location = _location;
            }
        }

        /// <summary>
        /// Also rewrites the alpha of the stored color. 0.5 gives (int)127.5 = 127. Because
        /// SetColor replaces the controller color, a whole-text highlight or gray set through that
        /// color is replaced too.
        /// </summary>
        public override double Opacity
        {
            set
            {
                base.Opacity = value;

                var adjustmentColor = new Color(_color.R, _color.G, _color.B, (int)(value * 255.0));

                SetColor(adjustmentColor);
            }
        }

        #endregion;

        #region Jig

        /// <summary>
        /// Enlarges by a fixed 7.5 percent; StopJig sets the scale back to exactly 1, not to any
        /// earlier value.
        /// </summary>
        protected override void StartJig() { SpriteController.LocalScale = new UnityEngine.Vector3(1.075f, 1.075f, 1.075f); }

        protected override void StopJig() { SpriteController.LocalScale = new UnityEngine.Vector3(1, 1, 1); }

        #region Text

        public string GetText() => _text;

        /// <summary>GetTextMeshText
        /// This property returns the actual text being rendered on screen as set in the controller.
        /// This is useful in the editor to test if the text is highlighted or not.
        /// </summary>
        /// <param name="includeFormatting">if true, includes all formatting, e.g. highlighting (formatting). If false, color changes as a result of highlighting do not show up in the resulting string. Defaults to false.</param>
        /// <returns>The text being applied, as a string, to the control.</returns>
        public string GetTextMeshText(bool includeFormatting = false)
        {
            // Formatted text is only available from a UnityTextController; any other controller
            // returns plain text even when formatting is asked for.
            if (includeFormatting && _textController is UnityTextController textController)
            {
                return textController.FormattedText;
            }
            else
            {
                return _textController.Text;
            }
        }

        public void SetText(string text)
        {
            // A null text is ignored and the previous text stays.
            if (text == null) { return; }

            // Names the controller's object after the text so it can be recognised; an empty text
            // gets a placeholder name.
            _textController.Name = "Sprite_" + (text == string.Empty ? "[Empty Text]" : text);
            _text = text;
            _textController.Text = text;

            // Runs last because new text can change the alignment offsets that Location adds.
            UpdateLocation();
        }

        /// <summary>
        /// Assigning Location to itself runs the setter again and recomputes the native position
        /// with the current offsets.
        /// </summary>
        private void UpdateLocation()
        {
            // Location update creates the effect of updating the location of the reg point,
            // which make sure the text stays where we want since the alignment offset may be updated.

            Location = Location;
        }
        #endregion

        #region Foreground Color

        /// <summary>
        /// Alpha defaults to fully opaque.
        /// </summary>
        public void SetColor(int r, int g, int b, int a = 0xFF)
        {
            _foregroundColor = new Color(r, g, b, a);

            SetColorImpl(_foregroundColor);
        }

        public override void SetColor(Color color)
        {
            _foregroundColor = color;

            SetColorImpl(color);
        }

        /// <summary>
        /// _color is what _Unhighlight and _Ungray restore, so every foreground change goes through
        /// here.
        /// </summary>
        private void SetColorImpl(Color color)
        {
            _color = color;
            _textController.Color = _color;
        }

        #endregion

        #region Highlight Color

        public Color GetHighlightColor() => _highlightColor;

        public Color GetGrayColor() => _grayColor;

        /// <summary>
        /// Values are cast to byte, so out-of-range input wraps, for example 256 becomes 0. This
        /// only stores the color and does not recolor text that is already highlighted.
        /// </summary>
        public void SetHighlightColor(int r, int g, int b)
        {
            _highlightColor = new Color { R = (byte)r, G = (byte)g, B = (byte)b, A = 0xFF };
        }

        public void SetHighlightColor(Color color)
        {
            _highlightColor = color;
        }

        #endregion

        /// <summary>
        /// Colors the given occurrence with the current highlight color; the matching rules are the
        /// controller's.
        /// </summary>
        public bool HighlightText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, bool allowTrailingColons = true, int startIndex = 0)
        {
            return _textController.ColorizeSubText(word, occurrence, _highlightColor, ignoreCase, wholeWordOnly, allowTrailingColons, startIndex);
        }

        public bool HighlightSubstring(int startIndex, int length)
        {
            if (startIndex < 0 || startIndex >= GetText().Length)
            {
                return false;
            }

            if (length < 0 || startIndex + length > GetText().Length)
            {
                return false;
            }

            // After the range checks above, the substring always lies inside the text, so the
            // occurrence search below always finds it.
            var substring = GetText().Substring(startIndex, length);

            // Ranges with leading or trailing whitespace are rejected, so " a" returns false.
            if (substring != substring.Trim())
            {
                return false;
            }

            // Counts which occurrence of the substring begins at startIndex. For text "a b a" with
            // startIndex 4 and substring "a", the first search finds index 0 (ndx becomes 1,
            // occurrence 1), and the second finds index 4 (ndx becomes 5, occurrence 2). Then ndx
            // is past 4, so occurrence 2 is highlighted.
            var occurrence = 0;
            // The search is ordinal and case-sensitive and restarts one past each match's start,
            // so overlapping matches are counted too.
            var ndx = 0;
            do
            {
                ndx = GetText().IndexOf(substring, ndx, StringComparison.Ordinal);
                ndx++;
                occurrence++;
            } while (ndx <= startIndex);

            // wholeWordOnly is false so a range inside a word can still be matched.
            return HighlightText(substring, occurrence, wholeWordOnly: false);
        }

        /// <summary>
        /// Sets the font size of the characters from startIndex for length characters, with the
        /// same range rules as HighlightSubstring: the range is found again as an occurrence of its
        /// text, and may lie inside a word.
        /// </summary>
        public bool ChangeFontSizeForSubstring(int startIndex, int length, int size)
        {
            if (startIndex < 0 || startIndex >= GetText().Length)
            {
                return false;
            }

            if (length < 0 || startIndex + length > GetText().Length)
            {
                return false;
            }

            var substring = GetText().Substring(startIndex, length);

            if (substring != substring.Trim())
            {
                return false;
            }

            // Counts occurrences the same way as HighlightSubstring, so the controller is told
            // which repeat of the substring to size.
            var occurrence = 0;
            var ndx = 0;
            do
            {
                ndx = GetText().IndexOf(substring, ndx, StringComparison.Ordinal);
                ndx++;
                occurrence++;
            } while (ndx <= startIndex);

            return _textController.SizeSubText(substring, occurrence, size, wholeWordOnly: false);
        }

        /// <summary>
        /// No color is passed, so the controller decides which coloring on that occurrence is
        /// removed.
        /// </summary>
        public bool UnHighlightText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0)
        {
            return _textController.DeColorizeSubText(word, occurrence, ignoreCase, wholeWordOnly, startIndex);
        }

        public bool IsTextHighlighted(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0)
        {
            return _textController.IsColored(word, occurrence, _highlightColor, ignoreCase, wholeWordOnly, startIndex);
        }

        public void UnHighlightAllText()
        {
            _textController.DeColorizeAllText();
        }
        
        public void HighlightAllText()
        {
            _textController.ColorizeAllText(_highlightColor);
        }
        
        /// <summary>
        /// Uses the controller's defaults for whole-word matching and start index.
        /// </summary>
        public bool GrayText(string word, int occurrence, bool ignoreCase = false)
        {
            return _textController.ColorizeSubText(word, occurrence, _grayColor, ignoreCase);
        }

        public bool UnGrayText(string word, int occurrence, bool ignoreCase = false)
        {
            return _textController.DeColorizeSubText(word, occurrence, ignoreCase);
        }
        
        public bool IsBolded(string word, int occurrence, bool ignoreCase = false)
        {
            return _textController.IsBolded(word, occurrence, ignoreCase);
        }

        public bool BoldText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            return _textController.BoldSubText(word, occurrence, ignoreCase, wholeWordOnly);
        }

        public bool UnBoldText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            return _textController.UnBoldSubText(word, occurrence, ignoreCase, wholeWordOnly);
        }

        public void BoldAllText()
        {
            _textController.BoldAllText();
        }

        public void UnBoldAllText()
        {
            _textController.UnBoldAllText();
        }

        public bool SizeText(string word, int occurrence, int size, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            return _textController.SizeSubText(word, occurrence, size, ignoreCase, wholeWordOnly);
        }

        public bool UnSizeText(string word, int occurrence)
        {
            return _textController.DeSizeSubText(word, occurrence);
        }

        public bool UnderlineText(string word, int occurrence)
        {
            return _textController.UnderlineText(word, occurrence);
        }
        
        public bool UnderlineText(string word, int occurrence, Color underlineColor)
        {
            return _textController.UnderlineText(word, occurrence, underlineColor);
        }
        
        public bool DeUnderlineText(string word, int occurrence)
        {
            return _textController.DeUnderlineText(word, occurrence);
        }

        /// <summary>
        /// Undoes HideWord by removing the coloring that made the word transparent.
        /// </summary>
        public bool ShowWord(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0, bool includePunctuation = false)
        {
            return _textController.DeColorizeSubText(word, occurrence, ignoreCase, wholeWordOnly, startIndex, includePunctuation);
        }

        /// <summary>
        /// Shows the first occurrence of the word at or after startIndex. With softFail a word that
        /// cannot be shown just returns false; without it, that throws.
        /// </summary>
        public bool ShowWord(string word, bool softFail, int startIndex = 0)
        {
            // Always asks for occurrence 1, searched from startIndex.
            var shown = ShowWord(word, 1, startIndex: startIndex);
            if (!shown && !softFail)
            {
                throw new ArgumentException(string.Format("Could not show word \"{0}\" at or after index {1}.", word, startIndex), "word");
            }
            return shown;
        }

        /// <summary>
        /// Copies the controller's current color, sets its alpha to 0 and colors the word with it,
        /// so the word is drawn fully transparent.
        /// </summary>
        public bool HideWord(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true, bool allowTrailingColons = true, int startIndex = 0)
        {
            var transparentColor = _textController.Color;
            transparentColor.A = 0;
            return _textController.ColorizeSubText(word, occurrence, transparentColor, ignoreCase, wholeWordOnly, allowTrailingColons, startIndex);
        }

        public bool IsWordEnabled(string word, int occurrence, bool ignoreCase = false)
        {
            return !IsWordDisabled(word, occurrence, ignoreCase);
        }

        /// <summary>
        /// With ignoreCase only the search word is lowercased; stored entries are compared as they
        /// are, so matching depends on the stored words being lowercase.
        /// </summary>
        private bool IsWordDisabled(string word, int occurrence, bool ignoreCase = false)
        {
            if (_disabledWords.Count == 0)
            {
                return false;
            }

            var wordToFind = ignoreCase ? word.ToLowerInvariant() : word;
            return _disabledWords
                .Where(disabledWord => disabledWord.Word == wordToFind)
                .Any(disabledWord => disabledWord.Occurrence == occurrence);
        }

        /// <summary>
        /// Only words whose own per-word occurrence equals the requested number are added. If a
        /// search for "the cat" returns the(3) and cat(2), then DisableWord("the cat", 2) adds only
        /// cat(2).
        /// </summary>
        public bool DisableWord(string word, int occurrence)
        {
            var disabled = false;
            var wordOccurrences = GetOccurrencesForWordsInPhrase(word, occurrence);
            foreach (var wordOccurrence in wordOccurrences)
            {
                if (wordOccurrence.Occurrence == occurrence)
                {
                    _disabledWords.Add(wordOccurrence);
                    disabled = true;
                }
            }

            return disabled;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Returning right after Remove ends the loop before
        /// the changed list is enumerated again.
        /// </summary>
        public bool EnableWord(string word, int occurrence)
        {
            if (_disabledWords.Count == 0)
            {
                return false;
            }

            foreach (var disabledWord in _disabledWords)
            {
                if (disabledWord.Word == word && disabledWord.Occurrence == occurrence)
                {
                    _disabledWords.Remove(disabledWord);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each key is searched again as a one-word phrase; words that start with punctuation are
        /// skipped by that search.
        /// </summary>
        public void DisableAllWords()
        {
            var occurrenceDict = GetWordOccurenceBounds();
            foreach (var item in occurrenceDict)
            {
                DisableWord(item.Key.Word, item.Key.Occurrence);
            }
        }

        public void EnableAllWords()
        {
            _disabledWords.Clear();
        }

        public void SetGrayColor(int r, int g, int b)
        {
            _grayColor = new Color { R = (byte)r, G = (byte)g, B = (byte)b, A = 0xFF };
        }

        public void SetGrayColor(Color color)
        {
            _grayColor = color;
        }

        public string GetBoldedPhraseFromSubstring(string substring, int occurrence)
        {
            return _textController.GetBoldedPhraseFromSubstring(substring, occurrence);
        }

        #endregion

        #region Methods inherited

        /// <summary>
        /// Walks the controller's word keys in enumeration order and looks for a run of consecutive
        /// keys equal to the lowercased phrase words. Suppose the keys come as the(1) cat(1) the(2)
        /// dog(1) the(3) cat(2). Then "the cat" occurrence 1 returns the(1) and cat(1), and
        /// occurrence 2 returns the(3) and cat(2). If the occurrence is never reached, the result
        /// holds only whatever unfinished match is left, often nothing.
        /// </summary>
        public List<WordOccurrence> GetOccurrencesForWordsInPhrase(string phrase, int occurrence, bool includePunctuation = false)
        {
            var subPhraseSplit = includePunctuation ? phrase.ToLower().SplitSentenceWithWhitespace().Where(x => !string.IsNullOrEmpty(x.Trim())).ToArray() : phrase.ToLower().SplitWords();
            var subPhraseResults = new List<WordOccurrence>();
            // Keys with empty words are dropped, and so are keys starting with punctuation unless
            // includePunctuation is set.
            var wordOccurrenceKeys = _textController.WordOccurrenceBounds.Keys.Where(occ => occ.Word.Length >= 1 && (includePunctuation || !char.IsPunctuation(occ.Word[0]))).ToList();

            var subPhraseIndex = 0;
            var currentOccurrence = 0;

            //find all the occurrences
            foreach (var wordOccurrence in wordOccurrenceKeys)
            {
                // subPhraseIndex stays below the phrase length here, because it is reset or the
                // loop breaks as soon as a full match is collected.
                if (wordOccurrence.Word == subPhraseSplit[subPhraseIndex])
                {
                    subPhraseResults.Add(wordOccurrence);
                    subPhraseIndex++;
                }
                else if (subPhraseIndex != 0)
                {
                    //We were in progress
                    subPhraseIndex = 0;
                    subPhraseResults.Clear();

                    //The current word may start a new match
                    if (wordOccurrence.Word == subPhraseSplit[0])
                    {
                        subPhraseResults.Add(wordOccurrence);
                        subPhraseIndex++;
                    }
                }

                //If we just found a match
                if (subPhraseResults.Count == subPhraseSplit.Length)
                {
                    currentOccurrence++;
                    //If this is the requested occurrence, nothing else to do, break out.
                    if (currentOccurrence == occurrence)
                    {   
                        //Return the results
                        break;
                    }

                    // A full match that is not the requested one is dropped so counting can
                    // continue.
                    subPhraseIndex = 0;
                    subPhraseResults.Clear();
                }
            }
            return subPhraseResults;
        }

        public WordBounds GetWordOccurenceBounds()
        {
            return _textController.WordOccurrenceBounds;
        }

        /// <summary>
        /// Finds the word under the point and then walks _text for its Instance-th match, each
        /// search starting one past the previous one. For "to be or not to be" with "be" instance
        /// 2, the searches give 3 and then 16. With no word found, Instance is -1, the loop does
        /// not run and 0 is returned.
        /// </summary>
        public int ConvertLocationToPosition(Point point)
        {
            var textInstance = GetTextInstanceAtPoint(point);
            var index = 0;
            for (var i = 0; i < textInstance.Instance; i++)
            {
                // After a failed search (index -1) the next search starts from 0 again.
                var start = i == 0 || index < 0 ? 0 : Math.Min(index + 1, _text.Length);
                index = _text.IndexOf(textInstance.Text, start);
            }

            return index;
        }

        public TextInstance GetTextInstanceAtPoint(Point point)
        {
            // Subtracts the sprite's screen position so the controller receives a point relative
            // to the text.
            var wordAtPoint = _textController.GetWordAtPoint(point.Subtract(new Point(ScreenX, ScreenY)));
            return new TextInstance
                   {
                       Text = wordAtPoint.Word != null ? wordAtPoint.Word : string.Empty,
                       Instance = wordAtPoint.Occurrence > 0 ? wordAtPoint.Occurrence : -1,
                       WholeInstance = wordAtPoint.Occurrence > 0 ? wordAtPoint.Occurrence : -1
                   };
        }

        public Point ConvertPositionToLocation(int index)
        {
            return _textController.GetPointAtIndex(index);
        }

        public int ConvertLocationToCharacterPosition(Point relativeLocation)
        {
            return _textController.GetIndexAtPoint(relativeLocation);
        }

        /// <summary>
        /// Disposes the previous debug rectangles, then draws one translucent, randomly colored
        /// rectangle over each word's first character, stretched by the second character's width.
        /// It raises this sprite to ZIndex 999 and puts each rectangle one below it.
        /// </summary>
        public void DebugTextPositions(Sprite parent)
        {
            var rander = new Random();

            //Build the list if it was null
            if (_rects == null) { _rects = new List<IRectangleSprite>(); }

            //Destroy all the child rects
            foreach (var rect in _rects) { rect.Dispose(); }

            _rects.Clear();

            foreach (var occurrence in _textController.WordOccurrenceBounds)
            {
                var rect = _factory.Create(parent);
                rect.Location = new Point(occurrence.Value.First().X, occurrence.Value.First().Y);
                rect.Width = occurrence.Value.First().Width;
                if (occurrence.Value.Count > 1)
                {
                    rect.Width += occurrence.Value.Skip(1).Take(1).First().Width; //Hack to make sure the blocks surround the characters rather than hide them, I don't trust the Rect math anymore.
                }
                rect.Height = occurrence.Value.First().Height;
                rect.SetColor(new Color(rander.Next(25, 255), rander.Next(25, 255), rander.Next(25, 255), 0x7F));
                ZIndex = 999;
                rect.ZIndex = ZIndex - 1;

                _rects.Add(rect);
            }
        }

        public Rect[] GetTextRects(string text, int occurrence, int startIndex, bool ignoreCase = false)
        {
            return _textController.GetTextRects(text, occurrence, startIndex, ignoreCase);
        }

        public void DebugTextHeight()
        {
            // The rectangle is not stored, so this class never disposes it. Its height is reduced
            // by FontSize / 2.5, for example by 10 at size 25.
            var rander = new Random();

            var rect = _factory.Create(null);
            rect.Location = new Point(ScreenX, ScreenY);
            rect.Width = _textController.ActualWidth;
            rect.Height = _textController.ActualHeight - (FontSize / 2.5);
            rect.SetColor(new Color(rander.Next(25, 255), rander.Next(25, 255), rander.Next(25, 255)));
            rect.ZIndex = ZIndex - 1;
        }

        #endregion

        #region Methods required

        /// <summary>
        /// Changing this changes what FontSize, Width and Height report, because their getters
        /// multiply stored values by it.
        /// </summary>
        public double Scale
        {
            get => _textController.Scale;
            set => _textController.Scale = value;
        }

        /// <summary>
        /// Writes both sizes directly, without the equality guards of Width and Height. Location is
        /// reapplied only through SetText when updateText is true.
        /// </summary>
        public void SetDimensions(double width, double height, bool updateText = true)
        {
            _width = width;
            _textController.Width = _width;
            _height = height;
            _textController.Height = _height;

            if (updateText) { SetText(GetText()); }
        }

        #endregion

        #region Resize

        /// <summary>
        /// Converts milliseconds to seconds for the tween, which runs from the current Scale to the
        /// target and writes each step straight to the controller.
        /// </summary>
        public virtual WaitEvent ScaleTo(double scale, float milliseconds, EaseType easeType = EaseType.linear)
        {
            IsResized = true;
            
            ScaleTween = TweenFactory.CreateResizeTween(
                                _textController, 
                                (newValue) => { _textController.Scale = (float)newValue; }, 
                                milliseconds / 1000, 
                                Scale, 
                                scale, 
                                easeType);

            return ScaleTween.BeginAndWait();
        }

        protected override void OnResizeCompleted(object sender, EventArgs eventArgs)
        {
            // The tween is disposed before the base handler runs.
            if (ScaleTween != null) { ScaleTween.Dispose(); }

            base.OnResizeCompleted(sender, eventArgs);
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// WHOLE_TEXT uses the layout box at Location minus RegPoint. LETTERS_ONLY uses the natural
        /// size at the controller's local position. Any other value gives a zero-sized rect at the
        /// parent offset. Sizes are truncated by the int casts.
        /// </summary>
        public override Rect ScreenRect
        {
            get
            {
                var nativePt = _textController.LocalPosition.ToPoint(ParentSprite == null);

                int actualWidth, actualHeight;
                double actualX, actualY;

                switch (PressEventRegionType)
                {
                    case TextPressEventRegionType.WHOLE_TEXT:
                        actualWidth = (int)Width;
                        actualHeight = (int)Height;
                        actualX = (Location.X - RegPoint.X);
                        actualY = (Location.Y - RegPoint.Y);
                        break;
                    case TextPressEventRegionType.LETTERS_ONLY:
                        actualWidth = NaturalWidth;
                        actualHeight = NaturalHeight;
                        actualX = nativePt.X;
                        actualY = nativePt.Y;
                        break;
                    default:
                        actualWidth = actualHeight = 0;
                        actualX = actualY = 0;
                        break;
                }

                return new Rect(OffsetFromParentsX + actualX, OffsetFromParentsY + actualY, actualWidth, actualHeight);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Flashing is stopped only on explicit disposal, not on the finalizer path.
                if (disposing && IsFlashing) { this.StopFlashing(); }

                // Set before base.Dispose, so a call made again during base disposal does nothing.
                _disposed = true;

                base.Dispose(disposing);
            }
        }

        #endregion

        public IEffect HighlightEffect { get; set; }
        /// <summary>
        /// Also true when any part of the formatted text carries the highlight color as hex, so a
        /// single highlighted word makes the whole sprite count as highlighted.
        /// </summary>
        public bool IsHighlighted => _textController.Color == _highlightColor || GetTextMeshText(true).Contains(_highlightColor.ToHexColor());

        public bool IsFlashing
        {
            get => ((IHighlightable)this).IsFlashing;
            set => ((IHighlightable)this).IsFlashing = value;
        }

        public IEffect GrayEffect { get; set; }
        /// <summary>
        /// Follows the same rule as IsHighlighted, using the gray color.
        /// </summary>
        public bool IsGrayed => _textController.Color == _grayColor || GetTextMeshText(true).Contains(_grayColor.ToHexColor());

        public bool IsTextGrayed(string word, int occurrence)
        {
            return _textController.IsColored(word, occurrence, _grayColor);
        }

        public bool IsBlinking { get; set; }
        public bool IsOnBlink { get; set; }
        public Action<bool> BlinkAction { get; set; }

        public void AddToBlinkManager()
        {
            _blinkManager.StartBlinking(this);
        }

        public void RemoveFromBlinkManager()
        {
            _blinkManager.StopBlinking(this);
        }

        public void SetDefaultBlinkAction()
        {
            // The sprite is hidden while the blink flag is true and shown while it is false.
            BlinkAction = (b) => { Visible = !b; };
        }

        #region Backdrop Highlights

        /// <summary>
        /// Used when BackdropHighlight is called without a color.
        /// </summary>
        public Color BackdropHighlightColor
        {
            get => _backdropHighlightColor;
            set { _backdropHighlightColor = value; }
        }

        public bool BackdropHighlight(string phrase, int occurrence, Color color = default(Color))
        {
            return BackdropHighlight(new WordOccurrence(phrase, occurrence), color);
        }

        public bool BackdropHighlight(WordOccurrence occurrence, Color color = default(Color))
        {
            // Returns false if this exact phrase occurrence already has a backdrop, so it is never
            // drawn twice.
            if (IsBackdropHighlighted(occurrence)) { return false; }

            // Punctuation is included so the backdrop covers it as well.
            var wordOccurrences = GetOccurrencesForWordsInPhrase(occurrence.Word, occurrence.Occurrence, includePunctuation: true);
            var characterBounds = GetWordOccurenceBounds();
            var lineRects = new List<Rect>();
            var accumulatedLineRect = new Rect();
            foreach (var wordOccurrence in wordOccurrences)
            {
                characterBounds.TryGetValue(wordOccurrence, out List<Rect> rectList);
                foreach (var rect in rectList)
                {
                    if (accumulatedLineRect == default(Rect))
                    {
                        // Each line rectangle is made one unit taller than the character height.
                        accumulatedLineRect = new Rect(rect.X, rect.Y, rect.Width, rect.Height + 1);
                    }
                    else if (rect.Y > accumulatedLineRect.Y + 0.1)
                    {
                        lineRects.Add(accumulatedLineRect);
                        accumulatedLineRect = new Rect(rect.X, rect.Y, rect.Width, rect.Height + 1);
                    }
                    else
                    {
                        accumulatedLineRect.Width = rect.Right - accumulatedLineRect.Left;
                    }
                }
            }

            // The last open line is added after the loop; when no characters were found it is the
            // default rect, which the filter below drops.
            lineRects.Add(accumulatedLineRect);

            var backdropHighlightRects = new List<IRectangleSprite>();
            foreach (var rect in lineRects.Where(x => x != default(Rect))
                                          .Select(x => _factory.Create(x, this)))
            {
                // Drawn as a child of this sprite below its text, so the letters stay readable.
                rect.ZIndex = -1;
                rect.SetColor(color == default(Color) ? _backdropHighlightColor : color);
                // The key is only created when a rectangle exists, so an occurrence that produced
                // no rectangles is not recorded as highlighted.
                if (!_backdropHighlights.ContainsKey(occurrence))
                {
                    _backdropHighlights.Add(occurrence, new List<IRectangleSprite>());
                }

                _backdropHighlights[occurrence].Add(rect);
                backdropHighlightRects.Add(rect);
            }

            return backdropHighlightRects.Any();
        }

        public void BackdropHighlightAll(Color color = default(Color))
        {
            // Clears every backdrop first, then covers the whole text as one phrase under the key
            // (_text, 1).
            BackdropUnhighlightAll();
            BackdropHighlight(_text, 1, color);
        }

        public bool IsBackdropHighlighted(string phrase, int occurrence)
        {
            return IsBackdropHighlighted(new WordOccurrence(phrase, occurrence));
        }

        public bool IsBackdropHighlighted(WordOccurrence occurrence)
        {
            return _backdropHighlights.ContainsKey(occurrence);
        }

        public bool IsBackdropHighlightedAll()
        {
            // True only for the key that BackdropHighlightAll creates, or for the same whole-text
            // phrase highlighted directly.
            return IsBackdropHighlighted(_text, 1);
        }

        public bool BackdropUnhighlight(string phrase, int occurrence)
        {
            return BackdropUnhighlight(new WordOccurrence(phrase, occurrence));
        }

        public bool BackdropUnhighlight(WordOccurrence occurrence)
        {
            if (_backdropHighlights.ContainsKey(occurrence))
            {
                // Disposes the rectangle sprites before the key is removed, so no orphaned
                // rectangles stay on screen.
                _backdropHighlights[occurrence].ForEach(x => x.SafeDispose());
                _backdropHighlights.Remove(occurrence);
                return true;
            }

            return false;
        }

        public void BackdropUnhighlightAll()
        {
            // The keys are copied first because BackdropUnhighlight removes entries from the
            // dictionary during the loop.
            var wordOccurrences = _backdropHighlights.Keys.ToList();
            wordOccurrences.ForEach(x => BackdropUnhighlight(x));
        }

        public bool ShowBackdropHighlight(string phrase, int occurrence)
        {
            return ShowBackdropHighlight(new WordOccurrence(phrase, occurrence));
        }

        public bool ShowBackdropHighlight(WordOccurrence occurrence)
        {
            if (_backdropHighlights.ContainsKey(occurrence))
            {
                // Changes anything only when every rectangle is hidden; a mix of shown and hidden
                // returns false and stays as it is.
                if (_backdropHighlights[occurrence].All(x => !x.Visible))
                {
                    _backdropHighlights[occurrence].ForEach(x => x.Visible = true);
                    return true;
                }
            }

            return false;
        }

        public void ShowBackdropHighlightAll()
        {
            _backdropHighlights.SelectMany(x => x.Value)
                               .ToList()
                               .ForEach(x => x.Visible = true);
        }

        public bool IsBackdropHighlightVisible(string phrase, int occurrence)
        {
            return IsBackdropHighlightVisible(new WordOccurrence(phrase, occurrence));
        }

        public bool IsBackdropHighlightVisible(WordOccurrence occurrence)
        {
            // Requires every rectangle of the occurrence to be visible.
            return _backdropHighlights.ContainsKey(occurrence) && _backdropHighlights[occurrence].All(x => x.Visible);
        }

        public bool IsBackdropHighlightVisibleAll()
        {
            // False when there are no backdrops at all.
            return _backdropHighlights.Any() && _backdropHighlights.SelectMany(x => x.Value).All(x => x.Visible);
        }

        public bool IsBackdropHighlightVisibleNone()
        {
            // True when there are no backdrops at all.
            return !_backdropHighlights.Any() || _backdropHighlights.SelectMany(x => x.Value).All(x => !x.Visible);
        }

        public bool HideBackdropHighlight(string phrase, int occurrence)
        {
            return HideBackdropHighlight(new WordOccurrence(phrase, occurrence));
        }

        public bool HideBackdropHighlight(WordOccurrence occurrence)
        {
            if (_backdropHighlights.ContainsKey(occurrence))
            {
                // Hides only when every rectangle is visible; otherwise it returns false and
                // nothing changes.
                if (_backdropHighlights[occurrence].All(x => x.Visible))
                {
                    _backdropHighlights[occurrence].ForEach(x => x.Visible = false);
                    return true;
                }
            }

            return false;
        }

        public void HideBackdropHighlightAll()
        {
            _backdropHighlights.SelectMany(x => x.Value)
                .ToList()
                .ForEach(x => x.Visible = false);
        }
        
        public void RecalculateBackdropHighlights()
        {
            // Keeps each occurrence's color from its first rectangle; every stored list has at
            // least one, since keys are only added together with a rectangle. The backdrops are
            // then rebuilt from the current character bounds, because rectangles are positioned
            // only when they are created.
            Dictionary<WordOccurrence, Color> copyOfHighlights = _backdropHighlights.ToDictionary(pair => pair.Key, pair => pair.Value.First().GetColor());
            BackdropUnhighlightAll();
            foreach (KeyValuePair<WordOccurrence, Color> data in copyOfHighlights)
            {
                BackdropHighlight(data.Key, data.Value);
            }
        }

        #endregion 
    }
}
