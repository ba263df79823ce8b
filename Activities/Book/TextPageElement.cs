/*
 * Wraps a text box on a book page and turns presses on it into word click events that name the
 * word, its occurrence number and the box. A press begin looks up the word at the point, remembers
 * it and raises the began event. A press end raises the ended event for that remembered word, and
 * a full press raises the click event for the word under the point. OnlySelectBoldWords limits all
 * three events to bolded words, and RemoveDefaultMouseHandlers hands presses back to the base
 * PageElement handling.
 */
using System.Text.RegularExpressions;
using Imagine.Activities.Book.Events;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Book
{
	public class TextPageElement : PageElement
	{
		#region Constructors
		public TextPageElement(Activity activity, IText visibleElement, int boxNumber = 0, bool interactive = false)
			: base(activity, visibleElement, interactive)
		{
            OnlySelectBoldWords = false;
            BoxNumber = boxNumber;
        }
		#endregion

        #region Properties
        public readonly int BoxNumber;

        public TextAlignment TextAlignment
        {
            get
            {
                return ((IText)VisibleElement).TextAlignment;
            }
            set
            {
                ((IText)VisibleElement).TextAlignment = value;
            }
        }

        /// <summary>
        /// When true, only bolded words raise the word click events.
        /// </summary>
        public bool OnlySelectBoldWords;
        private TextBoxWordEventHandler _wordMouseLeftButtonClick;
        private TextBoxWordEventHandler _wordMouseLeftButtonClickBegan;
        private TextBoxWordEventHandler _wordMouseLeftButtonClickEnded;
        #endregion

        #region Public Methods
        public int GetWordCount()
        {
            return GetWords().Length;
        }

		public string[] GetWords()
		{
            // The text is trimmed, stripped of HTML formatting and split into words by the string
            // extensions.
            var textBoxString = ((IText)VisibleElement).GetText().Trim();
			return textBoxString.StripHtmlFormatting().SplitSentence();
		}

        public int GetInstanceCount(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Lowercased and stripped of tags, so counting ignores case and markup.
            var textBoxString = ((IText)VisibleElement).GetText().ToLower();

            textBoxString = HtmlParse.RgxStripTags.Replace (textBoxString, "");

            string textString;

            // Contains is a substring test, so single marks such as "?" or "." take the plain
            // replace path, which removes every occurrence.
            if (",'?\"!.".Contains(text.ToLower()))
            {
                textString = textBoxString.Replace(text, "");
			} else {       var pattern = GetWordReplacePattern (text.ToLower ());
            // Words are removed only where they stand as whole words, using GetWordReplacePattern.
            textString = Regex.Replace(textBoxString, pattern, "");
            }
            // Each match removes exactly text.Length characters, so the length drop divided by it
            // gives the count. For example, "the cat and the dog" loses 6 characters for "the",
            // giving 2.
            return (textBoxString.Length - textString.Length) / text.Length;
        }
		#endregion

		#region Protected Methods
		protected string GetWordReplacePattern(string word)
		{
            // Matches the word only at the start or after whitespace or one of the listed quote,
            // ellipsis, dash, period or bracket characters. No letter, digit, underscore or
            // apostrophe may follow, so "cat" is not found in "cats" or "cat's".
            return string.Format("(?<=^|[\\s‛‘\"“”…¡¿—.\\({{3}}]){0}(?=[^\\w\\d']|$)", word);
		}
        #endregion

        #region Transformation

        public void HighlightText(string text, int instance = 1)
        {
            // Only a single punctuation character is matched anywhere in the text; everything
            // else, such as "a" or "ab", is matched as a whole word.
            var isWord = !text.Length.Equals(1) || !char.IsPunctuation(text[0]);

            ((IText)VisibleElement).HighlightText(text, instance, wholeWordOnly: isWord);
        }

        public void UnHighlightText(string text, int instance = 1, bool ignoreCase = false)
        {
            var isWord = !text.Length.Equals(1) || !char.IsPunctuation(text[0]);

            ((IText)VisibleElement).UnHighlightText(text, instance, ignoreCase: ignoreCase, wholeWordOnly: isWord);
        }

        public void BoldText(string text = null, int instance = 1)
        {
            // Null means the whole text of the box.
            if (text == null)
            {
                text = ((IText)VisibleElement).GetText();
            }
            ((IText)VisibleElement).BoldText(text, instance, true);
        }

        public bool IsTextBolded(string text = null, int instance = 1)
        {
            if (text == null)
            {
                text = ((IText)VisibleElement).GetText();
            }
            return ((IText)VisibleElement).IsBolded(text, instance);
        }


        #endregion

        #region Event Handling
        public event TextBoxWordEventHandler WordMouseLeftButtonClick
        {
            add
            {
                _wordMouseLeftButtonClick += value;
            }
            remove
            {
                _wordMouseLeftButtonClick -= value;
            }
        }

        public event TextBoxWordEventHandler WordMouseLeftButtonClickBegan
        {
            add
            {
                _wordMouseLeftButtonClickBegan += value;
            }
            remove
            {
                _wordMouseLeftButtonClickBegan -= value;
            }
        }

        public event TextBoxWordEventHandler WordMouseLeftButtonClickEnded
        {
            add
            {
                _wordMouseLeftButtonClickEnded += value;
            }
            remove
            {
                _wordMouseLeftButtonClickEnded -= value;
            }
        }

        /// <summary>
        /// Snapshot taken at press begin, so the ended event reports the word where the press began
        /// rather than where it ended.
        /// </summary>
        struct ClickArgs {
            public IText TextBox {get;set;}
            public TextInstance Instance {get;set;}
            public Point ClickPoint {get;set;}
        }
        private ClickArgs _lastClickArgs;
        /// <summary>
        /// Set only by RemoveDefaultMouseHandlers. Once set, presses use the base handlers for the
        /// life of the element.
        /// </summary>
        private bool _defaultMouseHandlersRemoved;

        /// <summary>
        /// Turns off the word-click handling of presses, so presses no longer raise the word click
        /// events and instead reach the plain PageElement handling, which raises Pressed for the
        /// whole element. Callers use this to give the element a press handler of their own.
        /// </summary>
        public void RemoveDefaultMouseHandlers()
        {
            _defaultMouseHandlersRemoved = true;
        }

        protected override void PressBeganHandler(object sender, PressEventArgs args)
        {
            if (_defaultMouseHandlersRemoved)
            {
                base.PressBeganHandler(sender, args);
                return;
            }

            // The sender must be a TextPageElement, or the cast throws.
            var element = ((TextPageElement)sender).VisibleElement as IText;

            if (element == null)
            {
                throw new System.NullReferenceException("MouseLeftButtonHandler called from sender not of type IText");
            }

            var textInstance = element.GetTextInstanceAtPoint(args.Point);

            _lastClickArgs = new ClickArgs {
                TextBox = element,
                Instance = textInstance,
                ClickPoint = args.Point
            };
            BubbleUpClickBeganOnText(element, textInstance.Text, textInstance.Instance, args.Point, textInstance.WholeInstance);
        }

        protected override void PressEndedHandler (object sender, PressEventArgs args)
        {
            if (_defaultMouseHandlersRemoved)
            {
                base.PressEndedHandler(sender, args);
                return;
            }

            // A press end with no recorded begin, where the struct still holds its defaults,
            // throws.
            if (_lastClickArgs.TextBox == null)
            {
                throw new System.NullReferenceException("MouseLeftButtonHandler called from sender not of type IText");
            }

            BubbleUpClickEndedOnText(_lastClickArgs.TextBox, _lastClickArgs.Instance.Text, _lastClickArgs.Instance.Instance, _lastClickArgs.ClickPoint, _lastClickArgs.Instance.WholeInstance);
        }

        /// <summary>
        /// Moves are ignored, and the base move handling is not called.
        /// </summary>
        protected override void PressMovedHandler(object sender, PressEventArgs args)
        {
            
        }

        protected override void PressedHandler(object sender, PressEventArgs args)
        {
            if (_defaultMouseHandlersRemoved)
            {
                base.PressedHandler(sender, args);
                return;
            }

            var element = ((TextPageElement)sender).VisibleElement as IText;

            if (element == null)
            {
                throw new System.NullReferenceException("MouseLeftButtonHandler called from sender not of type IText");
            }

            var textInstance = element.GetTextInstanceAtPoint(args.Point);
            BubbleUpClickOnText(element, textInstance.Text, textInstance.Instance, args.Point, textInstance.WholeInstance);
        }

        protected void BubbleUpClickOnText (IText textBox, string text, int instance, Point point, int wholeInstance)
        {
            // Equivalent to !OnlySelectBoldWords || bolded, so when the flag is set, unbolded
            // words raise nothing.
            if ((OnlySelectBoldWords && textBox.IsBolded(text, instance)) || !OnlySelectBoldWords)
            {
                // Presses that hit no word give empty text and raise nothing.
                if (!string.IsNullOrEmpty(text) && _wordMouseLeftButtonClick != null)
                {
                    _wordMouseLeftButtonClick(this, new TextBoxWordEventArgs(text, instance, BoxNumber, point, wholeInstance));
                }
            }
        }
        protected void BubbleUpClickBeganOnText (IText textBox, string text, int instance, Point point, int wholeInstance)
        {
            if ((OnlySelectBoldWords && textBox.IsBolded(text, instance)) || !OnlySelectBoldWords)
            {
                if (!string.IsNullOrEmpty(text) && _wordMouseLeftButtonClickBegan != null)
                {
                    _wordMouseLeftButtonClickBegan(this, new TextBoxWordEventArgs(text, instance, BoxNumber, point, wholeInstance));
                }
            }
        }
        protected void BubbleUpClickEndedOnText (IText textBox, string text, int instance, Point point, int wholeInstance)
        {
            if ((OnlySelectBoldWords && textBox.IsBolded(text, instance)) || !OnlySelectBoldWords)
            {
                if (!string.IsNullOrEmpty(text) && _wordMouseLeftButtonClickEnded != null)
                {
                    _wordMouseLeftButtonClickEnded(this, new TextBoxWordEventArgs(text, instance, BoxNumber, point, wholeInstance));
                }
            }
        }
        #endregion


        #region Overrides
        public override void Scale(double scalar)
        {
            ((IText)VisibleElement).Scale = scalar;
            // The position is scaled from the initial location, so repeated calls do not compound.
            VisibleElement.Location = InitialElementLocation.Scale(scalar);
		}

		public override WaitEvent ScaleTo(double scalar, int milliseconds, EaseType easeType)
		{
			// Animates the size only; unlike Scale, it does not recompute the location.
			return VisibleElement.ResizeTo (scalar, milliseconds, easeType);
		}
        #endregion

        public override void Dispose() {
            // Drops the click subscribers before the base disposal.
            _wordMouseLeftButtonClick = null;
            base.Dispose();
        }
	}
}
