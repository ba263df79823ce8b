/*
 * Models one page of a book activity: a background graphic that acts as the parent of every
 * element on the page, plus two lists of elements, plain visible ones and readable ones whose text
 * can be spoken, highlighted and bolded. The constructor sets each element's stacking order above
 * the background, reparents it to the background and forwards word-click events from text boxes,
 * renumbering each word occurrence so it counts across the whole page. Text operations take a
 * page-wide occurrence number, find the box that holds it through
 * GetOccurrenceCountBeforeBoxNumber, and pass the box-local number on to that element. Reading
 * builds or picks an audio sequence and plays it through the activity's audio manager, raising
 * StartedReading and StoppedReading as the sequence runs. Visibility, enabling, scaling and
 * disposal all go through Elements, a fresh combined list of both element kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Activities.Book.Events;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Specifications;

namespace Imagine.Activities.Book
{
    public abstract class Page : IReadable, IScalableDeprecated, IDisposable
    {
        #region Public Members

        public const double DefaultPageWidth = 800;
        public const double DefaultPageHeight = 600;

        public const double DefaultBackgroundWidth = 640;
        public const double DefaultBackgroundHeight = 480;

        /// <summary>
        /// Set to true by Enable and false by Disable; the constructor leaves it at its default of
        /// false.
        /// </summary>
        public bool IsEnabled
        {
            get; protected set; 
        }

        /// <summary>
        /// Sums the word counts of the readable elements that are TextPageElements; other readable
        /// kinds add nothing, and a page with none returns 0.
        /// </summary>
        public int GetWordCount()
        {
            var count = 0;

            foreach (var textPageElement in _readablePageElements.Where(el => el is TextPageElement).Cast<TextPageElement>())
            {
               count +=  textPageElement.GetWordCount();
            }

            return count;
        }

        /// <summary>
        /// Concatenates the words of each text element in readable-list order, so words from
        /// earlier boxes come first and duplicates are kept.
        /// </summary>
        public List<string> GetWords()
        {
            var words = new List<string>();

            foreach (var textPageElement in _readablePageElements.Where(el => el is TextPageElement).Cast<TextPageElement>())
            {
                words.AddRange(textPageElement.GetWords());
            }

            return words;
        }

        /// <summary>
        /// One inner list per text element, in readable-list order; each is a new list built from
        /// that element's words, so changing it leaves the element untouched.
        /// </summary>
        public List<List<string>> GetWordsGroupedByTextBox()
        {
            var words = new List<List<string>>();

            foreach (var textPageElement in _readablePageElements.Where(el => el is TextPageElement).Cast<TextPageElement>())
            {
                words.Add(new List<string>(textPageElement.GetWords()));
            }

            return words;
        }

        public Activity Activity { get; set; }
        
        /// <summary>
        /// Location, size and stacking order are those of the background image, and the elements
        /// are reparented to it in the constructor.
        /// </summary>
        public Point Location
        {
            get { return BackgroundImage.Location; }
            set { BackgroundImage.Location = value; }
        }

        public double Width
        {
            get { return BackgroundImage.Width; }
        }

        public double Height
        {
            get { return BackgroundImage.Height; }
        }

        public int ZIndex
        {
            get { return BackgroundImage.ZIndex; }
            set { BackgroundImage.ZIndex = value; }
        }

        /// <summary>
        /// Setting the value applies it to the background and to every visible and readable
        /// element; reading it reports only the background.
        /// </summary>
        public bool Visible
        {
            get { return BackgroundImage.Visible; }
            set 
            { 
                BackgroundImage.Visible = value;
                foreach (var visiblePageElement in Elements)
                {
                    visiblePageElement.Visible = value;
                }
            }
        }

        /// <summary>
        /// Write-only: applies the alignment to every text element on the page, visible or
        /// readable.
        /// </summary>
        public TextAlignment TextAlignment
        {
            set
            {
                foreach (var textElement in Elements.Where(el => el is TextPageElement).Cast<TextPageElement>())
                {
                    textElement.TextAlignment = value;
                }
            }
        }

        public List<IReadable> ReadablePageElements
        {
            get { return _readablePageElements; }
        }

        public List<PageElement> VisiblePageElements
        {
            get { return _visiblePageElements; }
        }

        /// <summary>
        /// Public and writable, yet the constructor hooks its Pressed event and reparents every
        /// element to the instance passed in; replacing it later leaves those links on the old
        /// graphic.
        /// </summary>
        public IGraphic BackgroundImage;
        public readonly int PageNumber;

        private readonly List<IReadable> _readablePageElements;
        private readonly List<PageElement> _visiblePageElements;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Every item in readablePageElements must also be a PageElement, since the constructor and
        /// Elements cast them and the cast throws otherwise; the background must not be null. A
        /// null visiblePageElements becomes an empty list.
        /// </summary>
        protected Page(Activity activity, int pageNumber, IGraphic backgroundImage, List<IReadable> readablePageElements, List<PageElement> visiblePageElements = null)
        {
            Activity = activity;
            PageNumber = pageNumber;
            BackgroundImage = backgroundImage;
            BackgroundImage.Pressed += BackgroundImageMouseLeftButtonClickHandler;
            _readablePageElements = readablePageElements;
            _visiblePageElements = visiblePageElements;

            if (_visiblePageElements == null)
            {
                _visiblePageElements = new List<PageElement>();
            }

            // Stacking inside the page: ordinary visible elements sit one above the background,
            // elements whose media name matches the page-number-and-box pattern sit 199 above, and
            // readable text sits 200 above, so text always draws over its box. With a background
            // at 10, a box lands at 209 and its text at 210.
            foreach(var visiblePageElement in _visiblePageElements)
            {
                if (!String.IsNullOrEmpty(visiblePageElement.VisibleElement.MediaName))
                {
                    if (Regex.IsMatch(visiblePageElement.VisibleElement.MediaName, @"page\d+_box"))
                    {
                        visiblePageElement.VisibleElement.ZIndex = BackgroundImage.ZIndex + 199;
                    }
                    else
                    {
                        visiblePageElement.VisibleElement.ZIndex = BackgroundImage.ZIndex + 1;
                    }
                }
                else
                {
                    visiblePageElement.VisibleElement.ZIndex = BackgroundImage.ZIndex + 1;
                }
            }
                
            foreach(var readablePageElement in _readablePageElements.Cast<PageElement>())
            {
                readablePageElement.VisibleElement.ZIndex = BackgroundImage.ZIndex + 200;
            }

            // Reparents both kinds of element to the background, so they move and show with it.
            foreach (var visible in Elements)
            {
                visible.VisibleElement.ChangeParentTo(BackgroundImage);
            }

            // Only ReadableTextPageElements get these forwarders; each of the three click events
            // is rewrapped the same way and raised again from the page.
            foreach (var textPageElement in Elements.Where(el => el is ReadableTextPageElement))
            {
                var textElement = (TextPageElement) textPageElement;

                // A text box reports the occurrence number of a word within its own box; for boxes
                // after the first it is shifted by the occurrences in lower-numbered boxes. If
                // "cat" appears twice in box 1, a click on the first "cat" in box 2 arrives as
                // instance 1 and leaves as instance 3.
                textElement.WordMouseLeftButtonClickBegan += (sender, args) =>
                {
                    if (_wordMouseLeftButtonClickBegan != null)                    
                    {
                        //The first box on the first page has the correct count.  Otherwise, we need to offset the instance
                        if (args.BoxNumber > 1)
                        {
                            var curCount = GetOccurrenceCountBeforeBoxNumber(args.Word, args.BoxNumber);
                            args = new TextBoxWordEventArgs(args.Word, curCount + args.Instance, args.BoxNumber, args.Point, args.WholeInstance);
                            
                        }
                        _wordMouseLeftButtonClickBegan(sender, args);
                    }
                };

                var textElement2 = (TextPageElement) textPageElement;

                textElement2.WordMouseLeftButtonClickEnded += (sender, args) =>
                {
                    if (_wordMouseLeftButtonClickEnded != null)
                    {
                        //The first box on the first page has the correct count.  Otherwise, we need to offset the instance
                        if (args.BoxNumber > 1)
                        {
                            var curCount = GetOccurrenceCountBeforeBoxNumber(args.Word, args.BoxNumber);
                            args = new TextBoxWordEventArgs(args.Word, curCount + args.Instance, args.BoxNumber, args.Point, args.WholeInstance);

                        }
                        _wordMouseLeftButtonClickEnded(sender, args);
                    }
                };

                var textElement3 = (TextPageElement) textPageElement;
                textElement3.WordMouseLeftButtonClick += (sender, args) =>
                {
                    if (_wordMouseLeftButtonClick != null)
                    {
                        //The first box on the first page has the correct count.  Otherwise, we need to offset the instance
                        if (args.BoxNumber > 1)
                        {
                            var curCount = GetOccurrenceCountBeforeBoxNumber(args.Word, args.BoxNumber);
                            args = new TextBoxWordEventArgs(args.Word, curCount + args.Instance, args.BoxNumber, args.Point, args.WholeInstance);

                        }
                        _wordMouseLeftButtonClick(sender, args);
                    }
                };
            }
        }

        /// <summary>
        /// Sets the flag, then enables every element, then the background.
        /// </summary>
        public virtual void Enable()
        {
            IsEnabled = true;

            foreach (var element in Elements)
            {
                element.Enable();
            }

            BackgroundImage.Enable();
        }

        /// <summary>
        /// Mirrors Enable: clears the flag and disables every element and the background.
        /// </summary>
        public virtual void Disable()
        {
            IsEnabled = false;

            foreach (var element in Elements)
            {
                element.Disable();
            }
            
            BackgroundImage.Disable();
        }


        //This is used to return a bolded phrase that begins with a word, including phrases spanning several words or only partially covering a word
        //This allows you to get it from a word, or from wherever you are on the page.  It takes an occurrence, so if "book" occurs two times in a page, it can return two phrases beginning with book
        public string GetWholeBoldedPhrase(string boldedWord, int occurrence)
        {
            // Each readable text box is tested with the same rule as the highlight and bold
            // methods: the words before the box plus those in it must reach the requested
            // occurrence. Returns "" when no box holds a bolded occurrence.
            for (int j = 0; j < _readablePageElements.Count; j++)
            {
                var bookElement = _readablePageElements[j] as ReadableTextPageElement;

                if (bookElement != null)
                {
                    //Get the instance count up to this instance
                    var curCount = GetOccurrenceCountBeforeBoxNumber(boldedWord, bookElement.BoxNumber);

                    //Get the instance count of the book element
                    var curInstanceCount = bookElement.GetInstanceCount(boldedWord);

                    //If the book count + book element count is greater than or equal to what this book is, text box is on the page
                    if (curCount + curInstanceCount >= occurrence)
                    {
                        //Since we've established that the book instance is in this text element, keep the same value for instance, and use it below
                        occurrence -= curCount;

                        var curText = bookElement.VisibleElement as IText;

                        //If the element is a IText, and it's bolded, return the whole bolded phrase
                        if ((curText != null) && (curText.IsBolded(boldedWord, occurrence)))
                        {
                            //Get the position of the bookElement at instance
                            var textIndex = curText.GetText().GetPartialIndexFromWholeIndex(boldedWord, occurrence);

                            return curText.GetBoldedPhraseFromSubstring(boldedWord, textIndex);
                        }
                    }
                }
            }

            return "";
        }

        public void HighlightLine(int line, int box = -1)
        {
            // Handles only the first readable text box whose BoxNumber equals box; when none
            // matches, nothing is highlighted. The default of -1 matches only a box numbered -1.
            foreach (var textElement in _readablePageElements.OfType<ReadableTextPageElement>().Select(el => el).Where(textElement => textElement.BoxNumber == box))
            {
                textElement.HighlightLine(line);
                break;
            }
        }

        /// <summary>
        /// The instance is counted across the whole page; _highlightText maps it to the box that
        /// holds it.
        /// </summary>
        public void HighlightText(string text, int instance = 1)
        {
            _highlightText(text, instance, true);
        }

        /// <summary>
        /// Clears highlighting on every element, visible and readable, not just on one word.
        /// </summary>
        public void Unhighlight()
        {
            foreach(var element in Elements)
            {
                element.Unhighlight();
            }
        }

        /// <summary>
        /// Same search as HighlightText, with the box asked to remove the highlight instead.
        /// </summary>
        public void UnHighlightText(string text, int instance = 1)
        {
            _highlightText(text, instance, false);
        }

        /// <summary>
        /// Walks readable text boxes in list order and acts on the first whose preceding-box count
        /// plus its own count reaches instance, passing the box-local instance. If "dog" occurs
        /// twice in box 1 and three times in box 2, instance 4 skips box 1 (0 + 2 &lt; 4) and hits
        /// box 2 (2 + 3 &gt;= 4) as local instance 2. If no box reaches it, nothing happens.
        /// </summary>
        private void _highlightText(string text, int instance, bool highlight)
        {
            for (int j = 0; j < _readablePageElements.Count; j++)
            {
                var bookElement = _readablePageElements[j] as ReadableTextPageElement;

                if (bookElement != null)
                {
                    //Get the instance count up to this instance
                    var curCount = GetOccurrenceCountBeforeBoxNumber(text, bookElement.BoxNumber);

                    //Get the instance count of the book element
                    var curInstanceCount = bookElement.GetInstanceCount(text);

                    //If the book count + book element count is greater than or equal to what this book is, text box is on the page
                    if (curCount + curInstanceCount >= instance)
                    {
                        if (highlight)
                        {
                            bookElement.HighlightText(text, instance - curCount);
                        }
                        else
                        {
                            bookElement.UnHighlightText(text, instance - curCount, true);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds up occurrences of word in every readable text box numbered below boxNumber,
        /// whatever its place in the list. Box numbers of 1 or less give 0, which makes box 1 the
        /// base of page-wide counting.
        /// </summary>
        protected int GetOccurrenceCountBeforeBoxNumber(string word, int boxNumber)
        {
            var curCount = 0;

            //If we're not on the first box, count up how many of word are in previous boxes
            if (boxNumber > 1)
            {
                //Go through each textbox on the page and count it up
                for (int i = 0; i < _readablePageElements.Count; i++)
                {
                    var curTextBox = _readablePageElements[i] as ReadableTextPageElement;

                    if (curTextBox != null && curTextBox.BoxNumber < boxNumber)
                    {
                        curCount += curTextBox.GetInstanceCount(word);
                    }
                }
            }

            return curCount;
        }

        /// <summary>
        /// Write-only: passes the flag to every text element on the page.
        /// </summary>
        public bool OnlySelectBoldWords
        {
            set
            {
                foreach(var textElement in Elements.Where(el => el is TextPageElement).Cast<TextPageElement>())
                {
                    textElement.OnlySelectBoldWords = value;
                }
            }
        }

        /// <summary>
        /// Finds the box holding the page-wide instance, as in _highlightText, bolds that
        /// occurrence and enables the box's visible element so it can respond. A null text does
        /// nothing here, unlike BoldText.
        /// </summary>
        public void BoldAndEnableText(string text = null, int instance = 1)
        {
            if (text != null)
            {
                for (int j = 0; j < _readablePageElements.Count; j++)
                {
                    var bookElement = _readablePageElements[j] as ReadableTextPageElement;

                    if (bookElement != null)
                    {
                        //Get the instance count up to this instance
                        var curCount = GetOccurrenceCountBeforeBoxNumber(text, bookElement.BoxNumber);

                        //Get the instance count of the book element
                        var curInstanceCount = bookElement.GetInstanceCount(text);

                        //If the book count + book element count is greater than or equal to what this book is, text box is on the page
                        if (curCount + curInstanceCount >= instance)
                        {
                            //Since we've established that the book instance is in this text element, keep the same value for instance, and use it below
                            bookElement.BoldText(text, instance - curCount);

                            //Enable the text
                            bookElement.VisibleElement.Enable();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With text, bolds only the box that holds the page-wide instance; with null text, asks
        /// every readable text box to bold itself whole.
        /// </summary>
        public void BoldText(string text = null, int instance = 1)
        {
            if (text != null)
            {
                for (int j = 0; j < _readablePageElements.Count; j++)
                {
                    var bookElement = _readablePageElements[j] as ReadableTextPageElement;

                    if (bookElement != null)
                    {
                        //Get the instance count up to this instance
                        var curCount = GetOccurrenceCountBeforeBoxNumber(text, bookElement.BoxNumber);

                        //Get the instance count of the book element
                        var curInstanceCount = bookElement.GetInstanceCount(text);

                        //If the book count + book element count is greater than or equal to what this book is, text box is on the page
                        if (curCount + curInstanceCount >= instance)
                        {
                            //Since we've established that the book instance is in this text element, keep the same value for instance, and use it below
                            bookElement.BoldText(text, instance - curCount);
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < _readablePageElements.Count; j++)
                {
                    var readableElement = _readablePageElements[j] as ReadableTextPageElement;

                    if (readableElement != null)
                    {
                        readableElement.BoldText();
                    }
                }
            }
        }

        /// <summary>
        /// With text, reports the bold state of the page-wide instance from the box that holds it,
        /// and false when no box reaches that instance. With null text, returns the AND over all
        /// readable text boxes, so a page with no such boxes gives true.
        /// </summary>
        public bool IsTextBolded(string text = null, int instance = 1)
        {
            if (text != null)
            {
                for (int j = 0; j < _readablePageElements.Count; j++)
                {
                    var bookElement = _readablePageElements[j] as ReadableTextPageElement;

                    if (bookElement != null)
                    {
                        //Get the instance count up to this instance
                        var curCount = GetOccurrenceCountBeforeBoxNumber(text, bookElement.BoxNumber);

                        //Get the instance count of the book element
                        var curInstanceCount = bookElement.GetInstanceCount(text);

                        //If the book count + book element count is greater than or equal to what this book is, text box is on the page
                        if (curCount + curInstanceCount >= instance)
                        {
                            //Since we've established that the book instance is in this text element, keep the same value for instance, and use it below
                            return bookElement.IsTextBolded(text, instance - curCount);
                        }
                    }
                }
            }
            else
            {
                var returnValue = true;
                
                for (int j = 0; j < _readablePageElements.Count; j++)
                {
                    var readableElement = _readablePageElements[j] as ReadableTextPageElement;

                    if (readableElement != null)
                    {
                        returnValue &= readableElement.IsTextBolded();
                    }
                }

                return returnValue;
            }

            return false;
        }

        /// <summary>
        /// Picks the first readable text element holding at least targetOccurrence copies of
        /// target, so the target occurrence is counted within one box rather than across the page.
        /// It then asks for the word occurrences making up that phrase and reports whether the
        /// given word and occurrence is among them; with no such element the result is false.
        /// </summary>
        public bool SpecifiedWordAndWordOccurrenceMatchesWordAndWordOccurrenceInTarget(string target, int targetOccurrence, string word, int wordOccurrence)
        {
            var element = _readablePageElements.Where(el => el is ReadableTextPageElement).Cast<TextPageElement>().FirstOrDefault(el => el.GetInstanceCount(target) >= targetOccurrence);
            var returnValue = false;

            if (element != null)
            {
                var stackOccurrences = ((IText) element.VisibleElement).GetOccurrencesForWordsInPhrase(target, targetOccurrence, false);
                returnValue = stackOccurrences.Contains(new WordOccurrence(word, wordOccurrence));
            }

            return returnValue;
        }

        /// <summary>
        /// Adding it to the visible list makes it part of Elements, so it follows the page's
        /// visibility, enabling, scaling and disposal; unlike constructor elements, its ZIndex is
        /// not set here.
        /// </summary>
        public void SetPageNumberTextElement(TextPageElement el)
        {
            _visiblePageElements.Add(el);
            el.VisibleElement.ChangeParentTo(BackgroundImage);
        }

        /// <summary>
        /// Searches each readable text box's lower-cased, HTML-stripped text for whole-word
        /// matches. The instance counter restarts in each box, so instance 2 means the second match
        /// within the first box that has two. The result is the position of the match start in
        /// screen terms, made by adding the box's screen origin.
        /// </summary>
        public Point GetWordLocation(string word, int instance = 1)
        {
            foreach (var readableElement in _readablePageElements.Cast<PageElement>().Where(el => el is ReadableTextPageElement))
            {
                var text = readableElement.VisibleElement as IText;

                if (text != null)
                {
                    var content = text.GetText().ToLower().StripHtmlFormatting();

                    if (content.Contains(word.ToLower()))
                    {
                        var curPos = 0;
                        var curInstance = 0;

                        while ((curPos = content.WholeWordIndexOf(word.ToLower(), curPos)) != -1)
                        {
                            if (++curInstance == instance)
                            {
                                // Offsets from text position to screen position by adding the
                                // box's screen coordinates.
                                return text.ConvertPositionToLocation(curPos).Add(new Point(text.ScreenX, text.ScreenY));
                            }

                            // Skips past the match so the next search starts after it.
                            curPos += word.Length;
                        }
                    }
                }
            }

            // (0, 0) is returned when no box holds the requested instance, which a caller cannot
            // tell from a real position at the origin.
            return new Point(0, 0);
        }

        /// <summary>
        /// Same search as GetWordLocation, but returns the screen point just after the word, at
        /// match start plus word length.
        /// </summary>
        public Point GetEndOfWordLocation(string word, int instance = 1)
        {
            foreach (var readableElement in _readablePageElements.Cast<PageElement>().Where(el => el is ReadableTextPageElement))
            {
                var text = readableElement.VisibleElement as IText;

                if (text != null)
                {
                    var content = text.GetText().ToLower().StripHtmlFormatting();

                    if (content.Contains(word.ToLower()))
                    {
                        var curPos = 0;
                        var curInstance = 0;

                        while ((curPos = content.WholeWordIndexOf(word.ToLower(), curPos)) != -1)
                        {
                            if (++curInstance == instance)
                            {
                                return text.ConvertPositionToLocation(curPos + word.Length).Add(new Point(text.ScreenX, text.ScreenY));
                            }

                            curPos += word.Length;
                        }
                    }
                }
            }

            return new Point(0, 0);
        }

        /// <summary>
        /// Unlike GetWordLocation, localInstance keeps counting across boxes, so instance is
        /// page-wide in list order; innerCount tracks the same match's number within its own box,
        /// which GetTextRects receives.
        /// </summary>
        public Rect[] GetWordRects(string word, int instance = 1)
        {
            var localInstance = 0;

            foreach (var readableElement in _readablePageElements.Cast<PageElement>().Where(el => el is ReadableTextPageElement))
            {
                var text = readableElement.VisibleElement as IText;

                if (text != null)
                {
                    // Tabs become three spaces before searching, so positions here can differ from
                    // the raw text wherever a tab appears.
                    var content = text.GetText().Replace("\t", "   ").ToLower().StripHtmlFormatting();

                    if (content.Contains(word.ToLower()))
                    {
                        var curPos = 0;
                        var innerCount = 0;

                        while ((curPos = content.WholeWordIndexOf(word.ToLower(), curPos)) != -1)
                        {
                            innerCount++;
                            
                            if (++localInstance == instance)
                            {
                                var retRects = text.GetTextRects(word.ToLower(), innerCount, curPos, true);

                                // Rects come back relative to the text box and are shifted into
                                // screen coordinates in place.
                                for (var i = 0; i < retRects.Length; i++)
                                {
                                    retRects[i].X += text.ScreenX;
                                    retRects[i].Y += text.ScreenY;
                                }

                                return retRects;
                            }

                            curPos += word.Length;
                        }
                    }
                }
            }

            // When nothing matches, a one-element array holding an empty Rect is returned rather
            // than an empty array.
            return new Rect[]{new Rect()};
        }

        /// <summary>
        /// Raised once each time a sequence started by Read begins playing; ReadLine and ReadBox do
        /// not raise it.
        /// </summary>
        public event ReadingEventHandler StartedReading
        {
            add { _startedReading += value; }
            remove { _startedReading -= value; }
        }

        /// <summary>
        /// Raised when a sequence started by Read stops, after its start has fired.
        /// </summary>
        public event ReadingEventHandler StoppedReading
        {
            add { _stoppedReading += value; }
            remove { _stoppedReading -= value; }
        }

        /// <summary>
        /// Builds one sequence from every readable element's audio clips, appended in list order.
        /// </summary>
        public AudioSequence GetAudio()
        {
            var retVal = new AudioSequence();

            foreach (var readableElement in _readablePageElements)
            {
                retVal.Audios.AddRange(readableElement.GetAudio().Audios);
            }
            
            return retVal;
        }

        /// <summary>
        /// Box must lie from 1 to the number of readable elements; a box value of -1 is always
        /// rejected here.
        /// </summary>
        public AudioWaitEvent ReadLine(int line, int box = -1)
        {
            if (box < 1)
            {
                throw new ArgumentOutOfRangeException("Box index must be a positive value greater than or equal to one");
            }

            // The upper bound is Count. With 4 readable elements boxes 1 to 4 are
            // accepted, so that limit applies here.
            if (_readablePageElements.Count < 1 || box > _readablePageElements.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format("Box index: {0} is not valid.  Specify a value from 1 to {1}", box, _readablePageElements.Count));
            }

            // Single throws if no readable text box, or more than one, has this BoxNumber, even
            // when the range check passed.
            var el = _readablePageElements.OfType<ReadableTextPageElement>().Single(el2 => el2.BoxNumber == box);
            // Plays just that line's audio and hands back the wait event from the audio manager.
            return Activity.AudioManager.Play(el.GetLineAudio(line), false);
        }

        /// <summary>
        /// Same bounds rules as ReadLine, then plays the whole box's audio.
        /// </summary>
        public AudioWaitEvent ReadBox(int box)
        {
            if (box < 1)
            {
                throw new ArgumentOutOfRangeException("Box index must be a positive value greater than or equal to one");
            }

            if (_readablePageElements.Count < 1 || box > _readablePageElements.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format("Box index: {0} is not valid.  Specify a value from 1 to {1}", box, _readablePageElements.Count));
            }

            var el = _readablePageElements.OfType<ReadableTextPageElement>().Single(el2 => el2.BoxNumber == box);
            return Activity.AudioManager.Play(el.GetAudio(), false);
        }

        /// <summary>
        /// Only this path wires the reading events: the start handler is attached here, and on
        /// start it swaps itself for the stop handler.
        /// </summary>
        public AudioWaitEvent Read()
        {
            var audioSequence = GetAudio();
            audioSequence.Started += AudioSequenceStartedHandler;

            return Activity.AudioManager.Play(audioSequence, false);
        }

        /// <summary>
        /// Interrupts the audio manager first, then tells each readable element to stop.
        /// </summary>
        public void Stop()
        {
            Activity.AudioManager.InterruptAudioSequence();

            foreach (var readablePageElement in _readablePageElements)
            {

                readablePageElement.Stop();
            }
        }

        /// <summary>
        /// Detaching itself and attaching the stop handler means each Read sequence raises
        /// StartedReading once and StoppedReading only after it has begun.
        /// </summary>
        private void AudioSequenceStartedHandler(object sender,
                                                          AudioSequenceEventArgs args)
        {
            var seq = sender as AudioSequence;

            if (seq != null)
            {
                seq.Started -= AudioSequenceStartedHandler;
                seq.Stopped += AudioSequenceStoppedHandler;
            }

            if (_startedReading != null)
            {
                _startedReading(this, new ReadingEventArgs());
            }
        }

        /// <summary>
        /// Detaches itself so the sequence raises StoppedReading once, then notifies listeners.
        /// </summary>
        private void AudioSequenceStoppedHandler(object sender,
                                                          AudioSequenceEventArgs args)
        {
            var seq = sender as AudioSequence;

            if (seq != null)
            {
                seq.Stopped -= AudioSequenceStoppedHandler;
            }

            if (_stoppedReading != null)
            {
                _stoppedReading(this, new ReadingEventArgs());
            }
        }

        /// <summary>
        /// Re-raises the background's press as a press on the page, with the page as sender.
        /// </summary>
        private void BackgroundImageMouseLeftButtonClickHandler(object sender,
                                                    PressEventArgs pressEventArgs)
        {
            _pressed.RaiseEvent(this, pressEventArgs);
        }

        /// <summary>
        /// Sets the background's size directly from the default page size, not from its current
        /// size, so repeated calls do not compound: 0.5 gives 400 by 300. Height is rounded to a
        /// whole number, midpoints away from zero, so a raw 450.5 becomes 451, while width is not
        /// rounded. Each element is then scaled by the same factor.
        /// </summary>
        public void Scale(double scalar)
        {
            if(scalar <= 0.0)
            {
                throw new ArgumentOutOfRangeException(string.Format("Scalar value: {0} is not greater than 0.0", scalar));
            }

            BackgroundImage.Width = DefaultPageWidth * scalar;
            BackgroundImage.Height = Math.Round(DefaultPageHeight * scalar, 0, MidpointRounding.AwayFromZero);
            
            foreach (var visiblePageElement in Elements)
            {
                visiblePageElement.Scale(scalar);
            }
        }

        /// <summary>
        /// Animates only the background; elements are not resized here, and the returned wait event
        /// reports when the animation ends.
        /// </summary>
        public WaitEvent ScaleTo(double scalar, int milliseconds, EaseType easeType)
        {
            if (scalar <= 0.0)
            {
                throw new ArgumentOutOfRangeException(string.Format("Scalar value: {0} is not greater than 0.0", scalar));
            }

            var retVal = BackgroundImage.ResizeTo(scalar, milliseconds, easeType);

            return retVal;
        }

        /// <summary>
        /// Unhooks the background press, disposes the background and every element, then drops
        /// subscribers to reading, press and plain word-click events.
        /// </summary>
        public virtual void Dispose()
        {
            BackgroundImage.Pressed -= BackgroundImageMouseLeftButtonClickHandler;
            BackgroundImage.Dispose();
            foreach (var component in Elements)
            {
                component.Dispose();
            }

            _startedReading = null;
            _stoppedReading = null;
            _pressed = null;
            _wordMouseLeftButtonClick = null;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Builds a new list on each read, visible elements first and readable ones after, so
        /// callers iterate a snapshot and can add elements meanwhile without breaking the loop.
        /// </summary>
        protected IEnumerable<PageElement> Elements
        {
            get 
            {
                List<PageElement> arr = new List<PageElement>();
                arr.AddRange(_visiblePageElements);
                arr.AddRange(_readablePageElements.Cast<PageElement>());
                return arr;
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Private backing events hold the subscribers; the public add/remove accessors forward to
        /// them so the page can raise and clear them itself.
        /// </summary>
        private event EventHandler<PressEventArgs> _pressed;
        public event EventHandler<PressEventArgs> Pressed
        {
            add { _pressed += value; }
            remove { _pressed -= value; }
        }

        private event TextBoxWordEventHandler _wordMouseLeftButtonClick;
        public event TextBoxWordEventHandler WordMouseLeftButtonClick
        {
            add { _wordMouseLeftButtonClick += value; }
            remove { _wordMouseLeftButtonClick -= value; }
        }

        private event TextBoxWordEventHandler _wordMouseLeftButtonClickBegan;
        public event TextBoxWordEventHandler WordMouseLeftButtonClickBegan
        {
            add { _wordMouseLeftButtonClickBegan += value; }
            remove { _wordMouseLeftButtonClickBegan -= value; }
        }

        private event TextBoxWordEventHandler _wordMouseLeftButtonClickEnded;
        public event TextBoxWordEventHandler WordMouseLeftButtonClickEnded
        {
            add { _wordMouseLeftButtonClickEnded += value; }
            remove { _wordMouseLeftButtonClickEnded -= value; }
        }

        private event ReadingEventHandler _startedReading;
        private event ReadingEventHandler _stoppedReading;

        #endregion
    }
}
