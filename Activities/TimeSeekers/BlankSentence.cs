/*
 * Wraps a sentence text sprite that contains a blank marker, together with the word that fills the
 * blank. The constructor builds the completed sentence by replacing the marker. Callers can
 * highlight words in sequence, mapping positions in the completed sentence onto the blanked one.
 * They can also shade the blank with a translucent rectangle, test whether a dragged sprite is
 * over the blank, and swap in the completed sentence. DirectedNoticeHighlight steps through a list
 * of words to emphasise, one per call. Presses on the text are re-raised through Pressed with this
 * object as the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Factory;

namespace Imagine.Activities.TimeSeekers
{
    public class BlankSentence
    {
        /// <summary>
        /// Marker searched for in the text; blank lookups use its first occurrence.
        /// </summary>
        public static string SentenceBlank = "____";

        private readonly IText _textWithBlank;
        private readonly string _correctWord;
        /// <summary>
        /// string.Replace substitutes every occurrence of the marker.
        /// </summary>
        private readonly string _correctWordInSentence;
        private readonly List<string> _wordsToHighlight;
        private readonly IRectangleFactory _rectFactory;
        private IRectangleSprite _blankHighlightRectangle;

        /// <summary>
        /// Index of the next entry in _wordsToHighlight; each DirectedNoticeHighlight call advances
        /// it by one.
        /// </summary>
        private int _directedNoticeHighlightIndex;

        //used for highlighting beginning of scrambled sentence
        private bool _beforeBlank;
        private bool _inBlank;
        /// <summary>
        /// How many more words the completed sentence has than the blanked one. For example, a
        /// correct word of "old man" in "The ____ ran" gives 4 - 3 = 1.
        /// </summary>
        private int _sentenceDiff;
        private int _locationInBlank;
        private int _currIndex;

        public EventHandler<PressEventArgs> Pressed;
        public string CorrectWord { get { return _correctWord; } }
        public double Height { get { return _textWithBlank.Height; } }
        public bool IsEnabled { get { return _textWithBlank.IsEnabled; } }
        public Point Location { set { _textWithBlank.Location = value; } }
        public Point BlankCenterLocation { get { return GetBlankRectInWorldCoords().Center; } }

        private readonly Color _alphaPurple = new Color(207, 72, 178, 128);
        private readonly Color _orange = new Color(248, 90, 9, 255);
        private readonly Color _purple = new Color(207, 72, 178, 255);
        private readonly Color _highlightColor = new Color(219, 74, 46);

        public BlankSentence(IText textWithBlank, string correctWord, List<string> wordsToHighlight, IRectangleFactory rectFactory)
        {
            _textWithBlank = textWithBlank;
            _correctWord = correctWord;
            _correctWordInSentence = _textWithBlank.GetText().Replace(SentenceBlank, _correctWord); 
            _wordsToHighlight = wordsToHighlight;
            _rectFactory = rectFactory;
            _directedNoticeHighlightIndex = 0;
        }

        public void Initialize()
        {
            // A fixed 620 width sets where the sentence wraps.
            _textWithBlank.Width = 620;
            _textWithBlank.TextAlignment = TextAlignment.Left;
            _textWithBlank.SetHighlightColor(_highlightColor);
            _textWithBlank.Pressed += TextWithBlankPressed;
        }

        private void TextWithBlankPressed(object sender, PressEventArgs e)
        {
            Pressed.RaiseEvent(this, e);
        }

        public void Enable()
        {
            _textWithBlank.Enable();
        }

        public void Disable()
        {
            _textWithBlank.Disable();
        }

        public void Highlight()
        {
            _textWithBlank.Highlight();
        }

        public void Unhighlight()
        {
            _textWithBlank.Unhighlight();
        }

        public void Gray()
        {
            _textWithBlank.Gray();
        }

        public void Ungray()
        {
            _textWithBlank.Ungray();
        }

        public void FontSize(int size)
        {
            _textWithBlank.FontSize = size;
        }

        /// <summary>
        /// Must run before each pass of HighlightWordAtIndex, because that method relies on these
        /// flags, counters and the word difference.
        /// </summary>
        public void ResetHighlight()
        {
            _beforeBlank = true;
            _inBlank = false;
            _sentenceDiff = _correctWordInSentence.SplitWords().Count() - _textWithBlank.GetText().SplitWords().Count();
            _locationInBlank = 0;
            _currIndex = 0;
        }

        /// <summary>
        /// The index counts words in the completed sentence, and calls must come in increasing
        /// order. Example: "The ____ ran" with "old man", where the difference is 1. Index 0
        /// highlights "The". Index 1 meets the marker, shades the blank, enters the blank and
        /// counts 1. Index 2 maps to 1, and since the count is no longer below the difference it
        /// leaves the blank and returns. Index 3 maps to 2 and highlights "ran".
        /// </summary>
        public void HighlightWordAtIndex(int index)
        {
            var splitCurrent = _textWithBlank.GetText().SplitWords();
            var splitFull = _correctWordInSentence.SplitWords();

            var wordToHighlightFullSentence = splitFull[index].StripBeginningAndEndingPunctuation();
            string wordToHighlightScrambledSentence;

            if(_beforeBlank)
            {
                wordToHighlightScrambledSentence = splitCurrent[index].StripBeginningAndEndingPunctuation();
                if (wordToHighlightScrambledSentence == SentenceBlank)
                {
                    HighlightBlank();
                    _beforeBlank = false;
                    _inBlank = true;
                }
                _currIndex = index;
            }
            else
            {
                _currIndex  = index - _sentenceDiff;
            }

            if(_inBlank)
            {
                if (_locationInBlank < _sentenceDiff) 
                {
                    ++_locationInBlank;
                }
                else
                {
                    _inBlank = false;
                }

                return;
            }

            // The occurrence number of the word among earlier words of the blanked sentence, plus
            // one, so a repeated word highlights the right instance.
            var wordCount = 1;
            for(var index2 = 0; index2 < _currIndex; ++index2)
            {
                if(splitCurrent[index2].StripBeginningAndEndingPunctuation() == wordToHighlightFullSentence)
                {
                    ++wordCount; 
                }
            }

            _textWithBlank.HighlightText(wordToHighlightFullSentence, wordCount, false, true, true);
        }

        public void HighlightBlank()
        {
            // The shading rectangle is created once; later calls do nothing.
            if (_blankHighlightRectangle != null) return;

            var rect = _textWithBlank.GetTextRects(SentenceBlank, 1, 0, false)[0];
            _blankHighlightRectangle = _rectFactory.Create(rect, null);
            _blankHighlightRectangle.SetColor(_alphaPurple);
            // One step below the text so the shading shows behind the marker.
            _blankHighlightRectangle.ZIndex = _textWithBlank.ZIndex - 1;
            _blankHighlightRectangle.ChangeParentTo(_textWithBlank);
        }

        public void UnhighlightBlankWithRect()
        {
            if (_blankHighlightRectangle != null)
                _blankHighlightRectangle.Dispose();
        }

        /// <summary>
        /// Both checks must pass: the sprite must touch the whole text and also the blank's own
        /// rectangle.
        /// </summary>
        public bool IsBlankCollidingWith(ISprite sprite)
        {
            return _textWithBlank.IsCollidingWith(sprite) && sprite.IsCollidingWith(GetBlankRectInWorldCoords());
        }

        /// <summary>
        /// GetTextRects is offset by the text's X and Y to give world coordinates.
        /// </summary>
        private Rect GetBlankRectInWorldCoords()
        {
            var rect = _textWithBlank.GetTextRects(SentenceBlank, 1, 0, false)[0];
            rect.X += _textWithBlank.X;
            rect.Y += _textWithBlank.Y;
            return rect;
        }

        public void SubInCorrectWord()
        {
            _textWithBlank.SetText(_correctWordInSentence);
        }

        /// <summary>
        /// Each call takes the next list entry and must not be made more times than the list has
        /// entries. If the text is highlighted, it switches to orange and re-highlights every
        /// non-null entry up to the current one; otherwise it uses purple. A non-null word is then
        /// enlarged by 4 points, bolded and highlighted. Finally the sentence is moved to (100, 50
        /// + heightOffset).
        /// </summary>
        public void DirectedNoticeHighlight(double heightOffset)
        {
            var wordToHighlight = _wordsToHighlight[_directedNoticeHighlightIndex];
            if (_textWithBlank.IsHighlighted)
            {
                _textWithBlank.SetHighlightColor(_orange);
                for (var i = 0; i <= _directedNoticeHighlightIndex; ++i)
                {
                    if (_wordsToHighlight[i] != null)
                        _textWithBlank.HighlightText(_wordsToHighlight[i], 1, false, true, true);
                }
            }
            else
            {
                _textWithBlank.SetHighlightColor(_purple);
            }
            ++_directedNoticeHighlightIndex;

            if (wordToHighlight != null)
            {
                // Height is saved and restored so the enlarged word does not change the sentence's
                // reported height.
                var oldHeight = Height;
                _textWithBlank.SizeText(wordToHighlight, 1, Convert.ToInt32(_textWithBlank.FontSize) + 4, true);
                _textWithBlank.BoldText(wordToHighlight, 1, true, true);
                _textWithBlank.HighlightText(wordToHighlight, 1, false, true, true);
                _textWithBlank.Height = oldHeight;
            }

            Location = new Point(100, 50 + heightOffset);
        }

        public void Dispose()
        {
            // The handler is removed before the text is disposed, so no press can be forwarded
            // afterwards.
            _textWithBlank.Pressed -= TextWithBlankPressed;
            _textWithBlank.Dispose();
        }
    }
}
