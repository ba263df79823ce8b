/*
 * Wraps a text sprite so that chosen phrases in its passage become pressable choices that can be
 * selected and deselected. Each choice is stored as a character range, found by searching the text
 * when it is added. A press is converted to a character position and matched against those ranges.
 * The match then goes through the private SelectChoice, which applies the MaxChoices limit or
 * Toggle mode, keeps NumSelectedChoices in step and drives highlighting. ChoicePressed is raised
 * only when a press actually changes a choice's state, while position, size, colour and visibility
 * pass straight through to the wrapped text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Sprites;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class SelectableText : IDisposable, IVisibleComponent, ISelectableText
    {
        /// <summary>
        /// One pressable phrase: Start is its first character index, End is Start plus the phrase
        /// length, Occurrence is the instance number it was searched with, and WholeWord records
        /// whether that search and its highlighting are whole-word only.
        /// </summary>
        private class Selection
        {
            public int Start, End;
            public bool Chosen;
            public string Phrase;
            public int Occurrence;
            public bool WholeWord;

            public Selection(int start, int end, string phrase, int occurrence, bool wholeWord)
            {
                Start = start;
                End = end;
                Phrase = phrase;
                Occurrence = occurrence;
                WholeWord = wholeWord;
                Chosen = false;
            }
        }

        /// <summary>
        /// -1 means no limit; the MaxChoices setter rejects every other negative value.
        /// </summary>
        private int _maxChoices;

        /// <summary>
        /// Raised when the text element is pressed and the press is on a choice.
        /// </summary>
        public event EventHandler<ChoicePressEventArgs> ChoicePressed
        {
            add
            {
                _choicePressed += value;
            }
            remove
            {
                if (_choicePressed != null)
                {
                    _choicePressed -= value;
                }
            }
        }
        private EventHandler<ChoicePressEventArgs> _choicePressed;
        public ILogger Logger { get; set; }
        private readonly IText _text;
        public IText TextObject { get { return _text; } }

        protected void _text_Pressed(object sender, PressEventArgs e)
        {
            // Converts the screen point into coordinates relative to the text's top-left screen
            // position before asking for the character under it; a negative result means no
            // character was hit and the press is ignored.
            int index = _text.ConvertLocationToCharacterPosition(e.Point - new Point(_text.ScreenX, _text.ScreenY));
            if (index < 0) return;

            // Both bounds are inclusive, so a choice "cat" stored with Start 4 and End 7 matches
            // presses on positions 4 through 7; where ranges overlap, the earliest-added choice
            // wins.
            var choice = _choices.FirstOrDefault(c => index >= c.Start && index <= c.End);
            if (choice == null)
            {
                return;
            }
            if(Logger != null)
              Logger.DebugFormat("SelText Choice Contents:\n\t{0} - {1}|{2}|{3}", choice.Start, choice.End, choice.Phrase, choice.Chosen);
            // A press that would go over the selection limit returns false here, so no event is
            // raised for it.
            if (!SelectChoice(choice))
            {
                return;
            }
            // Handlers see the choice's chosen state after this press, which tells them whether it
            // was selected or deselected.
            var ape = new ChoicePressEventArgs
            {
                Point = e.Point,
                SpritesUnderPoint = e.SpritesUnderPoint,
                PressIsInside = e.PressIsInside,
                PressLeft = e.PressLeft,
                PressEntered = e.PressEntered,
                ChoicePressed = choice.Phrase,
                ChoiceIndex = choice.Start,
                ChoiceSelected = choice.Chosen,
                ChoiceOccurrence = choice.Occurrence
            };
            _choicePressed.RaiseEvent(this, ape);
        }

        #region ISprite Properties

        public Point Location { get { return _text.Location; } set { _text.Location = value; } }
        public double X { get { return Location.X; } set { Location = new Point(value, Location.Y); } }
        public double Y { get { return Location.Y; } set { Location = new Point(Location.X, value); } }
        public double Height { get { return _text.Height; } set { _text.Height = value; } }
        public int ZIndex { get { return _text.ZIndex; } set { _text.ZIndex = value; } }
        public double Width { get { return _text.Width; } set { _text.Width = value; } }

        public Color TextColor
        {
            get
            {
                return _text.GetColor();
            }
            set
            {
                _text.SetColor(value);
            }
        }

        public Color HighlightColor
        {
            get
            {
                return _text.GetHighlightColor();
            }
            set
            {
                _text.SetHighlightColor(value);
            }
        }
        public bool IsEnabled { get { return _text.IsEnabled; } }
        public bool Visible { get { return _text.Visible; } set { _text.Visible = value; } }
        public void ChangeParentTo(ISprite parentSprite, bool forceImmediateSpriteReorder = false)
        {
            _text.ChangeParentTo(parentSprite, forceImmediateSpriteReorder);
        }

        #endregion

        /// <summary>
        /// Kept in insertion order; SelectChoice(int) indexes into this order and presses take the
        /// first matching range.
        /// </summary>
        private readonly List<Selection> _choices;

        public SelectableText(string passage, TextFactory textFactory)
        {
            _choices = new List<Selection>();
            // One pass collapses each pair of spaces, so "a   b" with three spaces becomes "a  b"
            // with two; all choice indexes refer to the text after this replacement.
            passage = passage.Replace("  ", " ");

            _text = textFactory.Create(passage);
            _text.Pressed += _text_Pressed;
            _text.Enable();
            MaxChoices = -1;

            NumChoices = 0;
            NumSelectedChoices = 0;
            Toggle = false;
            HighlightChoiceWhenSelected = true;
        }

        public int MaxChoices
        {
            get { return _maxChoices; }
            set
            {
                if (value < 0 && value != -1) throw new ArgumentException("MaxChoices must be non-negative or -1.", "value");
                _maxChoices = value;
            }
        }

        public int NumChoices { get; private set; }
        public int NumSelectedChoices { get; private set; }
        public bool HighlightChoiceWhenSelected { get; set; }

        private bool _toggle;
        public bool Toggle
        {
            get
            {
                return _toggle;
            }
            set
            {
                // Turning Toggle on forces MaxChoices to 1, and turning it off leaves MaxChoices
                // as it is. In Toggle mode the limit is bypassed anyway, because each new
                // selection first clears the others.
                if (value)
                {
                    MaxChoices = 1;
                }
                _toggle = value;
            }
        }

        public void Enable()
        {
            _text.Enable();
        }

        public void Disable()
        {
            _text.Disable();
        }

        public void ChangeChoicePressedEventType(PressType pressType)
        {
            // Detaches the handler from all three press events first, so afterwards it is attached
            // to at most one; a PressType value not listed in the switch leaves presses unhandled.
            _text.Pressed -= _text_Pressed;
            _text.PressEnded -= _text_Pressed;
            _text.PressBegan -= _text_Pressed;
            switch (pressType)
            {
                case PressType.PressBegan:
                    _text.PressBegan += _text_Pressed;
                    break;
                case PressType.PressEnded:
                    _text.PressEnded += _text_Pressed;
                    break;
                case PressType.Pressed:
                    _text.Pressed += _text_Pressed;
                    break;
            }
        }

        public void AddChoice(string choice, int instance = 1, bool wholeInstance = true, bool ignoreCase = false)
        {
            // Throws ArgumentException when the requested instance is not in the text. Adding the
            // same phrase and instance twice creates duplicate entries, and both count in
            // NumChoices.
            // With ignoreCase, both sides are searched lower-cased; the choice keeps its own spelling.
            string text = ignoreCase ? _text.GetText().ToLowerInvariant() : _text.GetText();
            string searched = ignoreCase ? choice.ToLowerInvariant() : choice;
            // A negative index means the requested instance was not found. For example, adding
            // "fox" to "the fox ran" finds index 4, giving Start 4 and End 7; the end uses the
            // phrase's length as given.
            int index = wholeInstance ? text.NthWholeIndexOf(searched, instance) : text.NthIndexOf(searched, instance);
            if (index < 0)
            {
                throw new ArgumentException(string.Format("Instance {0} substring \"{1}\" was not found in the passage. (Make sure the substring begins and ends with a word character.)", instance, choice), "choice");
            }
            int end = index + choice.Length;
            _choices.Add(new Selection(index, end, choice, instance, wholeInstance));
            NumChoices++;
        }

        public void AddAllWordsAsChoices()
        {
            // A trailing space is added and newlines become spaces before splitting, so words at
            // line ends and at the end of the passage are separated like any others.
            var text = _text.GetText() + " ";
            var words = text.Replace("\n", " ").SplitWords();
            var wordOccurrences = new Dictionary<string, int>();

            foreach (var word in words)
            {
                // Counts each exact word seen so far, so in "the cat saw the dog" the second "the"
                // is added as instance 2. The count is case-sensitive, matching AddChoice's
                // default, and if AddChoice throws for a word, the words before it stay added.
                if (!wordOccurrences.ContainsKey(word))
                    wordOccurrences[word] = 1;
                else
                    wordOccurrences[word] = wordOccurrences[word] + 1;

                AddChoice(word, wordOccurrences[word]);
            }
        }


        public void RemoveChoice(string choice, int instance)
        {
            // Only the first matching choice is removed: the break ends the loop right after
            // Remove, before the enumerator would see the changed list. Only NumChoices is
            // adjusted; NumSelectedChoices and any highlight stay as they were.
            foreach (
                Selection s in _choices.Where(selection => selection.Phrase == choice && selection.Occurrence == instance))
            {
                _choices.Remove(s);
                NumChoices--;
                break;
            }
        }

        public void RemoveAllChoices()
        {
            _choices.Clear();
            NumChoices = 0;
        }

        public IEnumerable<string> GetChoices()
        {
            // Reads the substring at each stored range from the current text, so with ignoreCase
            // this returns the passage's own spelling rather than the phrase as passed. The query
            // is lazy and reads the text when enumerated.
            return _choices.Select(c => _text.GetText().Substring(c.Start, c.End - c.Start));
        }

        public IEnumerable<WordOccurrence> GetChoicesWithOccurrences()
        {
            return _choices.Select(c => new WordOccurrence(c.Phrase, c.Occurrence));
        }

        public IEnumerable<string> GetSelectedChoices()
        {
            return _choices.Where(c => c.Chosen).Select(c => _text.GetText().Substring(c.Start, c.End - c.Start));
        }

        public IEnumerable<WordOccurrence> GetSelectedChoicesWithOccurrences()
        {
            return _choices.Where(c => c.Chosen).Select(c => new WordOccurrence(c.Phrase, c.Occurrence));
        }

        public void HighlightChoice(string word, int occurrence)
        {
            // Acts on the text only; no choice is marked chosen and NumSelectedChoices does not
            // change.
            _text.HighlightText(word, occurrence);
        }

        public void UnHighlightChoice(string word, int occurrence)
        {
            _text.UnHighlightText(word, occurrence);
        }

        public void HighlightAllPickedChoices()
        {
            // Clears every highlight on the text, including those from HighlightChoice, then adds
            // one per chosen choice without passing its WholeWord flag, unlike SelectChoice.
            _text.UnHighlightAllText();
            foreach (var c in _choices.Where(c => c.Chosen))
            {
                _text.HighlightText(c.Phrase, c.Occurrence);
            }
        }

        public void ClearSelections()
        {
            // Removes every highlight on the text, not only those belonging to choices, then
            // resets each chosen flag and the counter.
            _text.UnHighlightAllText();
            foreach (Selection c in _choices)
            {
                c.Chosen = false;
            }
            NumSelectedChoices = 0;
        }

        public bool SelectChoice(int choiceNum)
        {
            if (choiceNum < 0 || choiceNum >= _choices.Count)
                throw new ArgumentOutOfRangeException("choiceNum");
            return SelectChoice(_choices[choiceNum]);
        }

        public bool SelectChoice(string word, int occurrence)
        {
            // Matches the phrase exactly and case-sensitively and uses the first match; the throw
            // is reached only when nothing matches.
            foreach (Selection selection in _choices.Where(s => s.Phrase == word && s.Occurrence == occurrence))
            {
                return SelectChoice(selection);
            }
            throw new ArgumentException(string.Format("Word \"{0}\" with occurrence {1} was not a valid choice.",
                                                      word, occurrence));
        }

        public bool SelectChoice(WordOccurrence wordOccurrence)
        {
            return SelectChoice(wordOccurrence.Word, wordOccurrence.Occurrence);
        }

        private bool SelectChoice(Selection choice)
        {
            // The limit is checked against the choices already chosen, before this call changes
            // anything, and it never blocks a deselect. Example: with MaxChoices 2 and two chosen,
            // pressing a third returns false, while pressing one of the two deselects it and
            // returns true.
            bool canSelectMoreChoices = MaxChoices == -1 || Toggle || GetSelectedChoices().Count() < MaxChoices;
            if (choice.Chosen)
            {
                NumSelectedChoices--;
                choice.Chosen = false;
                _text.UnHighlightText(choice.Phrase, choice.Occurrence, wholeWordOnly:choice.WholeWord);
            }
            else if(canSelectMoreChoices)
            {
                // In Toggle mode the previous selection is cleared first, so one choice stays
                // chosen and the counter ends at 1.
                if (Toggle)
                {
                    ClearSelections();
                }
                NumSelectedChoices++;
                choice.Chosen = true;
                // With highlighting off, the choice is still marked chosen and counted, and
                // deselecting still asks the text to unhighlight it.
                if (HighlightChoiceWhenSelected)
                {
                    _text.HighlightText(choice.Phrase, choice.Occurrence, wholeWordOnly: choice.WholeWord);
                }
                
            }
            else
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            _text.Pressed -= _text_Pressed;
            _text.Dispose();
        }
    }
}
