/*
 * Two placement-test question players are defined here. IdentifyLettersFromSoundPlayer builds on
 * SelectLettersPlayer: it picks a singular or plural instruction depending on whether any option
 * text is longer than one character, and creates one box graphic per option. SetUp places each
 * option inside its box and lays the boxes out in one or two rows; pressing a box hands the stored
 * option to SingleSelectionAnswerPressed. IdentifyAudioPlayer shows the question text in a centred
 * box above a row of speaker buttons, each carrying its own audio and option data. Events from the
 * question audio drive box and button highlights, button visibility and input enabling. Both
 * follow the order Initialize (create and download media), SetUp (layout and handlers), Play (for
 * IdentifyAudioPlayer), then Dispose (unhook handlers).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
	internal class IdentifyLettersFromSoundPlayer : SelectLettersPlayer
	{
		/// <summary>
		/// Vars key on each box that points back to the option sprite placed inside it, read by
		/// RectangleOnPressed.
		/// </summary>
		private const string KEY_LETTER = "AALP_Letter";
		protected readonly List<IGraphic> _letterRects;
		/// <summary>
		/// Stays true unless some option's text is longer than one character.
		/// </summary>
		private bool _singleLetter = true;
		
		protected override int TimeoutInterval { get { return 15000; } }

		public IdentifyLettersFromSoundPlayer(QuestionPlayerDependencies dependencies) : base(dependencies, true)
		{
			_letterRects = new List<IGraphic>();
			_useOriginalClickTheLetter = false;
		}

		public override WaitEvent[] Initialize()
		{
			var events = new List<WaitEvent>(base.Initialize());

			// For words only, we need to play a different instruction

			foreach(var option in Data.TestQuestionTestOptions.Where(option => option.Text.Length > 1))
			{
				_singleLetter = false;
				break;
			}
			
			if(_singleLetter)
			{
				_clickTheLetter = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clicklettersound_audio", GetAudioTypeByAudioName("PPT_instruction_clicklettersound_audio"));
			}
			else
			{
				_clickTheLetter = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickletterssound_audio", GetAudioTypeByAudioName("PPT_instruction_clickletterssound_audio"));
			}
			
			// Each download event is returned so the caller can wait for the media before SetUp.
			events.Add(_clickTheLetter.Download());

			// One box per option; SetUp pairs box i with Options[i] by index.
			for(var i = 0; i < Data.TestQuestionTestOptions.Count; i++)
			{
				var rect = Factory.GraphicFactory.Create(MediaSet, "PPT_letter_box");
				events.Add(rect.Download());

				_letterRects.Add(rect);
			}

			return events.ToArray();
		}

		public override void SetUp()
		{
			base.SetUp();

			// Unless the instruction is the click-word audio, this branch lays out a single row
			// and returns before the font and two-row handling below.
			if (_clickTheLetter.AudioName != "PPT_instruction_clickword_audio")
			{
				for(var i = 0; i < _letterRects.Count; i++)
				{
                    // Reparenting makes the option move with its box when the boxes are
                    // distributed, and its location is computed inside the box frame.
                    Options[i].ChangeParentTo(_letterRects[i], false);
					Options[i].Location = GetOptionPointInFrame(_letterRects[i], Options[i]);

					_letterRects[i].ZIndex = 2;

					_letterRects[i].Pressed += RectangleOnPressed;
					_letterRects[i].Enable();
					_letterRects[i].Vars[KEY_LETTER] = Options[i];

					QuestionDisposables.Add(_letterRects[i]);
				}

				// Row spans x 0 to 800, raised by half the first option's height from y 200.
				_letterRects.EvenlyDistribute(new Point(0, 200 - (Options[0].Height / 2)), new Point(800, 200 - (Options[0].Height / 2)));
				return;
			}
			
			foreach (var oplist in Options.OfType<IText>())
			{
				// Shrinks each text option to fit the box width with a 10-unit margin.
				oplist.FontSize = SetFontSize(oplist, _letterRects[0].Width - 10);
				oplist.SetColor(Colors.White);
			}

			for(var i = 0; i < _letterRects.Count; i++)
            {
                Options[i].ChangeParentTo(_letterRects[i], false);
				Options[i].Location = GetOptionPointInFrame(_letterRects[i], Options[i]);

				_letterRects[i].ZIndex = 2;

				_letterRects[i].Pressed += RectangleOnPressed;
				_letterRects[i].Enable();
				_letterRects[i].Vars[KEY_LETTER] = Options[i];

				QuestionDisposables.Add(_letterRects[i]);
			}


			// More than three options split into two rows: the first Count/2 at y 125, the rest at
			// y 350. With 5 options, 2 go on top and 3 below.
			if(Options.Count() > 3)
			{
				// 2 rows

				_letterRects.GetRange(0, Options.Count / 2).EvenlyDistribute(new Point(0, 125), new Point(800, 125));
				_letterRects.GetRange(Options.Count / 2, Options.Count - (Options.Count / 2)).EvenlyDistribute(new Point(0, 350), new Point(800, 350));
			}
			else
			{
				// one row

				_letterRects.EvenlyDistribute(new Point(0, 200 - (Options[0].Height / 2)), new Point(800, 200 - (Options[0].Height / 2)));
			}
		}

		private void RectangleOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			var sprite = sender as ISprite;
			if (sprite == null)
			{
				LoggingManager.Warning("Unknown sender in RectangleOnPressed event handler.");
				return;
			}

			// The submit prompt plays only on the first box press; the flag stops it repeating.
			if(_clickHereToSubmit != null && !_haveSelectedAnswer)
			{
				AudioManager.PlayInstruction(_clickHereToSubmit);
				_haveSelectedAnswer = true;
			}

			SingleSelectionAnswerPressed(sprite.Vars[KEY_LETTER], pressEventArgs);
		}

		protected override void QuestionAudioStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
		{
			// Starts the letter gap timer and accepts input once the question audio finishes.
			LetterGapTimer.Start();
			EnableUserInput();
		}

		protected override void SetupTimers()
		{
			// Only disposes the check-button flash timer; no other timers are set up here.
			CheckButtonFlashTimer.SafeDispose();
		}

		public override void Dispose()
		{
			// Handlers are removed before base disposal, which may dispose the boxes through
			// QuestionDisposables.
			foreach (var rect in _letterRects)
			{
				rect.Pressed -= RectangleOnPressed;
			}

			base.Dispose();
		}

		protected void SetLetterRectangleVisibility(bool visible)
		{
			foreach(var rect in _letterRects)
			{
				rect.Visible = visible;
			}
		}
		
		/// <summary>
		/// Resets to 48, keeps 48 if the text already fits, otherwise lowers the size by 1 until
		/// the text width fits. The caller assigns the returned size again.
		/// </summary>
		private double SetFontSize(IText theText, double theWidth)
		{
			theText.FontSize = 48;
			
			if (theText.Width <= theWidth)
				return theText.FontSize = 48;
			
			while(theText.Width > theWidth)
			{		
				theText.FontSize -= 1;
			}
			return theText.FontSize;
		}
	}

	
	internal class IdentifyAudioPlayer : TestQuestionPlayer
	{
		private const string KEY_AUDIO = "LAABP_Audio";
		private const string KEY_OPTION = "LAABP_Option";

		#region Variables

		protected IRectangleSprite _banner;
		protected IGraphic _letterBox;
		private IGraphic _letterBoxHi;
		private IAudio _clickHere;
		private IText _questionText;
		private List<IGraphic> _buttonHighlights;
		private AudioSequence _questionAudio;
		/// <summary>
		/// One-shot flag so only the first option press plays the submit prompt.
		/// </summary>
		private bool _havePressedAnswer;
		/// <summary>
		/// Only created for the first question of a test; every use checks it for null.
		/// </summary>
		private IAudio _clickHereToSubmit;
		
		protected override int TimeoutInterval { get { return 15000; } }
		#endregion

		#region Constructor
		public IdentifyAudioPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
		{
			// First-time questions start without attached audio; Initialize turns it back on when
			// no submit prompt is needed.
			if(IsFirstTime)
				PlayTheAttachedAudio = false;
		}
		#endregion

		#region Event Methods

		public override WaitEvent[] Initialize()
		{
			var events = new List<WaitEvent>(base.Initialize());
			_clickHere = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickhere_audio", GetAudioTypeByAudioName("PPT_instruction_clickhere_audio"));
			
			// With no answered questions yet, this is the first question, so the submit prompt is
			// downloaded. Later questions play the attached audio instead.
			if(TestResults.AnsweredQuestionIds.Count == 0)
			{
				_clickHereToSubmit = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clicksubmit_audio", GetAudioTypeByAudioName("PPT_instruction_clicksubmit_audio"));
				events.Add(_clickHereToSubmit.Download());
			}
			else
			{
				PlayTheAttachedAudio = true;
			}

			_letterBox = Factory.GraphicFactory.Create(MediaSet, "PPT_letter_box");
			_letterBoxHi = Factory.GraphicFactory.Create(MediaSet, "PPT_letter_box_hi");

			events.Add(_letterBox.Download());
			events.Add(_letterBoxHi.Download());

			Options = new List<ISprite>();
			_buttonHighlights = new List<IGraphic>();

			for(int i = 0; i < Data.TestQuestionTestOptions.Count; i++)
			{
				var option = Data.TestQuestionTestOptions.ToList()[i];

				// Each button uses a numbered graphic (1-based); all share one highlight graphic
				// name.
				var opt = Factory.GraphicFactory.Create(MediaSet, "PPT_big_speaker_button_" + (i + 1));
				var hi = Factory.GraphicFactory.Create(MediaSet, "PPT_big_speaker_button_hi");
				// Single requires each option to have exactly one media item and throws otherwise.
				var audio = Factory.AudioFactory.Create(MediaSet, option.MediaItems.Single().MediaName, AudioType.Docent);

				opt.Vars[KEY_AUDIO] = audio;
				opt.Vars[KEY_OPTION] = option;

				Options.Add(opt);
				_buttonHighlights.Add(hi);

				QuestionDisposables.Add(opt);
				QuestionDisposables.Add(hi);
				QuestionDisposables.Add(audio);

				events.Add(opt.Download());
				events.Add(hi.Download());
				events.Add(audio.Download());
			}

			_questionText = Factory.TextFactory.Create(Data.Text);
			// Text of up to two characters uses 84; longer text uses GetFontSize, so "cat" gets
			// 80.
			_questionText.FontSize = _questionText.GetText().Length > 2 ? GetFontSize() : 84;

			QuestionDisposables.Add(_questionText);

			return events.ToArray();
		}

		public override void SetUp()
		{
			base.SetUp();

			_questionText.ZIndex = 3;
			_questionText.SetColor(PPUTCommon.COLOR_LETTER);
			// Pads the text bounds so the centred alignment has room around the glyphs.
			_questionText.Width += 40;
			_questionText.Height += 20;
			_questionText.TextAlignment = TextAlignment.Center;
			_questionText.VerticalContentAlignment = VerticalContentAlignment.Center;

			_questionAudio = new AudioSequence(QuestionAudios.ToArray());
			_questionAudio.Stopped += QuestionAudio_Stopped;

			_letterBox.HighlightSprite = _letterBoxHi;

			_letterBox.ZIndex = 2;

			QuestionDisposables.Add(_letterBox);
			QuestionDisposables.Add(_letterBoxHi);

			// The text is positioned while parented to the box. The box is then centred
			// horizontally (400 minus half its width) at y 50, and the text is detached again.
			_questionText.ChangeParentTo(_letterBox, false);
			_questionText.Location = GetOptionPointInFrame(_letterBox, _questionText);

			_letterBox.Location = new Point(400 - _letterBox.Width / 2, 50);
			_questionText.ChangeParentTo(null, false);

			foreach (var option in Options)
			{
				var o = (IGraphic) option;

				// Each button's highlight is picked by its index in Options, matching creation
				// order in Initialize.
				o.HighlightSprite = _buttonHighlights[Array.IndexOf(Options.ToArray(), option)];
				SetSpriteProperties(option.Vars[KEY_OPTION] as TestQuestionTestOption, option);
				// Redistributes the whole list on every pass, giving one row at y 280.
				Options.EvenlyDistribute(new Point(0, 280), new Point(800, 280));

				option.ZIndex = 3;

				option.Pressed += OptionOnPressed;
				option.Enable();
				// On a first-time question the buttons stay hidden until QuestionAudios[1] starts.
				option.Visible = !IsFirstTime;
			}

			_clickHere.Started += ClickHere_Started;
			_clickHere.Stopped += ClickHere_Stopped;

			// Needs at least three question audios. Audio 0 highlights the letter box; audio 1
			// shows the buttons and, when it ends, unhighlights and enables input; audio 2
			// highlights all buttons while it plays.
			QuestionAudios.First().Started += WhatSound_Started;
			QuestionAudios[1].Stopped += WhatSound_Stopped;
			QuestionAudios[1].Started += MatchLtr_Started;

			QuestionAudios[2].Started += ClickBtn_Started;
			QuestionAudios[2].Stopped += ClickBtn_Stopped;
			if(_clickHereToSubmit != null)
			{
				_clickHereToSubmit.Started += ClickHereToSubmitStarted;
				_clickHereToSubmit.Stopped += ClickHereToSubmitStopped;
			}

			CheckButtonFlashTimer.SafeDispose();
		}

		public override void Play()
		{
			base.Play();

			// On repeat questions, only one prompt stays in the sequence: audio 0, unless it is
			// the read-word audio, in which case audio 1.
			if (!IsFirstTime)
			{
				if(QuestionAudios[0].AudioName != "PPT_instruction_readword_audio")
				{
					_questionAudio.Audios.Remove(QuestionAudios[1]);
					_questionAudio.Audios.Remove(QuestionAudios[2]);
				}
				else
				{
					_questionAudio.Audios.Remove(QuestionAudios[0]);
					_questionAudio.Audios.Remove(QuestionAudios[2]);
				}
			}

			AudioManager.Play(_questionAudio);
            // The replay instruction pairs the same chosen prompt with audio 2.
            AudioManager.SetLastInstruction(QuestionAudios[0].AudioName != "PPT_instruction_readword_audio" ? new AudioSequence(QuestionAudios[0], QuestionAudios[2]) : new AudioSequence(QuestionAudios[1], QuestionAudios[2]));
        }

		public override void Dispose()
		{
			_questionAudio.Stopped -= QuestionAudio_Stopped;

			_clickHere.Started -= ClickHere_Started;
			_clickHere.Stopped -= ClickHere_Stopped;

			foreach (var option in Options)
			{
				option.Pressed -= OptionOnPressed;
			}

			if(_clickHereToSubmit != null)
			{
				_clickHereToSubmit.Started -= ClickHereToSubmitStarted;
				_clickHereToSubmit.Stopped -= ClickHereToSubmitStopped;
			}

			base.Dispose();
		}

		#endregion

		/// <summary>
		/// Maps text length to size: 3→80, 4→62, 5→54, above 5→40. Lengths below 3 give 0, but
		/// Initialize only calls this for lengths above 2.
		/// </summary>
		private int GetFontSize()
		{
			var size = 0; 

			if(_questionText.GetText().Length <= 5)
			{
				switch(_questionText.GetText().Length)
				{
					case 3:
						size = 80;
						break;
					case 4:
						size = 62;
						break;
					case 5:
						size = 54;
						break;
					default:
						break;
				}
			}
			else
			{
				size = 40;
			}

			return size;
		}

		#region Handles the Highlights of the Check Button

		private void ClickHere_Started(object sender, AudioEventArgs e)
		{
			CheckButton.Highlight();
		}

		private void ClickHere_Stopped(object sender, AudioEventArgs audioEventArgs)
		{
			CheckButton.Unhighlight();
		}

		private void ClickHereToSubmitStopped(object sender, AudioEventArgs e)
		{
			CheckButton.StopFlashing();
		}

		private void ClickHereToSubmitStarted(object sender, AudioEventArgs e)
		{
			CheckButton.StartFlashing();
		}
		#endregion


		/// <summary>
		/// Unsubscribes itself, so it runs only on the first completion of the sequence.
		/// </summary>
		private void QuestionAudio_Stopped(object sender, AudioSequenceEventArgs e)
		{
			if(_letterBox.IsHighlighted)
			{
				_letterBox.Unhighlight();
			}

			EnableUserInput();

			_questionAudio.Stopped -= QuestionAudio_Stopped;
		}

		private void OptionOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			var option = sender as ISprite;
			if (option == null)
			{
				LoggingManager.Warning("Invalid option type.");
				return;
			}

			var audio = option.Vars[KEY_AUDIO] as IAudio;
			if (audio == null)
			{
				LoggingManager.Warning ("No audio associated with option.");
				return;
			}

			// On the first press of a first question, plays the option audio followed by the
			// submit prompt and makes that prompt the replay instruction. Later presses only set
			// the click-here audio as the replay instruction.
			if(_clickHereToSubmit != null && !_havePressedAnswer)
			{
				AudioManager.Play(new AudioSequence(audio, _clickHereToSubmit));
				AudioManager.SetLastInstruction(_clickHereToSubmit);
				_havePressedAnswer = true;
				PlayTheAttachedAudio = true;
			}
			else
			{
				AudioManager.SetLastInstruction(_clickHere);
			}
		}

		private void ClickBtn_Stopped(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (var option in Options.OfType<IHighlightable>())
			{
				option.Unhighlight ();
			}
		}

		private void ClickBtn_Started(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (var option in Options.OfType<IHighlightable>())
			{
				option.Highlight ();
			}
		}

		private void MatchLtr_Started(object sender, AudioEventArgs audioEventArgs)
		{
			foreach (var option in Options)
			{
				option.Visible = true;
			}
		}

		private void WhatSound_Stopped(object sender, AudioEventArgs audioEventArgs)
		{
			_letterBox.Unhighlight();
			EnableUserInput();
		}

		private void WhatSound_Started(object sender, AudioEventArgs e)
		{
			_letterBox.Highlight();
		}
	}
}
