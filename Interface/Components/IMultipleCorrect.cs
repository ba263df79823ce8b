/*
 * Extends IMultipleChoice for questions with several correct answers: answers are selected,
 * deselected, toggled and graded by index, and AllCorrect and NoneIncorrect summarize the grading.
 */
using System.Collections.Generic;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface IMultipleCorrect : IMultipleChoice
    {
        bool AllCorrect { get; }
        IEnumerable<ISprite> CorrectSprites { get; }
        IEnumerable<ISprite> IncorrectSprites { get; }
        bool NoneIncorrect { get; }
        void ClearAllAnswerGrades();
        void ClearAnswerGrade(int index);
        IEnumerable<int> CorrectAnswers();
        void DeselectAllAnswers();
        void DeselectAnswer(int index);
        /// <summary>
        /// By default this grades the answer as correct, and deselectIfIncorrect is also true by
        /// default.
        /// </summary>
        void GradeAnswer(int index, bool correct = true, bool deselectIfIncorrect = true);
        void GradeSelectedAnswers(bool disableSelected = true);
        bool IsAnswerSelected(int index);
        void SelectAnswer(int index);
        IEnumerable<int> SelectedAnswers();
        void ToggleAnswer(int index);
    }
}
