/*
 * Multiple-answer question in which each option has a radio-button graphic that mirrors its
 * selection. Initialize creates one graphic per option, tagged with the option's index, plus the
 * click-correct-answers audio. SetUp makes that audio the first question audio and listens to
 * every option press. Each press copies the option's highlight onto the matching graphic. It also
 * picks the last instruction: click-here while something is selected, and back to the
 * click-answers audio once nothing is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;

namespace Imagine.Activities.PreAndPlacementTest
{
	class PassageComprehensionMultCorrect : PassageComprehensionPlayer
	{
		const string KEY_OPTION = "Button_Option";
		IAudio _clickCorrectAnswers;
		List<IGraphic> _checkBoxes;

		public PassageComprehensionMultCorrect(QuestionPlayerDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory)
			:base(dependencies, scrollPaneFactory)
		{
			AllowsMultipleCorrects = true;
		}
		
		public override WaitEvent[] Initialize()
		{
			var dls = base.Initialize().ToList();

			_checkBoxes = new List<IGraphic>();
			for(var i = 0; i < Data.TestQuestionTestOptions.Count; i++)
			{
				var check = Factory.GraphicFactory.Create(MediaSet, "temp_radiobutton");
				// The stored index ties the graphic to the option at the same position in data
				// order.
				check.Vars[KEY_OPTION] = i;
				_checkBoxes.Add(check);
				QuestionDisposables.Add(check);

				dls.Add(check.Download());
			}
		
			_clickCorrectAnswers = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickcorrectanswers_audio", GetAudioTypeByAudioName("PPT_instruction_clickcorrectanswers_audio"));
			QuestionDisposables.Add(_clickCorrectAnswers);
			dls.Add(_clickCorrectAnswers.Download());
			
			return dls.ToArray();
		}
		
		public override void SetUp()
		{
			base.SetUp();
			
			QuestionAudioSequence.Audios[0] = _clickCorrectAnswers;

			foreach(var option in Options)
				option.Pressed += OptionPressed;
		}

			
		void OptionPressed(object sender, PressEventArgs pressEventArgs)
		{
			var whichSprite = (IHighlightable)sender;
			// The option's position in Options selects the graphic, so Options must not have more
			// entries than _checkBoxes.
			var whichOption = Array.IndexOf(Options.ToArray(), (ISprite)sender);
			
			if(whichSprite.IsHighlighted)
			{
				AudioManager.SetLastInstruction(ClickHereAudio);
				_checkBoxes[whichOption].Highlight();
			}
			else
			{
				_checkBoxes[whichOption].Unhighlight();
			
				// The instruction reverts to the click-answers audio only when no option remains
				// highlighted.
				if(!Options.
					Where(opt => opt is IHighlightable && (opt as IHighlightable).IsHighlighted ).ToArray().Any())
				{
					AudioManager.SetLastInstruction(_clickCorrectAnswers);
				}
			}
		}

		public override void Dispose()
		{
			foreach(var option in Options)
				option.Pressed -= OptionPressed;

			base.Dispose();
		}
	}
}
