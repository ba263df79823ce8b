using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using UnityEngine;
using Color = QuaviTix.Color;
using Point = QuaviTix.Point;
using Rect = QuaviTix.Rect;
using Vector3 = UnityEngine.Vector3;
using Imagine.Interface.Primitives;
using Uniject.Impl;
using TextAlignment = QuaviTix.TextAlignment;

namespace Uniject.ActivityFramework
{
    public class UnityTextController : UnitySpriteController, ITextController
    {
        protected const float ORTHOGRAPHIC_CAMERA_CHARACTER_SIZE_RATIO = 5.02f;
        protected const int DEFAULT_FONT_SIZE = 24;
        protected const string PUNCUATIONS = ".,!?";

        private readonly IGameObjectFactory _gameObjectFactory;
        private readonly IFontFactory _fontFactory;
        protected readonly ITextMesh _textMesh;
        private readonly IMeshRenderer _renderer;
        private readonly ILazyRenderer _lazyRenderer;
        private readonly IApplication _application;
        private readonly UnityUnderlineTextHelper _underlineHelper;

        protected UnityLayoutTextHelper _layoutTextHelper;
        private string _nonWrappedHtmlString;
        protected TextLayout _layout;
        private HashSet<TextOccurrence> itemsToBeUnderlined;
        private FontFamily _fontFamily;
        private int _fontSize;
        private GameObjectBase _backgroundGameObject;
        private double _width;
        private double _height;
        private double _xAlignmentOffset;

        protected Color ForegroundColor = Colors.White;
        private Color _backgroundColor = new Color(0, 0, 0, 0);
        private double _scale = 1;

        /// <summary>
        /// This constructor assumes you have a child GameObject attached to it, containing
        /// a TextMesh Unity3D component and an MeshRenderer Unity3D component.
        /// </summary>
        public UnityTextController(
        IGameObjectFactory gameObjectFactory,
        IFontFactory fontFactory,
        ITweener tween,
        ILogger logger,
        IMaterialFactory materialFactory,
        IApplication application)
        : base(gameObjectFactory, tween, logger)
        {
            _gameObjectFactory = gameObjectFactory;
            _fontFactory = fontFactory;
            _application = application;
            _textMesh = GameObject.Component<ITextMesh>();
            _renderer = GameObject.Component<IMeshRenderer>();
            _lazyRenderer = GameObject.Component<ILazyRenderer>();
            _lazyRenderer.Render += RenderText;
            _layoutTextHelper = new UnityLayoutTextHelper(_textMesh, GameObject.Transform, application);

            _fontSize = DEFAULT_FONT_SIZE;
            SetFont(_fontFactory.Create(FontFamily.OpenSans.GetResourcePath()));

            _underlineHelper = new UnityUnderlineTextHelper(_gameObjectFactory, GameObject, materialFactory);
        }

        /// <summary>
        /// Text with formatting applied
        /// </summary>
        public string FormattedText { get; protected set; }

        /// <summary>
        /// Value indicating whether text has changed and therefore needs layout.
        /// </summary>
        protected bool IsDirty
        {
            get { return _lazyRenderer.IsDirty; }
            set { _lazyRenderer.IsDirty = value; }
        }

        private void SetFont(IFont font)
        {
            _textMesh.Font = font;
            _textMesh.FontSize = _fontSize * TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO;
            _textMesh.CharacterSize = ORTHOGRAPHIC_CAMERA_CHARACTER_SIZE_RATIO;
            _renderer.Material = _textMesh.Font.Material;
            _renderer.Material.SetShader("GUI/3dTextShader");
        }

        #region ITextController implementation

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            set
            {
                _fontFamily = value;
                SetFont(_fontFactory.Create(_fontFamily.GetResourcePath()));
            }
        }

        /// <summary>
        /// Controls the amount of vertical space between lines of text.
        /// </summary>
        public float LineSpacing
        {
            get
            {
                return _textMesh.LineSpacing;
            }

            set
            {
                _textMesh.LineSpacing = value;
            }
        }

