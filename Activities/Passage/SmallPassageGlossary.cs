/*
 * Smaller glossary popup that uses button sprites and an optional translate button. It has its own
 * sizes, positions and part-of-speech color. Its word and definition texts respond to presses:
 * they highlight while pressed and play their audio when the press completes. A translate button,
 * when present, plays translated audio if the word has any and is grayed out otherwise. All
 * overridden methods use the hiding GlossaryGraphics property of the small-box type.
 */
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Gui;

namespace Imagine.Activities.Passage
{
	public class SmallPassageGlossary : PassageGlossary
	{
		/// <summary>
		/// Hides the base property, so base code that reads the base GlossaryGraphics never sees
		/// this value. That is why every method that touches the graphics is overridden here.
		/// </summary>
		public new SmallGlossaryBoxPassageGraphics GlossaryGraphics { get; set; }

		protected readonly Color PARTOFSPEECH_COLOR = new Color(48, 133, 151);
		protected readonly Color GLOSSARY_TEXT_HIGHLIGHT_COLOR = Colors.DarkOrange;

		/// <summary>
		/// These constants hide the base ones, and only this class's Open and Close use them.
		/// </summary>
		protected const int GLOSSARY_WORD_SIZE = 36;
		protected readonly Point GLOSSARY_WORD_POINT = new Point (55, 64);

		protected const int GLOSSARY_DEF_SIZE = 26;
		protected const int GLOSSARY_DEF_WIDTH = 564;
		protected readonly Point GLOSSARY_DEF_POINT = new Point (55,150);

		protected const int PARTOFSPEECH_SIZE = 28;
		protected readonly Point GLOSSARY_PARTOFSPEECH_POINT = new Point (507,75);

		public SmallPassageGlossary (Activity activity) : base(activity)
		{
			_isOpen = false;
			_activity = activity;	
			_grayScreen = _activity.InitializeRectangleSprite(null);
			_grayScreen.Location = ZERO_ZERO;
			_grayScreen.Width = 800;
			_grayScreen.Height = 600;
			_grayScreen.SetColor(new Color(128, 128, 128, 220));
			_grayScreen.ZIndex = GRAY_ZINDEX;
			_grayScreen.Visible = false;
		}

		/// <summary>
		/// Unlike the base, it sets no box location, and the close button's highlight is not wired
		/// here.
		/// </summary>
		public override void Initialize()
		{					
			GlossaryGraphics.Glossary.ZIndex = GLOSSARY_ZINDEX;
			GlossaryGraphics.Glossary.Visible = false;
			GlossaryGraphics.CloseGlossaryButton.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			GlossaryGraphics.CloseGlossaryButton.Visible = false;
		}

		public override void SetUpEvents()
		{
			GlossaryGraphics.CloseGlossaryButton.Pressed += (s, e) =>
			{
				Close();
			};
		}

		/// <summary>
		/// Returns without hiding anything when GlossaryWord is null. It also requires a prior
		/// Open, because both texts are disposed without a null check.
		/// </summary>
		public override void Close()
		{
			if(GlossaryWord == null) return;

			_isOpen = false;
			_activity.AudioManager.InterruptAllAudio();
			_grayScreen.Visible = false;
			GlossaryGraphics.Glossary.Visible = false;
			GlossaryGraphics.CloseGlossaryButton.Visible = false;	
			GlossaryGraphics.CloseGlossaryButton.Disable();

			if(GlossaryGraphics.TranslateGlossaryButton != null)
			{
				if(GlossaryWord.TranslatedAudio != null)
				{
					// Unsubscribes under the same TranslatedAudio test that Open used to
					// subscribe. This keeps the pair matched only if GlossaryWord is not changed
					// between Open and Close.
					GlossaryGraphics.TranslateGlossaryButton.Pressed -= TranslateGlossaryButtonPressed;
				}
				GlossaryGraphics.TranslateGlossaryButton.Visible = false;
				GlossaryGraphics.TranslateGlossaryButton.Disable();
			}

			_wordText.Dispose();
			_definitionText.Dispose();

			if(_partOfSpeechText != null)
				_partOfSpeechText.Dispose();
		}

