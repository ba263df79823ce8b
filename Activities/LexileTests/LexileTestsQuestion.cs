using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.LexileTests
{
    /// <summary>
    /// Lexile Tests.
    /// </summary>
    public class LexileTestsQuestion : IDisposable
    {
        #region Constants

        /// <summary>
        /// Width of full backdrop.
        /// </summary>
        private const int FULL_WIDTH = 740;

        /// <summary>
        /// Width of split screen paragraph panel.
        /// </summary>
        private const int PANEL_WIDTH = 350;

        /// <summary>
        /// Height of split screen paragraph panel.
        /// </summary>
        private const int PANEL_HEIGHT = 450;

        /// <summary>
        /// Margin for the text boxes.
        /// </summary>
        private const int MARGIN = 10;

        /// <summary>
        /// Margin for the answer text boxes.
        /// </summary>
        private const int ANSWER_MARGIN = 35;

        /// <summary>
        /// Font size of the question and the answers.
        /// </summary>
        private const int FONT_SIZE = 24;

        /// <summary>
        /// Font family of the question and the answers.
        /// </summary>
        private const FontFamily FONT_FAMILY = FontFamily.Arial;

        /// <summary>
        /// Dictionary Definition string to use.
        /// </summary>
        private const string DICT_STRING = "Default";

        /// <summary>
        /// Question backdrop name - full view.
        /// </summary>
        private const string QUESTION_BACKDROP_1 = "questionBackdrop1";

        /// <summary>
        /// Question backdrop name - split view.
        /// </summary>
        private const string QUESTION_BACKDROP_2 = "questionBackdrop2";
        
        /// <summary>
        /// Check mark name.
        /// </summary>
        private const string CORRECT_MARK = "correctMark";

        /// <summary>
        /// X mark name.
        /// </summary>
        private const string INCORRECT_MARK = "incorrectMark";

        /// <summary>
        /// Empty mark name.
        /// </summary>
        private const string EMPTY_MARK = "emptyMark";
        
        /// <summary>
        /// Selected mark name.
        /// </summary>
        private const string SELECTED_MARK = "selectedMark";

        /// <summary>
        /// Blank mark name.
        /// </summary>
        private const string BLANK_MARK = "blankMark";
        
        #endregion

        #region Private Properties

        /// <summary>
        /// Sprite for containing the background and
        /// the question.
        /// </summary>
        public IGraphic ContainerSprite { get; private set; }

        /// <summary>
        /// Sub component.
        /// </summary>
        private readonly IMultipleCorrect _subComponent;

        /// <summary>
        /// Answers in their original order, before shuffling.
        /// </summary>
        private readonly List<string> _preShuffleAnswers;

        /// <summary>
        /// Boolean value that indicates whether the
        /// ActivityBoxSprite has a paragraph field or
        /// only contains QuestionAndAnswerAreas
        /// </summary>
        public bool HasParagraph { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets all of the answers.
        /// </summary>
        public List<ISprite> AllAnswers
        {
            // Answers come back in shuffled display order, because the component is built with
            // Randomize set.
            get { return _subComponent.Answers(); }
        }

        /// <summary>
        /// Gets the correct answer index.
        /// </summary>
        public int CorrectAnswer
        {
            // Only the first correct index is used; the constructor marks exactly one answer
            // correct, so there is one unless answer texts repeat the first.
            get { return _subComponent.CorrectAnswers().First(); }
        }

        /// <summary>
        /// Gets the correct answer, before shuffling.
        /// </summary>
        public int CorrectAnswerPreShuffle
        {
            // Always 0 because the constructor treats the first answer passed in as the correct
            // one; callers must pass the key first.
            get { return 0; }
        }

        /// <summary>
        /// Gets the selected answer, or -1 if an answer wasn't
        /// selected.
        /// </summary>
        public int ResponseAnswer
        {
            // Index is in shuffled display order; -1 means nothing is selected.
            get { return IsAnswered() ? _subComponent.SelectedAnswers().First() : -1; }
        }

        /// <summary>
        /// Gets the selected answer before shuffling, or -1 if an answer wasn't
        /// selected.
        /// </summary>
        public int ResponseAnswerPreShuffle
        {
            // Maps the shown answer back by its text, so if two answers have the same text this
            // returns the first of them.
            get { return IsAnswered() ? _preShuffleAnswers.IndexOf(_subComponent.GetAnswerText(ResponseAnswer).GetText()) : -1; }
        }

        /// <summary>
        /// Determines whether an answer has been selected or not
        /// selected.
        /// </summary>
        public bool IsAnswered()
        {
            return _subComponent.SelectedAnswers().Any();
        }

        /// <summary>
        /// Determines whether the correct answer has been selected.
        /// </summary>
        /// <returns>Returns whether the correct answer has been selected.</returns>
        public bool IsAnsweredCorrectly()
        {
            // When nothing is selected ResponseAnswer is -1, which never equals a valid index, so
            // this returns false.
            return ResponseAnswer == CorrectAnswer;
        }

        /// <summary>
        /// Shows the correct answer and draws a green border around it.
        /// </summary>
        public void ShowCorrectAnswer()
        {
            // Clearing selection and highlight first leaves the correct answer as the only graded
            // one, whatever the learner chose.
            _subComponent.DeselectAllAnswers();
            _subComponent.UnhighlightAnswers();
            _subComponent.SelectAnswer(CorrectAnswer);
            // Grading it as correct draws the check mark box (CORRECT_MARK) around the selected
            // correct answer.
            _subComponent.GradeSelectedAnswers(true);
        }

        /// <summary>
        /// Clears feedback from all answers.
        /// </summary>
        public void ClearFeedback()
        {
            // Only grades are cleared; the current selection and highlight stay.
            _subComponent.ClearAllAnswerGrades();
        }

        /// <summary>
        /// Returns a list of events to wait on.
        /// </summary>
        /// <returns>Returns a list of events to wait on.</returns>
        public virtual WaitEvent[] Download()
        {
            // Both the backdrop and the answer component must finish downloading before the
            // question can be shown.
            return new[]
            {
                ContainerSprite.Download(),
                _subComponent.Download()
            };
        }

        /// <summary>
        /// Disposes of the object.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the container is disposed; the sub component was reparented to it, and the
            // event handler is not detached here.
            ContainerSprite.Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when an answer is selected.
        /// </summary>
        /// <param name="sender">Object raising the event.</param>
        /// <param name="e">EventArgs - includes the index of the pressed answer.</param>
        private void OnAnswerSelected(object sender, AnswerSelectedEventArgs e)
        {
            // Get index
            var index = e.Index;

            // If the index is not out of bounds...
            if (index != -1)
            {
                // Check if the answer that's being toggled was previously selected
                var wasPressedAnswerSelected = _subComponent.IsAnswerSelected(index);

                // Deselect all answers
                _subComponent.DeselectAllAnswers();

                // Clear highlighting
                _subComponent.UnhighlightAnswers();

                // Select the pressed answer (if the button pressed was not selected)
                if (!wasPressedAnswerSelected)
                {
                    // Select the one that was just selected
                    _subComponent.SelectAnswer(index);

                    // Highlight the one that was just selected
                    _subComponent.HighlightAnswer(index);
                }

                // Raise answer pressed event
                _answerSelected.RaiseEvent(this, new LexileTestAnswerPressedEventArgs(index, IsAnswered()));
            }
            else
            {
                // Something went wrong, sender not from class
                throw new ArgumentException("OnAnswerSelected called from illegal object: " + sender);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Answer pressed delegate.
        /// </summary>
        private EventHandler<LexileTestAnswerPressedEventArgs> _answerSelected;
        
        /// <summary>
        /// Answer was pressed - public event handler.
        /// </summary>
        public event EventHandler<LexileTestAnswerPressedEventArgs> AnswerSelected
        {
            // Custom accessors wrap a private delegate so the event can be raised from
            // OnAnswerSelected through RaiseEvent.
            add
            {
                _answerSelected += value;
            }
            remove
            {
                // The null check only avoids touching an empty delegate; removing from null would
                // also yield null.
                if (_answerSelected != null)
                    _answerSelected -= value;
            }
        }

        /// <summary>
        /// Answer pressed EventArgs class.
        /// </summary>
        public class LexileTestAnswerPressedEventArgs : PressEventArgs
        {
            /// <summary>
            /// Answer selected.
            /// </summary>
            public int PressIndex { get; private set; }

            /// <summary>
            /// Indicates whether any answers are selected.
            /// </summary>
            public bool AnyAnswersSelected { get; private set; }

            /// <summary>
            /// Constructor, sets properties.
            /// </summary>
            /// <param name="index">Index of pressed answer.</param>
            /// <param name="anythingSelected">Indicates whether anything is selected.</param>
            public LexileTestAnswerPressedEventArgs(int index, bool anythingSelected)
            {
                // PressIndex is the shuffled display index, not the pre-shuffle index.
                PressIndex = index;
                AnyAnswersSelected = anythingSelected;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor. Sets the selected answers.
        /// </summary>
        /// <param name="mediaSet">MediaSet to retrieve media from.</param>
        /// <param name="componentFactory">Component factory to create components.</param>
        /// <param name="mcFactory">MultipleCorrect factory to create dropdown menu.</param>
        /// <param name="question">The question to display.</param>
        /// <param name="answers">The answers to display.</param>
        /// <param name="passage">The passage to display (if any).</param>
        public LexileTestsQuestion(IMediaSet mediaSet, IFactory componentFactory, IMultipleCorrectFactory mcFactory, string question, IEnumerable<string> answers, string passage="")
        {
            // Initialize bools
            HasParagraph = passage != "";
            
            // Create background based on whether there is a paragraph
            // displayed or not.
            var backdrop = HasParagraph ? QUESTION_BACKDROP_2 : QUESTION_BACKDROP_1;

            // Remember the availbale width to display the question and the
            // answers
            var availWidth = HasParagraph ? PANEL_WIDTH : FULL_WIDTH;
            // Leaves MARGIN on each side, e.g. 350 - 20 = 330 with a passage, 740 - 20 = 720
            // without.
            availWidth -= MARGIN*2;

            // Find how far to move the Multiple Correct component to create
            // space for the paragraph
            var compDistFromLeft = (HasParagraph ? 390 : 0) + MARGIN;

            // Create background sprite
            ContainerSprite = componentFactory.GraphicFactory.Create(mediaSet, backdrop);

            // Create question dictionary
            var questionDictionary = new Dictionary<string, Question>
            {
                {DICT_STRING, new Question(question)}
            };

            // Save a copy of the pre-shuffled answers, to find
            // the answer index
            _preShuffleAnswers = answers.ToList();

            // Create answer lists
            var answerDictionary = _preShuffleAnswers.Select(s => new Answer(s == _preShuffleAnswers.First(), s)).ToList();

            // Create Multiple Correct data
            var dataSet = new MultCorrectData(questionDictionary, answerDictionary)
            {
                MediaSet = mediaSet,
                Width = PANEL_WIDTH,
                QuestionAreaWidth = (uint)availWidth,
                AnswerAreaWidth = (uint)availWidth,
                QuestionBoxName = BLANK_MARK,
                QuestionBoxHighlightName = BLANK_MARK,
                QuestionBoxDimName = BLANK_MARK,
                AnswerBoxName = EMPTY_MARK,
                AnswerBoxHighlightName = SELECTED_MARK,
                AnswerBoxDimName = EMPTY_MARK,
                CorrectBoxName = CORRECT_MARK,
                IncorrectBoxName = INCORRECT_MARK,
                Orientation = Orientation.VERTICAL,
                Randomize = true
            };

            // Create Multiple Correct component
            _subComponent = mcFactory.CreateWithMediaset(dataSet);

            // Add the component to the background sprite
            _subComponent.ChangeParentTo(ContainerSprite);

            // Set the location of the question box
            _subComponent.QuestionBox.Location = new Point(compDistFromLeft, MARGIN);

            // Set the default question dict properties
            _subComponent.GetQuestionPart<IText>(DICT_STRING).Width = availWidth;
            // Repeated lookups of the same question part; font must be set before height is read
            // below, since height follows the text.
            _subComponent.GetQuestionPart<IText>(DICT_STRING).FontFamily = FONT_FAMILY;
            _subComponent.GetQuestionPart<IText>(DICT_STRING).FontSize = FONT_SIZE;

            // Set the question area's height based on the question's height
            _subComponent.QuestionAreaHeight = (uint) _subComponent.GetQuestionPart<IText>(DICT_STRING).Height;
            // Both the area and the box take the measured text height so the answers start right
            // below the question.
            _subComponent.QuestionBox.Height = (uint) _subComponent.GetQuestionPart<IText>(DICT_STRING).Height;

            // Show the question part
            _subComponent.ShowQuestionPart(DICT_STRING);

            // Force the answer texts to conform to the settings
            // defined above.

            // Height that we're building up
            var heightFromTop = 0d;

            // Loop through texts and set them up
            foreach (var text in _subComponent.AnswerTexts)
            {
                // Font and width are set before Height, so NaturalHeight reflects the final
                // layout.
                text.FontFamily = FONT_FAMILY;
                text.FontSize = FONT_SIZE;
                text.Location = new Point(ANSWER_MARGIN, 0);
                // Text is shifted right by ANSWER_MARGIN for the mark box, so its width shrinks by
                // the same amount, e.g. 720 - 35 = 685.
                text.Width = availWidth - ANSWER_MARGIN;
                // Never shrinks below the current height; grows when the wrapped text needs more
                // room.
                text.Height = Math.Max(text.Height, text.NaturalHeight);
                text.TextAlignment = TextAlignment.Left;
                text.VerticalContentAlignment = VerticalContentAlignment.Center;
            }

            // Loop through the sprites in the answers, and set their
            // locations to an appropriate location down the container
            for (var i = 0; i < _subComponent.Answers().Count(); i++)
            {
                // Get the two sprites associated with this answer
                var ans = _subComponent.Answers()[i];
                // Pairs answer sprites and texts by index, so both lists must have the same count
                // and order.
                var txt = _subComponent.AnswerTexts.ToArray()[i];

                // Set the ans location based on the text's location and such
                ans.Location = new Point(0, heightFromTop);

                // Increment heightFromTop
                heightFromTop += txt.Height;
            }

            // Set the answer area's location to below the question's height and 50px for a status bar
            _subComponent.AnswerAreaLocation = new Point(compDistFromLeft, _subComponent.QuestionAreaHeight + 50);

            // Set the height of the answers sprite
            _subComponent.AnswerAreaHeight = (uint) heightFromTop;

            // Change the answers such that they can be selected
            _subComponent.EnableAnswers();

            // Set event handler
            _subComponent.AnswerSelected += OnAnswerSelected;
            
            // Show the answer area
            _subComponent.ShowAnswerArea();
            
            // Set multcorrect to appropriate location
            _subComponent.Location = new Point();
            
            // Create paragraph sprite if there is a paragraph given
            if (HasParagraph)
            {
                // Create text sprite with a specific font, and parent it to the paragraph sprite
                var newText = componentFactory.TextFactory.Create(passage, ContainerSprite);
                // The passage sits in the left panel, while the question is moved right by 390 +
                // MARGIN to clear it.
                newText.FontFamily = FONT_FAMILY;
                newText.FontSize = FONT_SIZE;
                newText.Width = PANEL_WIDTH - MARGIN*2;
                // Fits the passage into the panel less margins, 450 - 20 = 430 high, after the
                // width is fixed at 330.
                newText.FitTextToHeight(PANEL_HEIGHT - MARGIN*2);
                newText.Location = new Point(MARGIN, MARGIN);
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~LexileTestsQuestion()
        {
            // Managed sprites are not touched from the finalizer thread; Dispose releases them.
        }

        #endregion
    }
}
