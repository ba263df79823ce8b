using System;
using System.Linq;
using System.Collections.Generic;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.AnswerOnYourOwn
{
    /// <summary>
    /// Handles logic for a single Q&A box
    /// </summary>
    public class QuestionBox
    {
        /// <summary>
        /// Enumerates the types of possible questions
        /// </summary>
        public enum TextType
        {
            Question,
            CorrectAnswer,
            Distractor1,
            Distractor2
        }

        private const int NUM_VENN_REGIONS = 3;
        private const int VENN_DIAGRAM_ZINDEX = 11;
        private const int TEXT_ZINDEX = 12;
        private const int VENN_TEXT_SIZE = 16;
        private const int HEADER_TEXT_SIZE = 18;
        private const int QUESTION_TEXT_SIZE = 20;
        private const int ANSWER_TEXT_SIZE = 18;

        //venn dimensions
        private const int HEADING_WIDTH = 165;
        private const int VENN_CENTER_TEXT_WIDTH = 93;
        private const int VENN_SIDE_TEXT_WIDTH = 125;

        //Q&A dimensions
        private const int FULL_QA_WIDTH = 637;
        private const int PARTIAL_QA_WIDTH = 238;
        public const int VENN_DIAGRAM_ANSWER_XOFFSET = -41;
        private const int ANSWER_TEXT_HEIGHT = 52;
        private const int ANSWER_TEXT_VENN_HEIGHT = 66;



        #region Fields
        Activity _activity;
        AnswerOnYourOwnQuestionData _data;
        IRectangleSprite _vennParentSprite;
        IGraphic[] _vennGraphics;
        IGraphic[] _vennShadeGraphics;
        IButtonSprite[] _answerBoxes;
        IText[] _qaTexts;
        IText[] _scrambledTexts;
        IText[] _vennTexts;
        IText[] _vennHeadings;
        /// <summary>
        /// Box that holds the question text
        /// </summary>
        IGraphic _qaBox;

        readonly Point ANSWER_TEXT_LOCATION = new Point(11, 2);
        readonly Point QUESTION_TEXT_LOC = new Point(65, 30);
        readonly Point VENN_PARENT_LOCATION = new Point(35, -52);
        Point[] VENN_LOCATIONS = new Point[] { new Point(309, 295), new Point(458, 314), new Point(526, 295) };
        Point[] VENN_TEXT_LOCATIONS = new Point[] { new Point(329, 370), new Point(484, 370), new Point(605, 370) };
        Point[] VENN_HEAD_LOCATIONS = new Point[] { new Point(327, 230), new Point(450, 230), new Point(555, 230) };
        QuaviTix.Color HIGHLIGHT_COLOR = new QuaviTix.Color(227, 108, 9);
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activity">pointer to an instance of activity. called this so that it will override activity which has some sprite adding functions that will automatically add text to this box, which is not desired</param>
        /// <param name="data">an instance of the dynamic data recieved from the database</param>
        /// <param name="qaBox">box that holds the question text</param>
        /// <param name="answerBoxes">array of boxes that the answer texts are displayed in</param>
        public QuestionBox(Activity activity, AnswerOnYourOwnQuestionData data,
            IGraphic qaBox, IButtonSprite[] answerBoxes)
        {
            _activity = activity;
            _data = data;
            _qaBox = qaBox;
            _answerBoxes = answerBoxes;

            _setUpQuestionAndAnswerTexts();

            // The value -1 means no region has been shaded yet. It is only replaced once
            // _showCorrectRegions runs and finds an empty text.
            ShadedVennRegion = -1;

            // The parent sprite must exist before Download, since the venn texts and graphics are
            // created as its children.
            if (HasVennDiagram)
            {
                _vennParentSprite = activity.InitializeRectangleSprite(null);
                _vennParentSprite.Location = VENN_PARENT_LOCATION;
                _vennParentSprite.ZIndex = VENN_DIAGRAM_ZINDEX;
                _vennParentSprite.Visible = false;
            }
        }
        #endregion

        #region Get Correct Text Index
        public int GetLutIndexAtScrambledIndex(int index)
        {
            // Subtracts 1 because scrambled slot 0 always holds the Question (enum 0), so answers
            // map CorrectAnswer->0, Distractor1->1, Distractor2->2. A question index of 0 would
            // give -1.
            return (int)_scrambledTexts[index].Vars["TextType"] - 1;
        }
        #endregion

        #region Properties
        public bool Visible
        {
            // Visibility is read from the question text only. The setter keeps all texts in step,
            // so this stands for the whole box.
            get { return _qaTexts[0].Visible; }
            set
            {
                foreach (IText text in _qaTexts)
                {
                    text.Visible = value;
                }

                if (HasVennDiagram)
                {
                    for (int i = 0; i < NUM_VENN_REGIONS; i++)
                    {
                        _vennTexts[i].Visible = value;
                        _vennHeadings[i].Visible = value;
                    }

                    // Showing the box re-runs region selection, which also makes the diagram
                    // parent visible again. Hiding only hides the parent, and the graphics under
                    // it go with it.
                    if (value)
                    {
                        _showCorrectRegions();
                    }
                    else
                    {
                        _vennParentSprite.Visible = false;
                    }
                }
            }
        }

        public bool HasVennDiagram
        {
            get { return _data.VennDiagramTexts != null; }
        }

        public QuaviTix.DynamicDataPOCOs.AnswerOnYourOwnQuestionData Data
        {
            get { return _data; }
        }
        #endregion

        #region Download Methods
        /// <summary>
        /// Must run before Initialize, which positions the graphics created here. Setting Visible
        /// to true on a venn box before both have run would fail on the null arrays.
        /// </summary>
        public void Download()
        {
            _setUpVennDiagramTexts();
            _downloadVennDiagram();
        }

        public void Initialize()
        {
            _initializeVennDiagram();
        }

        #endregion

        #region Flashing
        public void StartFlashingCorrect()
        {
            // Index 1 is always the CorrectAnswer in _qaTexts, which stays unscrambled, so this
            // flashes the right answer wherever it was placed.
            _qaTexts[1].StartFlashing();
        }
        public void StopFlashingCorrect()
        {
            _qaTexts[1].StopFlashing();
        }
        #endregion

        #region Highlight and Unhighlight
        public void HighlightQuestion()
        {
            // Scrambled slot 0 is always the question.
            _scrambledTexts[0].Highlight();
        }

        public void UnhighlightQuestion()
        {
            _scrambledTexts[0].Unhighlight();
        }

        /// <summary>
        /// The index is in display order: 1 to 3 for a) to c). 0 is the question.
        /// </summary>
        public void HighlightAnswer(int index)
        {
            _scrambledTexts[index].Highlight();
        }

        public void UnhighlightAnswer(int index)
        {
            _scrambledTexts[index].Unhighlight();
        }

        #endregion

        #region Turn On/Off Answer Buttons
        public void DisableAnswers()
        {
            for (int i = 0; i < _answerBoxes.Length; i++)
            {
                _answerBoxes[i].Disable();
            }
        }

        /// <summary>
        /// Answers that were grayed out earlier stay disabled, so a wrong pick cannot be chosen
        /// again.
        /// </summary>
        public void EnableNonGrayAnswers()
        {
            for (int i = 0; i < _answerBoxes.Length; i++)
            {
                if (!_answerBoxes[i].IsGrayed)
                {
                    _answerBoxes[i].Enable();
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the question and answer texts used to go in the top of the box
        /// </summary>
        private void _setUpQuestionAndAnswerTexts()
        {
            //create qa texts
            _qaTexts = new IText[] {
                _activity.InitializeText(_data.Question, QUESTION_TEXT_SIZE),
                _activity.InitializeText(_data.CorrectAnswer, ANSWER_TEXT_SIZE),
                _activity.InitializeText(_data.Distractor1, ANSWER_TEXT_SIZE),
                _activity.InitializeText(_data.Distractor2, ANSWER_TEXT_SIZE)
            };
            _qaTexts[(int)TextType.Question].Vars["TextType"] = TextType.Question;
            _qaTexts[(int)TextType.CorrectAnswer].Vars["TextType"] = TextType.CorrectAnswer;
            _qaTexts[(int)TextType.Distractor1].Vars["TextType"] = TextType.Distractor1;
            _qaTexts[(int)TextType.Distractor2].Vars["TextType"] = TextType.Distractor2;
            //scramble them so the question always is at the start, and the answers are random
            _scrambledTexts = new IText[4];
            _scrambledTexts[0] = _qaTexts[0];

            // Draws answer indices from [1, 4) with length 3, so the result is a permutation of
            // {1, 2, 3}, e.g. {3, 1, 2}. Index 0, the question, is never drawn.
            List<int> scrambleArray = _createScrambleArray(1, _qaTexts.Length, _qaTexts.Length - 1);
            for (int i = 1; i < _qaTexts.Length; i++)
            {
                _scrambledTexts[i] = _qaTexts[scrambleArray[i - 1]];
            }


            //set the text alphabetical labels. This must be done after scrambling.
            _scrambledTexts[1].SetText("a) " + _scrambledTexts[1].GetText());
            _scrambledTexts[2].SetText("b) " + _scrambledTexts[2].GetText());
            _scrambledTexts[3].SetText("c) " + _scrambledTexts[3].GetText());

            //prepare texts to highlight
            for (int i = 0; i < _qaTexts.Length; i++)
            {
                // With a diagram the texts are narrowed and made taller to leave room beside it.
                _scrambledTexts[i].Width = _data.VennDiagramTexts != null ? PARTIAL_QA_WIDTH : FULL_QA_WIDTH;
                _scrambledTexts[i].Height = _data.VennDiagramTexts != null ? ANSWER_TEXT_VENN_HEIGHT : ANSWER_TEXT_HEIGHT;
                _scrambledTexts[i].VerticalContentAlignment = VerticalContentAlignment.Center;
                _scrambledTexts[i].SetHighlightColor(HIGHLIGHT_COLOR);
            }

            //put everything in the right place
            _scrambledTexts[0].ChangeParentTo(_qaBox, false);
            // With a diagram the question shifts left by 41, so it starts at 24 instead of 65.
            _scrambledTexts[0].Location = HasVennDiagram ? QUESTION_TEXT_LOC.AddX(VENN_DIAGRAM_ANSWER_XOFFSET) : QUESTION_TEXT_LOC;
            for (int i = 1; i < _qaTexts.Length; i++)
            {
                // Answer i goes into button i-1, so button 0 holds a), button 1 holds b), and so
                // on. This needs at least three answer boxes.
                _scrambledTexts[i].ChangeParentTo(_answerBoxes[i - 1], false);
                _scrambledTexts[i].Location = ANSWER_TEXT_LOCATION;
            }
        }

        /// <summary>
        /// Creates the texts for the venn diagram
        /// </summary>
        private void _setUpVennDiagramTexts()
        {
            //create venn diagram texts
            if (_data.VennDiagramTexts != null)
            {
                // Texts must hold at least three entries, one per region, in left, both, right
                // order.
                _vennTexts = new IText[] {
                    _activity.InitializeText(_data.VennDiagramTexts.Texts[0], VENN_TEXT_SIZE, true, _vennParentSprite),
                    _activity.InitializeText(_data.VennDiagramTexts.Texts[1], VENN_TEXT_SIZE, true, _vennParentSprite),
                    _activity.InitializeText(_data.VennDiagramTexts.Texts[2], VENN_TEXT_SIZE, true, _vennParentSprite)
                };
                _vennHeadings = new IText[] {
                    _activity.InitializeText(_data.VennDiagramTexts.LeftHeading, HEADER_TEXT_SIZE, true, _vennParentSprite),
                    _activity.InitializeText("Both", HEADER_TEXT_SIZE, true, _vennParentSprite),
                    _activity.InitializeText(_data.VennDiagramTexts.RightHeading, HEADER_TEXT_SIZE, true, _vennParentSprite)
                };

                //position them
                for (int i = 0; i < NUM_VENN_REGIONS; i++)
                {
                    _vennTexts[i].Location = VENN_TEXT_LOCATIONS[i];
                    _vennTexts[i].ZIndex = TEXT_ZINDEX;
                    // NUM_VENN_REGIONS - 2 is index 1, the middle "Both" region, which is narrower
                    // than the two sides.
                    _vennTexts[i].Width = (i == NUM_VENN_REGIONS - 2) ? VENN_CENTER_TEXT_WIDTH : VENN_SIDE_TEXT_WIDTH;
                    _vennTexts[i].TextAlignment = TextAlignment.Center;

                    _vennHeadings[i].Location = VENN_HEAD_LOCATIONS[i];
                    _vennHeadings[i].ZIndex = TEXT_ZINDEX;
                    _vennHeadings[i].Width = HEADING_WIDTH;
                    _vennHeadings[i].TextAlignment = TextAlignment.Center;


                }
            }
        }

        /// <summary>
        /// Initializes the venn diagram graphics
        /// </summary>
        private void _downloadVennDiagram()
        {
            if (_data.VennDiagramTexts != null)
            {
                _vennGraphics = new IGraphic[3];
                _vennGraphics[0] = _activity.InitializeGraphic("venn_l", _vennParentSprite, false, true);
                _vennGraphics[1] = _activity.InitializeGraphic("venn_c", _vennParentSprite, false, true);
                _vennGraphics[2] = _activity.InitializeGraphic("venn_r", _vennParentSprite, false, true);

                _vennShadeGraphics = new IGraphic[3];
                _vennShadeGraphics[0] = _activity.InitializeGraphic("venn_l_shade", _vennParentSprite, false, true);
                _vennShadeGraphics[1] = _activity.InitializeGraphic("venn_c_shade", _vennParentSprite, false, true);
                _vennShadeGraphics[2] = _activity.InitializeGraphic("venn_r_shade", _vennParentSprite, false, true);
            }
        }

        /// <summary>
        /// positions and shows the correct venn diagram graphics
        /// </summary>
        private void _initializeVennDiagram()
        {
            if (_data.VennDiagramTexts != null)
            {
                //position graphics
                for (int i = 0; i < 3; i++)
                {
                    // Each shade graphic shares its plain graphic's location so that the two can
                    // swap in place.
                    _vennGraphics[i].Location = VENN_LOCATIONS[i];
                    _vennShadeGraphics[i].Location = VENN_LOCATIONS[i];
                }

                //choose and show correct graphics
                _showCorrectRegions();
            }
        }

        /// <summary>
        /// The index i where _vennShadeGraphics[i] shows instead of _vennGraphics[i]
        /// NOTE: This must be indexed from the viewer's perspective, NOT the code's index.
        /// That is [0, 1, 2] not [2, 1, 0]
        /// </summary>
        public int ShadedVennRegion { get; private set; }

        /// <summary>
        /// Determines which venn regions are visible
        /// </summary>
        private void _showCorrectRegions()
        {
            for (int i = 0; i < NUM_VENN_REGIONS; i++)
            {
                // An empty or null text shows the shaded graphic for that region instead of the
                // plain one. Exactly one of the pair is visible.
                _vennGraphics[i].Visible = !string.IsNullOrEmpty(_data.VennDiagramTexts.Texts[i]);
                _vennShadeGraphics[i].Visible = string.IsNullOrEmpty(_data.VennDiagramTexts.Texts[i]);

                if (_vennShadeGraphics[i].Visible)
                {
                    // If several regions are empty, the last empty index wins. If none is empty,
                    // the value keeps its previous value, which starts at -1.
                    ShadedVennRegion = i;
                }
            }

            _vennParentSprite.Visible = true;
        }

        /// <summary>
        /// Creates a list positive integers that are between min and max in the form {a, b, ...}. 
        /// The positive integers are not repeated and are of size length.
        /// </summary>
        /// <param name="min">The minimum number possible in the created scramble array(INCLUSIVE - INCLUDES min)</param>
        /// <param name="max">The maximum number possible in the created scramble array(NOT INCLUSIVE - not include max)</param>
        /// <param name="length">The length of the scrambled array</param>
        /// <returns>a list of ints of size length where all elements are unique</returns>
        private List<int> _createScrambleArray(int min, int max, int length)
        {
            // With max exclusive, there must be at least as many distinct values as the requested
            // length, or the retry loop below would never end.
            if (max - min < length)
                throw new ArgumentException("Min - max must be greater than or equal to length.");
            // A new Random is created on each call. Two calls close together can get the same seed
            // and therefore the same order.
            Random rnd = new Random();
            List<int> numbers = new List<int>();
            for (int i = 0; i < length; i++)
            {
                int number = rnd.Next(min, max);

                // Keeps redrawing until the number is new. The range is checked above, so a free
                // value always exists.
                while (numbers.Contains(number))
                {
                    number = rnd.Next(min, max);
                }
                numbers.Add(number);

            }
            return numbers;
        }
    }
}
