/*
 * Runs a multiple-choice question in which any number of answers can be right, keeping a selected
 * flag for each answer and optional hidden correct and incorrect mark graphics on each answer box.
 * Both constructors hand everything to the base class, copy the base's indexed answers into a
 * selectable list, set no selection limit, and then build the marks. Selection methods change the
 * flags and the state queries count over them. Grading methods show or hide a box's marks and can
 * deselect wrong answers. Selection finds answers by their Index, while grading finds boxes by
 * position in _answerBoxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Activities;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class MultipleCorrect : MultipleChoice, Imagine.Interface.Components.IMultipleCorrect
    {
        private const string CORRECT_BOX_KEY = "correct";
        private const string INCORRECT_BOX_KEY = "incorrect";

        /// <summary>
        /// Built once with ToList so the same objects keep their IsSelected flags; a lazy Select
        /// would create new, unselected copies on every enumeration.
        /// </summary>
        private readonly IEnumerable<SelectableIndexedAnswer> _selectableAnswers;

        private string _correctBoxName;
        private string _incorrectBoxName;

        /// <summary>
        /// Adds a mutable selected flag to an indexed answer, starting unselected, and keeps the
        /// wrapped answer's Index.
        /// </summary>
        public class SelectableIndexedAnswer : IndexedAnswer
        {
            public bool IsSelected { get; set; }

            public SelectableIndexedAnswer(IndexedAnswer indexedAnswer) : base(indexedAnswer.Index, indexedAnswer)
            {
                IsSelected = false;
            }
        }

        public MultipleCorrect(IRectangleFactory rectangleFactory,
            IGraphicFactory graphicFactory,
            ITextFactory textFactory,
	    IAnimationFactory animationFactory,
            IAudioFactory audioFactory,
            IVideoFactory videoFactory,
            IButtonFactory buttonFactory,
            IRandomFactory randomFactory,
            IAudioManager audioManager,
            IMediaSet mediaSet,
            Question question,
            List<Answer> answers,
            Orientation orientation = Orientation.Horizontal,
            uint textFontSize = 0, 
	    uint width = 0, 
	    uint height = 0, 
	    uint questionAreaWidth = 0, 
	    uint questionAreaHeight = 0, 
	    uint answerAreaWidth = 0, 
	    uint answerAreaHeight = 0, 
	    string questionBoxName = null, 
	    string questionBoxHighlightName = null, 
	    string questionBoxDim = null, 
	    string answerBoxName = null, 
	    string answerBoxHighlightName = null, 
	    string answerBoxDimName = null, 
	    string questionCustomBackground = null, 
	    string questionCustomForeground = null,
	    bool randomize = true,
            string correctBoxName = null,
            string incorrectBoxName = null
            ) : base(rectangleFactory, graphicFactory, textFactory, animationFactory, audioFactory, videoFactory, buttonFactory, randomFactory, audioManager, mediaSet, question, answers, orientation, textFontSize, width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight, questionBoxName, questionBoxHighlightName, questionBoxDim, answerBoxName, answerBoxHighlightName, answerBoxDimName, questionCustomBackground, questionCustomForeground, randomize)
        {
            _selectableAnswers = IndexedAnswers.Select(a => new SelectableIndexedAnswer(a)).ToList();

            // -1 means no limit, because SelectAnswer only enforces a MaxSelected of zero or more.
            MaxSelected = -1;

            // The names must be stored before CreateGradeMarks runs, since it reads them; a null
            // name creates no mark of that kind.
            _correctBoxName = correctBoxName;
            _incorrectBoxName = incorrectBoxName;

            CreateGradeMarks();
        }

        public MultipleCorrect(IRectangleFactory rectangleFactory, 
            IGraphicFactory graphicFactory,
            ITextFactory textFactory,
	    IAnimationFactory animationFactory,
            IAudioFactory audioFactory,
            IVideoFactory videoFactory,
            IButtonFactory buttonFactory,
            IRandomFactory randomFactory,
            IAudioManager audioManager,
            IMediaSet mediaSet,
            Dictionary<string, Question> questionParts,
            List<Answer> answers,
            Orientation orientation = Orientation.Horizontal,
            uint textFontSize = 0, 
	    uint width = 0, 
	    uint height = 0, 
	    uint questionAreaWidth = 0, 
	    uint questionAreaHeight = 0, 
	    uint answerAreaWidth = 0, 
	    uint answerAreaHeight = 0, 
	    string questionBoxName = null, 
	    string questionBoxHighlightName = null, 
	    string questionBoxDim = null, 
	    string answerBoxName = null, 
	    string answerBoxHighlightName = null, 
	    string answerBoxDimName = null, 
	    string questionCustomBackground = null, 
	    string questionCustomForeground = null,
	    bool randomize = true,
            string correctBoxName = null,
            string incorrectBoxName = null
            ) : base(rectangleFactory, graphicFactory, textFactory, animationFactory, audioFactory, videoFactory, buttonFactory, randomFactory, audioManager, mediaSet, questionParts, answers, orientation, textFontSize, width, height, questionAreaWidth, questionAreaHeight, answerAreaWidth, answerAreaHeight, questionBoxName, questionBoxHighlightName, questionBoxDim, answerBoxName, answerBoxHighlightName, answerBoxDimName, questionCustomBackground, questionCustomForeground, randomize)
        {
            // Same setup as the other constructor; only the question data handed to the base
            // differs.
            _selectableAnswers = IndexedAnswers.Select(a => new SelectableIndexedAnswer(a)).ToList();
            
            MaxSelected = -1;

            _correctBoxName = correctBoxName;
            _incorrectBoxName = incorrectBoxName;

            CreateGradeMarks();
        }

	#region State Queries

	/// <summary>
	/// All is true on an empty filter, so AllCorrect is true when no answer is correct, and
	/// NoneIncorrect is true when every answer is correct.
	/// </summary>
	public bool SomeCorrect { get { return _selectableAnswers.Where(a => a.IsCorrect).Any(a => a.IsSelected); } }
	public bool AllCorrect { get { return _selectableAnswers.Where(a => a.IsCorrect).All(a => a.IsSelected); } }
	public bool SomeIncorrect { get { return _selectableAnswers.Where(a => !a.IsCorrect).Any(a => a.IsSelected); } }
	public bool NoneIncorrect { get { return _selectableAnswers.Where(a => !a.IsCorrect).All(a => !a.IsSelected); } }

	public int NumAnswers { get { return _selectableAnswers.Count(); } }
	public int NumCorrect { get { return _selectableAnswers.Count(a => a.IsCorrect); } }
	public int NumSelected { get { return _selectableAnswers.Count(a => a.IsSelected); } }
	/// <summary>
	/// Example: A (correct, selected), B (correct), C (wrong, selected) gives NumCorrect 2,
	/// NumSelected 2, NumCorrectSelected 1 and NumIncorrectSelected 1.
	/// </summary>
	public int NumCorrectSelected { get { return _selectableAnswers.Where(a => a.IsCorrect).Count(a => a.IsSelected); } }
	public int NumIncorrectSelected { get { return _selectableAnswers.Where(a => !a.IsCorrect).Count(a => a.IsSelected); } }

        public int MaxSelected { get; set; }

        public override bool IsDownloaded { 
            get {
                // Boxes without a mark are skipped, and All over none is true, so boxes with no
                // marks never hold back the download state.
                bool correctBoxesDownloaded = _answerBoxes.Where(a => a.Vars.ContainsKey(CORRECT_BOX_KEY)).All(a => ((IDownloadable)a.Vars[CORRECT_BOX_KEY]).IsDownloaded);
                bool incorrectBoxesDownloaded = _answerBoxes.Where(a => a.Vars.ContainsKey(INCORRECT_BOX_KEY)).All(a => ((IDownloadable)a.Vars[INCORRECT_BOX_KEY]).IsDownloaded);

                return base.IsDownloaded && correctBoxesDownloaded && incorrectBoxesDownloaded;
            }
	}
 
        /// <summary>
        /// Yields marks in answer-box order, only for boxes that have one.
        /// </summary>
        public IEnumerable<ISprite> CorrectSprites { get { return _answerBoxes.Where(b => b.Vars.ContainsKey(CORRECT_BOX_KEY)).Select(b => b.Vars[CORRECT_BOX_KEY] as ISprite); } }
        public IEnumerable<ISprite> IncorrectSprites { get { return _answerBoxes.Where(b => b.Vars.ContainsKey(INCORRECT_BOX_KEY)).Select(b => b.Vars[INCORRECT_BOX_KEY] as ISprite); } }

	#endregion

        /// <summary>
        /// Creates each mark as a hidden graphic on its answer box and stores it in the box's Vars
        /// under its key, where grading, clearing and the download check look for it.
        /// </summary>
        protected void CreateGradeMarks()
        {
            foreach (var a in _answerBoxes)
            {
                if (_correctBoxName != null)
                {
                    var correctBox = GraphicFactory.Create(MediaSet, _correctBoxName, a, false);
                    correctBox.Visible = false;
                    a.Vars[CORRECT_BOX_KEY] = correctBox;
                }
                if (_incorrectBoxName != null)
                {
                    var incorrectBox = GraphicFactory.Create(MediaSet, _incorrectBoxName, a, false);
                    incorrectBox.Visible = false;
                    a.Vars[INCORRECT_BOX_KEY] = incorrectBox;
                }
            }
        }

        /// <summary>
        /// Throws on every call, because several answers can be correct; callers use
        /// CorrectAnswers.
        /// </summary>
        public override int CorrectAnswer()
        {
            throw new NotImplementedException("CorrectAnswer not implimented for MultipleCorrect; please use MultipleCorrect::CorrectAnswers instead.");
        }

        public IEnumerable<int> CorrectAnswers()
        {
            return IndexedAnswers.Where(a => a.IsCorrect).Select(a => a.Index);
        }

        public IEnumerable<int> SelectedAnswers()
        {
            return _selectableAnswers.Where(a => a.IsSelected).Select(a => a.Index);
        }

        /// <summary>
        /// Example: with MaxSelected 2 and two answers selected, a third call returns with no
        /// change. First throws if no answer has the given Index.
        /// </summary>
        public void SelectAnswer(int index)
        {
            if (MaxSelected >= 0 && NumSelected >= MaxSelected)
            {
                return;
            }
            
            _selectableAnswers.First(a => a.Index == index).IsSelected = true;
        }

        public void DeselectAnswer(int index)
        {
            _selectableAnswers.First(a => a.Index == index).IsSelected = false;
        }

        public void DeselectAllAnswers()
        {
            foreach (var answer in _selectableAnswers)
            {
                answer.IsSelected = false;
            }
        }

        /// <summary>
        /// SelectAnswer may ignore the request once the limit is reached, so a toggle does not
        /// always change the state.
        /// </summary>
        public void ToggleAnswer(int index)
        {
            if (_selectableAnswers.First(a => a.Index == index).IsSelected)
            {
                DeselectAnswer(index);
            }
            else
            {
                SelectAnswer(index);
            }
        }

        /// <summary>
        /// index picks the box by position in _answerBoxes but picks the answer by Index in
        /// DeselectAnswer, so both must refer to the same answer. At most one of the two marks ends
        /// up visible.
        /// </summary>
        public void GradeAnswer(int index, bool correct, bool deselectIfIncorrect = true)
        {
            UnhighlightAnswer(_answerBoxes[index]);
            var correctBox = _answerBoxes[index].Vars.ContainsKey(CORRECT_BOX_KEY) ? _answerBoxes[index].Vars[CORRECT_BOX_KEY] as IGraphic : null;
            var incorrectBox = _answerBoxes[index].Vars.ContainsKey(INCORRECT_BOX_KEY) ? _answerBoxes[index].Vars[INCORRECT_BOX_KEY] as IGraphic : null;
            
            if(correctBox != null)
                correctBox.Visible = correct;
            
            if(incorrectBox != null)
                incorrectBox.Visible = !correct;

            // Only the selection flag changes here; the incorrect mark stays visible.
            if (!correct && deselectIfIncorrect)
            {
                DeselectAnswer(index);
            }
        }

        /// <summary>
        /// Hides both marks without touching the selection or highlight.
        /// </summary>
        public void ClearAnswerGrade(int index)
        {
            var correctBox = _answerBoxes[index].Vars.ContainsKey(CORRECT_BOX_KEY) ? _answerBoxes[index].Vars[CORRECT_BOX_KEY] as IGraphic : null;
            var incorrectBox = _answerBoxes[index].Vars.ContainsKey(INCORRECT_BOX_KEY) ? _answerBoxes[index].Vars[INCORRECT_BOX_KEY] as IGraphic : null;
            
            if(correctBox != null)
                correctBox.Visible = false;

            if (incorrectBox != null)
                incorrectBox.Visible = false;
        }

        public void ClearAllAnswerGrades()
        {
            // Treats positions 0 through count-1 as box indexes, one box per answer.
            for (int i = 0; i < _selectableAnswers.Count(); i++)
            {
                ClearAnswerGrade(i);
            }
        }

        /// <summary>
        /// Each selected answer is graded against its own IsCorrect, and GradeAnswer's default
        /// deselects the wrong ones. Clearing a flag leaves the list itself unchanged, so the lazy
        /// Where keeps enumerating.
        /// </summary>
        public void GradeSelectedAnswers(bool disableSelected = true)
        {
            foreach (var a in _selectableAnswers.Where(a => a.IsSelected))
            {
                GradeAnswer(a.Index, a.IsCorrect);
                if (disableSelected)
                {
                    DisableAnswer(a.Index);
                }
            }
        }

        /// <summary>
        /// First throws when no answer has this Index.
        /// </summary>
        public bool IsAnswerSelected(int index)
        {
            return _selectableAnswers.First(a => a.Index == index).IsSelected;
        }
    }
}
