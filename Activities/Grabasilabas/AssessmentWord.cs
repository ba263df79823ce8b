/*
 * Models one word of a fill-in-two-letters exercise as a row of single-character text sprites
 * built from a pattern that contains an adjacent "__" pair, plus a hidden row holding the correct
 * word. The hidden row supplies the landing positions. Setting Location lays out the visible row
 * and, on the first set only, centres the hidden row under it. Callers test dragged letters
 * against the two blank slots, fill them and grade them with CheckIfWordIsCorrect. The returned
 * result string then picks which blank letters fade out and which letters slide apart ("out") or
 * onto the hidden row's x positions ("in").
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;

namespace Imagine.Activities.Grabasilabas
{
    public class AssessmentWord : IDisposable
    {
        /// <summary>
        /// Index of the first underscore of the "__" pair; the second blank is always the next
        /// character. The pattern must contain "__", otherwise this is -1 and every blank lookup
        /// indexes out of range.
        /// </summary>
        private readonly int _firstBlank;
        private readonly int _secondBlank;
        /// <summary>
        /// Hidden letters of the correct word, one per pattern character; their positions are the
        /// targets for MoveLetters("in") and the blank-location getters.
        /// </summary>
        private readonly IText[] _wordCopy;
        private bool _locationIsSet;

        public IText TargetWord { get; set; }
        public IText[] IndividualLetters { get; set; }

        public Point Location
        {
            set
            {
                SetLocation(value);
            }
        }

        public double Width
        {
            get
            {
                return CalculateWidth();
            }
        }

        /// <summary>
        /// Horizontal step given to each "_" slot in layout and width measurement, and to any
        /// non-last letter whose Width is not yet positive.
        /// </summary>
        public int OffsetAmount = 50;

        public AssessmentWord(Grabasilabas activity, string blank, string correctWord)
        {
            _firstBlank = blank.IndexOf("__", StringComparison.Ordinal);
            _secondBlank = _firstBlank + 1;

            // correctWord is read at every index of blank, so it must be at least as long as
            // blank.
            IndividualLetters = new IText[blank.Length];
            _wordCopy = new IText[blank.Length];
            for (int i = 0; i < blank.Length; i++)
            {
                IndividualLetters[i] = activity.InitializeText(blank[i].ToString(), null);
                IndividualLetters[i].FontSize = 72;

                _wordCopy[i] = activity.InitializeText(correctWord[i].ToString(), null);
                _wordCopy[i].FontSize = 72;
            }
        }

        public string CheckIfWordIsCorrect(string targetLetter, string correctSecondLetter)
        {
            string result;
            // Compares what each blank now displays with its expected letter; if only the first
            // matches, the result is "first". These strings drive FadeOutLetters and MoveLetters.
            if (targetLetter == IndividualLetters[_firstBlank].GetText() && correctSecondLetter == IndividualLetters[_secondBlank].GetText())
                result = "both";
            else if (targetLetter == IndividualLetters[_firstBlank].GetText())
                result = "first";
            else if (correctSecondLetter == IndividualLetters[_secondBlank].GetText())
                result = "second";
            else
                result = "none";

            return result;
        }

        public Point GetFirstBlankLocation()
        {
            return _wordCopy[_firstBlank].Location;
        }

        public Point GetSecondBlankLocation()
        {
            return _wordCopy[_secondBlank].Location;
        }

        public void SetCopyLocation(Point value)
        {
            // Centres the copy on the visible word: with value.X 100 and Width 300 the centre is
            // 250, so a copy 280 wide starts at 110, and each letter follows at its running
            // offset.
            var newX = value.X + Width / 2;
            var totalWidth = _wordCopy.Sum(letter => letter.Width);

            var offset = 0.0;
            foreach (var letter in _wordCopy)
            {
                letter.Location = new Point(newX - totalWidth / 2 + offset, value.Y);
                offset += letter.Width;
                letter.Visible = false;
            }
        }

        private void SetLocation(Point value)
        {
            // Only the first placement positions the copy, so later moves of the visible row leave
            // the "in" targets where they were.
            if (!_locationIsSet)
            {
                SetCopyLocation(value);
                _locationIsSet = true;
            }

            var offset = 0.0;
            for (var i = 0; i < IndividualLetters.Length; i++)
            {
                IndividualLetters[i].Location = new Point(value.X + offset, value.Y);
                // Blanks advance a fixed step rather than the underscore glyph's width.
                if (IndividualLetters[i].GetText() == "_")
                    offset += OffsetAmount;
                else
                    offset += IndividualLetters[i].Width;
            }
        }

        private double CalculateWidth()
        {
            var letterWidth = 0.0;

            // Sums every letter but the last, then adds the last letter's NaturalWidth; for "p",
            // "_", "_", "a" with p 40 wide and a naturally 38 wide this gives 40 + 50 + 50 + 38 =
            // 178.
            for (var i = 0; i < IndividualLetters.Length - 1; i++)
            {
                if (IndividualLetters[i].GetText() == "_")
                    letterWidth += OffsetAmount;
                else if (IndividualLetters[i].Width > 0)
                    letterWidth += IndividualLetters[i].Width;
                else
                    letterWidth += OffsetAmount;
            }

            return letterWidth + IndividualLetters[IndividualLetters.Length - 1].NaturalWidth;
        }

        public void EnableFirstBlank()
        {
            IndividualLetters[_firstBlank].Enable();
        }

        public void EnableSecondBlank()
        {
            IndividualLetters[_secondBlank].Enable();
        }

        public void SetFirstBlankWithLetter(IText letter)
        {
            IndividualLetters[_firstBlank].SetText(letter.GetText());
        }

        public void SetSecondBlankWithLetter(IText letter, string correctSecondLetter)
        {
            var newLetter = letter.GetText();
            // A plain "u" dropped where "ú" is expected is stored as "ú", so CheckIfWordIsCorrect
            // then counts it as a match.
            if (newLetter == "u" && correctSecondLetter == "ú")
                newLetter = "ú";

            IndividualLetters[_secondBlank].SetText(newLetter);
        }

        public double GetSecondBlankLetterWidth()
        {
            return IndividualLetters[_secondBlank].Width;
        }

        public bool IsCollidingWithFirstBlank(IText letter)
        {
            return IndividualLetters[_firstBlank].IsCollidingWith(letter);
        }

        public bool IsCollidingWithSecondBlank(IText letter)
        {
            return IndividualLetters[_secondBlank].IsCollidingWith(letter);
        }

        public bool BothBlanksHaveLetters()
        {
            // A blank counts as filled once its text is no longer "_".
            return IndividualLetters[_firstBlank].GetText() != "_" && IndividualLetters[_secondBlank].GetText() != "_";
        }

        public WaitEvent[] FadeOutLetters(string result)
        {
            WaitEvent[] fadeOutEvents;
            // Only the wrong letter fades; "both", "none" or any other string fades both blanks,
            // each with a duration of 500.
            if (result == "first")
            {
                fadeOutEvents = new WaitEvent[1];
                fadeOutEvents[0] = IndividualLetters[_secondBlank].FadeOut(500f, 0);
            }
            else if (result == "second")
            {
                fadeOutEvents = new WaitEvent[1];
                fadeOutEvents[0] = IndividualLetters[_firstBlank].FadeOut(500f, 0);
            }
            else
            {
                fadeOutEvents = new WaitEvent[2];
                fadeOutEvents[0] = IndividualLetters[_firstBlank].FadeOut(500f, 0);
                fadeOutEvents[1] = IndividualLetters[_secondBlank].FadeOut(500f, 0);
            }

            return fadeOutEvents;
        }

        public WaitEvent[] MoveLetters(string op, string result = "none")
        {
            WaitEvent[] moveEvents;
            int letterCounter = 0;
            int firstBlankNumber = _firstBlank, secondBlankNumber = _secondBlank;
            
            // A correct blank stays in the moving set by disabling its exclusion index. For
            // "ca__o" with result "none", indices 0 and 1 move left, index 4 moves right, and the
            // array holds 3 events.
            if(result == "first")
            {
                moveEvents = new WaitEvent[IndividualLetters.Length - 1];
                firstBlankNumber = -1;
            }
            else if (result == "second")
            {
                moveEvents = new WaitEvent[IndividualLetters.Length - 1];
                secondBlankNumber = -1;
            }
            else
            {
                moveEvents = new WaitEvent[IndividualLetters.Length - 2];
            }

            for (var i = 0; i < IndividualLetters.Length; i++)
            {
                // Letters up to the first blank shift left by 50 on "out", and letters from the
                // second blank on shift right, opening a gap around the blanks.
                if (i != firstBlankNumber && i != secondBlankNumber && i <= _firstBlank)
                {
                    moveEvents[letterCounter] = MoveLettersHelper(op, i, letterCounter, moveEvents.Length, -50);
                    letterCounter++;
                }
                else if (i != firstBlankNumber && i != secondBlankNumber && i >= _secondBlank)
                {
                    moveEvents[letterCounter] = MoveLettersHelper(op, i, letterCounter, moveEvents.Length, 50);
                    letterCounter++;
                }
            }

            return moveEvents;
        }

        private WaitEvent MoveLettersHelper(string op, int i, int w, int waitEventSize, int moveDirection)
        {
            var moveEvents = new WaitEvent[waitEventSize];
            if (op == "out")
            {
                moveEvents[w] = IndividualLetters[i].MoveTo(new Point(IndividualLetters[i].X + moveDirection, IndividualLetters[i].Y), 250f, EaseType.Linear, 0);
            }
            else if (op == "in")
            {
                // "in" ignores moveDirection and sends each letter to its copy letter's x, keeping
                // its current y.
                moveEvents[w] = IndividualLetters[i].MoveTo(new Point(_wordCopy[i].X, IndividualLetters[i].Y), 250f, EaseType.Linear, 0);
            }
            // The event is returned directly; when op is neither "out" nor "in" this is null.
            return moveEvents[w];
        }

        public void Dispose()
        {
            // Disposes both the visible and the hidden rows.
            foreach (var letter in IndividualLetters)
                letter.Dispose();
            foreach (var letter in _wordCopy)
                letter.Dispose();
        }
    }
}