        public int LineCount
        {
            get { return _layout.LineCount; }
        }

        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                _textMesh.FontSize = _fontSize * TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO;
                IsDirty = true;
            }
        }
        public override float ActualWidth
        {
            get { return _renderer.Bounds.size.x; }
        }

        public override float ActualHeight
        {
            get
            {
                // Ext widths are the bounds size as measured by the 3d camera, however
                // the text shrinks relative to the activity dimensions upon fitting. Also,
                // we cannot simply do a width*scale calculation because on computers with
                // small resolutions the gui perspective doesn't match the scale of the
                // activity coordinates. (Therefore it makes us use a window width/height.)
                return CalculateActualHeight();
            }
        }

        public TextAlignment Alignment
        {
            get { return _textMesh.Alignment.ConvertToActivityTextAlignment(); }
            set { _textMesh.Alignment = value.ConvertToUnityTextAlignment(); }
        }

        public VerticalContentAlignment VerticalContentAlignment { get; set; }

        public Color Color
        {
            get { return this.ForegroundColor; }
            set
            {
                ForegroundColor = value;
                UpdateText(FormattedText);
                _underlineHelper.MatchTextColor(ForegroundColor);
            }
        }
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }

            set
            {
                base.Visible = value;
                _underlineHelper.MatchTextVisibility(value);
            }
        }
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                // There seems to be strange filling effects on the plane when
                // this background color is set. Something about sprite tiling? The
                // same strange filling can be seen by toggling transparency amount
                // on the unity inspector at plane level. At plane level the same
                // option yield a complete filling as would be expected.
                _backgroundColor = value;
                if (_backgroundGameObject == null)
                {
                    _backgroundGameObject = _gameObjectFactory.Create(false);
                    _backgroundGameObject.Name = GameObject.Name + "_background";
                    _backgroundGameObject.Transform.Parent = GameObject.Transform;
                    // Z = 1 places the background plane behind the text mesh.
                    _backgroundGameObject.Transform.LocalPosition = new Vector3(0, 0, 1);

                    // The plane size is taken from the current render bounds, so setting the
                    // colour before the first layout sizes the background to the old text.
                    _backgroundGameObject.GetUtilities().AddSimplePlane((int) ActualWidth, (int) ActualHeight);
                    _backgroundGameObject.Renderer.Material.SetShader("Custom/ColorFillSprite");
                }
                else
                {
                    _backgroundGameObject.GetUtilities().ResizePlane((int) ActualWidth, (int) ActualHeight);
                }

                _backgroundGameObject.GetUtilities().SetPlaneColor(value.ToUnityColor());
            }
        }

        public bool IsWrapped
        {
            get
            {
                RenderIfDirty();
                return _layout.IsWrapped;
            }
        }

        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                IsDirty = true;
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
                IsDirty = true;
            }
        }

        public bool WordWrap { get; set; }

        public double XAlignmentOffset
        {
            get
            {
                RenderIfDirty();
                return _xAlignmentOffset;
            }
            set
            {
                // The layout is refreshed before the per-line offsets are overwritten, so a later
                // render resets every line back to the offsets computed by the layout.
                RenderIfDirty();
                _xAlignmentOffset = value;
                for (int i = 0; i < _layout.IndividualLineXAlignmentOffsets.Count; i++)
                {
                    _layout.IndividualLineXAlignmentOffsets[i] = value;
                }
            }
        }

        private void RenderIfDirty()
        {
            if (IsDirty)
            {
                RenderText();
            }

            // The dirty flag is cleared even when it was already false, so a render triggered
            // elsewhere is not repeated here.
            IsDirty = false;
        }

        public double YAlignmentOffset { get; set; }

        public string Text
        {
            get { return _textMesh.Text.StripHtmlFormatting(); }
            set
            {
                IsDirty = true;
                // Underline markers are parsed out first, and the remaining string is kept both as
                // the formatted text and as the unwrapped source for layout.
                FormattedText = _underlineHelper.ParseUnderlines(value, out itemsToBeUnderlined);
                _nonWrappedHtmlString = FormattedText;
            }
        }

        public override Vector3 LocalPosition
        {
            get
            {
                RenderIfDirty();
                return base.LocalPosition;
            }
            set
            {
                base.LocalPosition = value;
            }
        }

        /// <summary>
        /// Scale to resize text (text will render as desired w/ no aliasing issues).
        /// </summary>
        public double Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                LocalScale = new Vector3((float) value, (float) value);
                IsDirty = true;
            }
        }

        private void RenderText(object sender, EventArgs eventArgs)
        {
            RenderText();
        }

        private void RenderText()
        {
            bool shouldResetExtentsRotation = false;
            // Layout and bounds are measured while the object is counter-rotated to an unrotated
            // frame, so the extents are axis-aligned. Afterwards the local rotation is reset to
            // identity, not to its earlier value.
            if (this.GameObject.Transform.Rotation.x != 0 || this.GameObject.Transform.Rotation.y != 0 || this.GameObject.Transform.Rotation.z != 0)
            {
                this.GameObject.Transform.LocalRotation =
                    Quaternion.Euler(
                        -1 * this.GameObject.Transform.Rotation.eulerAngles.x,
                        -1 * this.GameObject.Transform.Rotation.eulerAngles.y,
                        -1 * this.GameObject.Transform.Rotation.eulerAngles.z);
                shouldResetExtentsRotation = true;
            }
            // Width and Height are multiplied by Scale because the words are measured from the
            // renderer's bounds, which LocalScale already shrinks or grows, so the layout box is
            // scaled the same way and the text keeps its line breaks at any Scale.
            _layout = _layoutTextHelper.Layout(
                _nonWrappedHtmlString,
                Width * Scale,
                Height * Scale,
                WordWrap,
                Alignment,
                VerticalContentAlignment);

            _xAlignmentOffset = _layout.XAlignmentOffset;
            YAlignmentOffset = _layout.YAlignmentOffset;

            // The order matters here: the mesh text must be updated before RecalculateWordBounds
            // reads _renderer.Bounds, and both must run before the underlines are placed from
            // WordBounds.
            UpdateText(_layout.FinalText);

            RecalculateWordBounds();

            _underlineHelper.PlaceUnderlines(
                itemsToBeUnderlined,
                _layoutTextHelper.WidthOfASpace,
                FormattedText,
                ForegroundColor,
                _layout.WordBounds,
                Visible);

            if (shouldResetExtentsRotation)
            {
                GameObject.Transform.LocalRotation = Quaternion.identity;
            }
        }

        protected virtual void RecalculateWordBounds()
        {
            var wordCount = new Dictionary<string, int>();
            var lineYPositions = GetOrderedLineYLocations();

            var heightWithoutExtraLineSpace = _renderer.Bounds.size.y.FixLineHeight(
                FontSize * TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO,
                TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO, LineSpacing, _application);
            // Every line is given an equal share of the measured height. When LineCount is 0, this
            // division by zero gives infinity or NaN.
            var lineHeight = heightWithoutExtraLineSpace / _layout.LineCount;

            // Size tags may resize the text well outside of the rendered font size, and the word bounds extracted from the font system
            // will not reflect this yet. Therefore we will manually apply a size difference if a tag dectects bigger text further below.
            var largestFontSize = _layoutTextHelper.GetLargestFontSize(FormattedText);
            if (largestFontSize > _textMesh.FontSize)
            {
                var adjustment = 0d;
                // A quarter of the gap between the largest size tag and the mesh font size is
                // treated as the extra vertical shift. For example, with largest 96 and mesh 48,
                // the shift is 12.
                var sizeDifference = (largestFontSize - (double) _textMesh.FontSize) / 4;

                var paraghraps = FormattedText.Split(new[] {"\n"}, StringSplitOptions.None);
                if (paraghraps.Length > 0)
                {
                    for (int paragraphIndex = 0; paragraphIndex < paraghraps.Length; paragraphIndex++)
                    {
                        var paragraph = paraghraps[paragraphIndex];

                        // A paragraph containing a size tag shifts its words by twice the
                        // difference. The next paragraph without a tag falls back to one
                        // difference. The adjustment carries over, so it never returns to 0 after
                        // the first tagged paragraph.
                        if (UnityLayoutTextHelper.SizeTag.IsMatch(paragraph))
                            adjustment = sizeDifference*2;
                        if (paragraphIndex > 0 && !UnityLayoutTextHelper.SizeTag.IsMatch(paraghraps[paragraphIndex - 1]))
                            adjustment = sizeDifference;

                        var words = paragraph.StripHtmlFormatting().SplitSentence();
                        foreach (string word in words)
                        {
                            CreateWordOccurences(wordCount, lineYPositions, lineHeight, word, adjustment);
                        }
                    }
                }
            }
            else
            {
                var words = Text.SplitSentence();
                foreach (string word in words)
                {
                    CreateWordOccurences(wordCount, lineYPositions, lineHeight, word);
                }
            }
        }

        private void CreateWordOccurences(Dictionary<string, int> wordCount, List<double> lineYPositions,
            double lineHeight, string wordInstance, double offset = 0)
        {
            var wordInLowercase = wordInstance.ToLowerInvariant();

            if (wordCount.ContainsKey(wordInLowercase))
                wordCount[wordInLowercase]++;
            else
                wordCount.Add(wordInLowercase, 1);

            var wordOccurrenceToGetInfoAbout =
                new WordOccurrence(wordInLowercase, wordCount[wordInLowercase]);

            List<Rect> val;
            if (_layout.WordBounds.TryGetValue(wordOccurrenceToGetInfoAbout, out val))
            {
                for (int j = 0; j < val.Count; j++)
                {
                    var rect = val[j];

                    int currentLineIndex = 0;
                    for (; currentLineIndex < lineYPositions.Count; currentLineIndex++)
                    {
                        // Lines are matched by Y within 1 unit. A rect that matches no line gets
                        // index LineCount, which places it one line below the last.
                        if (Math.Abs(lineYPositions[currentLineIndex] - rect.Y) < 1d)
                            break;
                    }
                    // Rects are rewritten in place inside _layout.WordBounds, so every later hit
                    // test and underline sees the evened-out Y and height.
                    val[j] = new Rect(rect.X, (currentLineIndex*lineHeight + offset), rect.Width, lineHeight);
                }
            }
        }

        private float CalculateActualHeight()
        {
            // Mirroring code from RecalculateWordBounds to make sure the categories are consistent.
            var adjustment = 0d;
            var heightWithoutExtraLineSpace = _renderer.Bounds.size.y.FixLineHeight(
                FontSize*TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO,
                TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO, LineSpacing, _application);

            // Size tags may resize the text well outside of the rendered font size, and the word bounds extracted from the font system
            // will not reflect this yet. Therefore we will manually apply a size difference if a tag dectects bigger text further below, but only
            // if said dectection is categorically a para change, and not just any character.
            var largestFontSize = _layoutTextHelper.GetLargestFontSize(FormattedText);
            if (largestFontSize > _textMesh.FontSize)
            {
                var sizeDifference = (largestFontSize - (double) _textMesh.FontSize)/4;

                var paraghraps = FormattedText.Split(new[] {"\n"}, StringSplitOptions.None);
                if (paraghraps.Length > 0)
                {
                    for (int paragraphIndex = 0; paragraphIndex < paraghraps.Length; paragraphIndex++)
                    {
                        var paragraph = paraghraps[paragraphIndex];

                        if (UnityLayoutTextHelper.SizeTag.IsMatch(paragraph))
                        {
                            // Each tagged paragraph adds twice the difference, and each one after
                            // the first takes back one difference. For example, with a difference
                            // of 12, tagged paragraphs 0 and 2 give 24 + 24 - 12 = 36.
                            adjustment += sizeDifference*2;
                            if (paragraphIndex > 0)
                                adjustment -= (sizeDifference);
                        }
                    }
                }
            }
            // The height is rounded up so the background plane, which is cast to int, does not
            // clip the last line.
            return (float) Math.Ceiling(heightWithoutExtraLineSpace + adjustment);
        }

        private List<double> GetOrderedLineYLocations()
        {
            var lineYPositions = new List<double>();

            for (int i = 0; i < _layout.LineCount; i++)
            {
                lineYPositions.Add(_layout.LineHeight*i);
            }
            return lineYPositions;
        }

        /// <summary>
        /// Queries the text to see what word occurrence if any is at the given point.
        /// </summary>
        /// <returns>The word at point.</returns>
        /// <param name="point">Point.</param>
        public WordOccurrence GetWordAtPoint(Point point)
        {
            RenderIfDirty();
            var occurrences = new Dictionary<string, int>();

            // Occurrence counting here must match RecalculateWordBounds, which is lowercase and
            // 1-based, or the WordBounds lookups will miss.
            var words = Text.SplitSentence().Select(s => s.ToLowerInvariant());
            foreach (string word in words)
            {
                if (occurrences.ContainsKey(word))
                    occurrences[word]++;
                else
                    occurrences.Add(word, 1);

                var wordOccurrence = new WordOccurrence(word, occurrences[word]);
                List<Rect> rects;
                _layout.WordBounds.TryGetValue(wordOccurrence, out rects);
                if (rects == null)
                    rects = new List<Rect>();

                var wordProportions = AddAlignementOffsetsToWordRects(rects);
                // Words are walked in text order, so with overlapping rects the earliest
                // occurrence wins. A word with no bounds gets an empty list and can never match.
                if (wordProportions.Any(rect => rect.Contains(point)))
                    return wordOccurrence;
            }
            // A point over no word returns the default occurrence, which GetIndexAtPoint checks
            // for to return -1.
            return default(WordOccurrence);
        }

        /// <summary>
        /// Given <paramref name="rects"/> the intersecting locations for a single word, offset their
        /// position so that they follow the correct alignment as <see cref="ITextController"/>'s
        /// <see cref="XAlignmentOffset"/> and <see cref="YAlignmentOffset"/>
        /// </summary>
        /// <returns></returns>
        private Rect[] AddAlignementOffsetsToWordRects(List<Rect> rects)
        {
            var wordProportions = new Rect[rects.Count];
            for (int i = 0; i < rects.Count; i++)
            {
                // The line index is recovered from Y as a fraction of ActualHeight. For example,
                // with Y = 40, ActualHeight = 120 and 3 lines, the result is round(1.0) = line 1.
                // An index outside the list gets no X offset.
                var lineIndex = (int)Math.Round((rects[i].Y / ActualHeight) * _layout.LineCount);
                var xAlignmentOffset = lineIndex >= 0 && lineIndex < _layout.IndividualLineXAlignmentOffsets.Count
                    ? _layout.IndividualLineXAlignmentOffsets[lineIndex]
                    : 0;
                wordProportions[i] = new Rect(rects[i].X + xAlignmentOffset,
                    rects[i].Y + YAlignmentOffset,
                    rects[i].Width,
                    rects[i].Height);
            }
            return wordProportions.ToArray();
        }

        public WordBounds WordOccurrenceBounds { get { return _layout.WordBounds; } }

        /// <summary>
        /// The rects, relative to the text and with the alignment offsets added, of the words of
        /// the occurrence-th run of the text's words that matches <paramref name="text"/> word for
        /// word. Callers pass in startIndex the character index of that same run, so the run is
        /// found by its occurrence number. No match gives an empty array.
        /// </summary>
        public Rect[] GetTextRects(string text, int occurrence, int startIndex, bool ignoreCase = false)
        {
            RenderIfDirty();
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            var phraseWords = text.SplitSentence();
            var words = Text.SplitSentence();
            if (phraseWords.Length == 0)
                return new Rect[0];

            // Occurrence numbers are counted as in RecalculateWordBounds, lowercase and 1-based.
            var occurrences = new Dictionary<string, int>();
            var wordOccurrences = new List<WordOccurrence>();
            foreach (var word in words)
            {
                var wordInLowercase = word.ToLowerInvariant();
                if (occurrences.ContainsKey(wordInLowercase))
                    occurrences[wordInLowercase]++;
                else
                    occurrences.Add(wordInLowercase, 1);
                wordOccurrences.Add(new WordOccurrence(wordInLowercase, occurrences[wordInLowercase]));
            }

            var found = 0;
            for (int i = 0; i + phraseWords.Length <= words.Length; i++)
            {
                var matches = true;
                // A phrase given as the word bounds' lowercase keys (as the pages and the
                // automation give it) matches its words in any case.
                for (int j = 0; j < phraseWords.Length && matches; j++)
                    matches = string.Equals(words[i + j], phraseWords[j], comparison) || wordOccurrences[i + j].Word == phraseWords[j];
                if (!matches || ++found < occurrence)
                    continue;

                var rects = new List<Rect>();
                for (int j = 0; j < phraseWords.Length; j++)
                {
                    List<Rect> wordRects;
                    if (_layout.WordBounds.TryGetValue(wordOccurrences[i + j], out wordRects) && wordRects != null)
                        rects.AddRange(AddAlignementOffsetsToWordRects(wordRects));
                }
                return rects.ToArray();
            }
            return new Rect[0];
        }



        private void UpdateText(string formattedText)
        {
            FormattedText = formattedText;

            // Whitespace-only or null text clears the mesh, so no empty colour wrapper is
            // rendered.
            if (FormattedText != null && FormattedText.Trim().Length > 0)
            {
                // The whole text is wrapped in the foreground colour, so inner colour tags
                // override it. This is why the Color setter calls UpdateText again.
                _textMesh.Text = string.Format(
                    "<color={0}>{1}</color>",
                    ForegroundColor.ToHexColor(),
                    FormattedText);
            }
            else
                _textMesh.Text = string.Empty;
        }

        /// <summary>
        /// Sizes the sub text. The size change does not come into effect immediately and requires a text update.
        /// When the text update is made clients should re-issue requests to modify size.
        /// </summary>
        /// <returns><c>true</c>, if sub text was sized, <c>false</c> otherwise.</returns>
        /// <param name="word">Word.</param>
        /// <param name="occurrence">Occurrence.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore case.</param>
        /// <param name="wholeWordOnly">If set to <c>true</c> whole word only.</param>
        public bool SizeSubText(string word, int occurrence, int fontSize, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            const int startIndex = 0;

            if (IsSized(word, occurrence, fontSize, ignoreCase, wholeWordOnly)) return true;

            const string formatString = "<size={0}>{1}</size>";
            // The size tag value is scaled by the same ratio as the mesh FontSize. IsSized
            // compares against that scaled value, so both must change together.
            var htmlStringSizeData = string.Format(formatString, fontSize*TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO, "{0}");
            // Size and bold tags are applied to the unwrapped string and then laid out again,
            // because they change the width. Colour only changes appearance and is applied to
            // FormattedText without a new layout.
            var result = _nonWrappedHtmlString.TagWord(word, occurrence, htmlStringSizeData, ignoreCase,
                wholeWordOnly, true, startIndex);

            return HandleHtmlActionResult(result);
        }

        private bool HandleHtmlActionResult(HtmlTagActionResult result, bool relayoutText = true, bool onlyUpdateFormattedText = false)
        {
            if (result.Success)
            {
                // When onlyUpdateFormattedText is false, the unwrapped source is replaced as well,
                // so colour tags added through this path survive the next layout.
                if (!onlyUpdateFormattedText)
                    _nonWrappedHtmlString = result.FormattedString;
                if (relayoutText)
                {
                    FormattedText = result.FormattedString;
                    IsDirty = true;
                }
                else
                {
                    // Without a new layout, the tagged string is pushed straight to the mesh, and
                    // the word bounds stay as they were.
                    UpdateText(result.FormattedString);
                }
            }
            return result.Success;
        }

        public bool IsSized(string word, int occurrence, int size, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            return
                FormattedText.EvaluateIfWordIsTagged(
                    word, HtmlParse.RgxSizeTag, occurrence,
                    ignoreCase, wholeWordOnly,
                    (size * TextMeshSizer.ORTHOGRAPHIC_CAMERA_FONT_RATIO).ToString())
                != null;
        }

        public bool DeSizeSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordsOnly = true, bool includePunctuations = false)
        {
            var result = _nonWrappedHtmlString.DetagWord(word, occurrence, HtmlParse.RgxSizeTag, ignoreCase,
                wholeWordsOnly, 0, includePunctuations);
            return HandleHtmlActionResult(result);
        }

        /// <summary>
        /// Colorizes the sub text.
        /// 
        /// Passing in the "startIndex" parameter will result in desired color changes
        /// that have already taken place and whose opening tags match the explicit instance
        /// NOT taking effect, hence typically only -1 is passed in by the client.
        /// Only exception is in the case of using colors in lieu of underlines for EnglishCore.
        /// @See UnderlineText.
        /// 
        /// The color change does not come into effect immediately and requires a text update.
        /// When the text update is made clients should re-issue requests to modify color.
        /// 
        /// </summary>
        /// <returns><c>true</c>, if sub text was colorized, <c>false</c> otherwise.</returns>
        /// <param name="word">Word.</param>
        /// <param name="occurrence">Occurrence.</param>
        /// <param name="color">Color.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore case.</param>
        /// <param name="wholeWordsOnly">If set to <c>true</c> whole word only.</param>
        /// <param name="startIndex">Optional start index used for complex colorization.</param>
        public bool ColorizeSubText(
            string word,
            int occurrence,
            Color color,
            bool ignoreCase
        = false,
            bool wholeWordsOnly = true,
            bool allowTrailingColons = true,
            int startIndex = 0)
        {
            if (IsColored(word, occurrence, color, ignoreCase, wholeWordsOnly, startIndex)) return true;

            const string formatString = "<color={0}>{1}</color>";
            var htmlStringColorData = string.Format(formatString, color.ToHexColor(), "{0}");
            var result = FormattedText.TagWord(word, occurrence, htmlStringColorData, ignoreCase,
                wholeWordsOnly, allowTrailingColons, startIndex);
            // The unwrapped source is tagged the same way, so the colour survives the next layout
            // without taking the wrapped text's line breaks into the source.
            var sourceResult = _nonWrappedHtmlString.TagWord(word, occurrence, htmlStringColorData, ignoreCase,
                wholeWordsOnly, allowTrailingColons, startIndex);
            if (result.Success && sourceResult.Success)
                _nonWrappedHtmlString = sourceResult.FormattedString;

            return HandleHtmlActionResult(result, false, true);
        }

        /// <summary>
        /// Colorizes the sub text at the given substring.  Relies on index alone.
        /// </summary>
        /// <param name="startIndex">Start index.</param>
        /// <param name="length">The length of the text to apply color to.</param>
        /// <param name="color">Color.</param>
        public bool ColorizeSubText(int startIndex, int length, Color color)
        {
            const string formatString = "<color={0}>{1}</color>";
            var htmlStringColorData = string.Format(formatString, color.ToHexColor(), "{0}");
            var result = FormattedText.TagSubstring(startIndex, length, htmlStringColorData);
            return HandleHtmlActionResult(result, false);
        }

        /// <summary>
        /// Removes color formatting if it exists on the specified word occurrence.
        /// </summary>
        /// <returns><c>true</c> if formatting was removed; otherwise, <c>false</c>.</returns>
        /// <param name="word">The word whose color adornment is to be removed.</param>
        /// <param name="occurrence">The instance of that word.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore the case of the word to be processed.</param>
        /// <param name="wholeWordsOnly">If set to <c>true</c> word must be alphanumeric sequence, otherwise if <c>false</c>
        /// specified word will be treated as a text fragment.</param>
        /// <param name="startIndex">Start index.</param>
        /// <param name="includePunctuations">If set to <c>true</c> include punctuations.</param>
        public bool DeColorizeSubText(string word,
        int occurrence,
        bool ignoreCase = false,
        bool wholeWordsOnly = true,
        int startIndex = 0,
        bool includePunctuations = false)
        {
            var result = FormattedText.DetagWord(word, occurrence, HtmlParse.RgxColorTag, ignoreCase, wholeWordsOnly, startIndex, includePunctuations);
            return HandleHtmlActionResult(result, false);
        }

        public void DeColorizeAllText()
        {
            var noColor = HtmlParse.RgxColorTag.Replace(FormattedText, string.Empty);
            UpdateText(noColor);
        }

        public void ColorizeAllText(Color color)
        {
            DeColorizeAllText();
            // Existing colour tags are stripped first, so only the outer colour applies. The
            // UpdateText call in between has already wrapped the text in the foreground colour,
            // and this call wraps it again.
            UpdateText(string.Format("<color={0}>{1}</color>", color.ToHexColor(), FormattedText));
        }

        /// <summary>
        /// Gets the point where the word ends at a particlar index. Note that the index is passed
        /// in as the "column" number usually, and not as the index within the text.
        /// </summary>
        /// <returns>The point at index.</returns>
        /// <param name="index">Index.</param>
        public virtual Point GetPointAtIndex(int index)
        {
            RenderIfDirty();
            var words = Text.SplitSentence().Select(s => s.ToLowerInvariant()).ToList();
            var occurrences = new Dictionary<string, int>();
            int startingPoint = 0;

            for (int i = 0; i < words.Count; i++)
            {
                if (occurrences.ContainsKey(words[i]))
                    occurrences[words[i]]++;
                else
                    occurrences.Add(words[i], 1);

                var wordProportion = new WordOccurrence(words[i], occurrences[words[i]]);

                // Triple spaces are folded to a tab before searching, so the index found here
                // counts them as one character. Callers therefore pass a column-like index rather
                // than a raw index into Text. The words are lowercased, so the text searched is too.
                startingPoint = Text.ToLowerInvariant().Replace("   ", "\t").WholeWordIndexOf(words[i], startingPoint);
                // The loop stops at the first word whose end reaches the index, so an index equal
                // to a word's end maps to that word's trailing edge and not to the start of the
                // next word.
                if (startingPoint + wordProportion.Word.Length >= index)
                {
                    var formattingTags =
                        FormattedText.GetTagsApplyingToWord(wordProportion, new[]
                        {
                            HtmlParse.RgxBoldTag,
                            HtmlParse.RgxSizeTag,
                            HtmlParse.RgxColorTag
                        }, true, true);

                    // A hyphenated word can have two rects, one per line, when it wraps at the
                    // hyphen. Rect 1 is used once the index passes the hyphen, and rect 0 is used
                    // otherwise.
                    var wordArrayIndex = (wordProportion.Word.Contains("-") &&
                                     (index - startingPoint) > wordProportion.Word.IndexOf("-", StringComparison.Ordinal))
                        ? 1
                        : 0;

                    float widthOfSubstrinOfWord = 0;
                    // Width is summed one character at a time with the formatting tags that apply
                    // to this word, so bold or size tags change the advance. Kerning between the
                    // characters is not included.
                    for (int characterIndex = 0; characterIndex < index - startingPoint; characterIndex++)
                    {
                        widthOfSubstrinOfWord += _layoutTextHelper.GetStringWidth(new TaggedWord(
                            wordProportion.Word[characterIndex].ToString(), _textMesh.Font.FontName,
                            _textMesh.FontSize, formattingTags));
                    }
                    var wordPosition = _layout.WordBounds[wordProportion][wordArrayIndex];
                    return new Point(XAlignmentOffset + wordPosition.X, YAlignmentOffset + wordPosition.Y)
                        .AddX(Convert.ToInt32(Math.Round(widthOfSubstrinOfWord)));
                }

                // When the index lies past every word, the point returned is the right edge of the
                // last word's rect.
                if (i + 1 >= words.Count)//In case of the last word, as no space character will be in its path, yield the ending of the last rect.
                {
                    var wordArrayIndex = (wordProportion.Word.Contains("-") &&
                                     (index - startingPoint) > wordProportion.Word.IndexOf("-", StringComparison.Ordinal))
                        ? 1
                        : 0;

                    var wordPos = _layout.WordBounds[wordProportion][wordArrayIndex];
                    return new Point(XAlignmentOffset + wordPos.X, YAlignmentOffset + wordPos.Y).AddX(Convert.ToInt32(wordPos.Width));
                }

                // The word's length is added so the next WholeWordIndexOf search starts after this
                // word and a repeated word resolves to its next occurrence.
                startingPoint += words[i].Length;
            }
            // With no words at all, the result is the default point.
            return default(Point);
        }

        /// <summary>
        /// Given a point (i.e. where a key up or key down event occurred) will return the inner index within the
        /// text that occurred at that point in the text.
        /// </summary>
        /// <returns>The index at point.</returns>
        /// <param name="location">Location.</param>
        public int GetIndexAtPoint(Point location)
        {
            var word = GetWordAtPoint(location);
            if (word.Equals(default(WordOccurrence)))
                return -1;

            var startingPoint = 0;
            Match matchResult;
            // PUNCUATIONS.Contains is a substring test on ".,!?", so any word made only of
            // adjacent punctuation from that list, such as "?" or ",!", takes this branch and is
            // matched without word boundaries, since \b would never match around punctuation.
            if (PUNCUATIONS.Contains(word.Word))
                matchResult = Regex.Match(Text, "((" + Regex.Escape(word.Word) + ").*?){" + word.Occurrence + "}", RegexOptions.Singleline);
            else
            {
                var fixedWord = word.Word.ReplaceApostrophesWithFakes();
                var wordsFromFormattedText = Text.ReplaceApostrophesWithFakes().Replace("-\n", "-");
                // The pattern repeats a lazy group Occurrence times, so group 2 collects one
                // capture per repetition and the last one needed is at index Occurrence - 1.
                // Joining "-\n" back to "-" keeps a hyphenated word split across lines findable as
                // one token.
                matchResult = Regex.Match(wordsFromFormattedText, "((\\b" + Regex.Escape(fixedWord) + "\\b).*?){" + word.Occurrence + "}", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            }

            if (matchResult.Success)
                startingPoint = matchResult.Groups[2].Captures[word.Occurrence - 1].Index;
            else
                return -1;

            var formattingTags =
                FormattedText.GetTagsApplyingToWord(word, new[]
                        {
                            HtmlParse.RgxBoldTag,
                            HtmlParse.RgxSizeTag,
                            HtmlParse.RgxColorTag
                        }, true, true);
            float displacedXPosition = 0;
            var spaceXPosition = _layoutTextHelper.GetStringWidth(new TaggedWord(" ", _textMesh.Font.FontName,
                    _textMesh.FontSize, formattingTags)) / 2;
            for (int i = 0; i < word.Word.Length; i++)
            {
                displacedXPosition += _layoutTextHelper.GetStringWidth(new TaggedWord(word.Word[i].ToString(),
                        _textMesh.Font.FontName, _textMesh.FontSize, formattingTags));
                // The hit test adds half a space width so the index flips to the next character
                // once the point passes roughly the middle of the gap. For example, with a word
                // starting at X = 100, a half space of 3 and characters 8 wide, a point at X = 118
                // after the offset is removed returns the second character, because 100 + 3 + 16 =
                // 119 >= 118.
                if (((_layout.WordBounds[word].First().X + spaceXPosition) + displacedXPosition) >= (location.X - XAlignmentOffset))
                    return startingPoint + i;
            }

            return -1;
        }

        public bool DeUnderlineText(string word, int occurrence)
        {
            return _underlineHelper.DeUnderlineText(new TextOccurrence(word, occurrence));
        }

        public bool DeUnderlineText()
        {
            return _underlineHelper.DeUnderlineText();
        }

        public bool UnderlineText(string word, int occurrence)
        {
            return UnderlineText(word, occurrence, ForegroundColor);
        }

        public bool UnderlineText(string word, int occurrence, Color underlineColor)
        {
            return _underlineHelper.UnderlineText(new TextOccurrence(word, occurrence),
                _layoutTextHelper.WidthOfASpace, FormattedText, underlineColor, _layout.WordBounds,
                true);
        }

        /// <summary>
        /// Determines if a text occurrence is colored.
        /// </summary>
        /// <returns><c>true</c> if is colored the specified word occurrence; otherwise, <c>false</c>.</returns>
        /// <param name="word">The word to check the coloring of.</param>
        /// <param name="occurrence">The instance of that word.</param>
        /// <param name="color">Color.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore case.</param>
        /// <param name="wholeWordOnly">If set to <c>true</c> then the word evaluated is an alphanumeric sequence.</param>
        /// <param name="startIndex">An optional starting index to use for complex formatting evaluation.</param>
        public bool IsColored(string word, int occurrence, Color color, bool ignoreCase = false, bool wholeWordOnly = true, int startIndex = 0)
        {
            return
                FormattedText.EvaluateIfWordIsTagged(
                    word, HtmlParse.RgxColorTag, occurrence,
                    ignoreCase, wholeWordOnly,
                    color.ToHexColor(),
                    startIndex)
                != null;
        }

        /// <summary>
        /// Bolds a text occurrence.
        /// </summary>
        /// <returns><c>true</c>, if text was tagged correctly and <c>false</c> otherwise.</returns>
        /// <param name="word">The word to bold.</param>
        /// <param name="occurrence">The instance of that word to apply bold to.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore case.</param>
        /// <param name="wholeWordOnly">If set to <c>true</c> whole word only.</param>
        public bool BoldSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            const int startIndex = 0;

            if (IsBolded(word, occurrence, ignoreCase, wholeWordOnly)) return true;

            const string formatString = "<b>{0}</b>";
            var result = _nonWrappedHtmlString.TagWord(word, occurrence, formatString, ignoreCase,
                wholeWordOnly, true, startIndex);
            return HandleHtmlActionResult(result);
        }

        /// <summary>
        /// Removes bold formatting if it exists on the specified text occurrence.
        /// </summary>
        /// <returns><c>true</c> if formatting was removed; otherwise, <c>false</c>.</returns>
        /// <param name="word">The word whose bold adornment is to be removed.</param>
        /// <param name="occurrence">The instance of that word.</param>
        /// <param name="ignoreCase">If set to <c>true</c> ignore the case of the word to be processed.</param>
        /// <param name="wholeWordsOnly">If set to <c>true</c> word must be alphanumeric sequence, otherwise if <c>false</c>
        /// specified word will be treated as a text fragment.</param>
        /// <param name="includePunctuations">If set to <c>true</c> include punctuations.</param>
        public bool UnBoldSubText(string word, int occurrence, bool ignoreCase = false, bool wholeWordsOnly = true, bool includePunctuations = false)
        {
            const int startIndex = 0;
            var result = _nonWrappedHtmlString.DetagWord(word, occurrence, HtmlParse.RgxBoldTag, ignoreCase, wholeWordsOnly, startIndex, includePunctuations);
            return HandleHtmlActionResult(result);
        }

        public void UnBoldAllText()
        {
            UpdateText(HtmlParse.RgxBoldTag.Replace(FormattedText, string.Empty));
        }

        public void BoldAllText()
        {
            UpdateText(string.Format("<b>{0}</b>", FormattedText));
        }

        public bool IsBolded(string word, int occurrence, bool ignoreCase = false, bool wholeWordOnly = true)
        {
            return
                FormattedText.EvaluateIfWordIsTagged(
                    word, HtmlParse.RgxBoldTag, occurrence,
                    ignoreCase, wholeWordOnly)
                != null;
        }

        public string GetBoldedPhraseFromSubstring(string substring, int occurrence)
        {
            var retval = string.Empty;

            substring = substring.ToLower();
            var pattern = GetBoldWordPattern(substring);

            var words = Regex.Matches(FormattedText, pattern, RegexOptions.IgnoreCase);
            var wordsEncountered = 0;
            for (int wordsIndex = 0; wordsIndex < words.Count; wordsIndex++)
            {
                var word = words[wordsIndex].Value.ToLower();
                // The substring count comes from the length removed by Replace. For example, "the
                // other" with "the" loses 6 characters, which is 2 occurrences.
                var occurrences = (word.Length - word.Replace(substring, string.Empty).Length)
                                    / substring.Length;
                wordsEncountered += occurrences;
                if (wordsEncountered >= occurrence && word.StartsWith("<b>") && word.EndsWith("</b>"))
                {
                    // Three characters are skipped for "<b>" and seven are dropped in total for
                    // "<b>" and "</b>". The match is required to start and end with those tags.
                    retval = word.Substring(3, words[wordsIndex].Value.Length - 7);
                    break;
                }
            }

            return retval.StripHtmlFormatting().Replace('\n', ' ').ToLower().Trim();
        }

        protected string GetBoldWordPattern(string word)
        {
            // The word is inserted without escaping, so regex metacharacters in it act as pattern
            // syntax.
            return string.Format(@"(<b>)?(([a-zA-Z0-9,'""\s-]*)?({0})([a-zA-Z0-9,'""\s-]*)?)(</b>)?", word);
        }

        /// <summary>
        /// Free resources.
        /// </summary>
        public override void Dispose()
        {
            // Unhooking the event stops the lazy renderer from calling back into a disposed mesh.
            _lazyRenderer.Render -= RenderText;
            _textMesh.Dispose();
            base.Dispose();
        }
        #endregion
    }
}
