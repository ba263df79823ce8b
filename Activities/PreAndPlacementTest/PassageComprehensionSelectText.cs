/*
 * Question whose answers are phrases picked inside a passage excerpt. The first data option
 * supplies the excerpt text, and the remaining options are added to it as selectable choices.
 * Multiple selection is turned on in the constructor when more than one option is a target. The
 * excerpt stays disabled until the last question audio starts; it is then placed under the
 * question text and enabled. A choice press is matched back to its option index by text and sent
 * to the base single- or multiple-selection handler. The last instruction and the check button
 * then follow whether anything is selected.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
	class PassageComprehensionSelectText : PassageComprehensionPlayer
	{
		IAudio _clickCorrectAnswers;
		ISelectableText _theExcerpt;
		readonly ISelectableTextFactory _paragraphTextFactory;

		public PassageComprehensionSelectText(QuestionPlayerDependencies dependencies, ISelectableTextFactory paragraphTextFactory, IVerticalScrollPaneFactory scrollPaneFactory)
			:base(dependencies, scrollPaneFactory)
		{
			// Counts options flagged Target. For example, two targets turn on multiple selection;
			// one or zero leave the flag untouched.
			var correctAnswerCount = Data.TestQuestionTestOptions.Count(option => option.Target);
			if (correctAnswerCount > 1) AllowsMultipleCorrects = true;

			ShouldRandomize = false;
			SetUpAnswers = false;
			_paragraphTextFactory = paragraphTextFactory;

			UnitTestPassageComp = true;
		}
		
		public override WaitEvent[] Initialize()
		{
			var dls = base.Initialize().ToList();
						
            // The click-answers audio is created and downloaded only in multiple mode; the excerpt
            // is not added to the wait events.
            if (AllowsMultipleCorrects)
                _clickCorrectAnswers = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickcorrectanswers_audio", GetAudioTypeByAudioName("PPT_instruction_clickcorrectanswers_audio"));
			
			// Option 0 is the excerpt body, not a choice, so at least one option must exist.
			_theExcerpt = _paragraphTextFactory.Create(Data.TestQuestionTestOptions.ToList()[0].Text);
			QuestionDisposables.Add(_theExcerpt);

            if (AllowsMultipleCorrects)
            {
                QuestionDisposables.Add(_clickCorrectAnswers);
                dls.Add(_clickCorrectAnswers.Download());
            }

			return dls.ToArray();
		}
		
		public override void SetUp()
		{
			base.SetUp();
			
			SetUpExcerpt();
					
			// Hooks whichever audio ends the question sequence. Dispose unhooks the last item, so
			// the sequence must not change in between.
			QuestionAudioSequence.Audios.Last().Started += OnClickAnswerStarted;
		}

		public override void Dispose()
		{
			QuestionAudioSequence.Audios.Last().Started -= OnClickAnswerStarted;
			_theExcerpt.ChoicePressed -= OnChoicePressed;

			base.Dispose();
		}
		
		void SetUpExcerpt()
		{
			// Starts at 1 to skip the excerpt text held by option 0.
			for(var i = 1; i < Data.TestQuestionTestOptions.Count; i++)
			{
				var option = Data.TestQuestionTestOptions.ToList()[i].Text;
				_theExcerpt.AddChoice(option, 1);
			}
			
			_theExcerpt.ChoicePressed += OnChoicePressed;
			// Toggle is on only for single-answer questions.
			_theExcerpt.Toggle = !AllowsMultipleCorrects;
			_theExcerpt.TextObject.FontFamily = FontFamily.Arial;
			_theExcerpt.HighlightColor = new Color(119, 97, 168);
			_theExcerpt.Width = 300;
			_theExcerpt.TextObject.FontSize = 20;
			_theExcerpt.ZIndex = 3;
			
			_theExcerpt.Disable();
		}
		
		void OnChoicePressed(object sender, ChoicePressEventArgs e)
		{
			var theSelectedChoice = e.ChoicePressed;
			// Every option whose text equals the pressed choice is forwarded by its data index, so
			// duplicate texts forward each match.
			foreach(var option in Data.TestQuestionTestOptions.Where((option) => option.Text == theSelectedChoice)
					.Select(option => Array.IndexOf(Data.TestQuestionTestOptions.ToArray(), option)))
			{
				if(AllowsMultipleCorrects)
				{
					MultipleSelectionAnswerPressed(Options[option], new PressEventArgs());
				}
				else
				{
					SingleSelectionAnswerPressed(Options[option], new PressEventArgs());
				}
			}

			// If the choice is not selected after the press, the option at the last matching index
			// is unhighlighted; index 0 is used when nothing matches.
			if (!_theExcerpt.GetSelectedChoices().ToList().Contains(theSelectedChoice))
			{
				var whichOption = 0;
				foreach(var opt in Data.TestQuestionTestOptions.Where((option) => option.Text == theSelectedChoice))
				{
					whichOption = Array.IndexOf(Data.TestQuestionTestOptions.ToArray(), opt);
				}

				IHighlightable currentOption = (IHighlightable)Options[whichOption];
				currentOption.Unhighlight();
			}
									
			// With nothing highlighted, the last question audio becomes the instruction and the
			// check button is disabled; otherwise the instruction becomes click-here.
			if(!Options.Where(option => option is IHighlightable && (option as IHighlightable).IsHighlighted).ToArray().Any())
			{
				AudioManager.SetLastInstruction(QuestionAudioSequence.Audios.Last());
				DisableCheckButton();
			}
			else
			{
				AudioManager.SetLastInstruction(ClickHereAudio);
			}
		}

		void OnClickAnswerStarted(object sender, AudioEventArgs audioEventArgs)
		{
			// Places the excerpt 30 below the question text's bottom edge. For example, text at Y
			// 100 that is 50 high puts the excerpt at Y 180.
			_theExcerpt.Location = new Point(QuestionText.Location.X, QuestionText.Location.Y + QuestionText.Height + 30);
			_theExcerpt.Enable();
		}
	}
}
