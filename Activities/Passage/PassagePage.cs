/*
 * Models one page of a two-page passage book: it holds the page's illustration, title boxes, text
 * boxes and flourish, and positions, shows, hides, scales and disposes them together. Layout
 * constants are in unscaled coordinates for an 800 by 600 view, and Scale later multiplies
 * positions by the ratio of new to old scale. The constructor records the page data, and the
 * caller fills the sprite lists before calling Initialize, which places the flourish and shows
 * only the first page. EnableBoldWords attaches press handlers so glossary words in the text open
 * the glossary or pass the press on, and the highlight and word-rectangle methods search the text
 * boxes in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Manager;
using QuaviTix.Extensions;
using Imagine.Activities.AnswerOnYourOwn;

namespace Imagine.Activities.Passage
{
    public class PassagePage : IDisposable
    {
        protected const int TOP = 66; //top of both left and right pages (in large version)
        protected const int LEFT = 61; //leftmost bound of left text block (in large version)
        protected const int RIGHT = 441; //leftmost bound of the right text block (in large page)
        //references for the paragraph numbers
        protected const int NUMBER_X_OFFSET = -20;
        protected const int NUMBER_Y_OFFSET = 5;
        protected const int NUMBER_TEXT_SIZE = 12;
        protected const int MAIN_TEXT_BLOCK_WIDTH = 308;
        protected const int MAIN_TEXT_BLOCK_HEIGHT = 450;
        protected const int HALF_WIDTH = 154; //length of half of a page in the x axis (150 plus padding)
        protected const int HALF_HEIGHT = 225; //length of a page on the y axis 
        protected const int OMIT_TITLE_LOWER_Y = 209; //lowest point in the omitted title height
        protected const int OMIT_HEADING_HEIGHT = 25;
        protected const int LARGE_PARAGRAPH_BREAK = 30; //space between paragraphs if type is large
        protected const int PARAGRAPH_BREAK = 20;
        protected const int LINE_BREAK = 0;
		protected const int TITLE_SIZE = 42;
		protected const int SUB_TITLE_SIZE = 24;
		protected const int HEADER_SIZE = 23;
		protected const int SMALL_TEXT_SIZE = 18;
		protected const int TEXT_SIZE = 20;
        protected const int PAGE_NUMBER_TEXT_SIZE = 13;
        protected bool _hasLargeSpacing; //Is updated based on the grade level
        protected Activity _activity;
        protected IRectangleSprite _parentRectangle = null;
        protected string _infoString = null;
        protected int _zIndex = 0;
        protected int _pageNumber = 0;

        protected const string SUPERSCRIPT = "superscript";

        /// <summary>
        /// Derived points follow from the constants; for example, LEFT_CENTER_POINT is (61 + 154,
        /// 66 + 225) = (215, 291), and LEFT_PAGE_NUMBER_POINT is (61, 66 + 450 - 25) = (61, 491).
        /// </summary>
        protected Point LEFT_PAGE_POINT = new Point(LEFT, TOP);
        //Paragraph number point
        protected Point LEFT_PARAGRAPH_NUMBER_POINT = new Point(LEFT + NUMBER_X_OFFSET, TOP);
        //Center point
        protected Point LEFT_CENTER_POINT = new Point(LEFT + HALF_WIDTH, TOP + HALF_HEIGHT);
        //Page number
        protected Point LEFT_PAGE_NUMBER_POINT = new Point(LEFT, TOP + HALF_HEIGHT * 2 - OMIT_HEADING_HEIGHT);

        /// <summary>
        /// RIGHT_PAGE_NUMBER_POINT below sits at the right edge of the right block, (441 + 308,
        /// 491) = (749, 491).
        /// </summary>
        protected Point RIGHT_PAGE_POINT = new Point(RIGHT, TOP);
        //Paragraph number point
        protected Point RIGHT_PARAGRAPH_NUMBER_POINT = new Point(RIGHT + NUMBER_X_OFFSET, TOP);
        //Center point
        protected Point RIGHT_CENTER_POINT = new Point(RIGHT + HALF_WIDTH, TOP + HALF_HEIGHT);

        //current Screen Scale
        public double ScaleFactor { get; protected set; }
        //Point referances
        protected Point RIGHT_PAGE_NUMBER_POINT = new Point(RIGHT + HALF_WIDTH * 2, TOP + HALF_HEIGHT * 2 - OMIT_HEADING_HEIGHT);
        protected Point ZERO_ZERO = new Point(0, 0);
        /// <summary>
        /// These hold the same values as LEFT_PAGE_POINT and RIGHT_PAGE_POINT, but as literals, so
        /// changing LEFT, RIGHT or TOP does not move them.
        /// </summary>
        protected Point LEFT_GRAPHIC_LOCATION = new Point(61, 66);
        protected Point RIGHT_GRAPHIC_LOCATION = new Point(441, 66);

        protected Color HIGHLIGHT_COLOR = new Color(227, 108, 9);
        //Interface Sprites that are the basic components of an easy passage book page
        public IGraphic Illustration { get; set; } = null;


        public List<IText> TitleBoxes { get; set; }

        public List<IText> TextBoxes { get; set; }
        public IGraphic Flourish { get; set; } = null;

        public string PassageTitle { get; set; }
        public bool IsFirstPage { get; set; }
        public bool IsLeftPage { get; set; }
        public bool HasText { get; set; }
        public bool Visited { get; set; }

        protected PassageData _data;

        /// <summary>
        /// data and info must not be null, because data.Grade is read and info.Replace is called. A
        /// page starts as visited only if it is the first page, and any parent rectangle takes the
        /// same z-index as the text and graphics.
        /// </summary>
        public PassagePage(Activity activity,PassageData data, string passageTitle, int pageNumber, bool isFirstPage, bool isLeftPage, bool hasText, string info, int textAndGraphicZindex, IRectangleSprite parentRectangle = null)
        {
            ScaleFactor = 1;
            _pageNumber = pageNumber;
            if (parentRectangle != null) _parentRectangle = parentRectangle;
            // Every grade except grade 1 gets large spacing.
            _hasLargeSpacing = data.Grade !=1;
            PassageTitle = passageTitle;
            IsFirstPage = isFirstPage;
            IsLeftPage = isLeftPage;
            HasText = hasText;

            _data = data;
            _activity = activity;
            _infoString = RemoveEscapedQuotes(info);
            _zIndex = textAndGraphicZindex;
            if(_parentRectangle != null)
            {
                _parentRectangle.ZIndex = textAndGraphicZindex;
            }
            Visited = IsFirstPage;
        }

        /// <summary>
        /// Turns each backslash-quote pair into a bare quote; for example, the text say \"hi\"
        /// becomes say "hi".
        /// </summary>
        protected string RemoveEscapedQuotes(string info)
        {
            return info.Replace("\\\"", "\"");
        }

        /// <summary>
        /// For each text box, checks every glossary word and wires three handlers on boxes where
        /// that word is bolded. Handlers are only ever added here, so each call attaches another
        /// set. Returns at once when the text boxes have not been built.
        /// </summary>
        public void EnableBoldWords(Glossary glossary, Dictionary<string, GlossaryWord> glossaryWords, ResizablePassageBook resizablePassageBook)
        {
            if(TextBoxes == null)
            {
                return;
            }
            foreach(var textBox in TextBoxes)
            {
				foreach(var word in glossaryWords)
				{
					var tryWord = word.Value;
					if(textBox.IsBolded(tryWord.WordInTextString, 1, false))
					{
                        var glossaryWord = tryWord;
                        // On a large book with the glossary closed, a press disables the book,
                        // loads the word and switches to state 100. On a small book, the press is
                        // forwarded to the first-page background instead.
                        textBox.Pressed += delegate (object sender, PressEventArgs args) {
                            if (!textBox.Visible) { return; }
                             if(resizablePassageBook._sizeShowing == PageSize.Large)
                            {
                                if (!glossary.IsOpen())
                                {
                                    resizablePassageBook.Disable();
                                    glossary.SetWord(glossaryWord.WordString);
                                    _activity.StateManager.GoToState(100);
                                }
                            }
                            else
                            {
                                resizablePassageBook._graphics.FirstPageBkgd.FirePressed(resizablePassageBook, args);
                            }
                        };
                        // While the press is held on a large book with the glossary closed, the
                        // glossary word is shown highlighted, after any earlier highlight in the
                        // box is cleared.
                        textBox.PressBegan += delegate (object sender, PressEventArgs args) {
                            if(!textBox.Visible) { return; }
                            if(resizablePassageBook._sizeShowing == PageSize.Small)
                            {
                                return;
                            }
                            if (glossary.IsOpen())
                            {
                                return;
                            }
                            textBox.Unhighlight();
                            textBox.HighlightText(glossaryWord.WordInTextString, 1, false, true, true, 0);
                        };
                        // Releasing the press removes that word's highlight, under the same size
                        // and glossary checks as the press start.
                        textBox.PressEnded += delegate (object sender, PressEventArgs args)
                        {
                            if (!textBox.Visible) { return; }
                            if (resizablePassageBook._sizeShowing == PageSize.Small)
                            {
                                return;
                            }
                            if (glossary.IsOpen())
                            {
                                return;
                            }
                            textBox.UnHighlightText(glossaryWord.WordInTextString, 1, false, true, 0);
                        };
                        // The box is enabled only when at least one glossary word matched, so it
                        // can receive these presses.
                        textBox.Enable();
                    }
				}
            }

        }

		public virtual void SetUpPage()
        {
            
        }
        /// <summary>
        /// Unlike Show and Hide, TextBoxes itself must not be null here, although null entries in
        /// it are skipped.
        /// </summary>
        public void Enable()
        {
            foreach(var text in TextBoxes.Where(text => text != null))
            {
                text.Enable();
            }
        }

        public void Disable()
        {
            foreach (var text in TextBoxes.Where(text => text != null))
            {
                text.Disable();
            }
        }

        /// <summary>
        /// Places the flourish centred on its page, half a large paragraph break below the title,
        /// or below the fixed omitted-title line. Example: a left page whose last title ends at y
        /// 150, with a 100 by 40 flourish, gives x = 215 - 50 = 165 and y = 150 - 20 + 30 = 160.
        /// </summary>
        public virtual void Initialize()
        {
            if (Flourish != null)
            {
                Flourish.ZIndex = _zIndex;
                // When the title is not omitted, TitleBoxes must contain at least one box.
                double yCoord = _data.OmitTitle ? OMIT_TITLE_LOWER_Y : TitleBoxes[TitleBoxes.Count - 1].Location.Y + TitleBoxes[TitleBoxes.Count - 1].Height;
                double xCenter = (IsLeftPage? LEFT_PAGE_POINT.X : RIGHT_PAGE_POINT.X) + HALF_WIDTH;
                Flourish.Location = new Point(xCenter - Flourish.NaturalWidth/2, yCoord - Flourish.NaturalHeight / 2 + LARGE_PARAGRAPH_BREAK);
            }

            if(IsFirstPage)
            {
                Show();
            } else
            {
                Hide();
            }
            // Hide has just turned the parent rectangle off on non-first pages, so this turns it
            // back on for every page.
            if (_parentRectangle != null) _parentRectangle.Visible = true;
        }

        public virtual void Show()
        {
            if (_parentRectangle != null) _parentRectangle.Visible = true;
            if (Illustration != null) Illustration.Visible = true;
            if(TextBoxes != null)
            {
                // Entries are not null-checked here, so every text and title box must exist before
                // Show or Hide is called.
                foreach(var text in TextBoxes)
                {
                    text.Visible = true;
                }
            }
            if(TitleBoxes != null)
            {
                foreach (var text in TitleBoxes)
                {
                    text.Visible = true;
                }
            }
            if (Flourish != null) Flourish.Visible = true;
        }
        public virtual void Hide ()
        {
            if (_parentRectangle != null) _parentRectangle.Visible = false;
            if (Illustration != null) Illustration.Visible = false;
            if (TextBoxes != null)
            {
                foreach (var text in TextBoxes)
                {
                    text.Visible = false;
                }
            }
            if (TitleBoxes != null)
            {
                foreach (var text in TitleBoxes)
                {
                    text.Visible = false;
                }
            }
            if (Flourish != null) Flourish.Visible = false;
        }

        /// <summary>
        /// Does nothing when the factor is unchanged. Otherwise the parent rectangle, which must
        /// exist, is resized to 800 by 600 times the factor, and each sprite is rescaled relative
        /// to the old factor. Example: going from 1 to 0.5 gives a parent of 400 by 300 and halves
        /// every sprite location.
        /// </summary>
        public virtual void Scale(double newScaleFactor)
        {
            var scalar = ScaleFactor;
            ScaleFactor = newScaleFactor;
            if(scalar != newScaleFactor)
            {
				_parentRectangle.Resize(800 * newScaleFactor, 600 * newScaleFactor, false, false, false);
                ScaleSprite(Illustration, newScaleFactor, scalar);
                ScaleSprites(TextBoxes, newScaleFactor, scalar);
                ScaleSprites(TitleBoxes, newScaleFactor, scalar);
                ScaleSprite(Flourish, newScaleFactor, scalar);
            }
        }

        protected void ScaleSprites(List<IText> sprites, double scalar, double oldScalar)
        {
            if(sprites != null)
            {
                for(int i = 0; i < sprites.Count; i++)
                {
                    ScaleSprite(sprites[i], scalar, oldScalar);
                }
            }
        }
        /// <summary>
        /// Text takes the new factor as an absolute scale, while other sprites are resized to it.
        /// In both cases the location is multiplied by new over old; for example, going from 0.5 to
        /// 1.5 moves (100, 40) to (300, 120).
        /// </summary>
        protected void ScaleSprite(ISprite sprite, double scalar, double oldScalar)
        {
            if(sprite is IText)
            {
                IText text = sprite as IText;
                text.Scale = scalar;
                text.Location = text.Location.Scale(scalar / oldScalar);
            } else if (sprite != null){
                sprite.Resize(scalar, false);
                sprite.Location = sprite.Location.Scale(scalar / oldScalar);
            }
        }

        /// <summary>
        /// Counts spaces plus one in each box, so "the cat sat" gives 11 - 9 + 1 = 3. An empty box
        /// still counts as one word, and each extra space adds one.
        /// </summary>
        public int GetWordCount()
        {
            int count = 0;
            if(TextBoxes != null) foreach(var textBox in TextBoxes)
            {
                count += textBox.GetText().Length - textBox.GetText().Replace(" ", "").Length + 1;
            }
            if (TitleBoxes != null) foreach (var textBox in TitleBoxes)
            {
                count += textBox.GetText().Length - textBox.GetText().Replace(" ", "").Length + 1;
            }

            return count;
        }

        /// <summary>
        /// instance is 1-based and runs across all text boxes in list order, while count restarts
        /// in each box, because GetTextRects takes the occurrence within that box. Example: two
        /// matches in box 0 and one in box 1 with instance 3 ask box 1 for count 1. If nothing is
        /// found, a single zero rectangle is returned instead of an empty array.
        /// </summary>
        public Rect[] GetWordRects(string word, int instance = 1)
        {
            var k = 0;
            var currentInstance = 0;

            if(TextBoxes != null)
            {
                foreach(var text in TextBoxes)
                {
                    // Matching is case-insensitive and runs on text with HTML formatting stripped,
                    // using whole-word positions.
                    var fullText = text.GetText().ToLower().StripHtmlFormatting();
                    if(fullText.Contains(word.ToLower()))
                    {
                        var count = 0;
                        k = 0;
                        while((k = fullText.WholeWordIndexOf(word.ToLower(), k)) != -1)
                        {
                            count++; //the count-th instance of the target in the textbox
                            if(++currentInstance == instance)
                            {
                                var rects = text.GetTextRects(word.ToLower(), count, k, false);
                                for (int n = 0; n < rects.Length; n++)
                                {
                                    // Rectangles from the box are offset by the box's screen
                                    // position to give screen coordinates.
                                    rects[n].X += text.ScreenX;
                                    rects[n].Y += text.ScreenY;
                                }
                                return rects;
                            } else
                            {
                                // Skips past the current match so the next search finds the
                                // following occurrence.
                                k += word.Length;
                            }
                        }
                    }
                }
            }

            return new Rect[] { new Rect(0, 0, 0, 0) };
        }

		/// <summary>
		/// Any title boxes are highlighted whole, and the text argument is then ignored entirely.
		/// Otherwise the first text box that accepts the text is highlighted, with headers skipped
		/// when includeHeaders is false, and split matching is used as a fallback.
		/// </summary>
		public void HighlightText(string text, bool includeHeaders = true)
		{
            //Highlight the title if there is one
			if (TitleBoxes != null && TitleBoxes.Count > 0) foreach (var t in TitleBoxes)
			{
					t.Highlight();
			} else
            //otherwise, try to highlight each textBox until the text is found
			if (TextBoxes != null && TextBoxes.Count > 0)
			{
                bool found = false;
				for(int i = 0; i < TextBoxes.Count; i++)
                {
                    if(HeaderCheck(includeHeaders, i) && TextBoxes[i].HighlightText(text, 1, true, true, true, 0)) {
                        found = true;
                        break;
                    }
                }
                //if this is a large page, some text might be split among multiple text box
                //try to account for this by splitting the target text into pieces the size of textboxes
              if (!found) HighlightSplitText(text);
			}
		}

        /// <summary>
        /// With includeHeaders false, only boxes using body font sizes 20 or 18 qualify, which
        /// excludes title, subtitle and header sizes.
        /// </summary>
        private bool HeaderCheck(bool includeHeaders, int i)
        {
            return includeHeaders || TextBoxes[i].FontSize == TEXT_SIZE || 
                TextBoxes[i].FontSize == SMALL_TEXT_SIZE;
        }

        //Same as above except it splits the target text into pieces and highlights textboxes as they match up
        private void HighlightSplitText(string text) {
            // Finds the first box whose whole trimmed text begins the target, then highlights
            // consecutive boxes while each one's text is the next prefix. Example: the target "the
            // cat sat. the dog ran." with boxes "the cat sat." and "the dog ran." highlights both.
            // The walk stops at the first box that does not match or once the target is used up.
            var i = -1;
            text = text.Trim().ToLower();
            for (int k = 0; k < TextBoxes.Count; k++){
                var tryText = TextBoxes[k].GetText().ToLower().Trim();
                if (text.StartsWith(tryText))
                {
                    i = k;
                    break;
                }
            }
            while (i > - 1 && i < TextBoxes.Count && text.Length > 0)
            {
                var t = TextBoxes[i].GetText().ToLower().Trim();
                if (text.StartsWith(t))
                {
                    TextBoxes[i].Highlight();
                    text = text.Substring(t.Length).Trim();
                    i++;
                }
                else
                {
                    break;
                }
            }

        }

        /// <summary>
        /// Mirrors HighlightText: the titles are cleared if there are any, and otherwise every text
        /// box is cleared.
        /// </summary>
        public void UnhighlightText()
        {
            if (TitleBoxes != null && TitleBoxes.Count > 0) foreach (var t in TitleBoxes)
                {
                    t.Unhighlight();
                }
            else if(TextBoxes != null && TextBoxes.Count > 0) foreach(var e in TextBoxes)
                {
                    e.Unhighlight();
                }
        }

        protected void InitializeGraphic()
        {
            // Builds the illustration from the unescaped info string, inside the parent rectangle.
            Illustration = _activity.InitializeGraphic(_infoString, _parentRectangle, false, true);
        }

        /// <summary>
        /// Releases the illustration, the flourish and every non-null title and text box. The
        /// parent rectangle is not disposed here.
        /// </summary>
        public void Dispose()
        {
            if(Illustration != null)
            {
                Illustration.Dispose();
            }
            if(Flourish != null)
            {
                Flourish.Dispose();
            }
            if(TitleBoxes != null)
            {
                foreach (var text in TitleBoxes.Where(text => text != null)){
                    text.Dispose();
                }
            }
            if(TextBoxes != null)
            {
                foreach (var text in TextBoxes.Where(text => text != null))
                {
                    text.Dispose();
                }
            }

        }

    }
}
