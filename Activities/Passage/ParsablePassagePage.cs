/*
 * Turns a page's tagged passage string into positioned text sprites, paragraph numbers, bullets,
 * title lines and heading graphics, then shows, hides and rescales them as one page. SetUpPage
 * picks a parser: the first page reads the passage title and the <p>, <blockquote> and <br> tags,
 * later pages read numbered paragraphs, <pc>, lists, headers, superscripts and an inline title,
 * and a page without text only sets up its graphic. Both parsers work on one
 * ParagraphParsingVariables object, eating Remainder from the front and flushing the gathered
 * CurrentString into CurrentTextBox through AddTextBox whenever a block tag opens a new box.
 * CreateNewTextBox and CreateNewNumber stack each new sprite below the last entry of TextBoxes, so
 * boxes must be flushed in reading order. Initialize then places the illustration, page number and
 * flourish, and shows only the first page.
 */
using QuaviTix;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Imagine.Activities.Passage
{
    public class ParsablePassagePage : PassagePage
    {
        /// <summary>
        /// Horizontal offset of a list bullet from the page's text origin.
        /// </summary>
        private const int INDENT_BULLET = 12;
        /// <summary>
        /// Horizontal offset of an indented text box from the page's text origin; indented boxes
        /// are also narrowed to 283 in AddTextBox.
        /// </summary>
        private const int INDENT_SIZE = 25;
        /// <summary>
        /// Graphics that stand in for "&lt;omit&gt;" boxes; created lazily, so null means none were
        /// added and the layout code takes the plain branch.
        /// </summary>
        private List<IGraphic> _omitHeadingBoxes;
        private List<IText> _paragraphNumbers;
        private List<IText> _bullets;
        private IText _pageNumberText;

        /// <summary>
        /// Builds the page in memory only; no sprites exist until SetUpPage runs.
        /// </summary>
        public ParsablePassagePage(Activity activity, PassageData data, string passageTitle, int pageNumber, bool isFirstPage, bool isLeftPage, bool hasText, string info,
            int textAndGraphicZindex, IRectangleSprite parentRectangle = null)
            : base(activity, data, passageTitle, pageNumber, isFirstPage, isLeftPage, hasText, info, textAndGraphicZindex, parentRectangle)
        {
            ScaleFactor = 1.0;

            _pageNumber = pageNumber;
            PassageTitle = passageTitle;
            _parentRectangle = parentRectangle;

            // Grade 1 passages get the tighter layout: 18-point body text instead of 20 and
            // smaller gaps between boxes.
            _hasLargeSpacing = data.Grade != 1;

            IsFirstPage = isFirstPage;
            IsLeftPage = isLeftPage;
            HasText = hasText;
            _data = data;
            _activity = activity;
            // The stored string is what both parsers consume; "n/a" marks a page with no text to
            // parse.
            _infoString = RemoveEscapedQuotes(info);
            _zIndex = textAndGraphicZindex;

            if (_parentRectangle != null)
            {
                _parentRectangle.ZIndex = textAndGraphicZindex;
            }

            // Only the first page counts as visited from the start.
            Visited = IsFirstPage;
        }

        /// <summary>
        /// Creates the page's sprites; Initialize reads the Flourish and TitleBoxes set here, so it
        /// must run after this method.
        /// </summary>
        public override void SetUpPage()
        {
            if (HasText)
            {
                if (IsFirstPage)
                {
                    ParseFirstPageText();
                }
                else
                {
                    ParseText();
                }
            }
            else
            {
                InitializeGraphic();
            }
        }

        /// <summary>
        /// Places and shows or hides the sprites built by SetUpPage.
        /// </summary>
        public override void Initialize()
        {
            if (Illustration != null)
            {
                Illustration.ZIndex = _zIndex;
                Illustration.Location = IsLeftPage ? LEFT_GRAPHIC_LOCATION : RIGHT_GRAPHIC_LOCATION;
            }

            if (_infoString != "n/a")
            {
                InitializePageNumberText();
            }

            if (Flourish != null)
            {
                Flourish.ZIndex = _zIndex;

                // The flourish is centred 30 below the bottom of the last title line, or below a
                // fixed 209 when the title is omitted. For example, a last title box at Y 80 with
                // height 50 gives a centre Y of 160.
                double heightAdj = _data.OmitTitle ? 209 : TitleBoxes[TitleBoxes.Count - 1].Location.Y + TitleBoxes[TitleBoxes.Count - 1].Height;
                // 154 is half of the 308-wide title boxes, so the flourish is centred under the
                // title column.
                double widthAdj = (IsLeftPage ? LEFT_PAGE_POINT.X : RIGHT_PAGE_POINT.X) + 154.0;
                Flourish.Location = new QuaviTix.Point(widthAdj - Flourish.NaturalWidth / 2.0,
                    heightAdj - Flourish.NaturalHeight / 2.0 + 30);

                if (TextBoxes.Count > 0)
                {
                    // The first text box starts 40 below the flourish.
                    TextBoxes[0].Location = new QuaviTix.Point(RIGHT_PAGE_POINT.X, Flourish.Location.Y + Flourish.Height + 40);

                    // With a flourish only the first text box stays: the others are hidden and
                    // removed, so Show, Hide and Scale no longer touch them.
                    for (int i = 1; i < TextBoxes.Count; i++)
                    {
                        TextBoxes[i].Visible = false;
                    }
                    TextBoxes.RemoveRange(1, TextBoxes.Count - 1);
                }
            }

            if (IsFirstPage)
            {
                Show();
            }
            else
            {
                Hide();
            }

            if (_parentRectangle != null)
            {
                _parentRectangle.Visible = true;
            }
        }

        /// <summary>
        /// Makes the page's running header: the bare number when the page carries a title,
        /// otherwise the number and passage title joined by a bullet, with the number toward the
        /// outer edge.
        /// </summary>
        private void InitializePageNumberText()
        {
            string text;

            // A "<title>" tag in the page text, the first page, or an omitted title all count as
            // having a title, so the passage title is not repeated.
            bool hasTitle = _infoString.Contains("<title>") || IsFirstPage || _data.OmitTitle;

            if (hasTitle)
            {
                text = _pageNumber.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // For example page 4 reads "4 • Title" on a left page and "Title • 4" on a right
                // page.
                text = IsLeftPage ? _pageNumber + " • " + PassageTitle : PassageTitle + " • " + _pageNumber;
            }

            TextAlignment alignment = IsLeftPage ? TextAlignment.Left : TextAlignment.Right;

            _pageNumberText = _activity.InitializeText(text, 13, _parentRectangle);
            _pageNumberText.FontFamily = QuaviTix.FontFamily.GlyphRegular;
            _pageNumberText.TextAlignment = alignment;
            // Right page numbers are shifted left by their own width, so the right edge of the
            // text lands on RIGHT_PAGE_NUMBER_POINT.
            _pageNumberText.Location = IsLeftPage ? LEFT_PAGE_NUMBER_POINT : new Point(RIGHT_PAGE_NUMBER_POINT.X - _pageNumberText.Width, RIGHT_PAGE_NUMBER_POINT.Y);
            _pageNumberText.ZIndex = _zIndex;
        }

        /// <summary>
        /// Every sprite group is null-checked because the lists are created lazily and stay null
        /// when the page has none.
        /// </summary>
        public override void Show()
        {
            if (_parentRectangle != null) _parentRectangle.Visible = true;
            if (Illustration != null) Illustration.Visible = true;
            if (_pageNumberText != null) _pageNumberText.Visible = true;

            if (TextBoxes != null)
            {
                foreach (IText textBox in TextBoxes)
                {
                    textBox.Visible = true;
                }
            }

            if (_omitHeadingBoxes != null)
            {
                foreach (IGraphic omitHeadingBox in _omitHeadingBoxes)
                {
                    omitHeadingBox.Visible = true;
                }
            }

            if (_paragraphNumbers != null)
            {
                foreach (IText number in _paragraphNumbers)
                {
                    number.Visible = true;
                }
            }

            if (_bullets != null)
            {
                foreach (IText bullet in _bullets)
                {
                    bullet.Visible = true;
                }
            }

            if (TitleBoxes != null)
            {
                foreach (IText titlePart in TitleBoxes)
                {
                    titlePart.Visible = true;
                }
            }

            if (Flourish != null) Flourish.Visible = true;
        }

        public override void Hide()
        {
            if (_parentRectangle != null) _parentRectangle.Visible = false;
            if (Illustration != null) Illustration.Visible = false;
            if (_pageNumberText != null) _pageNumberText.Visible = false;

            if (TextBoxes != null)
            {
                foreach (IText textBox in TextBoxes)
                {
                    textBox.Visible = false;
                }
            }

            if (_omitHeadingBoxes != null)
            {
                foreach (IGraphic omitHeadingBox in _omitHeadingBoxes)
                {
                    omitHeadingBox.Visible = false;
                }
            }

            if (_paragraphNumbers != null)
            {
                foreach (IText number in _paragraphNumbers)
                {
                    number.Visible = false;
                }
            }

            if (_bullets != null)
            {
                foreach (IText bullet in _bullets)
                {
                    bullet.Visible = false;
                }
            }

            if (TitleBoxes != null)
            {
                foreach (IText titlePart in TitleBoxes)
                {
                    titlePart.Visible = false;
                }
            }

            if (Flourish != null) Flourish.Visible = false;
        }

        /// <summary>
        /// Only rescales when the factor changes; ScaleSprite is handed both the old and the new
        /// factor for each sprite.
        /// </summary>
        public override void Scale(double newScaleFactor)
        {
            double oldScale = ScaleFactor;
            ScaleFactor = newScaleFactor;

            if (oldScale != newScaleFactor)
            {
                // The page rectangle is resized to the page size times the new factor, so going to
                // 0.5 gives 400 by 300.
                _parentRectangle.Resize(800 * newScaleFactor, 600 * newScaleFactor, false, false, false);

                ScaleSprite(Illustration, newScaleFactor, oldScale);
                ScaleSprite(_pageNumberText, newScaleFactor, oldScale);

                ScaleSprites(TextBoxes, newScaleFactor, oldScale);
                ScaleSprites(_omitHeadingBoxes, newScaleFactor, oldScale);
                ScaleSprites(_paragraphNumbers, newScaleFactor, oldScale);
                ScaleSprites(_bullets, newScaleFactor, oldScale);
                ScaleSprites(TitleBoxes, newScaleFactor, oldScale);

                ScaleSprite(Flourish, newScaleFactor, oldScale);
            }
        }

        private void ScaleSprites(List<IGraphic> sprites, double scalar, double oldScalar)
        {
            if (sprites != null)
            {
                for (int i = 0; i < sprites.Count; ++i)
                {
                    ScaleSprite(sprites[i], scalar, oldScalar);
                }
            }
        }

        /// <summary>
        /// Flushes gathered text into a box and registers it in TextBoxes; a null box means nothing
        /// is pending, and its text is dropped.
        /// </summary>
        protected void AddTextBox(IText oldTextBox, StringBuilder text)
        {
            if (oldTextBox != null)
            {
                // A box whose text begins with "<omit>" is replaced by an omit heading graphic at
                // the same spot, and the text box is disposed and never added to TextBoxes.
                if (text.ToString().StartsWith("<omit>"))
                {
                    if (_omitHeadingBoxes == null)
                    {
                        _omitHeadingBoxes = new List<IGraphic>();
                    }

                    _omitHeadingBoxes.Add(_activity.InitializeGraphic("omit_headingbox", _parentRectangle, false, true));
                    _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].Location = oldTextBox.Location;
                    _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].ZIndex = _zIndex;

                    oldTextBox.Dispose();
                    oldTextBox = null;

                    return;
                }
                oldTextBox.SetText(text.ToString());
                // Vars["IsIndented"] is set in CreateNewTextBox, so every box passed here must
                // come from that method or the cast fails.
                oldTextBox.Width = ((bool)oldTextBox.Vars["IsIndented"] ? 283 :
                    MAIN_TEXT_BLOCK_WIDTH);

                oldTextBox.SetHighlightColor(HIGHLIGHT_COLOR);
                TextBoxes.Add(oldTextBox);
            }
        }

        /// <summary>
        /// Creates an empty box styled by the parse state and places it below what came before; its
        /// text is filled in later by AddTextBox.
        /// </summary>
        protected IText CreateNewTextBox(ParagraphParsingVariables style)
        {
            Point startingPoint = IsLeftPage ? LEFT_PAGE_POINT : RIGHT_PAGE_POINT;

            // Headers are 23 point, body text 20 point in the large-spacing layout and 18 point
            // otherwise.
            IText currentTextBox = _activity.InitializeText("", style.IsHeader ? 23 :
                _hasLargeSpacing ? 20 : 18, true, _parentRectangle);
            currentTextBox.FontFamily = QuaviTix.FontFamily.GlyphRegular;

            if (style.IsHeader)
            {
                currentTextBox.FontFamily = QuaviTix.FontFamily.WeaponXRegular;
            }

            currentTextBox.Vars["IsIndented"] = style.IsIndented;
            currentTextBox.ZIndex = _zIndex;

            // The first box sits at the page origin, or 25 below the top of the latest omit
            // heading graphic.
            if (TextBoxes.Count == 0)
            {
                if (_omitHeadingBoxes == null)
                {
                    currentTextBox.Location = startingPoint;
                }
                else
                {
                    currentTextBox.Location = new Point(startingPoint.X, _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].Location.Y + 25);
                }
            }
            else
            {
                double newY;
                if (_omitHeadingBoxes == null)
                {
                    newY = TextBoxes[TextBoxes.Count - 1].Location.Y;
                    newY += TextBoxes[TextBoxes.Count - 1].Height;
                }
                else
                {
                    // With omit headings present, the next box starts at whichever is lower: the
                    // bottom of the last text box or 25 below the latest heading graphic.
                    double textBoxBottomY = TextBoxes[TextBoxes.Count - 1].Location.Y + TextBoxes[TextBoxes.Count - 1].Height;
                    double omitHeadingBoxY = _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].Location.Y + 25;
                    newY = Math.Max(textBoxBottomY, omitHeadingBoxY);
                }

                if (style.IsIndented)
                {
                    // Indented boxes (list items, blockquotes and line breaks) get no paragraph
                    // gap, only ExtraSpacing, and move right by INDENT_SIZE.
                    double newYIndent = newY + style.ExtraSpacing;
                    currentTextBox.Location = new Point(startingPoint.X + INDENT_SIZE, newYIndent);
                }
                else
                {
                    // Gap for a normal box: with large spacing, a previous bottom of 140 gives 140
                    // + 30 - 10 = 160, or 150 when the paragraph follows a header; small spacing
                    // always uses 20.
                    int yAdj = _hasLargeSpacing && !style.IsParagraphFollowingHeader ? 30 : 20;
                    double newYCorrect = newY + yAdj + style.ExtraSpacing - 10;
                    currentTextBox.Location = new Point(startingPoint.X, newYCorrect);
                }
            }

            return currentTextBox;
        }

        /// <summary>
        /// Makes the "(n)" marker in the margin for a numbered paragraph and records it in
        /// _paragraphNumbers.
        /// </summary>
        private void CreateNewNumber(ParagraphParsingVariables parsingVariables, int numberLength)
        {
            // Remainder still starts with the tag here, so skipping the "<" and taking
            // numberLength characters turns "<12>" into "12".
            string number = parsingVariables.Remainder.ToString().Substring(1, numberLength);
            Point startingPoint = IsLeftPage ? LEFT_PARAGRAPH_NUMBER_POINT : RIGHT_PARAGRAPH_NUMBER_POINT;

            IText currentTextBox = _activity.InitializeText("(" + number + ")", 12, true, _parentRectangle);
            currentTextBox.FontFamily = QuaviTix.FontFamily.GlyphRegular;
            currentTextBox.ZIndex = _zIndex;

            if (TextBoxes.Count == 0)
            {
                if (_omitHeadingBoxes == null)
                {
                    // The marker goes 5 below where the matching text box is placed, using the
                    // same spacing rules as CreateNewTextBox.
                    currentTextBox.Location = new Point(startingPoint.X, startingPoint.Y + 5);
                }
                else
                {
                    currentTextBox.Location = new Point(startingPoint.X, _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].Location.Y + 25 + 5);
                }
            }
            else
            {
                double newY;
                if (_omitHeadingBoxes == null)
                {
                    newY = TextBoxes[TextBoxes.Count - 1].Location.Y;
                    newY += TextBoxes[TextBoxes.Count - 1].Height;
                }
                else
                {
                    double textBoxBottomY = TextBoxes[TextBoxes.Count - 1].Location.Y + TextBoxes[TextBoxes.Count - 1].Height;
                    double omitHeadingBoxY = _omitHeadingBoxes[_omitHeadingBoxes.Count - 1].Location.Y + 25;
                    newY = Math.Max(textBoxBottomY, omitHeadingBoxY);
                }

                int yAdj = _hasLargeSpacing && !parsingVariables.IsParagraphFollowingHeader ? 30 : 20;
                double newYCorrect = newY + yAdj + parsingVariables.ExtraSpacing - 10;
                currentTextBox.Location = new Point(startingPoint.X, newYCorrect + 5);
            }

            if (_paragraphNumbers == null)
            {
                _paragraphNumbers = new List<IText>();
            }

            _paragraphNumbers.Add(currentTextBox);
        }

        /// <summary>
        /// Maps one digit to its Unicode superscript form; any other character is returned
        /// unchanged.
        /// </summary>
        private string ToUnicodeSuperScript(string number)
        {
            switch (number)
            {
                case "0":
                    return "⁰";
                case "1":
                    return "¹";
                case "2":
                    return "²";
                case "3":
                    return "³";
                case "4":
                    return "⁴";
                case "5":
                    return "⁵";
                case "6":
                    return "⁶";
                case "7":
                    return "⁷";
                case "8":
                    return "⁸";
                case "9":
                    return "⁹";
                default:
                    return number;
            }
        }

        /// <summary>
        /// Places a "*" bullet 3 below the bottom of the last text box plus extraSpacing and 12
        /// right of the page origin. It needs a non-empty TextBoxes list and a _bullets list
        /// created by a "&lt;ul&gt;" tag.
        /// </summary>
        private void AddNewBullet(int extraSpacing = 0)
        {
            Point startingPoint = IsLeftPage ? LEFT_PAGE_POINT : RIGHT_PAGE_POINT;
            IText currentTextBox = _activity.InitializeText("*", _hasLargeSpacing ? 20 : 18, true, _parentRectangle);
            currentTextBox.ZIndex = _zIndex;

            double textBoxBottomY = TextBoxes[TextBoxes.Count - 1].Location.Y + TextBoxes[TextBoxes.Count - 1].Height;

            double newY = textBoxBottomY + extraSpacing + 3;
            currentTextBox.Location = new Point(startingPoint.X + INDENT_BULLET, newY);

            _bullets.Add(currentTextBox);
        }

        /// <summary>
        /// Handles a "&lt;n&gt;" or "&lt;nn&gt;" tag: flushes the current box, starts a new
        /// paragraph box and, for data sets below 2000, a margin number.
        /// </summary>
        private void HandleParagraph(ref ParagraphParsingVariables parsingVariables, int numberLength)
        {
            AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
            // The tab and four spaces start each numbered paragraph's first line indented.
            parsingVariables.CurrentString = new StringBuilder("\t    ");
            // Records whether the box just flushed was a header, so the new paragraph uses the
            // smaller gap under it; ExtraSpacing is cleared before the new box is placed.
            parsingVariables.IsParagraphFollowingHeader = parsingVariables.IsHeader;
            parsingVariables.IsHeader = false;
            parsingVariables.ExtraSpacing = 0;
            parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
            // CreateNewNumber reads the number from Remainder, so it must run before the tag is
            // removed.
            if (_activity.DataSet < 2000)
            {
                CreateNewNumber(parsingVariables, numberLength);
            }
            // Drops the tag and its two brackets, so "<7>" removes 3 characters and "<12>" removes
            // 4.
            parsingVariables.Remainder.Remove(0, numberLength + 2);
        }

        /// <summary>
        /// Turns "&lt;superscript&gt;23&lt;/superscript&gt;" into "²³" in the current text. 13 and
        /// 14 are the lengths of the opening and closing tags.
        /// </summary>
        private void HandleSuperscript(ref ParagraphParsingVariables parsingVariables)
        {
            parsingVariables.Remainder.Remove(0, 13);
            while (!parsingVariables.Remainder.ToString().StartsWith("</superscript"))
            {
                parsingVariables.CurrentString.Append(ToUnicodeSuperScript(parsingVariables.Remainder.ToString().Substring(0, 1)));
                parsingVariables.Remainder.Remove(0, 1);
            }

            parsingVariables.Remainder.Remove(0, 14);
        }

        /// <summary>
        /// Parser for pages after the first: walks the page text one character or one tag at a time
        /// until Remainder is empty, building boxes as block tags appear.
        /// </summary>
        protected virtual void ParseText()
        {
            if (_infoString == "n/a")
            {
                return;
            }

            TextBoxes = new List<IText>();
            ParagraphParsingVariables parsingVariables = new ParagraphParsingVariables(_infoString);

            while (parsingVariables.Remainder.Length != 0)
            {
                string stringSubstring = parsingVariables.Remainder.ToString();
                // The three-character window only matches single-digit tags like "<7>"; "<12>"
                // fails here because its first three characters are "<12", and falls to the next
                // check.
                if (parsingVariables.Remainder.Length > 2 && Regex.IsMatch((parsingVariables.Remainder.ToString().Substring(0, 3)), @"<[0-9]>")) // <#>
                {
                    HandleParagraph(ref parsingVariables, 1);
                }
                else if (parsingVariables.Remainder.Length > 3 && Regex.IsMatch((parsingVariables.Remainder.ToString().Substring(0, 4)), @"<[0-9][0-9]>")) // <##>
                {
                    HandleParagraph(ref parsingVariables, 2);
                }
                else if (parsingVariables.Remainder.Length > 3 && Regex.IsMatch((parsingVariables.Remainder.ToString().Substring(0, 4)), @"</[0-9]>")) // </#>
                {
                    parsingVariables.Remainder.Remove(0, 4);
                }
                else if (parsingVariables.Remainder.Length > 4 && Regex.IsMatch((parsingVariables.Remainder.ToString().Substring(0, 5)), @"</[0-9][0-9]>")) // </##>
                {
                    parsingVariables.Remainder.Remove(0, 5);
                }
                else
                {
                    if (parsingVariables.Remainder.Length > 12 && stringSubstring.Substring(0, 13).StartsWith("<superscript>"))
                    {
                        HandleSuperscript(ref parsingVariables);
                    }

                    else if (parsingVariables.Remainder.Length > 2 && stringSubstring.Substring(0, 3).StartsWith("<p>"))
                    {
                        // Trimming the whole remainder before removing "<p>" leaves the tag at the
                        // front, so only trailing whitespace goes. "<p>" opens no box; text keeps
                        // flowing into the current one.
                        parsingVariables.IsIndented = false;
                        parsingVariables.Remainder = new StringBuilder(parsingVariables.Remainder.ToString().Trim());
                        parsingVariables.Remainder.Remove(0, 3);
                    }
                    else if (parsingVariables.Remainder.Length > 3 && stringSubstring.Substring(0, 4).StartsWith("<pc>"))
                    {
                        parsingVariables.Remainder.Remove(0, 4);
                        parsingVariables.Remainder = new StringBuilder(parsingVariables.Remainder.ToString().Trim());

                        parsingVariables.IsIndented = false;
                        string currentStringString = parsingVariables.CurrentString.ToString();
                        // Only flushes when the current text has something besides whitespace, so
                        // a "<pc>" right after another block tag does not add an empty box.
                        if (!string.IsNullOrEmpty(currentStringString) && currentStringString.Trim().Length != 0)
                        {
                            AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                        }
                        parsingVariables.IsParagraphFollowingHeader = false;
                        parsingVariables.CurrentString = new StringBuilder("");
                        parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                    }
                    else if (parsingVariables.Remainder.Length > 3 && stringSubstring.Substring(0, 4).StartsWith("<ul>"))
                    {
                        if(_bullets == null)
                        {
                            _bullets = new List<IText>();
                        }
                        parsingVariables.Remainder.Remove(0, 4);
                        // A list start only sets a negative spacing; the first "<li>" resets
                        // ExtraSpacing to 0 before it places anything.
                        parsingVariables.ExtraSpacing = -5;
                    }
                    else if (parsingVariables.Remainder.Length > 3 && stringSubstring.Substring(0, 4).StartsWith("<li>"))
                    {
                        parsingVariables.Remainder.Remove(0, 4);
                        parsingVariables.Remainder = new StringBuilder(parsingVariables.Remainder.ToString().Trim());
                        parsingVariables.IsIndented = true;
                        // The bullet is placed before the new item box exists, so it is measured
                        // from the bottom of the previous box.
                        AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                        parsingVariables.CurrentString = new StringBuilder("");
                        parsingVariables.ExtraSpacing = 0;
                        AddNewBullet(parsingVariables.ExtraSpacing);
                        parsingVariables.IsParagraphFollowingHeader = false;
                        parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                        parsingVariables.IsHeader = false;
                        parsingVariables.ExtraSpacing = 0;
                    }
                    else if (parsingVariables.Remainder.Length > 3 && stringSubstring.Substring(0, 4).StartsWith("<el>"))
                    {
                        // Ends a list: flushes the item and clears CurrentTextBox, so text
                        // gathered before the next box-creating tag is dropped by AddTextBox. The
                        // extra 15 for the small layout carries over into the next box that does
                        // not reset ExtraSpacing.
                        AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                        parsingVariables.IsIndented = false;
                        parsingVariables.CurrentString = new StringBuilder("");

                        parsingVariables.Remainder.Remove(0, 4);
                        parsingVariables.ExtraSpacing = _hasLargeSpacing ? 0 : 15;
                        parsingVariables.CurrentTextBox = null;
                    }
                    else if (parsingVariables.Remainder.Length > 6 && stringSubstring.Substring(0, 7).StartsWith("<title>"))
                    {
                        parsingVariables.Remainder.Remove(0, 7);
                        parsingVariables.Remainder = new StringBuilder(parsingVariables.Remainder.ToString().Trim());
                        // ParseTitle builds TitleBoxes from the text after the tag; the non-empty
                        // list later makes the page get a flourish.
                        ParseTitle(parsingVariables.Remainder.ToString());
                    }
                    else if (parsingVariables.Remainder.Length > 3 && stringSubstring.Substring(0, 4).StartsWith("<h1>"))
                    {
                        parsingVariables.Remainder.Remove(0, 4);
                        parsingVariables.Remainder = new StringBuilder(parsingVariables.Remainder.ToString().Trim());
                        // The header box is created at once with IsHeader set, so it gets the
                        // 23-point header font; the next numbered paragraph flushes it.
                        parsingVariables.IsHeader = true;
                        parsingVariables.IsParagraphFollowingHeader = false;
                        parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                    }
                    else
                    {
                        // Any other character, including unknown tags, is copied into the current
                        // box text unchanged.
                        parsingVariables.CurrentString.Append(parsingVariables.Remainder.ToString().Substring(0, 1));
                        parsingVariables.Remainder.Remove(0, 1);
                    }
                }
            }

            // Flushes the last open box, which no closing tag triggers.
            AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);

            if (TitleBoxes != null && TitleBoxes.Count >= 1)
            {
                Flourish = _activity.InitializeGraphic("flourish", _parentRectangle, false, true);
            }
        }

        protected void ParseTitle(string remainder)
        {
            TitleBoxes = new List<IText>();
            string currentString = "";

            while (remainder != "")
            {
                if (remainder.StartsWith("</title>"))
                {
                    remainder = remainder.Substring(8);

                    IText currentTextBox = _activity.InitializeText(currentString, 42, true, _parentRectangle);
                    currentTextBox.TextAlignment = TextAlignment.Center;
                    currentTextBox.Width = 308;
                    currentTextBox.Location = new Point(IsLeftPage ? LEFT_PAGE_POINT.X : RIGHT_PAGE_POINT.X, IsLeftPage ? LEFT_PAGE_POINT.Y - 20 : RIGHT_PAGE_POINT.Y - 20);
                    currentTextBox.ZIndex = _zIndex;
                    currentTextBox.SetHighlightColor(HIGHLIGHT_COLOR);
                    TitleBoxes.Add(currentTextBox);
                    currentString = "";
                }

                else if (remainder.StartsWith("<sub>"))
                {
                    remainder = remainder.Substring(5);
                }
                else if (remainder.StartsWith("<el>"))
                {
                    remainder = remainder.Substring(4);
                }
                else if (remainder.StartsWith("</sub>"))
                {
                    IText currentTextBox = _activity.InitializeText(currentString, 24, true, _parentRectangle);
                    currentTextBox.TextAlignment = TextAlignment.Center;
                    currentTextBox.Width = 308;
                    // This needs a "</title>" line first. The subtitle ends the parse, so anything
                    // after "</sub>" is ignored.
                    currentTextBox.Location = new Point(TitleBoxes[0].Location.X, TitleBoxes[0].Location.Y + TitleBoxes[0].Height);
                    currentTextBox.ZIndex = _zIndex;
                    currentTextBox.SetHighlightColor(HIGHLIGHT_COLOR);
                    TitleBoxes.Add(currentTextBox);

                    return;
                }

                else
                {
                    currentString += remainder.Substring(0, 1);
                    remainder = remainder.Substring(1);
                }
            }
        }

        /// <summary>
        /// Parser for the first page: lays out the passage title from the data, then the body split
        /// at "&lt;p&gt;", "&lt;blockquote&gt;" and "&lt;br&gt;".
        /// </summary>
        private void ParseFirstPageText()
        {
            TextBoxes = new List<IText>();
            string remainder;
            if (!_data.OmitTitle)
            {
                // Skips the first seven characters, the length of "<title>", before handing the
                // rest to ParseTitle.
                remainder = _data.Title.Substring(7);
                ParseTitle(remainder);
            }

            // The first page always gets a flourish, even with the title omitted; Initialize then
            // uses the fixed 209 height.
            Flourish = _activity.InitializeGraphic("flourish", _parentRectangle, false, true);

            ParagraphParsingVariables parsingVariables = new ParagraphParsingVariables(_infoString);

            while (parsingVariables.Remainder.Length != 0)
            {
                if (parsingVariables.Remainder.ToString().StartsWith("<p>"))
                {
                    parsingVariables.Remainder.Remove(0, 3);
                    parsingVariables.IsIndented = false;
                    // Before the first block tag CurrentTextBox is null, so this flush ignores any
                    // text gathered before it.
                    AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                    parsingVariables.CurrentString = new StringBuilder("");
                    parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                }
                else if (parsingVariables.Remainder.ToString().StartsWith("<blockquote>"))
                {
                    parsingVariables.Remainder.Remove(0, 12);
                    // Blockquotes and line breaks both make indented boxes, with no paragraph gap,
                    // 25 to the right and narrowed to 283.
                    parsingVariables.IsIndented = true;
                    AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                    parsingVariables.CurrentString = new StringBuilder("");
                    parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                }
                else if (parsingVariables.Remainder.ToString().StartsWith("<br>"))
                {
                    parsingVariables.Remainder.Remove(0, 4);
                    parsingVariables.IsIndented = true;
                    AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
                    parsingVariables.CurrentString = new StringBuilder("");
                    parsingVariables.CurrentTextBox = CreateNewTextBox(parsingVariables);
                }

                else
                {
                    // Other characters, including tags not handled on this page, go into the
                    // current box text unchanged.
                    parsingVariables.CurrentString.Append(parsingVariables.Remainder.ToString().Substring(0, 1));
                    parsingVariables.Remainder.Remove(0, 1);
                }
            }

            AddTextBox(parsingVariables.CurrentTextBox, parsingVariables.CurrentString);
        }

        /// <summary>
        /// Mutable state shared by the parse loop and its helpers. Remainder is the unread input,
        /// eaten from the front; CurrentString is the text for CurrentTextBox until it is flushed;
        /// the flags and ExtraSpacing describe how the next box will be placed.
        /// </summary>
        protected class ParagraphParsingVariables
        {
            internal bool IsIndented;
            internal bool IsHeader;
            internal bool IsParagraphFollowingHeader;
            internal int ExtraSpacing;
            internal StringBuilder Remainder;
            internal StringBuilder CurrentString;
            internal IText CurrentTextBox;

            internal ParagraphParsingVariables(string stringToParse)
            {
                IsIndented = false;
                IsHeader = false;
                IsParagraphFollowingHeader = false;
                ExtraSpacing = 0;
                Remainder = new StringBuilder(stringToParse);
                CurrentString = new StringBuilder("");
                CurrentTextBox = null;
            }
        }
    }
}