		public override void Open()
		{	
			if(GlossaryWord == null) return;
				
			_isOpen = true;

			// The box graphic is passed to each InitializeText call in this method.
			_wordText= _activity.InitializeText(GlossaryWord.Word, GlossaryGraphics.Glossary);
			_wordText.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
			_wordText.FontSize = GLOSSARY_WORD_SIZE;
			_wordText.Location = GLOSSARY_WORD_POINT;
			_wordText.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			_wordText.PressBegan += (s, e) =>
			{
				_wordText.Highlight();
			};
			_wordText.PressEnded += (s, e) =>
			{
				_wordText.Unhighlight();
			};
			// A completed press plays the word directly, without StateManager.WaitFor, unlike the
			// base PlayWord.
			_wordText.Pressed +=(s, e) =>
			{
				_activity.AudioManager.Play(GlossaryWord.WordAudio, false);
			};
			_wordText.Enable();

			// The button shows whenever it exists. It is enabled with a handler when translated
			// audio exists; otherwise it is grayed and disabled.
			if(GlossaryGraphics.TranslateGlossaryButton != null)
			{
				GlossaryGraphics.TranslateGlossaryButton.Visible = true;
				if(GlossaryWord.TranslatedAudio != null)
				{
					GlossaryGraphics.TranslateGlossaryButton.Pressed += TranslateGlossaryButtonPressed;
					GlossaryGraphics.TranslateGlossaryButton.Enable();
				}
				else
				{
					GlossaryGraphics.TranslateGlossaryButton.Gray();
					GlossaryGraphics.TranslateGlossaryButton.Disable();
				}
			}
				
			_definitionText = _activity.InitializeText(GlossaryWord.Definition, GLOSSARY_DEF_SIZE, true, GlossaryGraphics.Glossary);
			_definitionText.SetColor(DEFINITION_COLOR);
			_definitionText.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);
			_definitionText.Width = GLOSSARY_DEF_WIDTH;
			_definitionText.Location = GLOSSARY_DEF_POINT;
			_definitionText.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			_definitionText.PressBegan += (s, e) =>
			{
				_definitionText.Highlight();
			};
			_definitionText.PressEnded += (s, e) =>
			{
				_definitionText.Unhighlight();
			};
			_definitionText.Pressed +=(s, e) =>
			{
				_activity.AudioManager.Play(GlossaryWord.DefinitionAudio, false);
			};
			_definitionText.Enable();

			_partOfSpeechText = null;
			if(GlossaryWord.PartOfSpeech != null)
			{
				_partOfSpeechText= _activity.InitializeText(
					string.Format("({0})", GlossaryWord.PartOfSpeech), PARTOFSPEECH_SIZE, false, 
					GlossaryGraphics.Glossary);
				_partOfSpeechText.SetColor(PARTOFSPEECH_COLOR);
				// Right-aligns the text so it ends at x 507. A natural width of 80 gives x 427.
				_partOfSpeechText.Location = new Point(
					GLOSSARY_PARTOFSPEECH_POINT.X - _partOfSpeechText.NaturalWidth,
					GLOSSARY_PARTOFSPEECH_POINT.Y);
				_partOfSpeechText.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			}

			_grayScreen.Visible = true;
			GlossaryGraphics.Glossary.Visible = true;
			GlossaryGraphics.CloseGlossaryButton.Visible = true;
			GlossaryGraphics.CloseGlossaryButton.Enable();
			_activity.EnableUserInput(15000, false);
		}

		/// <summary>
		/// A named method rather than a lambda, so Close can unsubscribe it.
		/// </summary>
		void TranslateGlossaryButtonPressed (object sender, PressEventArgs args)
		{
			_activity.AudioManager.Play(GlossaryWord.TranslatedAudio, false);
		}

		public override void StartFlashingClose()
		{
			GlossaryGraphics.CloseGlossaryButton.StartFlashing();
		}

		public override void StopFlashingClose()
		{
			GlossaryGraphics.CloseGlossaryButton.StopFlashing();
		}
	}
}
