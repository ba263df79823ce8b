/*
 * Runs a single-answer variant of the multiple-correct question, passing the one correct answer on
 * as a one-element list so that all layout, grading and scoring come from the base class. Only
 * answer selection and the mark sprites change: pressing an answer clears every other selection,
 * which keeps at most one answer chosen at a time.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Components;
using Imagine.Interface.Manager;

namespace Imagine.Activities.ReadingAce.QuestionManagers
{
	internal class RAQ_MultipleChoice : RAQ_MultipleCorrect
	{
        protected const string DOT_MARK = "mark_dot";
        /// <summary>
        /// The base constructor calls GetBoxMark and GetBoxSelectedMark, so these overrides apply
        /// to the answer boxes it builds.
        /// </summary>
        protected const string DOT_SELECTED_MARK = "mark_dot_selected";

        public RAQ_MultipleChoice(IMediaSet mediaSet, IFactory componentFactory, IMultipleCorrectFactory m, string question, IEnumerable<string> answers, string correctAnswer, IAudioManager audioManager = null)
			: base( mediaSet, componentFactory, m, question, answers, new[] { correctAnswer }, audioManager)
		{
		}
        public override ReadingAceQuestionType GetQuestionType()
	    {
	        return ReadingAceQuestionType.MultipleChoice;
	    }

        protected override IEnumerable<string> GetHintAudio()
	    {
	        return HINT_MULTIPLE_CHOICE;
	    }

        protected override void OnAnswerSelected(object sender, AnswerSelectedEventArgs answerSelectedEventArgs)
		{
            var index = answerSelectedEventArgs.Index;
            if (index != -1)
			{
                // Read before the clear-all below, which would otherwise always report false.
                // Example: answer 2 is selected and pressed again, so everything is cleared and it
                // stays off; pressing answer 3 instead clears 2 and selects 3.
                var oldIsSelected = _subComponent.IsAnswerSelected(index);

                _subComponent.DeselectAllAnswers();
                _subComponent.UnhighlightAnswers();

				if (!oldIsSelected)
				{
                    _subComponent.SelectAnswer(index);
                    _subComponent.HighlightAnswer(index);
				}
			}
			else
			{
				// An index of -1 means the sender could not be matched to an answer.
				throw new ArgumentException(
					"OnAnswerSelected called from illegal object: " + sender);
			}
		}

        protected override string GetBoxMark()
	    {
            return DOT_MARK;
	    }

        protected override string GetBoxSelectedMark()
	    {
            return DOT_SELECTED_MARK;
        }
	}
}
