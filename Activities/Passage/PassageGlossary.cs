/*
 * Shows a glossary entry as a popup over a gray overlay that covers the 800x600 screen. Open
 * builds the word, definition and optional part-of-speech texts from GlossaryWord and shows the
 * box and close button. Close hides everything, stops all audio and disposes those texts. The
 * required order is: set GlossaryGraphics, then call Initialize and SetUpEvents, then set
 * GlossaryWord before Open. Enable and the highlight methods use the texts that Open creates, so
 * they only work after Open.
 */
using Imagine.Interface;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Data;
using Imagine.Interface.Gui;
using Imagine.Interface.Manager;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;

namespace Imagine.Activities.Passage
{
	public class PassageGlossary
	{
		protected readonly Color DEFINITION_COLOR = Colors.Black;
		protected readonly Color PARTOFSPEECH_COLOR = Colors.Black;

		/// <summary>
		/// Draw order from back to front: the overlay (20), the box (21), then the close button and
		/// all popup texts (22).
		/// </summary>
		protected const int GRAY_ZINDEX = 20;
		protected const int GLOSSARY_ZINDEX = 21;
		protected const int GLOSSARY_CLOSE_ZINDEX = 22;

		protected const int GLOSSARY_WORD_SIZE = 26;
		protected readonly Point GLOSSARY_WORD_POINT = new Point (120, 115);

		protected const int GLOSSARY_DEF_SIZE = 22;
		protected const int GLOSSARY_DEF_WIDTH = 590;
		protected readonly Point GLOSSARY_DEF_POINT = new Point (111, 188);

		protected const int PARTOFSPEECH_SIZE = 18;
		protected readonly Point GLOSSARY_PARTOFSPEECH_POINT = new Point (210, 98);

		protected readonly Point ZERO_ZERO = new Point(0, 0);

		protected Activity _activity;
		public GlossaryBoxPassageGraphics GlossaryGraphics { get; set; }

		public PassageGlossaryWord GlossaryWord { get; set; }

		protected IRectangleSprite _grayScreen;

		public IText WordText 
		{	
			get
			{
				return _wordText;
			}
		}
		protected IText _wordText;
		protected IText _definitionText;
		protected IText _partOfSpeechText;

		protected bool _isOpen;
		public bool IsOpen
		{
			get
			{
				return _isOpen;
			}
		}

		/// <summary>
		/// Builds the overlay once, at the origin and at 800x600, gray with a fourth color
		/// component of 220. It stays hidden until Open.
		/// </summary>
		public PassageGlossary (Activity activity)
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
		/// Requires GlossaryGraphics to be set first. Places the box and close button and hides
		/// both, so nothing shows before Open.
		/// </summary>
		public virtual void Initialize()
		{					
			GlossaryGraphics.Glossary.Location = new Point(0, 0);
			GlossaryGraphics.Glossary.ZIndex = GLOSSARY_ZINDEX;
			GlossaryGraphics.Glossary.Visible = false;

			GlossaryGraphics.CloseGlossary.HighlightSprite = GlossaryGraphics.CloseGlossaryHighlight;
			GlossaryGraphics.CloseGlossary.Location = new Point(614, 74);
			GlossaryGraphics.CloseGlossary.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			GlossaryGraphics.CloseGlossary.Visible = false;
		}

		/// <summary>
		/// Wires the close button: pressing down highlights it, releasing unhighlights it, and a
		/// full press calls Close. Each call adds another set of handlers on top of any earlier
		/// ones.
		/// </summary>
		public virtual void SetUpEvents()
		{
			GlossaryGraphics.CloseGlossary.HighlightSprite = GlossaryGraphics.CloseGlossaryHighlight;
			GlossaryGraphics.CloseGlossary.PressBegan+= (s, e) =>
			{
				GlossaryGraphics.CloseGlossary.Highlight();	
			};
			GlossaryGraphics.CloseGlossary.PressEnded+= (s, e) =>
			{
				GlossaryGraphics.CloseGlossary.Unhighlight();	
			};
			GlossaryGraphics.CloseGlossary.Pressed+= (s, e) =>
			{
				Close();
			};
		}
			
