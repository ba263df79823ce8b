/*
 * Builds a single-line text field from a press-region rectangle, a text sprite inside it and a
 * cursor glyph attached to the text, with a keyboard controller feeding typed input back in.
 * Pressing the region focuses the field: Activate deactivates the other text inputs through the
 * layout manager, clears the placeholder and recolours the field, then the keyboard controller is
 * prepared with the mode and current text. Each keyboard change goes through SetText, which stores
 * Text, masks it in password mode, trims the display so its tail fits and moves the cursor to the
 * end. Deactivation restores the placeholder when nothing was typed, and a next-input request
 * moves focus to the following visible field by TabOrder.
 */
namespace Imagine.Activities.Sprites
{
	using System;
	using System.Linq;
	using System.Text;
	using QuaviTix;
	using QuaviTix.Extensions;
	using Imagine.Interface.Framework;
	using Imagine.Interface.Manager;
	using Imagine.Interface.Sprites;
	using Uniject;

	public class TextInput : Sprite, ITextInput
	{
		private const string TextChar = "l";
		private readonly IText _textCursor;
		private readonly IText _text;
		private string _startText;
		/// <summary>
		/// Whether this field has focus; Deactivate does nothing unless it is set.
		/// </summary>
		protected bool _active;
		private Color _activeColor;
		private Color _backgroundColor;
		private Color _inactiveTextColor;
		private Color _activeTextColor;
		private readonly Color _allTextHighlightColor;
		private readonly Color _noTextHighlightColor;
		/// <summary>
		/// While set, the next keystroke replaces the whole text instead of appending to it.
		/// </summary>
		private bool _allTextHighlighed;
		/// <summary>
		/// One-shot request, consumed by the next Activate.
		/// </summary>
		private bool _highlightText;

		protected readonly IKeyboardController KeyboardController;
		protected readonly IRectangleSprite PressRegion;

		/// <summary>
		/// Stays false until the keyboard reports input; until then SetText shows text without
		/// storing it in Text or masking it.
		/// </summary>
		private bool _inputReceived;

		public TextInput(
			string mediaName,
			ISprite parentSprite,
			IKeyboardController keyboardController,
			TextFactory textFactory,
			RectangleFactory rectangleFactory,
			LayoutManager layoutManager,
			TweenFactory tweenFactory,
			StateManager stateManager)
			: base(mediaName, parentSprite, keyboardController, layoutManager, tweenFactory, stateManager)
		{
			KeyboardController = keyboardController;

			PressRegion = rectangleFactory.Create(this);
			PressRegion.Location = new Point(0, 0);
			// Handlers on the same event run in subscription order, so Pressed listeners are
			// notified before this field takes focus.
			PressRegion.Pressed += FirePressed;
			PressRegion.Pressed += GetInputFocus;
			PressRegion.DoubleTapped += HighlightAllText;
			PressRegion.ZIndex = 1;

			_text = textFactory.Create(PressRegion);
			_text.FontSize = 20;
			_text.Location = new Point(5, 5);
			_text.ZIndex = 3;

			KeyboardController.SetPressAreaController(PressRegion.SpriteController);
			KeyboardController.SetTextController(_text.SpriteController);
			KeyboardController.OnScreenKeyboardHidden += KeyboardScreenHidden;
			KeyboardController.OnScreenKeyboardShown += KeyboardScreenShown;
			KeyboardController.InputChanged += OnUpdateText;
			KeyboardController.NextInput += OnNextInput;
			KeyboardController.InputComplete += OnInputComplete;

			Width = 100;
			Height = 38;

			_activeColor = new Color(255, 248, 201);
			_backgroundColor = new Color(0, 0, 0, 0);
			// Highlighted and unhighlighted use the same gray and differ only in alpha (150 versus
			// 0), so unhighlighting just makes the text background transparent.
			_allTextHighlightColor = new Color(
				Colors.Gray.R,
				Colors.Gray.G,
				Colors.Gray.B,
				150);
			_noTextHighlightColor = new Color(
				Colors.Gray.R,
				Colors.Gray.G,
				Colors.Gray.B,
				0);
			_activeTextColor = Colors.Black;

			Text = string.Empty;

			TabOrder = 0;

			// The cursor is created without a parent and then attached to the text sprite, so its
			// Location is relative to the text and it moves with it.
			_textCursor = textFactory.Create(TextChar, null);
			_textCursor.SetHighlightColor(_activeColor);
			_textCursor.FontSize = 22;
			_textCursor.ChangeParentTo(_text, false);
			_textCursor.Location = new Point(1, -2);
			_textCursor.Visible = false;
		}

