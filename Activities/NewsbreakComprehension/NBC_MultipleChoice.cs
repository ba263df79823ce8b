/*
 * Single-answer variant of the multiple-correct question. It reuses the parent's component and
 * grading, but a press replaces the previous choice. It draws dots instead of boxes and shows
 * blank correct and incorrect marks. After a successful grade it highlights the correct answer.
 */
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.NewsbreakComprehension
{
    public class NBC_MultipleChoice : NBC_MultipleCorrect
    {
        public NBC_MultipleChoice(NbComprehensionQuestionData questionData, IMediaSet mediaSet, IFactory componentFactory, uint questionWidth, IMultipleCorrectFactory multipleCorrectFactory, string mainIdea = null) : base(questionData, mediaSet, componentFactory, questionWidth, multipleCorrectFactory, mainIdea)
        {
            // Overwrites the type the parent constructor already set; a main idea makes this a
            // supporting-detail question.
            ComprehensionQuestionType = mainIdea == null ? NewsbreakComprehensionQuestionType.MultipleChoice 
                : NewsbreakComprehensionQuestionType.SupportingDetail;
        }

        protected override void SelectAnswer(int index)
        {
            if (index == -1)
                return;

            // Pressing a different answer clears every selection and highlight first. Pressing the
            // one already chosen leaves it selected, because this SelectAnswer does not toggle.
            if (!MultipleCorrectComponent.IsAnswerSelected(index))
            {
                MultipleCorrectComponent.DeselectAllAnswers();
                MultipleCorrectComponent.UnhighlightAnswers();
            }

            MultipleCorrectComponent.SelectAnswer(index);
            MultipleCorrectComponent.HighlightAnswer(index);
        }
        public override bool GradeResponse()
        {
            bool success = base.GradeResponse();

            if (!success)
                return false;
            // With a single correct answer, this is its index in the component's order.
            var correctAnswer = CorrectAnswers.FirstOrDefault();
            MultipleCorrectComponent.HighlightAnswer(correctAnswer);
            return true;
        }


        protected override string BoxMark { get { return EMPTY_DOT; } }
        protected override string BoxSelectedMark { get { return SELECTED_DOT; } }
        protected override string CorrectMark { get { return BLANK_SPRITE; } }
        protected override string IncorrectMark { get { return BLANK_SPRITE; } }
    }
}
