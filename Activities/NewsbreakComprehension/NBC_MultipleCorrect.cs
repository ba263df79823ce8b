/*
 * Multiple-answer comprehension question built on an IMultipleCorrect component. The constructor
 * flags each answer as correct or not and creates the component with box sprite names taken from
 * virtual properties. It then attaches one pressable rectangle to each answer; a press goes
 * through SelectAnswer and then raises AnswerSelected. Layout stacks the answer rows below the
 * question text. Grading, review and flashing all read selection and correctness back from the
 * component, so an answer's index means the same thing everywhere. Subclasses change selection
 * behavior and sprite names by overriding SelectAnswer and the mark properties.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;

namespace Imagine.Activities.NewsbreakComprehension
{
    public class NBC_MultipleCorrect : NewsbreakComprehensionQuestion
    {
        protected readonly IMultipleCorrect MultipleCorrectComponent;
        private readonly uint _questionWidth;

        /// <summary>
        /// One pressable rectangle per answer, in the component's answer order, so AnswerBoxes[i]
        /// belongs to answer i.
        /// </summary>
        public List<IRectangleSprite> AnswerBoxes = new List<IRectangleSprite>();

        public NBC_MultipleCorrect(NbComprehensionQuestionData questionData, IMediaSet mediaSet,
            IFactory componentFactory, uint questionWidth, IMultipleCorrectFactory multipleCorrectFactory, string mainIdea= null)
            : base(questionData, componentFactory, questionWidth, mainIdea)
        {
            ComprehensionQuestionType = mainIdea == null ? NewsbreakComprehensionQuestionType.MultipleCorrect 
                : NewsbreakComprehensionQuestionType.SupportingDetails;
            _questionWidth = questionWidth;

            var correctAnswers = questionData.CorrectAnswers;
            // An answer is flagged correct when its text equals one of the correct strings, so
            // identical answer texts are flagged together.
            List<Answer> answers = questionData.Answers.Select(answer => new Answer(correctAnswers.Contains(answer), answer)).ToList();

            // The mark properties are virtual, so these reads resolve to subclass overrides even
            // during construction; they only return base fields set by initializers, which are
            // ready by then. Randomize makes the component decide answer order, which is why
            // indices are always read back from it.
            var data = new MultCorrectData(new Question(questionData.QuestionText), answers)
            {
                MediaSet = mediaSet,
                Width = questionWidth,
                AnswerAreaWidth = questionWidth,
                QuestionAreaWidth = questionWidth,
                TextFontSize = QUESTION_CHOICE_FONT_SIZE,

                Orientation = Orientation.Vertical,

                QuestionBoxName = BLANK_SPRITE,
                QuestionBoxHighlightName = BLANK_SPRITE,
                QuestionBoxDimName = BLANK_SPRITE,

                AnswerBoxName = BoxMark,
                AnswerBoxDimName = BoxMark,
                AnswerBoxHighlightName = BoxSelectedMark,

                CorrectBoxName = CorrectMark,
                IncorrectBoxName = IncorrectMark,
                Randomize = true,
            };

            MultipleCorrectComponent = multipleCorrectFactory.CreateWithMediaset(data);

            for (int i = 0; i < MultipleCorrectComponent.Answers().Count; i++)
                {
                var answer = MultipleCorrectComponent.Answers()[i];
                IRectangleSprite highlightBox = componentFactory.RectangleFactory.Create(answer);

                // Copying i gives each handler its own index; a captured loop variable would be
                // shared by all handlers and read as its final value.
                int index = i;
                highlightBox.Pressed += (sender, args) =>
                {
                    SelectAnswer(index);
                    _answerSelected.RaiseEvent(this, null);
                };

                AnswerBoxes.Add(highlightBox);
            }
        }

        public override void Layout()
        {
            MultipleCorrectComponent.ChangeParentTo(ContainerSprite);

            MultipleCorrectComponent.Location = Point.Origin;

            MultipleCorrectComponent.AnswerJustification = Justification.Left;
            MultipleCorrectComponent.LayoutQuestionAndAnswers();

            MultipleCorrectComponent.AnswerAreaLocation =
                new Point(QuestionText.X, QuestionText.Height);

            double nextItemStartY = QUESTION_BUFFER;
            // Answer text starts one box width plus the 15-unit buffer to the right of the box: a
            // 20-wide box gives 35, so a 600-wide question leaves 565 for the text.
            double answerXOffset = MultipleCorrectComponent.AnswerBoxWidth + QUESTION_BUFFER;

            for (int i = 0; i < MultipleCorrectComponent.Answers().Count; i++)
            {
                ISprite box = MultipleCorrectComponent.Answers()[i];
                IText boxText = MultipleCorrectComponent.GetAnswerText(i);

                boxText.VerticalContentAlignment = VerticalContentAlignment.Top;
                boxText.TextAlignment = TextAlignment.Left;
                boxText.SetHighlightColor(_orangeHighlightColor);
                boxText.FontFamily = DEFAULT_FONT;
                boxText.Width = _questionWidth - answerXOffset;
                // Keeps the text at least as tall as its wrapped content needs.
                boxText.Height = System.Math.Max(boxText.Height, boxText.NaturalHeight);

                double answerHeight = System.Math.Max(box.Height, boxText.Height);

                // Centers the text vertically in the row: a 40-high row with 30-high text starts
                // it at 5.
                boxText.Location = new Point(boxText.Location.X + answerXOffset,
                    (answerHeight - boxText.NaturalHeight)/2);

                // Rows stack from 15 down with a 15 gap: a first row at 15 that is 40 high puts
                // the next row at 70. The cast truncates fractional positions.
                box.Location = Point.Origin.AddY((int) nextItemStartY);
                
                nextItemStartY += answerHeight + QUESTION_BUFFER;

                IRectangleSprite borderBox = AnswerBoxes[i];

                // The press rectangle is sized to the full question width and the row's height.
                borderBox.Location = Point.Origin;
                borderBox.Width = _questionWidth;
                borderBox.Height = answerHeight;
            }
        }

        public override void EnableQuestion(bool enable)
        {
            base.EnableQuestion(enable);

            // The press rectangles follow the same flag that shows or hides the container.
            foreach (IRectangleSprite answer in AnswerBoxes)
            {
                if (enable)
                    answer.Enable();
                else
                    answer.Disable();
            }
        }

        protected virtual void SelectAnswer(int index)
        {
            if (index == -1)
                return;

            // Toggling lets a second press undo a choice; the highlight follows the resulting
            // selection state.
            MultipleCorrectComponent.ToggleAnswer(index);
            if (MultipleCorrectComponent.IsAnswerSelected(index))
                MultipleCorrectComponent.HighlightAnswer(index);
            else
                MultipleCorrectComponent.UnhighlightAnswer(index);
        }

        #region Grading

        public override int GetRemainingResponses()
        {
            var selectedAnswers = MultipleCorrectComponent.SelectedAnswers().Count();
            var correctAnswers = MultipleCorrectComponent.CorrectAnswers().Count();
            // Goes negative once more answers are selected than are correct: 2 correct and 3
            // selected gives -1.
            return correctAnswers - selectedAnswers;
        }

        public override bool IsResponseCorrect()
        {
            return MultipleCorrectComponent.AllCorrect && MultipleCorrectComponent.NoneIncorrect;
        }

        public override bool GradeResponse()
        {
            IEnumerable<int> selectedAnswers = MultipleCorrectComponent.SelectedAnswers();
            var correctAnswers = MultipleCorrectComponent.CorrectAnswers();

            // Starts at the selection count and loses one per wrong pick: selected {0,2,3} with
            // correct {0,1} gives 3 - 2 = 1.
            NumCorrectlyAnswered = selectedAnswers.Count();

            var incorrectAnswers = selectedAnswers.Where(answer => !correctAnswers.Contains(answer));
            foreach (int incorrectAnswer in incorrectAnswers)
            {
                // Wrong picks are disabled and grayed before the component grades, so they can no
                // longer be pressed.
                AnswerBoxes[incorrectAnswer].Disable();
                MultipleCorrectComponent.GetAnswerText(incorrectAnswer).Gray();
                NumCorrectlyAnswered--;
            }

            MultipleCorrectComponent.GradeSelectedAnswers();

            // True only when every correct answer is selected and no incorrect one is.
            return IsResponseCorrect();
        }

        #endregion

        #region Review

        public override void ForceCorrectAnswers()
        {
            // For each answer, selected correct ones are graded and locked, and every correct one
            // is highlighted and bolded. Every incorrect one is deselected, locked and grayed.
            // Correct answers left unselected stay pressable. ResponseAnswers and CorrectAnswers
            // build fresh lists from the component on each read.
            for (int answerIndex = 0; answerIndex < AllAnswers.Count(); answerIndex++)
            {
                // Answered Correctly
                if (ResponseAnswers.Contains(answerIndex) && CorrectAnswers.Contains(answerIndex))
                {
                    MultipleCorrectComponent.GradeAnswer(answerIndex);
                    MultipleCorrectComponent.DisableAnswer(answerIndex);
                    AnswerBoxes[answerIndex].Disable();
                }

                if (CorrectAnswers.Contains(answerIndex))
                {
                    IText text = MultipleCorrectComponent.GetAnswerText(answerIndex);
                    text.HighlightAllText();
                    text.BoldAllText();
                }
                else
                {
                    MultipleCorrectComponent.DeselectAnswer(answerIndex);
                    AnswerBoxes[answerIndex].Disable();
                    MultipleCorrectComponent.GetAnswerText(answerIndex).Gray();
                }
            }
        }

        public override void HideIncorrectFeedback()
        {
        }

        #endregion

        #region Flashing

        public override void StartFlashingCorrectAnswers()
        {
            // Only correct answers that are not selected flash.
            foreach (int correctAnswer in MultipleCorrectComponent.CorrectAnswers().Where(correctAnswer => !MultipleCorrectComponent.IsAnswerSelected(correctAnswer)))
            {
                MultipleCorrectComponent.StartFlashingAnswer(correctAnswer);
            }
        }

        public override void StopFlashingCorrectAnswers()
        {
            // Uses the same filter as the start call, evaluated again at stop time.
            foreach (int correctAnswer in
                MultipleCorrectComponent.CorrectAnswers()
                    .Where(correctAnswer => !MultipleCorrectComponent.IsAnswerSelected(correctAnswer)))
            {
                MultipleCorrectComponent.StopFlashingAnswer(correctAnswer);
            }
        }

        #endregion

        public override WaitEvent Download()
        {
            return MultipleCorrectComponent.Download();
        }
        /// <summary>
        /// These overrides rebuild their lists from the component on every read, so callers get the
        /// current state in new lists and the base setters go unused.
        /// </summary>
        public override List<ISprite> AllAnswers { get { return new List<ISprite>(MultipleCorrectComponent.Answers()); } }

        public override List<int> CorrectAnswers
        {
            get { return new List<int>(MultipleCorrectComponent.CorrectAnswers()); }
        }

        public override List<int> ResponseAnswers
        {
            get { return new List<int>(MultipleCorrectComponent.SelectedAnswers()); }
        }

        public override List<ISprite> CorrectMarks
        {
            get { return new List<ISprite>(MultipleCorrectComponent.CorrectSprites); }
        }

        public override List<ISprite> IncorrectMarks
        {
            get { return new List<ISprite>(MultipleCorrectComponent.IncorrectSprites); }
        }

        /// <summary>
        /// Sprite names for the answer boxes and grading marks; NBC_MultipleChoice swaps them for
        /// dots and blanks.
        /// </summary>
        protected virtual string BoxMark
        {
            get { return EMPTY_BOX; }
        }
        protected virtual string BoxSelectedMark
        {
            get { return SELECTED_BOX; }
        }
        protected virtual string CorrectMark
        {
            get { return CORRECT_MARK; }
        }
        protected virtual string IncorrectMark
        {
            get { return INCORRECT_MARK; }
        }
    }
}