		public event EventHandler InputChanged;

		public event EventHandler InputComplete;

		public event EventHandler OnKeyboardScreenHidden;

		public event EventHandler OnKeyboardScreenShown;

		public string Text { get; private set; }

		public string DisplayText
		{
			get { return _text.GetText(); }
		}

		public KeyboardType Mode { get; set; }

		public int TabOrder { get; set; }

		public void KeyboardScreenHidden(object sender, EventArgs e)
		{
			Deactivate();
			OnKeyboardScreenHidden.RaiseEvent(this, e);
		}

		public void KeyboardScreenShown(object sender, EventArgs e)
		{
			OnKeyboardScreenShown.RaiseEvent(this, e);
		}

		private void HighlightAllText(object sender, PressEventArgs e)
		{
			// With empty text the cursor stays visible, so the user still sees where typing
			// starts.
			if (Text != string.Empty)
			{
				_textCursor.Visible = false;
			}

			_text.BackgroundColor = _allTextHighlightColor;
			_allTextHighlighed = true;
		}

		private void UnhighlightAllText()
		{
			// The cursor is shown only when there is no on-screen keyboard.
			if (!KeyboardController.IsOnScreenKeyboard)
			{
				_textCursor.Visible = true;
			}

			_text.BackgroundColor = _noTextHighlightColor;
			_allTextHighlighed = false;
		}

		private void Activate()
		{
			// Runs first so that any other focused text input is deactivated before this one takes
			// focus.
			LayoutManager.DeactivateAllTextInputs();

			// The displayed placeholder is cleared so that typing starts from an empty field.
			if (_text.GetText() == StartText)
			{
				_text.SetText(string.Empty);
			}

			KeyboardController.SetFocus(true);

			PressRegion.SetColor(ActiveColor);
			_text.SetColor(_activeTextColor);
			if (!KeyboardController.IsOnScreenKeyboard)
			{
				_textCursor.Visible = true;
				_textCursor.StartFlashing();
			}

			if (_highlightText)
			{
				HighlightAllText();
				_highlightText = false;
			}

			_active = true;
		}

		private void OnInputComplete(object sender, InputArgs e)
		{
			InputComplete.RaiseEvent(this, EventArgs.Empty);
		}

		private void Deactivate()
		{
			if (_active)
			{
				// An empty display falls back to the placeholder, the reverse of the clearing in
				// Activate.
				if (_text.GetText() == string.Empty)
				{
					_text.SetText(StartText);
				}

				_textCursor.Visible = false;

				KeyboardController.SetFocus(false);

				PressRegion.SetColor(BackgroundColor);
				_text.SetColor(_inactiveTextColor);

				_active = false;
			}
		}

		public override double Width
		{
			get { return PressRegion.Width; }
			set { PressRegion.Width = value; }
		}

		public override double Height
		{
			get { return PressRegion.Height; }
			set { PressRegion.Height = value; }
		}

		public override int NaturalWidth
		{
			get { return (int)Width; }
		}

		public override int NaturalHeight
		{
			get { return (int)Height; }
		}

		public override SpriteType SpriteType
		{
			get { return SpriteType.TextInput; }
		}

