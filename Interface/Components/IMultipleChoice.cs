/*
 * Contract for a multiple-choice question component with a question area and an answer area, each
 * with its own location, size and justification. Individual answers are enabled, highlighted,
 * grayed and flashed by integer index. Callers learn about input through AnswerSelected and
 * QuestionBoxPressed, and track media loading through the DownloadWaitEvent from Download. The
 * geometry properties are settable, while LayoutQuestionAndAnswers and Show are separate calls, so
 * the interface itself sets no order between changing values and laying out.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IMultipleChoice
    {
        event EventHandler<AnswerSelectedEventArgs> AnswerSelected;
        event EventHandler<PressEventArgs> QuestionBoxPressed;
        double AnswerAreaHeight { get; set; }
        Point AnswerAreaLocation { get; set; }
        double AnswerAreaWidth { get; set; }
        Point AnswerBoxAdjustment { get; set; }
        double AnswerBoxHeight { get; set; }
        double AnswerBoxWidth { get; set; }
        Justification AnswerJustification { get; set; }
        IEnumerable<IText> AnswerTexts { get; }
        double Height { get; set; }
        Point Location { get; set; }
        Orientation Orientation { get; set; }
        double QuestionAreaHeight { get; set; }
        Point QuestionAreaLocation { get; set; }
        ISprite QuestionBox { get; }
        Point QuestionBoxAdjustment { get; set; }
        /// <summary>
        /// QuestionBoxBufferSize, QuestionFontSize, Rows and TextFontSize are uint, so none of them
        /// can hold a negative value.
        /// </summary>
        uint QuestionBoxBufferSize { get; set; }
        Point QuestionCustomBackgroundAdjustment { get; set; }
        Point QuestionCustomForegroundAdjustment { get; set; }
        uint QuestionFontSize { get; set; }
        Justification QuestionJustification { get; set; }
        uint Rows { get; set; }
        uint TextFontSize { get; set; }
        /// <summary>
        /// Answers returns a mutable List of sprites, unlike AnswerTexts, which is a read-only
        /// IEnumerable.
        /// </summary>
        List<ISprite> Answers();
        void ChangeParentTo(ISprite parent);
        /// <summary>
        /// CorrectAnswer gives a single int index; IMultipleCorrect adds CorrectAnswers for
        /// questions with several correct answers.
        /// </summary>
        int CorrectAnswer();
        void DisableAnswer(int index);
        void DisableAnswers();
        void Dispose();
        DownloadWaitEvent Download();
        void EnableAnswer(int index);
        void EnableAnswers();
        void EnableQuestionBox();
        IText GetAnswerText(int index);
        void GrayAnswer(int index);
        void HideAnswerArea();
        void HideQuestionArea();
        void HighlightAnswer(int index);
        void HighlightAnswers();
        /// <summary>
        /// GetQuestionPart is generic over ISprite, so the caller chooses the sprite type of the
        /// part looked up by key.
        /// </summary>
        T GetQuestionPart<T>(string key) where T : ISprite;
        void LayoutQuestionAndAnswers();
        /// <summary>
        /// The key defaults to null, and the method returns an array of WaitEvent rather than a
        /// single one.
        /// </summary>
        WaitEvent[] PlayQuestionMedia(string key = null);
        List<int> RandomizedOrder();
        void Show();
        void ShowAnswerArea();
        void ShowQuestionArea();
        void ShowQuestionPart(string key);
        void StartFlashingAnswer(int index);
        void StopFlashingAnswer(int index);
        void UngrayAnswer(int index);
        void UnhighlightAnswer(int index);
        void UnhighlightAnswers();
    }
}
