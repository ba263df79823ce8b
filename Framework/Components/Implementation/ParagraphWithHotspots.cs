/*
 * Keeps a fill-in-the-blank paragraph in one IText. The constructor turns each underscore of the
 * source text into a run of blank characters and builds the answer text. SetUpHotSpots must run
 * next: it finds each blank, pairs it with its correct word and optional context clue, and
 * measures its on-screen rectangle. Drops, clicks and the add and remove methods rewrite the
 * displayed text one hotspot at a time. They then shift later hotspots' start indices by the
 * length change and re-measure rectangles, so HotSpots and the text stay in step. Highlight passes
 * colour entered words orange and context clues green, and wrong answers get translucent rectangle
 * sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    /// <summary>
    /// Paragraph with hotspots that can receive text.
    /// </summary>
    public class ParagraphWithHotspots : IParagraphWithHotspots
    {
        /// <summary>
        /// Each single underscore in the source text becomes this run of underscores; BlankWidth
        /// can replace it later.
        /// </summary>
        private const string DEFAULT_BLANK = "__________";
        protected readonly IRectangleFactory _rectangleFactory;
        /// <summary>
        /// Correct words in blank order; entry n belongs to the nth blank, so there must be at
        /// least as many entries as blanks.
        /// </summary>
        private readonly List<string> _correctWords;
        /// <summary>
        /// Context clues in the same order as the correct words; null means every hotspot gets an
        /// empty clue.
        /// </summary>
        private readonly List<string> _contextClues;

        public readonly Color HighlightOrange = new Color(255, 132, 0);
        /// <summary>
        /// The fourth argument, 100, is the alpha used for the wrong-answer rectangles drawn by
        /// HighlightWrongWords.
        /// </summary>
        public readonly Color HighlightOrangeTranslucent = new Color(255, 132, 0, 100);
        public readonly Color HighlightBlue = new Color(0, 0, 255);
        public readonly Color HighlightGreen = new Color(0, 132, 0);

        /// <summary>
        /// Sprites made by the latest HighlightWrongWords call; ClearRectangles disposes them.
        /// </summary>
        private List<IRectangleSprite> _wrongWordRectangles;
        /// <summary>
        /// Once true (HighlightContextWords sets it), every AddWord and RemoveWord re-applies the
        /// clue highlights.
        /// </summary>
        public bool ShowContextWords;

        /// <summary>
        /// Set true by the constructor; while true, AddWord and RemoveWord re-highlight all entered
        /// words.
        /// </summary>
        protected bool _highlightWords;

        /// <summary>
        /// Backing delegate for WordRemoved; Dispose sets it to null, which drops all subscribers.
        /// </summary>
        private EventHandler<WordRemovedEventArgs> _wordRemoved;

        /// <summary>
        /// Occurs any time a word is removed. (Explicitly, should be obvious).
        /// </summary>
        public event EventHandler<WordRemovedEventArgs> WordRemoved
        {
            add { _wordRemoved += value; }
            remove { _wordRemoved -= value; }
        }

        /// <summary>
        /// Gets or sets the Location of the CurrentParagraph.
        /// </summary>
        /// <value>
        /// The Location of the CurrentParagraph.
        /// </value>
        public Point Location
        {
            get { return CurrentParagraph.Location; }
            set { CurrentParagraph.Location = value; }
        }

        /// <summary>
        /// Gets or sets the X-coordinate of the CurrentParagraph.
        /// </summary>
        /// <value>
        /// The X-coordinate of the CurrentParagraph.
        /// </value>
        public double X
        {
            get { return CurrentParagraph.X; }
            set { CurrentParagraph.X = value; }
        }

        /// <summary>
        /// Gets or sets the Y-coordinate of CurrentParagraph.
        /// </summary>
        /// <value>
        /// The Y-coordinate of CurrentParagraph.
        /// </value>
        public double Y
        {
            get { return CurrentParagraph.Y; }
            set { CurrentParagraph.Y = value; }
        }

        /// <summary>
        /// Gets or sets the z-position of CurrentParagraph.
        /// </summary>
        /// <value>
        /// z-position of CurrentParagraph.
        /// </value>
        public int ZIndex
        {
            get { return CurrentParagraph.ZIndex; }
            set { CurrentParagraph.ZIndex = value; }
        }

        /// <summary>
        /// Gets or sets value indicating whether the CurrentParagraph is visible.
        /// </summary>
        /// <value>
        /// A Boolean value indicating if the CurrentParagraph is visible.
        /// </value>
        public bool Visible
        {
            get { return CurrentParagraph.Visible; }
            set { CurrentParagraph.Visible = value; }
        }

        /// <summary>
        /// Gets the width of the CurrentParagraph.
        /// </summary>
        /// <value>
        /// The width of the CurrentParagraph.
        /// </value>
        public double Width
        {
            get { return CurrentParagraph.Width; }
        }

        /// <summary>
        /// Gets the height of the CurrentParagraph.
        /// </summary>
        /// <value>
        /// The height of the CurrentParagraph.
        /// </value>
        public double Height
        {
            get { return CurrentParagraph.Height; }
        }

        /// <summary>
        /// Null until SetUpHotSpots runs, so members that read it need that call first; the order
        /// matches the order of the blanks in the text.
        /// </summary>
        public List<ParagraphHotSpot> HotSpots { get; private set; }

        /// <summary>
        /// The source text with each underscore replaced by the next correct word.
        /// </summary>
        public string CorrectParagraph { get; private set; }

        /// <summary>
        /// The current paragraph which is this.IText.
        /// </summary>
        /// <value>
        /// The current paragraph.
        /// </value>
        public IText CurrentParagraph { get; set; }

        public bool IsCorrect
        {
            // Exact string comparison of the whole displayed text, so any blank still left makes
            // it false.
            get { return CurrentParagraph.GetText() == CorrectParagraph; }
        }

        public bool IsFull
        {
            // Also true for an empty list, since All returns true when there are no elements.
            get { return HotSpots.All(spot => spot.CurrentValue != ParagraphBlank); }
        }

        public string ParagraphBlank { get; protected set; }

        public int BlankWidth
        {
            // Counts characters, not pixels.
            get { return ParagraphBlank.Length; }

            // Example: setting 5 makes ParagraphBlank "_____", and each hotspot still holding the
            // old 10-character blank is rewritten to the new one, shifting later hotspots by -5.
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException("BlankWidth must be positive.", "BlankWidth");
                }

                // Reads HotSpots, so SetUpHotSpots must have run.
                SetBlankWidth(value);
            }
        }

        public Rect getHotspotRectAtIndex(int i)
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside HotSpots.
            return HotSpots[i].Rect;
        }

        public ParagraphWithHotspots(ITextFactory textFactory, IRectangleFactory rectangleFactory, string withBlanks, List<string> corrects,
            List<string> contextClues, int fontSize, int width, int height)
        {
            ParagraphBlank = DEFAULT_BLANK;

            _correctWords = corrects;
            _contextClues = contextClues;

            _rectangleFactory = rectangleFactory;

            // Example: withBlanks "The _ sat on the _" with corrects ["cat","mat"] gives "The cat
            // sat on the mat", and the displayed start text "The __________ sat on the
            // __________".
            CorrectParagraph = withBlanks;

            foreach (string word in corrects)
            {
                // One ReplaceFirst per word, so the words fill the underscores from left to right.
                CorrectParagraph = CorrectParagraph.ReplaceFirst("_", word);
            }

            string start = withBlanks.Replace("_", ParagraphBlank);

            CurrentParagraph = textFactory.Create(string.Empty);
            CurrentParagraph.Width = width;
            CurrentParagraph.Height = height;
            CurrentParagraph.FontSize = fontSize;
            // ZIndex 4 is one above the 3 given to the wrong-answer rectangles in
            // HighlightWrongWords.
            CurrentParagraph.ZIndex = 4;
            CurrentParagraph.TextAlignment = TextAlignment.Left;
            CurrentParagraph.VerticalContentAlignment = VerticalContentAlignment.Bottom;

            CurrentParagraph.SetText(start);

            _highlightWords = true;
        }

        /// <summary>
        /// Scans the displayed text for underscores and treats each run found as one blank. Hotspot
        /// n gets correct word n, clue n and the rectangle of the (n+1)th blank occurrence. Calling
        /// it again rebuilds the list from scratch.
        /// </summary>
        public void SetUpHotSpots()
        {
            HotSpots = new List<ParagraphHotSpot>();
            int startIndex = 0;
            int altIndexForEmptyHotspots = 0;
            while (startIndex < CurrentParagraph.GetText().Length)
            {
                char currentChar = CurrentParagraph.GetText()[startIndex];
                if (currentChar != '_')
                {
                    startIndex++;
                    continue;
                }
                // Occurrence is one-based: the third blank found (altIndexForEmptyHotspots 2) asks
                // for occurrence 3.
                Rect newRect = GetRectForHotSpot(ParagraphBlank, altIndexForEmptyHotspots + 1, startIndex);
                
                HotSpots.Add(_contextClues != null
                    ? new ParagraphHotSpot(HotSpots.Count, ParagraphBlank, _correctWords[altIndexForEmptyHotspots], _contextClues[altIndexForEmptyHotspots], startIndex, newRect)
                    : new ParagraphHotSpot(HotSpots.Count, ParagraphBlank, _correctWords[altIndexForEmptyHotspots], string.Empty, startIndex, newRect));

                // Skips the whole blank, so its remaining underscores are not counted as new
                // hotspots.
                startIndex += ParagraphBlank.Length;
                altIndexForEmptyHotspots++;
            }
        }

        /// <summary>
        /// Builds the new blank one character at a time. Then, for each hotspot still showing the
        /// old blank, it calls RemoveWord, which swaps the old blank for the new one and shifts
        /// later indices. This also raises WordRemoved with the old blank as the value, and filled
        /// hotspots keep their words.
        /// </summary>
        private void SetBlankWidth(int w)
        {
            string oldBlank = ParagraphBlank;
            ParagraphBlank = string.Empty;
            for (int i = 0; i < w; i++)
            {
                ParagraphBlank = ParagraphBlank + "_";
            }

            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue == oldBlank)
                {
                    RemoveWord(i);
                }
            }
        }

        /// <summary>
        /// Asks IText for the rectangles of the given occurrence of the text and uses the first
        /// one, or a default Rect when none come back.
        /// </summary>
        private Rect GetRectForHotSpot(string hotSpotText, int occurrence, int startIndex)
        {
            Rect[] rect = CurrentParagraph.GetTextRects(hotSpotText, occurrence, startIndex);

            if (rect != null && rect.Length > 0)
            {
                return rect[0];
            }

            return new Rect();
        }

        #region Sprite

        /// <summary>
        /// Enables this ParagraphWithHotspots
        /// </summary>
        public void Enable()
        {
            CurrentParagraph.Enable();
        }

        /// <summary>
        /// Disables this ParagraphWithHotspots.
        /// Usually disables all user interaction.
        /// </summary>
        public void Disable()
        {
            CurrentParagraph.Disable();
        }

        /// <summary>
        /// Determines if this ParagraphWithHotspots is enabled
        /// </summary>
        /// <returns>
        /// Whether or not this object is enabled.
        /// </returns>
        public bool IsEnabled
        {
            get { return CurrentParagraph.IsEnabled; }
        }

        #endregion

        public Color HighlightColor
        {
            get { return CurrentParagraph.GetHighlightColor(); }
            set { CurrentParagraph.SetHighlightColor(value); }
        }

        public void Highlight()
        {
            CurrentParagraph.Highlight();
        }

        /// <summary>
        /// Clears both the whole-component highlight and any per-text highlights.
        /// </summary>
        public void Unhighlight() 
        {
            CurrentParagraph.Unhighlight();
            CurrentParagraph.UnHighlightAllText();
        }

        public void HighlightText(string text, int occurrence)
        {
            CurrentParagraph.HighlightText(text, occurrence);
        }

        /// <summary>
        /// Removes the word from the first changeable, filled hotspot whose rectangle holds the
        /// point; returns false when the point hits no such hotspot.
        /// </summary>
        public bool ClickParagraph(Point pressedPoint)
        {
            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].Rect.Contains(pressedPoint) && HotSpots[i].CanChange && HotSpots[i].CurrentValue != ParagraphBlank)
                {
                    RemoveWord(i);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Drops onto the first changeable hotspot under the point, replacing any word already
        /// there; a null or empty held word does nothing and returns false.
        /// </summary>
        public bool DropWord(Point pressedPoint, string heldWord)
        {
            if (!string.IsNullOrEmpty(heldWord))
            {
                for (int i = 0; i < HotSpots.Count; i++)
                {
                    if (HotSpots[i].Rect.Contains(pressedPoint) && HotSpots[i].CanChange)
                    {
                        // heldWord is non-empty here, so DropWordOnHotSpot returns true and the
                        // loop ends at the first hit.
                        if (DropWordOnHotSpot(i, heldWord))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An out-of-range index returns false with no change. A filled hotspot is emptied first,
        /// raising WordRemoved, because AddWord only replaces the blank.
        /// </summary>
        protected bool DropWordOnHotSpot(int hotspot, string word)
        {
            if (hotspot < 0 || hotspot >= HotSpots.Count)
            {
                return false;
            }

            if (HotSpots[hotspot].CurrentValue != ParagraphBlank)
            {
                RemoveWord(hotspot);
            }

            if (!string.IsNullOrEmpty(word))
            {
                AddWord(hotspot, word);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same hit rules as DropWord but only reports the hotspot index, or -1, without
        /// changing any text.
        /// </summary>
        public int DropWordHitTest(Point pressedPoint, string heldWord)
        {
            if (!string.IsNullOrEmpty(heldWord))
            {
                for (int i = 0; i < HotSpots.Count; i++)
                {
                    if (HotSpots[i].Rect.Contains(pressedPoint) && HotSpots[i].CanChange)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        //fills paragraph with correct answers
        public void SetParagraphToCorrect(string correctParagraph = null)
        {
            // Only the displayed text changes; HotSpots values, indices and rectangles stay as
            // they were.
            CurrentParagraph.SetText(correctParagraph ?? CorrectParagraph);
        }

        public virtual void AddWord(int hotSpot, string word)
        {
            // Replaces the blank at this hotspot's StartIndex with the word, so the hotspot must
            // hold the blank at this point; DropWordOnHotSpot ensures this by removing first.
            CurrentParagraph.SetText(CurrentParagraph.GetText().ReplaceFirst(ParagraphBlank, word,
                HotSpots[hotSpot].StartIndex));

            // Example: a 10-character blank replaced by "cat" gives textChange -7, so every later
            // hotspot's StartIndex moves 7 to the left.
            int textChange = word.Length - HotSpots[hotSpot].CurrentValue.Length;
            HotSpots[hotSpot].CurrentValue = word;

            // Must follow the CurrentValue update, since the adjustment counts blanks and
            // re-measures using current values.
            AdjustHotSpotIndecesAndRects(hotSpot, textChange);
            if (_highlightWords)
            {
                HighlightEnteredWords();
            }
            if(ShowContextWords)
            {
                HighlightContextWords();
            }
        }

        /// <summary>
        /// Works like AddWord, but only for the expected word at that index and with no
        /// highlighting or event; a wrong word leaves everything unchanged.
        /// </summary>
        public void AddWordIfCorrect(int hotSpot, string word)
        {
            if (word == _correctWords[hotSpot])
            {
                CurrentParagraph.SetText(CurrentParagraph.GetText().ReplaceFirst(ParagraphBlank, word,
                    HotSpots[hotSpot].StartIndex));

                int textChange = word.Length - HotSpots[hotSpot].CurrentValue.Length;
                HotSpots[hotSpot].CurrentValue = word;

                AdjustHotSpotIndecesAndRects(hotSpot, textChange);
            }
        }

        public virtual void RemoveWord(int hotSpot)
        {
            // Raised before the text changes, carrying the value being removed and its start
            // index.
            _wordRemoved.RaiseEvent(this,
                new WordRemovedEventArgs(HotSpots[hotSpot].CurrentValue, HotSpots[hotSpot].StartIndex));

            CurrentParagraph.SetText(CurrentParagraph.GetText()
                .ReplaceFirst(HotSpots[hotSpot].CurrentValue, ParagraphBlank,
                    HotSpots[hotSpot].StartIndex));
            
            // Example: removing "cat" when the blank is 10 characters gives +7, pushing later
            // hotspots to the right.
            int textChange = ParagraphBlank.Length - HotSpots[hotSpot].CurrentValue.Length;
            HotSpots[hotSpot].CurrentValue = ParagraphBlank;

            AdjustHotSpotIndecesAndRects(hotSpot, textChange);
            if (_highlightWords)
            {
                HighlightEnteredWords();
            }
            if (ShowContextWords)
            {
                HighlightContextWords();
            }
        }

        /// <summary>
        /// Walks every hotspot once. It shifts the start indices of those after the changed one by
        /// offset, and re-measures the rectangles of the changed one and every one after it, since
        /// their positions in the text may have moved.
        /// </summary>
        private void AdjustHotSpotIndecesAndRects(int changedHotSpot, int offset)
        {
            // Running count of blank hotspots up to and including i; since all blanks share the
            // same text, this count is the occurrence number for a blank.
            int emptyHotspotsBeforeThisSpot = 0;

            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue == ParagraphBlank)
                {
                    emptyHotspotsBeforeThisSpot++;
                }

                if (i > (changedHotSpot))
                {
                    HotSpots[i].StartIndex += offset;
                }

                if (i >= changedHotSpot)
                {
                    // For a word, the occurrence is how many whole-word copies appear from the
                    // start up to this hotspot's EndIndex, so a repeated word maps to its own
                    // copy; with "cat" in two hotspots, the second gets occurrence 2.
                    int occurence = HotSpots[i].CurrentValue == ParagraphBlank ? emptyHotspotsBeforeThisSpot : CurrentParagraph.GetText().Substring(0, HotSpots[i].EndIndex).CountWholeWordInstances(HotSpots[i].CurrentValue);
                    HotSpots[i].Rect = GetRectForHotSpot(HotSpots[i].CurrentValue, occurence, HotSpots[i].StartIndex);
                }
            }
        }

        /// <summary>
        /// Sets the colour once, then passes occurrence 1 for each entered word, whichever copy of
        /// that text the hotspot holds.
        /// </summary>
        public virtual void HighlightEnteredWords()
        {
            CurrentParagraph.SetHighlightColor(HighlightOrange);

            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue != ParagraphBlank)
                {
                    CurrentParagraph.HighlightText(HotSpots[i].CurrentValue, 1);
                }
            }
        }

        /// <summary>
        /// Calls MarkAsCorrect on each hotspot whose value equals its correct word; blanks and
        /// wrong words are left untouched.
        /// </summary>
        public void LockCorrectAnswers()
        {
            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue == HotSpots[i].CorrectValue)
                {
                    HotSpots[i].MarkAsCorrect();
                }
            }
        }

        public virtual void HighlightWrongWords()
        {
            // A new list on each call; a blank hotspot also counts as wrong, since it differs from
            // its correct word.
            _wrongWordRectangles = new List<IRectangleSprite>();

            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue != HotSpots[i].CorrectValue)
                {
                    IRectangleSprite newRect = _rectangleFactory.Create(CurrentParagraph);
                    newRect.Location = new Point(HotSpots[i].Rect.X, HotSpots[i].Rect.Y);
                    newRect.Width = HotSpots[i].Rect.Width;
                    newRect.Height = HotSpots[i].Rect.Height;
                    newRect.SetColor(HighlightOrangeTranslucent);
                    // Below the paragraph's ZIndex of 4.
                    newRect.ZIndex = 3;
                    _wrongWordRectangles.Add(newRect);
                }
            }
        }

        /// <summary>
        /// Goes by the IsCorrect flag, not by a comparison with CorrectValue; blanks are skipped.
        /// </summary>
        public void RemoveAllIncorrects()
        {
            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (HotSpots[i].CurrentValue != ParagraphBlank && !HotSpots[i].IsCorrect)
                {
                    // RemoveWord changes later hotspots' indices but not the list length, so the
                    // loop can carry on from i.
                    RemoveWord(i);
                }
            }
        }

        public void ClearRectangles()
        {
            if (_wrongWordRectangles != null)
            {
                foreach (var rect in _wrongWordRectangles)
                {
                    rect.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets ShowContextWords, so later word changes repeat this call with update false. With
        /// update true, each clue is shown or hidden according to its hotspot's IsCorrect flag, and
        /// that choice is stored in ShowingContextWords. With update false, only the stored choices
        /// are highlighted again.
        /// </summary>
        public void HighlightContextWords(bool update = false)
        {
            ShowContextWords = true;
            CurrentParagraph.SetHighlightColor(HighlightGreen);
            for (int i = 0; i < HotSpots.Count; i++)
            {
                if (update)
                {
                    if (HotSpots[i].IsCorrect)
                    {
                        CurrentParagraph.UnHighlightText(HotSpots[i].ContextClue, 1, true);
                        HotSpots[i].ShowingContextWords = false;
                    }
                    else
                    {
                        CurrentParagraph.HighlightText(HotSpots[i].ContextClue, 1, true);
                        HotSpots[i].ShowingContextWords = true;
                    }
                }
                else
                {
                    if (HotSpots[i].ShowingContextWords)
                    {
                        CurrentParagraph.HighlightText(HotSpots[i].ContextClue, 1, true);
                    }
                }                
            }            
        }

        public void HighlightContextWordsAndCorrectlyPlacedWords()
        {
            // Context clues go first in green, then entered words in orange, which leaves orange
            // as the set highlight colour.
            HighlightContextWords(true);
            HighlightEnteredWords();
        }

        public virtual void Dispose()
        {
            // Disposes the paragraph and the wrong-answer rectangles, then drops all WordRemoved
            // subscribers.
            CurrentParagraph.Dispose();
            ClearRectangles();
            _wordRemoved = null;
        }
    }
}
