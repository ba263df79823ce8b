/*
 * Abstract base for one comprehension question. It owns the container sprite and the question text
 * inside it, holds the answer-selected event, and declares grading, review, flashing, download and
 * layout for subclasses to implement. The container's visibility stands for whether the question
 * is enabled, and disposing releases the container.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using QuaviTix.Extensions;

namespace Imagine.Activities.NewsbreakComprehension
{
    public abstract class NewsbreakComprehensionQuestion : IDisposable
    {
        protected const uint QUESTION_FONT_SIZE = 15;
        protected const uint DRAG_TO_ORDER_FONT_SIZE = 14;
        protected const uint QUESTION_CHOICE_FONT_SIZE = 13;
        protected const double QUESTION_BUFFER = 15;
        protected const FontFamily DEFAULT_FONT = FontFamily.Tahoma;

        public ISprite ContainerSprite { get; private set; }
        public IText QuestionText { get; protected set; }
        public virtual List<ISprite> AllAnswers { get; protected set; } 
        public virtual List<ISprite> CorrectMarks { get; private set; } 
        public virtual List<ISprite> IncorrectMarks { get; private set; } 
        /// <summary>
        /// Sprite names that subclasses pass to their answer components for boxes, dots and grading
        /// marks.
        /// </summary>
        protected readonly string BLANK_SPRITE = "blank";
        protected readonly string CORRECT_MARK = "correct_mark";
        protected readonly string INCORRECT_MARK = "incorrect_mark";
        protected readonly string EMPTY_BOX = "empty_box";
        protected readonly string SELECTED_BOX = "selected_box";
        protected readonly string EMPTY_DOT = "empty_dot";
        protected readonly string SELECTED_DOT = "selected_dot";

        protected readonly Color _orderColor = Colors.LightGray;
        protected readonly Color _orangeHighlightColor = new Color(236, 104, 0);

        /// <summary>
        /// The backing delegate is protected so subclasses can raise the event; a field-like event
        /// could only be invoked inside the declaring class.
        /// </summary>
        protected EventHandler<AnswerSelectedEventArgs> _answerSelected;
        public event EventHandler<AnswerSelectedEventArgs> AnswerSelected
        {
            add { _answerSelected += value; }
            remove { _answerSelected -= value; }
        }


        public NbComprehensionQuestionData QuestionData { get; private set; }
        public NewsbreakComprehensionQuestionType ComprehensionQuestionType { get; protected set; }
        /// <summary>
        /// Set by subclasses when they grade a response.
        /// </summary>
        public int NumCorrectlyAnswered { get; protected set; }

        public virtual List<int> CorrectAnswers { get; protected set; }
        public virtual List<int> ResponseAnswers { get; protected set; }

        protected NewsbreakComprehensionQuestion(NbComprehensionQuestionData questionData, IFactory componentFactory,
            uint questionWidth, string mainIdea = null)
        {
            QuestionData = questionData;

            ContainerSprite = componentFactory.RectangleFactory.Create();

            var questionContent = questionData.QuestionText;
            // A main idea is appended in bold after a blank line, for example "What
            // happened?\n\n<b>Main Idea: ...</b>".
            if (mainIdea != null)
                questionContent += "\n\n<b>Main Idea: " + mainIdea + "</b>";
            QuestionText = componentFactory.TextFactory.Create(questionContent, ContainerSprite);
            QuestionText.Width = questionWidth;
            QuestionText.Location = Point.Origin;
            QuestionText.FontFamily = DEFAULT_FONT;
            QuestionText.FontSize = QUESTION_BUFFER;

            // These defaults keep the lists non-null; subclasses may override the properties to
            // compute them from their components.
            AllAnswers = new List<ISprite>();
            CorrectAnswers = new List<int>();
            ResponseAnswers = new List<int>();

            CorrectMarks = new List<ISprite>();
            IncorrectMarks = new List<ISprite>();
        }

        /// <summary>
        /// Visibility doubles as the enabled state, matching EnableQuestion.
        /// </summary>
        public bool IsVisible()
        {
            return ContainerSprite.Visible;
        }

        public virtual void EnableQuestion(bool enable)
        {
            ContainerSprite.Visible = enable;
        }

        public abstract int GetRemainingResponses();
        public abstract bool IsResponseCorrect();
        public abstract bool GradeResponse();
        public abstract void ForceCorrectAnswers();
        public abstract void HideIncorrectFeedback();

        public abstract void StartFlashingCorrectAnswers();
        public abstract void StopFlashingCorrectAnswers();

        public abstract WaitEvent Download();
        public abstract void Layout();

        public void Dispose()
        {
            // Only the container is disposed here.
            ContainerSprite.Dispose();
        }



    }
}