		public Color BackgroundColor
		{
			get { return _backgroundColor; }
			set
			{
				_backgroundColor = value;
				PressRegion.SetColor(_backgroundColor);
			}
		}

		public Color ActiveColor
		{
			get { return _activeColor; }
			set
			{
				_activeColor = value;
				PressRegion.SetColor(_activeColor);
				_textCursor.SetHighlightColor(_activeColor);
			}
		}

		public Color ActiveTextColor
		{
			get { return _activeTextColor; }
			set
			{
				_activeTextColor = value;
				if (_active)
				{
					_text.SetColor(_activeTextColor);
				}
			}
		}

		public Color InactiveTextColor
		{
			get { return _inactiveTextColor; }
			set
			{
				_inactiveTextColor = value;
				if (!_active)
				{
					_text.SetColor(_inactiveTextColor);
				}
			}
		}

		public override void Enable()
		{
			base.Enable();
			KeyboardController.Enable();
			PressRegion.Enable();
		}

		public override void Disable()
		{
			base.Disable();
			KeyboardController.Disable();
			PressRegion.Disable();
		}

		private void OnUpdateText(object sender, InputArgs args)
		{
			_inputReceived = true;
			// Marking input as received first lets SetText store the text and apply password
			// masking.
			SetText(args.InputText, false);
		}

		public void SetText(string text, bool forceUpdate = false)
		{
			string finalText;

			if (_allTextHighlighed)
			{
				// With everything highlighted, a shorter input (a deletion) or an empty one clears
				// the field; otherwise only the last typed character is kept. For example, Text
				// "hello" with input "hellox" gives "x", and input "hell" gives "".
				finalText = Text.Length > text.Length ||
					text.Length <= 0 ? string.Empty : text.Substring(text.Length - 1);
				// The keyboard's own buffer is reset to match, so later input builds on the
				// replacement rather than on the old text.
				KeyboardController.Reset(finalText);
				UnhighlightAllText();
				if (finalText == string.Empty && !KeyboardController.IsOnScreenKeyboard)
				{
					_textCursor.X = 1;
				}
			}
			else
			{
				finalText = text;
			}

			if (_inputReceived || forceUpdate)
			{
				Text = finalText;
			}

			// Masking happens after Text is stored, so Text keeps the real characters and only the
			// display is concealed.
			finalText = ConcealTextIfPassword(finalText);

			ScrollTextIfTooBig(finalText);

			if (!KeyboardController.IsOnScreenKeyboard)
			{
				if (_inputReceived || forceUpdate)
				{
					// Puts the cursor at the end of the displayed text.
					_textCursor.X = _text.NaturalWidth;
				}
			}

			// Raised on every call, including when StartText shows the placeholder.
			InputChanged.RaiseEvent(this, EventArgs.Empty);
		}

		private void ScrollTextIfTooBig(string finalText)
		{
			// The placeholder and empty text are shown as they are and never trimmed.
			if (finalText == StartText || string.IsNullOrEmpty(finalText))
			{
				_text.SetText(finalText);
			}
			else
			{
				_text.SetText(finalText);
				double difference = PressRegion.Width - _text.NaturalWidth;
				// Trimming starts once the text comes within 20 units of the region's width;
				// leading characters are dropped so the latest typing stays visible.
				if (difference < 20)
				{
					string displayText = finalText;
					// Estimates how many characters the overflow spans from the average character
					// width. For example, width 100 and a text 150 wide with 30 characters give a
					// difference of -50 at 5 per character, so 10, which the next line reduces to
					// 9. A positive difference such as 10 gives 2, which becomes 1.
					int truncateIndex = (int)(Math.Abs(difference) / (_text.NaturalWidth / (double)finalText.Length));
					truncateIndex = truncateIndex > 2 ? truncateIndex - 1 : 1;
					displayText = displayText.Substring(truncateIndex);
					_text.SetText(displayText);

					// displayText * 12 to give more room for fonts that are greater in width (monotype for one)
					while (PressRegion.Width < _text.NaturalWidth + 12)
					{
						displayText = displayText.Substring(1);
						_text.SetText(displayText);
					}
				}
			}
		}

