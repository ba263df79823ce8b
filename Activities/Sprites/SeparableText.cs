/*
 * Lays out a word as one separately pressable text object per character, each placed where its
 * character falls in a hidden joined text of the whole string. The joined text supplies location,
 * width, z-order, font size and colours. ResetLetterLocations measures each character position on
 * it, adds Location and LocationOffset, and shifts every letter after a capital first letter by
 * that capital's extra width. Each letter's press events are raised again as letter events that
 * carry its index and character. Changing the text or any colour rebuilds all letters from the
 * joined text, and letters can slide back to their computed home positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;


namespace Imagine.Activities.Sprites
{
    public class SeparableText : IHighlightable, ISeparableText
    {
        private readonly ITextFactory _textFactory;
        private FontFamily _fontFamily;
        private Point _offset;
        /// <summary>
        /// Kept invisible; it holds the full string and serves as the measuring reference for
        /// letter positions.
        /// </summary>
        private IText _joinedText;
        /// <summary>
        /// Holds one entry per character of the string, in order, so the list index equals the
        /// character position.
        /// </summary>
        private List<IText> _letters;

        public SeparableText(ITextFactory textFactory, string text, int fontSize)
        {
            _textFactory = textFactory;
            _letters = new List<IText>();
            // Creates one text per character, so an empty string yields no letters.
            _letters.AddRange(text.Select(c => textFactory.Create(c.ToString(), fontSize)));
            _joinedText = textFactory.Create(text, fontSize);
            _joinedText.Visible = false;
            // Each of these two setters runs ResetLetterLocations, so the letters are laid out
            // twice here; the first pass runs before the offset has been assigned.
            this.Location = _joinedText.Location;
            this.LocationOffset = new Point(0, 0);
            this.Visible = true;
            _fontFamily = FontFamily.ArialRoundedMTBold;

            // The cast to Text requires the factory to return Text instances; any other IText
            // implementation throws InvalidCastException here.
            foreach (Text localText in _letters)
            {
                localText.Enable();
                localText.PressBegan += Letter_PressBegan;
                localText.PressEnded += Letter_PressEnded;
                localText.Pressed += Letter_Pressed;
            }
        }

        public event EventHandler<LetterPressEventArgs> LetterPressed;
        public event EventHandler<LetterPressEventArgs> LetterPressBegan;        
        public event EventHandler<LetterPressEventArgs> LetterPressEnded;

        bool IHighlightable.IsHighlighted
        {
            get
            {
                // Returns true only when every letter is highlighted, and also returns true for a
                // word with no letters.
                foreach (Text letter in _letters)
                {
                    if (!((IHighlightable)letter).IsHighlighted)
                    {
                        return false;
                    }
                }
                return true;
            }
            set
            {
                foreach (Text letter in _letters)
                {
                    ((IHighlightable)letter).IsHighlighted = value;
                }
            }
        }

        /// <summary>
        /// Stored here only; unlike IsHighlighted, it is not derived from the letters.
        /// </summary>
        bool IHighlightable.IsFlashing { get; set; }

        void IHighlightable._Highlight()
        {
            foreach (var letter in _letters)
            {
                ((IHighlightable)letter)._Highlight();
            }
        }

        void IHighlightable._Unhighlight()
        {
            foreach (var letter in _letters)
            {
                ((IHighlightable)letter)._Unhighlight();
            }
        }

        void IHighlightable.AddToFlashManager()
        {
            foreach (var letter in _letters)
            {
                ((IHighlightable)letter).AddToFlashManager();
            }
        }

        void IHighlightable.RemoveFromFlashManager()
        {
            foreach (var letter in _letters)
            {
                ((IHighlightable)letter).RemoveFromFlashManager();
            }
        }

        /// <summary>
        /// The index follows character position; out-of-range values throw from the list.
        /// </summary>
        public IText this[int i] => _letters[i];

        public Point Location
        {
            get { return _joinedText.Location; }
            set
            {
                // Letters are positioned relative to the joined text, so moving it requires a new
                // layout.
                _joinedText.Location = value;
                ResetLetterLocations();
            }
        }

        public FontFamily TextFontFamily
        {
            get { return _fontFamily; }
            set
            {
                _fontFamily = value;
            
                foreach (IText letter in _letters)
                {                    
                    letter.FontFamily = _fontFamily;
                }
                _joinedText.FontFamily = _fontFamily;
                // Glyph widths depend on the font, so positions are measured again after the
                // change.
                ResetLetterLocations();
            }
        }

        public double Width
        {
            get
            {
                return _joinedText.Width;
            }
            set
            {
                // Only the joined text is resized; the letters keep their own size and positions.
                _joinedText.Width = value;
            }
        }

        public int ZIndex
        {
            get
            {
                return _joinedText.ZIndex;
            }
            set
            {
                _joinedText.ZIndex = value;
                foreach (Text letter in _letters)
                {
                    letter.ZIndex = value;
                }
            }
        }

        public TextAlignment TextAlignment
        {
            get { return ((IText)_joinedText).TextAlignment; }
            set
            {
                ((IText)_joinedText).TextAlignment = TextAlignment.Left;
                _letters.ForEach(l => l.TextAlignment = value);
            }
        }

        public Point LocationOffset
        {
            get { return _offset; }
            set 
            { 
                _offset = value;
                ResetLetterLocations();
            }
        }

        public bool Visible
        {
            get
            {
                // All returns true for an empty list, so a word with no letters reads as visible.
                return _letters.All(l => l.Visible);
            }
            set
            {
                foreach (var letter in _letters)
                {
                    letter.Visible = value;
                }
            }
        }

        /// <summary>
        /// Cast&lt;Text&gt; throws InvalidCastException if any letter is not a Text.
        /// </summary>
        public bool IsEnabled => _letters.Cast<Text>().All(l => l.IsEnabled);

        public bool IsDisposed => _joinedText.IsDisposed;

        public IEnumerable<IText> Letters
        {
            get
            {
                foreach (Text t in _letters)
                    yield return t;
            }
        }

        public int Count => _letters.Count;

        private void InitializeLetters()
        {
            // Old letters are disposed before new ones are created from the joined text's current
            // string and font size.
            if (_letters != null)
            {
                foreach (var letter in _letters)
                {
                    letter.Dispose();
                }
            }
            _letters = new List<IText>();
            var joinedTextString = _joinedText.GetText();
            _letters.AddRange(joinedTextString.Select(c => _textFactory.Create(c.ToString(), _joinedText.FontSize)));
            // Assigning the font and the location each trigger ResetLetterLocations, so the new
            // letters end up positioned.
            TextFontFamily = _fontFamily;
            Location = _joinedText.Location;
            Visible = true;
            foreach (Text localText in _letters)
            {
                // Colours come from the joined text, so any colour set directly on a single letter
                // is lost on every rebuild.
                localText.SetColor(_joinedText.GetColor());
                localText.SetHighlightColor(_joinedText.GetHighlightColor());
                localText.SetGrayColor(_joinedText.GetGrayColor());
                localText.Enable();
                localText.PressBegan += Letter_PressBegan;
                localText.PressEnded += Letter_PressEnded;
                localText.Pressed += Letter_Pressed;
            }
        }

        private LetterPressEventArgs CreateLetterPressArgs(Text sender, PressEventArgs e)
        {
            // Index is found with IndexOf, which gives -1 for a text not in the current list;
            // Letter is that text's own string.
            LetterPressEventArgs args = new LetterPressEventArgs()
            {
                Point = e.Point,
                Index = _letters.IndexOf(sender),
                Letter = sender.GetText()
            };
            return args;
        }

        private void Letter_PressBegan(object sender, PressEventArgs e)
        {
            Text localText = sender as Text;
            // Raised only when there is a subscriber and the sender is a Text; the sender passed
            // on is the letter, not this object.
            if (LetterPressBegan != null && localText != null)
            {
                LetterPressEventArgs args = this.CreateLetterPressArgs(localText, e);
                LetterPressBegan(sender, args);
            }
        }

        private void Letter_PressEnded(object sender, PressEventArgs e)
        {
            Text localText = sender as Text;
            if (LetterPressEnded != null && localText != null)
            {
                LetterPressEventArgs args = this.CreateLetterPressArgs(localText, e);
                LetterPressEnded(sender, args);
            }
        }

        private void Letter_Pressed(object sender, PressEventArgs e)
        {
            Text localText = sender as Text;
            if (LetterPressed != null && localText != null)
            {
                LetterPressEventArgs args = this.CreateLetterPressArgs(localText, e);
                LetterPressed(sender, args);
            }
        }

        public WaitEvent[] SlideAllLettersHome(int miliseconds = 1000)
        {
            var returnValues = new List<WaitEvent>();
            for (var i = 0; i < _letters.Count; i++)
            {
                // Returns one wait event per letter in index order, so callers can wait on all of
                // them.
                returnValues.Add(_letters[i].SlideTo(GetBaseLocatoin(i), miliseconds));
            }
            return returnValues.ToArray();
        }

        public WaitEvent SlideLetterHome(int i, int miliseconds = 1000)
        {
            return _letters[i].SlideTo(GetBaseLocatoin(i),
                miliseconds);
        }       

        public Point GetBaseLocatoin(int i)
        {
            char firstLetter = _joinedText.GetText().FirstOrDefault();
            // A letter's home is its character position in the joined text plus Location and
            // LocationOffset, plus the capital shift for every index after the first. For "Cat",
            // if "C" is 14 wide and "c" is 10, letters 1 and 2 get 4 added to x.
            Point baseLocation = _joinedText.ConvertPositionToLocation(i).Add(Location).Add(LocationOffset);
            if (i > 0 && Char.IsUpper(firstLetter))
            {
                // The shift is measured again on each call by creating and disposing two temporary
                // texts.
                baseLocation += new Point(CaptialOffset("" + firstLetter), 0);
            }
            return baseLocation;
        }

        public WaitEvent[] SlideTo(Point location, int milliseconds)
        {
            // Sets the joined text directly rather than through Location, so the letters do not
            // jump into place; instead they slide to their new homes.
            _joinedText.Location = location;
            return SlideAllLettersHome(milliseconds);
        }

        public string GetText()
        {
            return _joinedText.GetText();
        }

        public void SetText(string text)
        {
            _joinedText.SetText(text);
            // Rebuilding disposes the current letters, so letters obtained earlier from the
            // indexer or from Letters are the disposed ones.
            InitializeLetters();
        }

        public void SetColor(Color color)
        {
            _joinedText.SetColor(color);
            // The colour is set on the joined text and then copied onto the newly built letters.
            InitializeLetters();
        }

        public void SetHighlightColor(Color color)
        {
            _joinedText.SetHighlightColor(color);
            InitializeLetters();
        }

        public void SetGrayColor(Color color)
        {
            _joinedText.SetGrayColor(color);
            InitializeLetters();
        }

        public void Disable()
        {
            foreach (Text letter in _letters)
            {
                letter.Disable();
            }
        }

        public void Enable()
        {
            foreach (Text letter in _letters)
            {
                letter.Enable();
            }
        }

        public void Dispose()
        {
            foreach (Text localText in _letters)
            {
                localText.PressBegan -= Letter_PressBegan;
                localText.PressEnded -= Letter_PressEnded;
                localText.Pressed -= Letter_Pressed;
            }
            DisposeLetters();
            _joinedText.Dispose();
        }

        public IEffect HighlightEffect { get; set; }

        private void DisposeLetters()
        {
            foreach (var letter in _letters)
            {
                letter.Dispose();
            }
        }

        private void ResetLetterLocations()
        {
            // The original string is saved so it can be restored at the end; measuring uses a copy
            // with each '-' replaced by '_'.
            var text = _joinedText.GetText();
            _joinedText.SetText(_joinedText.GetText().Replace('-','_'));
            // The joined text is shown only while positions are read, and it is hidden again
            // before returning.
            _joinedText.Visible = true;
            // Empty text gives no first letter and so no shift.
            char firstLetter = _joinedText.GetText().FirstOrDefault();
            // The capital shift is the width difference between the upper and lower case forms of
            // the first letter, and it applies to every letter after it.
            double hackFactor = Char.IsUpper(firstLetter) ? CaptialOffset("" + firstLetter) : 0;
            for (int i = 0; i < _letters.Count; i++)
            {                
                var localLocation = _joinedText.ConvertPositionToLocation(i);
                Point finalLocation = localLocation.Add(Location).Add(LocationOffset);
                if (i > 0)
                {
                    finalLocation += new Point(hackFactor, 0);
                }
                _letters[i].Location = finalLocation;
                // Letters also take the joined text's z-order on every new layout.
                _letters[i].ZIndex = _joinedText.ZIndex;
            }
            _joinedText.Visible = false;
            _joinedText.SetText(text);
        }

        /// <summary>
        /// Measures two temporary texts in the current font size and family, then disposes them;
        /// for "A" the result is the width of "A" minus the width of "a".
        /// </summary>
        private double CaptialOffset(string t)
        {
            IText sl = _textFactory.Create(t.ToLower(), _joinedText.FontSize);
            IText sc = _textFactory.Create(t.ToUpper(), _joinedText.FontSize);
            sl.FontFamily = _fontFamily;
            sc.FontFamily = _fontFamily;
            var offset = (sc.Width - sl.Width);
            sl.Dispose();
            sc.Dispose();
            return offset;

        }

        private IText CreateText(char c)
        {
            return _textFactory.Create(c.ToString(), _joinedText.FontSize);
        }

    }
}
