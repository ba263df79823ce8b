/*
 * Glossary popup tied to a PassageBook and its PassageData. Open takes the definition and index
 * from the data entry found by the word. It disables the book and switches the state manager to
 * GLOSSARY, and Close re-enables the book and returns to INTERACTING. It shows no part of speech.
 * The index stored by Open names the audio files that DownloadGlossaryWordMedia loads.
 */
using System;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Sprites;
using Imagine.Interface.Gui;
using Imagine.Interface.Manager;
using Imagine.Interface.Enum;

namespace Imagine.Activities.Passage
{
	public class ReadablePassageGlossary : PassageGlossary
	{
		private readonly PassageBook _book;
		private readonly PassageData _data;

		private int _wordIndex;
		protected readonly Color GLOSSARY_TEXT_HIGHLIGHT_COLOR = Colors.DarkOrange;

		public ReadablePassageGlossary(Activity activity, PassageBook book, PassageData data, GlossaryBoxPassageGraphics graphics) : base(activity)
		{
			_book = book;
			_data = data;
			_wordIndex = 0;
			GlossaryGraphics = graphics;

		}

		public override void Initialize()
		{
			base.Initialize ();
			// Runs the base setup first, then moves the box from the origin to (55, 47).
			GlossaryGraphics.Glossary.Location = new Point(55, 47);
		}

		/// <summary>
		/// Base Close runs first so the popup is hidden and its texts disposed before the book
		/// takes input again.
		/// </summary>
		public override void Close()
		{		
			base.Close();
			_book.Enable();
			_activity.StateManager.GoToState(BookState.INTERACTING);
		}

		public override void Open()
		{
			if(GlossaryWord == null) return;
				
			// The entry's index is kept for DownloadGlossaryWordMedia.
			_wordIndex = _data.GetGlossaryObject(GlossaryWord.Word).Index;
			_isOpen = true;
			_book.Disable();
			_grayScreen.Visible = true;
			GlossaryGraphics.Glossary.Visible = true;
			GlossaryGraphics.CloseGlossary.Visible = true;		
				
			_wordText = _activity.InitializeText(GlossaryWord.Word);
			_wordText.FontSize = 26;
			_wordText.Location = new Point(120, 115);
			_wordText.ZIndex = GLOSSARY_CLOSE_ZINDEX;
			_wordText.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);

			// The definition comes from PassageData, not from GlossaryWord.Definition.
			_definitionText = _activity.InitializeText(_data.GetGlossaryObject(GlossaryWord.Word).DefString, GLOSSARY_DEF_SIZE, true);
			_definitionText.Width = GLOSSARY_DEF_WIDTH;
			_definitionText.Location = GLOSSARY_DEF_POINT;
			_definitionText.ZIndex = GLOSSARY_CLOSE_ZINDEX;	
			_definitionText.SetHighlightColor(GLOSSARY_TEXT_HIGHLIGHT_COLOR);

			GlossaryGraphics.CloseGlossary.Enable();
			_activity.EnableUserInput(15000, false);

			_activity.StateManager.GoToState(BookState.GLOSSARY);		
		}

		public string GetCorrectGlossaryWord(string originalWord)
		{
			return _data.GetGlossaryWordFromTextWord(originalWord);
		}

		/// <summary>
		/// Only grade 1 plays definition audio; any other grade does nothing.
		/// </summary>
		public void PlayDefinitionByGrade(int grade)
		{
			if(GlossaryWord == null) return;
			if(grade == 1)
				_activity.StateManager.WaitFor(_activity.AudioManager.Play(GlossaryWord.DefinitionAudio, false));
		}

		/// <summary>
		/// Only grade 1 highlights the definition. It needs a prior Open because it uses
		/// _definitionText.
		/// </summary>
		public void HighlightDefinitionByGrade(int grade)
		{
			if(grade == 1)
				_definitionText.Highlight();
		}

		/// <summary>
		/// Uses the index from the last Open, or 0 before any Open. For index 3 it loads
		/// "glossary_word_3" and "glossary_word_3_def".
		/// </summary>
		public void DownloadGlossaryWordMedia()
		{
			GlossaryWord.WordAudio = _activity.InitializeAudio("glossary_word_" + _wordIndex, AudioType.Word);
			GlossaryWord.DefinitionAudio = _activity.InitializeAudio("glossary_word_" + _wordIndex + "_def", AudioType.Word);
		}
	}
}