		private string ConcealTextIfPassword(string text)
		{
			// Only real input is masked, so the placeholder stays readable; each character becomes
			// one asterisk.
			if (Mode == KeyboardType.Password && _inputReceived)
			{
				StringBuilder passwordBuilder = new StringBuilder();
				for (int n = 0; n < text.Length; n++)
				{
					passwordBuilder.Append("*");
				}

				return passwordBuilder.ToString();
			}
		 
			return text;
		}

		private void OnNextInput(object sender, InputArgs args)
		{
			// Only visible TextInput sprites, sorted by TabOrder, take part; fields with the same
			// TabOrder as this one are passed over.
			var sprites = LayoutManager.Sprites.OfType<TextInput>().Where(x => x.Visible).OrderBy(x => x.TabOrder).ToList();
			bool skip = false;

			foreach (TextInput textInput in sprites)
			{
				if (textInput.TabOrder > TabOrder)
				{
					textInput.SetFocus();
					textInput.HighlightAllText();
					skip = true;
					break;
				}
			}

			// When no field has a higher TabOrder, focus wraps to the lowest: with orders 0, 1 and
			// 2 and this field at 2, the field at 0 is chosen.
			if (!skip)
			{
				sprites.First().SetFocus();
				sprites.First().HighlightAllText();
			}
		}

		private void GetInputFocus(object sender, PressEventArgs args)
		{
			SetFocus();
		}

		public void SetFocus()
		{
			Activate();
			// The keyboard gets the stored Text, not the displayed text, which may be masked or
			// trimmed.
			KeyboardController.PrepareForKeyboardInput(Mode, Text);
		}

		public void RemoveFocus()
		{
			Deactivate();
		}

		public void HighlightTextOnceOn()
		{
			_highlightText = true;
		}

		public void HighlightTextOnceOff()
		{
			_highlightText = false;
		}

		private void HighlightAllText()
		{
			if (Text != string.Empty)
			{
				_textCursor.Visible = false;
			}

			_text.BackgroundColor = _allTextHighlightColor;
			_allTextHighlighed = true;
		}

		public override bool Visible
		{
			// True only when both the region and the text are visible; the cursor is not part of
			// this check.
			get { return PressRegion.Visible && _text.Visible; }
			set
			{
				PressRegion.Visible = value;
				_text.Visible = value;
			}
		}

		public string StartText
		{
			get { return _startText; }
			set
			{
				_startText = value;
				// The flag is cleared for this call so SetText shows the placeholder without
				// storing it in Text or masking it, then restored so earlier input still counts.
				bool inputReceived = _inputReceived;
				_inputReceived = false;
				SetText(_startText);
				_inputReceived = inputReceived;
			}
		}

		public double FontSize
		{
			get { return _text.FontSize; }
			set
			{
				_text.FontSize = value;
				// The cursor is kept two sizes larger than the text, matching the constructor's 20
				// and 22.
				_textCursor.FontSize = value + 2.0;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribing stops the keyboard controller from calling into this disposed field;
			// the field's own event lists are then cleared before the base disposal.
			if (KeyboardController != null)
			{
				KeyboardController.InputChanged -= OnUpdateText;
				KeyboardController.NextInput -= OnNextInput;
				KeyboardController.InputComplete -= OnInputComplete;
				KeyboardController.OnScreenKeyboardShown -= KeyboardScreenShown;
				KeyboardController.OnScreenKeyboardHidden -= KeyboardScreenHidden;
			}

			OnKeyboardScreenHidden = null;
			OnKeyboardScreenShown = null;
			InputChanged = null;
			InputComplete = null;

			base.Dispose(disposing);
		}
	}
}