		public virtual void Close()
		{
			_isOpen = false;
			// Audio is interrupted first, so word or definition audio started by PlayWord or
			// PlayDefinition does not keep playing after the box is gone.
			_activity.AudioManager.InterruptAllAudio();
			_grayScreen.Visible = false;
			GlossaryGraphics.Glossary.Visible = false;
			GlossaryGraphics.CloseGlossary.Visible = false;	
			GlossaryGraphics.CloseGlossary.Disable();

			if(_wordText != null)
				_wordText.Dispose();
			if(_definitionText != null)
				_definitionText.Dispose();
			if(_partOfSpeechText != null)
				_partOfSpeechText.Dispose();
		}
			
		/// <summary>
		/// Does nothing when GlossaryWord is null. Otherwise it creates new texts, then shows the
		/// overlay, box and close button and enables the button.
		/// </summary>
		public virtual void Open()
		{		
			if(GlossaryWord == null) return;

			_isOpen = true;

			_wordText= _activity.InitializeText(GlossaryWord.Word);
			_wordText.FontSize = GLOSSARY_WORD_SIZE;
			_wordText.Location = GLOSSARY_WORD_POINT;
			_wordText.ZIndex = GLOSSARY_CLOSE_ZINDEX;

			_definitionText = _activity.InitializeText(GlossaryWord.Definition, GLOSSARY_DEF_SIZE, true, null);
			_definitionText.FontFamily = FontFamily.MyriadPro;
			_definitionText.SetColor(DEFINITION_COLOR);
			_definitionText.Width = GLOSSARY_DEF_WIDTH;
			_definitionText.Location = GLOSSARY_DEF_POINT;
			_definitionText.ZIndex = GLOSSARY_CLOSE_ZINDEX;

			// Reset so that Close and Enable do not touch a part-of-speech text left over from an
			// earlier word when the current word has none.
			_partOfSpeechText = null;
			if(GlossaryWord.PartOfSpeech != null)
			{
				// A part of speech of "noun" is shown as "(noun)".
				_partOfSpeechText= _activity.InitializeText(string.Format("({0})", GlossaryWord.PartOfSpeech), PARTOFSPEECH_SIZE);
				_partOfSpeechText.FontFamily = FontFamily.MyriadProItalic;
				_partOfSpeechText.SetColor(PARTOFSPEECH_COLOR);
				_partOfSpeechText.Location = GLOSSARY_PARTOFSPEECH_POINT;
				_partOfSpeechText.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			}

			_grayScreen.Visible = true;
			GlossaryGraphics.Glossary.Visible = true;
			GlossaryGraphics.CloseGlossary.Visible = true;
			GlossaryGraphics.CloseGlossary.Enable();
			_activity.EnableUserInput(15000, false);
		}

		/// <summary>
		/// Requires a prior Open; only the word and definition texts are always enabled.
		/// </summary>
		public void Enable()
		{
			_wordText.Enable();
			_definitionText.Enable();

			if(_partOfSpeechText != null)
				_partOfSpeechText.Enable();
		}

		/// <summary>
		/// Passes the playing audio to StateManager.WaitFor. It returns without playing when no
		/// word is set.
		/// </summary>
		public void PlayWord()
		{	
			if(GlossaryWord == null) return;
			_activity.StateManager.WaitFor(_activity.AudioManager.Play(GlossaryWord.WordAudio, false));
		}

		public void PlayDefinition()
		{
			if(GlossaryWord == null) return;
			_activity.StateManager.WaitFor(_activity.AudioManager.Play(GlossaryWord.DefinitionAudio, false));
		}

		/// <summary>
		/// These four methods use texts created by Open, so they need Open to have run first.
		/// </summary>
		public void HighlightWord()
		{
			_wordText.Highlight();
		}

		public void UnhighlightWord()
		{
			_wordText.Unhighlight();
		}

		public void HighlightDefinition()
		{
			_definitionText.Highlight();
		}

		public void UnhighlightDefinition()
		{
			_definitionText.Unhighlight();
		}

		public virtual void StartFlashingClose()
		{
			GlossaryGraphics.CloseGlossary.StartFlashing();
		}

		public virtual void StopFlashingClose()
		{
			GlossaryGraphics.CloseGlossary.StopFlashing();
		}
	}
}
