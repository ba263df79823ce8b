/*
 * Runs a state-driven activity in which each numbered state builds one interface component through
 * its injected factory and then exercises it. Each state method is a switch on
 * StateManager.Interaction. Its cases create the component, wait on its lookup or download through
 * StateManager.WaitFor, position and configure it, and finish with ShowLetsGo. Interaction numbers
 * without a case repeat. Components and counters live in fields because every interaction is a
 * separate call, and press handlers read the same fields later. Init merges several component
 * media sets into MediaSet first. The reward and drag-to-order states pause the state manager and
 * depend on OnMoveOnButton to resume them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using System.Diagnostics;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

#pragma warning disable 0108

namespace Imagine.Activities.ComponentTester
{
    /// <summary>
    /// Components are kept in private fields and exposed read-only to subclasses through the
    /// protected Test_ and test_ accessors declared next to each state.
    /// </summary>
    [AutomationActivityTest]
    public class ComponentTester : Activity {
        #region Constants
        /// <summary>
        /// Compared with StateManager.State in OnMoveOnButton, so it must match the number given to
        /// the reward state's StateAttribute.
        /// </summary>
        protected const int SpanishRewardScreen = 4;
        /// <summary>
        /// Long filler paragraph placed inside the scroll pane at font size 14, together with the
        /// second filler paragraph and two graphics.
        /// </summary>
        private const string loremipsum1 = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Etiam odio mauris, posuere eu viverra vitae, imperdiet vitae massa. Vestibulum tempus finibus porta. Sed euismod nisl sit amet quam molestie, quis fringilla erat eleifend. Nullam eu tellus auctor, hendrerit dolor sed, mattis dui. Mauris libero mi, cursus eu mollis at, venenatis quis elit. Quisque accumsan, ex nec fermentum sodales, turpis urna venenatis enim, a posuere neque erat eget magna. Maecenas sollicitudin porta ipsum, in interdum arcu hendrerit sed. Proin sit amet hendrerit sapien, at molestie nibh. Donec et volutpat mauris. Proin ac nunc in nulla euismod dignissim sed nec velit. Lorem ipsum dolor sit amet, consectetur adipiscing elit. Proin tristique fermentum lacinia. Cras dictum tortor et magna placerat, eu sagittis felis feugiat. Quisque imperdiet maximus bibendum. Phasellus lectus odio, imperdiet in metus vel, iaculis placerat erat. Suspendisse tempus bibendum risus, id euismod lorem condimentum id.";
        private const string loremipsum2 = "Sed non tellus at velit luctus porttitor. Praesent vitae neque at arcu efficitur efficitur sit amet cursus leo. Curabitur ante mi, pharetra pretium libero nec, sollicitudin suscipit ante. Vestibulum ante velit, lobortis sit amet libero et, placerat fermentum mi. Cras sit amet neque tellus. Quisque vehicula ex augue, vel facilisis justo ultrices non. Nunc mollis diam sed ornare accumsan. Sed suscipit semper nibh vitae rutrum. Etiam vitae tortor sed nibh consequat dapibus imperdiet tristique risus. Nunc tempor leo eget arcu auctor, quis molestie orci fringilla. Ut vestibulum lectus nec dolor posuere, in varius ipsum finibus.";
        /// <summary>
        /// Width given to the first scroll-pane graphic, much narrower than the 200-wide pane.
        /// </summary>
        private const double SMALL_GRAPHIC_WIDTH = 49;
        /// <summary>
        /// Width of the second scroll-pane graphic. It is reused as the 800 width of both
        /// background rectangles, the falling-items end point and the width the cloud is centred
        /// in.
        /// </summary>
        private const double LARGE_GRAPHIC_WIDTH = 800;
        /// <summary>
        /// Passed as both arguments to the scroll pane factory. It is also reused as the y position
        /// of the Show Next text.
        /// </summary>
        private const double SCROLL_PANE_WIDTH = 200;
        /// <summary>
        /// Horizontal offset for the first graphic added to the scroll pane. It is also used for
        /// both coordinates of the paragraph-with-boxes location.
        /// </summary>
        private const double GRAPHIC_X_OFFSET = 25;
        /// <summary>
        /// Duration passed to Start on both progress timers, one after the other.
        /// </summary>
        protected const int PROGRESSTIMERTIME = 10000;
        /// <summary>
        /// State numbers that match each state's StateAttribute. State 1 passes DataSet to
        /// GoToState to reach one of them.
        /// </summary>
        protected const int ParagraphWithBoxesState = 5;
        protected const int MultipleChoiceState = 6;
        protected const int SelectableTableState = 7;
        protected const int DragToOrderState = 8;
        protected const int FallingItemsComponentState = 9;
        /// <summary>
        /// Besides naming state 10, this value 10 is passed to both reward screens and the
        /// falling-items component. It is also the target count that ends each reward pass in
        /// OnMoveOnButton.
        /// </summary>
        protected const int MultipleCorrectState = 10;
        /// <summary>
        /// Besides naming state 11, this value is used in state 1 as an interaction number, 11.
        /// </summary>
        protected const int ResizableBoxState = 11;
        protected const int WordSplitterState = 12;
        protected const int TickerTapeVisualizerState = 13;
        protected const int AudioPlayerState = 14;
        protected const int BlurSliderState = 15;
        /// <summary>
        /// Also cast to BookOperations when the book is created in state 16.
        /// </summary>
        protected const int BookComponentState = 16;
        #endregion
        #region Data Types
        /// <summary>
        /// Each factory is assigned once in the constructor and used only by the state that builds
        /// its component.
        /// </summary>
        private IVerticalScrollPaneFactory _scrollFactory;
        private ISelectableTextFactory _selectableTextFactory;
        private IProgressTimerFactory _progressTimerFactory;
        private ISpanishRewardScreenFactory _spanishRewardScreenFactory;
        private IParagraphWithBoxesFactory _boxesFactory;
        private IMultipleChoiceFactory _multipleChoiceFactory;
        private IMediaSetFactory _mediaSetFactory;
        private ISelectableTableFactory _selectableTableFactory;
        private IDragToOrderFactory _dragToOrderFactory;
        private IFallingItemsComponentFactory _fallingItemsComponentFactory;
        private IMultipleCorrectFactory _multipleCorrectFactory;
        private IResizableBoxFactory _resizableBoxFactory;
        private IWordSplitterFactory _wordSplitterFactory;
        private ITickerTapeVisualizerFactory _tickerTapeVisualizerFactory;
        private IAudioPlayerFactory _audioPlayerFactory;
        private IBlurSliderFactory _blurSliderFactory;
        private IBookFactory _bookFactory;
        #endregion
        #region Fields
        /// <summary>
        /// Scroll pane and the two texts and two graphics placed in it during state 1.
        /// </summary>
        private IVerticalScrollPane _scroll;
        private IText _scrollTxt1, _scrollTxt2;
        private IGraphic _scrollGraphic1, _scrollGraphic2;
        /// <summary>
        /// Set from the pane's VisibleWidth once the pane is created.
        /// </summary>
        private double VISIBLE_PANE_WIDTH;
        /// <summary>
        /// Top-left position of the scroll pane, applied when it is made visible.
        /// </summary>
        private readonly Point PANE_LOC = new Point(100, 100);
        private ISelectableText _selText;
        /// <summary>
        /// Last answer reported by the multiple-choice AnswerSelected handler.
        /// </summary>
        private Answer _selectedAnswer;
        private IProgressTimer _verticalProgressTimer;
        private IProgressTimer _horizontalProgressTimer;
        private ISpanishRewardScreen _spanishRewardScreen;
        /// <summary>
        /// First reward pass count. It starts at 0 and is raised by one for each Accept press until
        /// it reaches 10.
        /// </summary>
        private int _spanishRewardNumCorrectPart1;
        /// <summary>
        /// Second reward pass count. It starts at 1 and OnMoveOnButton raises it by 3, so the exact
        /// value 10 can be reached.
        /// </summary>
        private int _spanishRewardNumCorrectPart2 = 1;
        /// <summary>
        /// Paragraph component whose boxes take words dropped by TextOnPressed.
        /// </summary>
        private IParagraphWithBoxes _pgraphWBoxes;
        private List<string> _answerStrings;
        /// <summary>
        /// Pressable answer words, built in the same order as _answerStrings.
        /// </summary>
        private List<IText> _answerList;
        private IRectangleSprite _bg;
        private IMultipleChoice _multipleChoice;
        /// <summary>
        /// Holds the pending factory result between the interaction that creates the multiple
        /// choice and the one that reads Value.
        /// </summary>
        private TaskWaitEvent<IMultipleChoice> _multipleChoiceWaitEvent;
        /// <summary>
        /// Answer sets for the multiple-choice questions. Each inner list has its correct answer
        /// first, and the list is picked by question index.
        /// </summary>
        private readonly List<List<Answer>> _answers = new List<List<Answer>>{
            new List<Answer>{
                new Answer(true, "a"),
                new Answer(false, "o"),
                new Answer(false, "i"),
            },
            new List<Answer>{
                new Answer(true, "band"),
                new Answer(false, "rake"),
                new Answer(false, "gate"),
                new Answer(false, "face"),
            },
            new List<Answer>{
                new Answer(true, "skate"),
                new Answer(false, "park"),
                new Answer(false, "said"),
                new Answer(false, "want"),
            },
            new List<Answer>{
                new Answer(true, "pill"),
                new Answer(false, "pile"),
                new Answer(false, "ride"),
                new Answer(false, "ice"),
            },
        };
        /// <summary>
        /// Index of the current multiple-choice question. Interaction 15 raises it before looping
        /// back to interaction 0.
        /// </summary>
        protected int _currentQuestionNumber = 0;
        /// <summary>
        /// Total number of multiple-choice questions, computed in interaction 4 as dataset
        /// questions plus plain questions.
        /// </summary>
        private int _questionsTotal;
        private IMediaSet _mediaSet;
        /// <summary>
        /// Part names passed to ShowQuestionPart. They equal the keys of the per-dataset question
        /// dictionaries, in the same order.
        /// </summary>
        private readonly List<string> _questionNames = new List<string> { "Question1", "Question2", "Question3", "Question4" };
        /// <summary>
        /// True when the current question was built from a question-part dictionary. Interaction 14
        /// then shows the named part before playing media.
        /// </summary>
        private bool _usingQuestionParts;
        /// <summary>
        /// Declared for an animation handle.
        /// </summary>
        private IAnimation _animation42;
        /// <summary>
        /// Shared by the multiple-choice, word splitter and ticker tape states. Records are only
        /// appended, so each AddMediaRecords call passes everything gathered by earlier states as
        /// well.
        /// </summary>
        private readonly List<MediaRecord> _mediaRecords = new List<MediaRecord>();
        private ISelectableTable _selectableTable;
        /// <summary>
        /// Four row labels. The last is long, which tests layout with wide labels.
        /// </summary>
        private readonly List<string> _rowLabels = new List<string> { "was happy", "was sad", "went running", "what if I have a really long one?" };
        /// <summary>
        /// Two column labels, giving a four-by-two table together with the rows.
        /// </summary>
        private readonly List<string> _columnLabels = new List<string> { "before", "after" };
        /// <summary>
        /// Eight entries, one per cell of the 4 rows by 2 columns table. Keep the count equal to
        /// rows times columns whenever a label list changes.
        /// </summary>
        private readonly List<bool> _correctAnswers = new List<bool> { true, true, true, true, false, false, false, false };
        /// <summary>
        /// Top-left position passed to the selectable table factory.
        /// </summary>
        private readonly Point _tableLocation = new Point(100, 100);
        /// <summary>
        /// Graphic used as the table's submit button. SubmitButtonOnPressed handles its presses.
        /// </summary>
        private IGraphic _submitButton;
        /// <summary>
        /// Number of submit presses so far. It chooses between feedback and showing the correct
        /// answers.
        /// </summary>
        private int _submitButtonCounter;
        private IDragToOrder _dragToOrder;
        private IFallingItemsComponent _fallingItems;
        /// <summary>
        /// Reused by the multiple-choice, falling-items and word splitter states. Each state
        /// overwrites it before reading its Value.
        /// </summary>
        private TaskWaitEvent<IMediaSet> _mediaSetWaitEvent;
        private TaskWaitEvent<ISelectableTable> _selectableTableWaitEvent;
        private IMultipleCorrect _multipleCorrect;
        /// <summary>
        /// Beige background behind the multiple-correct state.
        /// </summary>
        private IRectangleSprite _bgRect;
        /// <summary>
        /// The four text buttons of the multiple-correct state, positioned and wired in its
        /// interaction 3.
        /// </summary>
        private IText _showTxt;
        private IText _playTxt;
        private IText _gradeTxt;
        private IText _resetTxt;
        /// <summary>
        /// Position in the Text, Graphic, Animation cycle that ShowTxtOnPressed steps through,
        /// always 0, 1 or 2 between presses.
        /// </summary>
        private int _qnum;
        /// <summary>
        /// Lookups for the two media sets that the multiple-correct state waits on together.
        /// </summary>
        private TaskWaitEvent<IMediaSet> _veMediaWaitEvent;
        private TaskWaitEvent<IMediaSet> _wmmMediaWaitEvent;
        private TaskWaitEvent<IMultipleCorrect> _multipleCorrectWaitEvent;
        private IResizableBox _resizableBox;
        private readonly Point _boxLocation = new Point(100, 100);
        /// <summary>
        /// Number of completed presses on the resizable box. Its parity decides gray or ungray.
        /// </summary>
        private int pressedCounter = 0;
        private TaskWaitEvent<IResizableBox> _resizableBoxWaitEvent;
        private IWordSplitter _wordSplitter;
        /// <summary>
        /// Word shown by the word splitter. Its split index below is counted in characters from its
        /// start.
        /// </summary>
        private const string _wordToSplit = "tugboat";
        /// <summary>
        /// Character index at which the separator counts as correct, between "tug" and "boat".
        /// </summary>
        private const int _correctSplitIndex = 3;
        private TaskWaitEvent<IWordSplitter> _wordSplitterWaitEvent;

        /// <summary>
        /// Ticker tape state pieces: the visualizer, the sentence text, the cloud graphic it sits
        /// on, and the audio sequence it follows.
        /// </summary>
        private ITickerTapeVisualizer _tickerTapeVisualizer;
        private IText _sentenceText;
        private IGraphic _cloudGraphic;
        private AudioSequence _sentenceAudioSequence;
        /// <summary>
        /// Sentence shown in the cloud and paired with the Q2SentenceAudio clip.
        /// </summary>
        private const string _sentence = "The lion didn't see the net in the overgrown grass.";
        private TaskWaitEvent<ITickerTapeVisualizer> _tickerTapeVisualizerWaitEvent;
        /// <summary>
        /// Two audio players built from the same graphics but different audio names.
        /// </summary>
        private IAudioPlayer _audioPlayer1;
        private IAudioPlayer _audioPlayer2;
        private IBlurSlider _blurSlider;
        /// <summary>
        /// Book built in state 16. test_book exposes it through IBookForTest.
        /// </summary>
        private IBook _book;
        private bool _hasPageTurned;
        #endregion

        /// <summary>
        /// Only stores the factories. Every component is created later, during the interaction that
        /// needs it.
        /// </summary>
        public ComponentTester(ActivityDependencies dependencies, IVerticalScrollPaneFactory scrollFactory, ISelectableTextFactory selectableTextFactory, IProgressTimerFactory progressTimerFactory, ISpanishRewardScreenFactory spanishRewardScreenFactory, IParagraphWithBoxesFactory boxesFactory, IMultipleChoiceFactory multipleChoiceFactory, IMediaSetFactory mediaSetFactory, ISelectableTableFactory selectableTableFactory, IDragToOrderFactory dragToOrderFactory, IFallingItemsComponentFactory fallingItemsComponentFactory, IMultipleCorrectFactory multipleCorrectFactory, IResizableBoxFactory resizableBoxFactory, IWordSplitterFactory wordSplitterFactory, ITickerTapeVisualizerFactory tickerTapeVisualizerFactory, IAudioPlayerFactory audioPlayerFactory, IGameKeyboardComponentFactory gameKeyboardComponentFactory, IBlurSliderFactory blurSliderFactory, IBookFactory bookFactory) : base(dependencies) {
            _scrollFactory = scrollFactory;
            _selectableTextFactory = selectableTextFactory;
            _progressTimerFactory = progressTimerFactory;
            _spanishRewardScreenFactory = spanishRewardScreenFactory;
            _boxesFactory = boxesFactory;
            _multipleChoiceFactory = multipleChoiceFactory;
            _mediaSetFactory = mediaSetFactory;
            _selectableTableFactory = selectableTableFactory;
            _dragToOrderFactory = dragToOrderFactory;
            _fallingItemsComponentFactory = fallingItemsComponentFactory;
            _multipleCorrectFactory = multipleCorrectFactory;
            _resizableBoxFactory = resizableBoxFactory;
            _wordSplitterFactory = wordSplitterFactory;
            _tickerTapeVisualizerFactory = tickerTapeVisualizerFactory;
            _audioPlayerFactory = audioPlayerFactory;
            _blurSliderFactory = blurSliderFactory;
            _bookFactory = bookFactory;
        }

	    /// <summary>
	    /// Runs before the first state. Each merge is handed to StateManager.WaitFor, so the state
	    /// manager waits on it.
	    /// </summary>
	    protected override void Init()
	    {
	        // Media for these components is merged in before any state runs, because later states
	        // look it up by name from MediaSet.
	        StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ProgressTimer"));
	        StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SpanishRewardScreen"));
	        StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_SelectableTable"));
	        StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_MultipleChoice"));
	        StateManager.WaitFor(AddMediaFromAnotherMediaSet("Component_ResizableBox"));
        }

		/// <summary>
		/// Protected read-only views of private fields and constants, so a subclass can inspect
		/// component state without changing it.
		/// </summary>
		protected IGraphic Test_scrollGraphic1 { get { return _scrollGraphic1; } }
		protected IGraphic Test_scrollGraphic2 { get { return _scrollGraphic2; } }
		protected double Test_SMALL_GRAPHIC_WIDTH { get { return SMALL_GRAPHIC_WIDTH; } }
		protected double Test_LARGE_GRAPHIC_WIDTH { get { return LARGE_GRAPHIC_WIDTH; } }
		protected double Test_SCROLL_PANE_WIDTH { get { return SCROLL_PANE_WIDTH; } }
		protected IVerticalScrollPane Test_scroll { get { return _scroll; } }
		protected ISelectableText Test_selText { get { return _selText; } }
		protected IParagraphWithBoxes Test_pgraphWBoxes { get { return _pgraphWBoxes; } }
		protected List<string> Test_answerStrings { get { return _answerStrings; } }
		protected List<IText> Test_answerList { get { return _answerList; } }
		protected IRectangleSprite Test_bg { get { return _bg; } }
		protected Answer Test_selectedAnswer { get { return _selectedAnswer; } }
		protected IMultipleCorrect Test_multileCorrect { get { return _multipleCorrect; } }
		protected IRectangleSprite Test_bgRect { get { return _bgRect; } }
		protected IText Test_showTxt { get { return _showTxt; } }
		protected IText Test_playTxt { get { return _playTxt; } }
		protected IText Test_gradeTxt { get { return _gradeTxt; } }
		protected IText Test_resetTxt { get { return _resetTxt; } }
		protected int Test_qnum { get { return _qnum; } }
		protected IBlurSlider Test_blurSlider { get { return _blurSlider; } }

		// Vertical Scroll
		[StateAttribute(1)]
		public void State1_VerticalScroll() {
			// Interaction 0 does nothing. Interaction 1 routes to another state or to this state's
			// own setup at 11, so cases 2 to 10 are not reached from here.
			switch(StateManager.Interaction) {
				case 1:
					// A DataSet above 1 jumps straight to the state with that number. This lets
					// one component be tested on its own. Otherwise the run starts at the
					// resizable box interaction, 11.
					if(DataSet > 1) {
						// For example, DataSet 8 moves straight to the drag-to-order state.
						StateManager.GoToState(DataSet);
					}
					else {
						// ResizableBoxState is used only for its value 11 here. GoToInteraction
						// lands on case 11 below, which builds the scroll pane, so this path does
						// not leave state 1.
						StateManager.GoToInteraction(ResizableBoxState);
					}
					break;
				case 11:
					// Makes a square 200 by 200 pane and prepares its content: two filler texts at
					// font size 14, plus the small and large graphics.
					_scroll = _scrollFactory.Create(SCROLL_PANE_WIDTH, SCROLL_PANE_WIDTH);
					_scrollTxt1 = InitializeText(loremipsum1, 14);
					_scrollTxt2 = InitializeText(loremipsum2, 14);
					_scrollGraphic1 = InitializeGraphic("VSP_graphicSmall");
					_scrollGraphic2 = InitializeGraphic("VSP_graphicLarge");
					// Reads the pane's own visible width right after creation.
					VISIBLE_PANE_WIDTH = _scroll.VisibleWidth;
					break;
				case 12:
					// Shows the pane and its items and sets the graphic widths before anything is
					// added to the pane in interaction 14.
					_scroll.Location = PANE_LOC;
					_scroll.Visible = true;
					_scrollTxt1.Visible = true;
					_scrollTxt1.Visible = true;
					_scrollTxt2.Visible = true;
					_scrollTxt2.Visible = true;
					_scrollGraphic1.Visible = true;
					_scrollGraphic2.Visible = true;
					_scroll.MaskColor = Colors.Black;
					// Widths of 49 and 800 give one graphic that fits in the 200-wide pane and one
					// far wider than it.
					_scrollGraphic1.Width = SMALL_GRAPHIC_WIDTH;
					_scrollGraphic2.Width = LARGE_GRAPHIC_WIDTH;
					break;
				case 14:
					// Items are added in order: text, small graphic shifted 25 to the right, text,
					// then large graphic.
					_scroll.AddItem(_scrollTxt1);
					_scroll.AddItem(_scrollGraphic1, GRAPHIC_X_OFFSET, 0);
					_scroll.AddItem(_scrollTxt2);
					_scroll.AddItem(_scrollGraphic2);
					break;
				case 16:
					// Opens input for 15000. Interaction 17 then ends the state through
					// ShowLetsGo.
					EnableUserInput(15000);
					break;
				case 17:
					ShowLetsGo();
					break;
				// These interactions do nothing on purpose. Any number not listed falls to the
				// default case and repeats.
				case 0:
				case 13:
				case 15:
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}

		}
		// Selectable Text
        [StateAttribute(2)]
		public void State2_SelectableText() {
			switch (StateManager.Interaction) {
				case 0:
					// Replaces _scrollGraphic1 with a stub graphic, so Test_scrollGraphic1 returns
					// the stub from this state on.
					_scrollGraphic1 = InitializeGraphic("graphicStub");
					break;
				case 1:
					// The sentence whose words "fox" and "dogs" are registered as choices in
					// interaction 3.
					_selText = _selectableTextFactory.Create("The quick brown fox jumped over the lazy dogs.");
					break;
				case 2:
					// Colour, highlight, position and a 400 width are set before the choices are
					// added and the text is enabled.
					_selText.Visible = true;
					_selText.TextColor = Colors.White;
					_selText.HighlightColor = Colors.Blue;
					_selText.Location = Point.Origin;
					_selText.Width = 400;
					break;
				case 3:
					// Both choices use the same second argument, 1.
					_selText.AddChoice("fox", 1);
					_selText.AddChoice("dogs", 1);
					break;
                case 4:
                    // The selectable text is enabled before user input opens, so presses reach it.
                    _selText.Enable();
                    EnableUserInput(15000);
                    break;
                case 5:
                    ShowLetsGo();
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
        // ProgressTimer
        protected IProgressTimer test_verticalProgressTimer { get { return _verticalProgressTimer; } }
        protected IProgressTimer test_horizontalProgressTimer { get { return _horizontalProgressTimer; } }
        [StateAttribute(3)]
	    public void State3_ProgressTimer()
	    {
	        switch (StateManager.Interaction)
	        {
	            case 0:
	                // The two timers differ only in the boolean. The one made with true is stored
	                // as the vertical timer.
	                _verticalProgressTimer = _progressTimerFactory.Create(MediaSet, true);
	                _horizontalProgressTimer = _progressTimerFactory.Create(MediaSet, false);
                    break;
                case 1:
                    // Each timer downloads in its own interaction. The second download starts only
                    // after the first has been waited on.
                    StateManager.WaitFor(_verticalProgressTimer.Download());
                    break;
                case 2:
                    StateManager.WaitFor(_horizontalProgressTimer.Download());
                    break;
                case 3:
                    // Location is called as a method here, with the two timers placed at (100,
                    // 100) and (300, 300).
                    _verticalProgressTimer.Location(new Point(100, 100));
                    _horizontalProgressTimer.Location(new Point(300, 300));
                    break;
                case 4:
                    // The vertical timer's full run is waited on before the horizontal timer
                    // starts flashing and then runs.
                    StateManager.WaitFor(_verticalProgressTimer.Start(PROGRESSTIMERTIME));
                    break;
                case 5:
                    _horizontalProgressTimer.StartFlashing();
                    break;
                case 6:
                    StateManager.WaitFor(_horizontalProgressTimer.Start(PROGRESSTIMERTIME));
                    break;
                case 7:
                    ShowLetsGo();
                    break;
                default:
	                StateManager.RepeatInteraction();
	                break;
	        }
        }
        // Spanish Reward
        protected int test_spanishRewardNumCorrectPart1 { get { return _spanishRewardNumCorrectPart1; } }
        protected int test_spanishRewardNumCorrectPart2 { get { return _spanishRewardNumCorrectPart2; } }
        protected ISpanishRewardScreen test_spanishRewardScreen { get { return _spanishRewardScreen; } }
        [StateAttribute(4)]
        public void State4_SpanishRewardScreen() {
            // Interactions 0 to 2 form the first reward pass and 3 to 5 the second. OnMoveOnButton
            // sends control back to 0 or 3 with a larger count, or on to 6 once both counts reach
            // 10.
            switch (StateManager.Interaction) {
                case 0:
                    EnableUserInput(15000);
                    // The extra true argument is passed only on the first pass. The second pass
                    // leaves it out.
                    _spanishRewardScreen = _spanishRewardScreenFactory.Create(MediaSet, _spanishRewardNumCorrectPart1, MultipleCorrectState, true);
                    // The reward screen is downloaded before interaction 1 shows it.
                    StateManager.WaitFor(_spanishRewardScreen.Download());
                    break;
                case 1:
                    // Shows the screen and waits for its audio to finish before interaction 2
                    // disposes it.
                    _spanishRewardScreen.Show();
                    StateManager.WaitFor(AudioManager.Play(_spanishRewardScreen.PlayAudio()));
                    break;
                case 2:
                    // After the reward, the Accept button and nav bar are hidden, and the state
                    // pauses until OnMoveOnButton resumes it at the next step.
                    _spanishRewardScreen.Dispose();
                    //  This prevents the user from navigating with the navbar/arrow keys away from
                    //  the reward screen.
                    NavBar.EnableButton(NavBarButton.Accept, false);
                    NavBar.LegacyShow(false, false);
                    //  Resumes the reward at the next column and row, if they finish a column without
                    //  answering all questions, the rewards will light up until it goes back to the state
                    //  with the multiple choice. There will still be two more phases of reward screens.
                    StateManager.Pause();
                    break;
                case 3:
                    // A new screen is built for each pass with the current part 2 count. The
                    // screen from the previous pass was already disposed.
                    _spanishRewardScreen = _spanishRewardScreenFactory.Create(MediaSet, _spanishRewardNumCorrectPart2, MultipleCorrectState);
                    StateManager.WaitFor(_spanishRewardScreen.Download());
                    break;
                case 4:
                    _spanishRewardScreen.Show();
                    // The wait on the audio keeps the second-pass screen visible until its audio
                    // ends.
                    StateManager.WaitFor(AudioManager.Play(_spanishRewardScreen.PlayAudio()));
                    break;
                case 5:
                    _spanishRewardScreen.Dispose();
                    //  This prevents the user from navigating with the navbar/arrow keys away from
                    //  the reward screen.
                    NavBar.EnableButton(NavBarButton.Accept, false);
                    NavBar.LegacyShow(false, false);
                    //  Resumes the reward at the next column and row, if they finish a column without
                    //  answering all questions, the rewards will light up until it goes back to the state
                    //  with the multiple choice. There will still be two more phases of reward screens.
                    StateManager.Pause();
                    break;
                case 6:
					// This puts back the Accept button that the reward passes turned off.
					NavBar.DisableButton(NavBarButton.Accept, true);
                    // Ends the reward state once both passes have reached 10.
                    ShowLetsGo();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
		// Paragraph With Boxes
		[StateAttribute(5)]
		public void State5_ParagraphWithBoxes() {
			switch(StateManager.Interaction) {
				case 0:
					_scrollGraphic1 = InitializeGraphic("graphicStub");

					// The verse has six underscore blanks, one for each answer word below.
					string text = @"I am the very model of a _ Major-General,
						I've information vegetable, animal, and _,
						I know the kings of England, and I quote the fights historical
						From Marathon to Waterloo, in order categorical;
						I'm very well _, too, with matters mathematical,
						I understand equations, both the simple and quadratical,
						About binomial theorem I'm _ with a lot o' news,
						With many cheerful facts about the square of the hypotenuse.
						I'm very good at integral and _ calculus;
						I know the scientific names of beings animalculous:
						In short, in matters _, animal, and mineral,
						I am the very model of a modern Major-General.";
					// Six answer words, one per blank. Each becomes a pressable text in
					// interaction 1.
					_answerStrings = new List<string> {"modern", "mineral", "acquainted", "teeming", "differential", "vegetable"};
					EnableUserInput(15000);
					// Input is opened before the paragraph is built. The paragraph gets the text,
					// font size 22, two 600 dimensions and the answer list.
					_pgraphWBoxes = _boxesFactory.Create(text, 22, 600, 600, _answerStrings);
					_answerList = new List<IText>();
					// White 800 by 600 background at ZIndex 1. The paragraph and the answer words
					// use ZIndex 2, so they draw above it.
					_bg = InitializeRectangleSprite(new Rect(0, 0, LARGE_GRAPHIC_WIDTH, 600));
					_bg.SetColor(Colors.White);
					_bg.ZIndex = 1;
					break;
				case 1:
					foreach(string answer in _answerStrings) {
						// Texts are built in list order, so list position i later sets each word's
						// y position.
						_answerList.Add(InitializeText(answer, 22));
					}
					_pgraphWBoxes.Location = new Point(GRAPHIC_X_OFFSET, GRAPHIC_X_OFFSET);
					_pgraphWBoxes.ZIndex = 2;
					break;
				case 2:
					for(int i = 0; i < _answerList.Count; i++) {
						IText ansText = _answerList[i];
						ansText.ZIndex = 2;
						// Answer words sit in one column at x = 625. They are stacked 25 apart
						// starting at y = 25, so the sixth word is at y = 150.
						ansText.X = 25 * 25; // x = 625
						ansText.Y = i * 25 + 25;
						// Every answer word shares one handler, which reads the word back from the
						// sender.
						ansText.Pressed += TextOnPressed;
						ansText.Enable();
					}
					break;
				case 3:
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Pressing an answer word drops its text into whichever box is selected in the paragraph.
		/// The sender is checked because only IText senders carry a word.
		/// </summary>
		private void TextOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			IText text = sender as IText;
			if (text == null)
			{
				return;
			}
			// Passes the pressed word's own text, so the same word can be dropped again on another
			// selected box.
			_pgraphWBoxes.DropWordOnSelectedBox(text.GetText());
		}

		protected IMultipleChoice test_multipleChoice { get { return _multipleChoice; } }
		// Multiple Choice
		[StateAttribute(6)]
		public void MultipleChoice() {
			switch (StateManager.Interaction) { //qa
				case 0:
					// Interactions 0 to 3 run again for every question, because interaction 15
					// loops back to 0. The lookups and merges repeat each time.
					_mediaSetWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("VowelExplorer", 6));
					StateManager.WaitFor(_mediaSetWaitEvent);
					break;
				case 1:
					_mediaSet = _mediaSetWaitEvent.Value;
					// These records are kept from the VowelExplorer set before the shared wait
					// event is reused for the WordMaze lookup.
					var animationRecord = _mediaSet.Animations["Instruct42s"];
					_mediaRecords.Add(animationRecord);
					animationRecord = _mediaSet.Animations["Instruct2s"];
					_mediaRecords.Add(animationRecord);
					var graphicRecord = _mediaSet.Graphics["DummyGraphic"];
					_mediaRecords.Add(graphicRecord);
					break;
				case 2:
					// Reuses _mediaSetWaitEvent. This is possible because interaction 1 has
					// already read the VowelExplorer value.
					_mediaSetWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("WordMaze", 1));
					StateManager.WaitFor(_mediaSetWaitEvent);
					break;
				case 3:
					_mediaSet = _mediaSetWaitEvent.Value;
					_mediaRecords.Add(_mediaSet.Graphics["Sentence_Panel1"]);
					_mediaRecords.Add(_mediaSet.Graphics["Sentence_Panel2"]);
					_mediaRecords.Add(_mediaSet.Graphics["TargetSentenceGraphic1"]);
					// Merges the gathered records into the activity's MediaSet, which both
					// MultChoiceData variants below receive. Names such as Sentence_Panel1 are
					// then found there.
					MediaSet.AddMediaRecords(_mediaRecords);
					break;
				case 4:
					// Both lists are rebuilt on every pass through this interaction. Only the
					// current question number decides which entry is used.
					var questionDataSets = new List<Dictionary<string, Question>>{
						new Dictionary<string, Question>{{"Question1", new Question("question1")}},
						new Dictionary<string, Question>{{"Question2", new Question(null, null, "DummyGraphic")}},
						new Dictionary<string, Question>{{"Question3", new Question(null, null, null, null, "Instruct2s")}},
					};
					var question = new List<Question> {
                        new Question("question1"),
                        new Question(null, null, "TargetSentenceGraphic1"),
                        new Question(null, null, null, null, "Instruct2s"),
                    };
					// There are 3 per-dataset questions plus 3 plain questions, so 6 in all.
					// Interaction 15 loops back to 0 until _currentQuestionNumber reaches this
					// total.
					_questionsTotal = questionDataSets.Count + question.Count;
					// Question numbers below the dataset count use the question-part form. Later
					// numbers are moved down by the dataset count, so numbers 3 to 5 map to
					// indices 0 to 2 of the plain list. The same moved-down index also chooses the
					// answer set.
					if(_currentQuestionNumber < questionDataSets.Count) {
					    _multipleChoiceWaitEvent = _multipleChoiceFactory.Create(new MultChoiceData(
					                    questionDataSets[_currentQuestionNumber], _answers[_currentQuestionNumber])
					    {
					        MediaSet = MediaSet,
					        QuestionBoxName = "Sentence_Panel2",
					        AnswerBoxName = "Sentence_Panel1",
					    });
						_usingQuestionParts = true;
					}
					else {
					    // For example, question number 4 gives index 1. The TargetSentenceGraphic1
					    // question is then paired with the band, rake, gate and face answers.
					    var index = _currentQuestionNumber - questionDataSets.Count;
						_multipleChoiceWaitEvent = _multipleChoiceFactory.Create(new MultChoiceData(
						            question[index], _answers[index])
						{
						    MediaSet = MediaSet,
						    QuestionBoxName = "QuestionBox",
						    AnswerBoxName = "AnswerBox",
						});
						_usingQuestionParts = false;
					}
					StateManager.WaitFor(_multipleChoiceWaitEvent);
					break;
				case 5:
					// Takes the built component from the wait event and downloads its media before
					// any layout is done.
					_multipleChoice = _multipleChoiceWaitEvent.Value;
					StateManager.WaitFor(_multipleChoice.Download());
					break;
				case 6:
					// Placement, a single row and font size 40 are set first, because interaction
					// 7 lays out with these values.
					_multipleChoice.QuestionAreaLocation = Point.Origin;
					_multipleChoice.AnswerAreaLocation = new Point(0, 150);
					_multipleChoice.Rows = 1;
					_multipleChoice.TextFontSize = 40;
					break;
				case 7:
					_multipleChoice.LayoutQuestionAndAnswers();
					_multipleChoice.Show();
					// A new handler is attached to each new component. Each question's instance is
					// disposed in interaction 15.
					_multipleChoice.AnswerSelected += ((object sender, AnswerSelectedEventArgs args) => { _selectedAnswer = args.AnswerSelected; });
					break;
				case 8:
					// Empty interaction, so the shown layout stays as it is for one step.
					break;
                case 9:
					// Interactions 9 to 13 switch orientation and rows, hide each area, and then
					// show the component again.
					_multipleChoice.Orientation = Orientation.Vertical;
					break;
				case 10:
					_multipleChoice.Orientation = Orientation.Horizontal;
					_multipleChoice.Rows = 2;
					break;
				case 11:
					_multipleChoice.HideAnswerArea();
					break;
				case 12:
					_multipleChoice.HideQuestionArea();
					break;
				case 13:
					_multipleChoice.Show();
					break;
				case 14:
					if (_usingQuestionParts) {
                        // _questionNames and _answers are indexed by _currentQuestionNumber. That
                        // stays in range only because the question-part form is used for numbers 0
                        // to 2.
                        _multipleChoice.ShowQuestionPart(_questionNames[_currentQuestionNumber]);
                    }
                    // Media for the question is played and waited on before interaction 15 moves
                    // to the next question.
                    StateManager.WaitFor(_multipleChoice.PlayQuestionMedia());
                    break;
				case 15:
					// The number is raised before the jump, so the next pass through interaction 4
					// builds the following question. After question 5 it reaches 6 and ends the
					// loop.
					_currentQuestionNumber++;
					_multipleChoice.Dispose();
					// Interaction 19 is the end step. Any number from 16 to 18 would repeat under
					// the default case.
					StateManager.GoToInteraction(_currentQuestionNumber >= _questionsTotal ? 19 : 0);
					break;
                case 19:
                    ShowLetsGo();
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		// Selectable Table
		protected ISelectableTable test_selectableTable { get { return _selectableTable; } }
		protected IGraphic test_submitButton { get { return _submitButton; } }

		[StateAttribute(7)]
		public void SelectableTable() {
			switch(StateManager.Interaction) {
				case 0:
					_submitButton = InitializeGraphic("CorrectMark");
					// The table is built at _tableLocation from the row and column labels and the
					// values 150, 65 and 24, then downloaded in interaction 1.
					_selectableTableWaitEvent = _selectableTableFactory.Create(_tableLocation, _rowLabels, _columnLabels, 150, 65, 24);
					StateManager.WaitFor(_selectableTableWaitEvent);
					break;
				case 1:
					_selectableTable = _selectableTableWaitEvent.Value;
					StateManager.WaitFor(_selectableTable.Download());
					break;
				case 2:
					// Cells are laid out before they are made selectable. The submit graphic is
					// then sized to 50 by 50, placed at (50, 500) and wired to its handler.
					_selectableTable.LayoutCells();
					_selectableTable.EnableSelectableCells();
					_submitButton.Resize(50, 50);
					_submitButton.Location = new Point(50, 500);
					_submitButton.Pressed += SubmitButtonOnPressed;
					_submitButton.Enable();
                    EnableUserInput(15000);
					break;
                case 3:
                    ShowLetsGo();
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void SubmitButtonOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// The first two presses show feedback only, at counter 0 and 1. From the third press
			// on, the correct answers are shown and the cells are locked.
			if (_submitButtonCounter < 2) {
				_selectableTable.ShowAnswerFeedback(_correctAnswers);
			}
			else {
				_selectableTable.ShowCorrectAnswers(_correctAnswers);
				_selectableTable.DisableSelectableCells();
			}
			// The counter rises after the branch. Every press after the third therefore shows the
			// correct answers and disables the cells again.
			_submitButtonCounter++;
		}

		// Drag To Order
		public bool test_MoveNext { get; set; }
		public bool test_setAutomation { get; set; }

		protected IDragToOrder test_dragToOrder { get { return _dragToOrder; } }
		[StateAttribute(8)]
		public void DragToOrder() {
			switch(StateManager.Interaction) {
				case 0:
					// The order numbers give the correct sequence Hello (0), There (1), How (2),
					// Are (3), You (4). The items are listed here out of that order.
					_dragToOrder = _dragToOrderFactory.CreateWithMediaset(MediaSet, "CorrectMark", "IncorectMark", new List<StringOrderPair> {
						new StringOrderPair("You", 4),
						new StringOrderPair("Hello", 0),
						new StringOrderPair("How", 2),
						new StringOrderPair("There", 1),
						new StringOrderPair("Are", 3)
					}, new Point(50, 50), width: 150, fontSize: 24, fontFamily: FontFamily.Marker);
					break;
				case 1:
					// Download comes before Layout, which runs in interaction 2.
					StateManager.WaitFor(_dragToOrder.Download());
					break;
				case 2:
					_dragToOrder.Layout();
					EnableUserInput(15000);
					break;
				case 3:
					// The Accept button is disabled and the nav bar hidden before either branch
					// runs, so both automated and manual runs start without them.
					NavBar.EnableButton(NavBarButton.Accept, false);
					NavBar.LegacyShow(false, false);
					// With automation set, the step repeats until a test sets test_MoveNext. It
					// then moves on once and clears the flag. Without automation it pauses for the
					// next button.
					if (test_setAutomation)
					{
						if (test_MoveNext)
						{
							StateManager.GoToNextInteraction();
							test_MoveNext = false;
						}
						else
						{
							StateManager.RepeatInteraction();
						}
					}
					else
					{
						NavBar.EnableButton(NavBarButton.Accept, false);
						NavBar.LegacyShow(false, false);
						StateManager.Pause();
					}
					break;
				case 4:
					// RepeatInteraction reruns this whole case. Shuffle is therefore called again
					// on each repeat until test_MoveNext is set.
					_dragToOrder.Shuffle();
					if (test_setAutomation)
					{
						if (test_MoveNext)
						{
							StateManager.GoToNextInteraction();
							test_MoveNext = false;
						}
						else
						{
							StateManager.RepeatInteraction();
						}
					}
					else
					{
						NavBar.EnableButton(NavBarButton.Accept, false);
						NavBar.LegacyShow(false, false);
						StateManager.Pause();
					}
					break;
				case 5:
					// Checks the current order with a single true argument. Interaction 6 repeats
					// the check with a second false argument.
					_dragToOrder.CheckAnswers(true);
					if (test_setAutomation)
					{
						if (test_MoveNext)
						{
							StateManager.GoToNextInteraction();
							test_MoveNext = false;
						}
						else
						{
							StateManager.RepeatInteraction();
						}
					}
					else
					{
						NavBar.EnableButton(NavBarButton.Accept, false);
						NavBar.LegacyShow(false, false);
						StateManager.Pause();
					}
					break;
				case 6:
					_dragToOrder.CheckAnswers(true, false);
					if (test_setAutomation)
					{
						if (test_MoveNext)
						{
							StateManager.GoToNextInteraction();
							test_MoveNext = false;
						}
						else
						{
							StateManager.RepeatInteraction();
						}
					}
					else
					{
						NavBar.EnableButton(NavBarButton.Accept, false);
						NavBar.LegacyShow(false, false);
						StateManager.Pause();
					}
					break;
				case 7:
					// Places every item in its correct order before the state ends at interaction
					// 8.
					_dragToOrder.MoveAllToCorrectOrder();
					if (test_setAutomation)
					{
						if (test_MoveNext)
						{
							StateManager.GoToNextInteraction();
							test_MoveNext = false;
						}
						else
						{
							StateManager.RepeatInteraction();
						}
					}
					else
					{
						NavBar.EnableButton(NavBarButton.Accept, false);
						NavBar.LegacyShow(false, false);
						StateManager.Pause();
					}
					break;
				case 8:
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// Falling Items Component
		protected IFallingItemsComponent Test_FallingItems { get { return _fallingItems; } }
		[StateAttribute(9)]
		public void FallingItemsComponent() {
			switch(StateManager.Interaction) {
				case 0:
					// The component is created first, and then the VowelDrop media set is loaded
					// and waited on.
					_fallingItems = _fallingItemsComponentFactory.CreateWithGraphicForeground();
					_mediaSetWaitEvent = LoadMediaSet("VowelDrop", 1);
					StateManager.WaitFor(_mediaSetWaitEvent);
					break;
				case 1:
					var words1 = new List<string> { "parachute" };
					var words2 = new List<string> { "Word1Graphic1", "Word1Graphic2", "Word2Graphic1", "Word2Graphic2" };
					var srcPositions = new List<string> { "dad", "pot", "mat", "mop" };

					// The loaded VowelDrop set is passed in directly rather than merged into
					// MediaSet, together with the word lists, points, timing values and position
					// names.
					StateManager.WaitFor(_fallingItems.Initialize(_mediaSetWaitEvent.Value, words1, words2, new Point(0, 0), new Point(600, LARGE_GRAPHIC_WIDTH), true, 5000, MultipleCorrectState, 3, 1000, new List<string> { "dad", "mat" }, 0, 0, 0, 0, srcPositions, 5));
					break;
				case 2:
					// The clickable area, the foreground container and the foreground position are
					// each set in their own interaction after Initialize has been waited on.
					_fallingItems.SetClickableArea(210, 180, new Point(66, 293), Colors.Red);
					break;
				case 3:
					_fallingItems.SetForegroundAreaContainer(105, 105, new Point(88, 346));
					break;
				case 4:
					_fallingItems.SetForegroundPosition(new Point(88, 346));
					break;
				case 5:
					EnableUserInput(15000);
					// Starts the fall in the same interaction that opens input and ends the state.
					_fallingItems.StartFall();
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
	

		// Multiple Correct
		[StateAttribute(10)]
		public void MultipleCorrect() {
			switch (StateManager.Interaction) { //qa
				case 0:
					// Beige 800 by 600 background at ZIndex -1, placed behind the component and
					// its buttons.
					_bgRect = InitializeRectangleSprite(new Rect(0, 0, LARGE_GRAPHIC_WIDTH, 600));
					_bgRect.SetColor(Colors.Beige);
					_bgRect.ZIndex = -1;

					// Both lookups are started together, and interaction 0 then waits on both at
					// once.
					_veMediaWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("VowelExplorer", 6));
					_wmmMediaWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("WordMaze", 1));

					_showTxt = InitializeText("Show Next");
					_playTxt = InitializeText("Play Animation");
					_gradeTxt = InitializeText("Grade");
					_resetTxt = InitializeText("Reset");

					StateManager.WaitFor(_veMediaWaitEvent, _wmmMediaWaitEvent);
					break;
				case 1:
					var veMediaSet = _veMediaWaitEvent.Value;
					var wmmMediaSet = _wmmMediaWaitEvent.Value;
					// Merges the five records into MediaSet. The MultCorrectData below receives
					// MediaSet, so it can resolve Instruct2s by name.
					MediaSet.AddMediaRecords(new MediaRecord[] {
						veMediaSet.Animations["Instruct42s"],
						veMediaSet.Animations["Instruct2s"],
						wmmMediaSet.Graphics["Sentence_Panel1"],
						wmmMediaSet.Graphics["Sentence_Panel2"],
                        wmmMediaSet.Graphics["TargetSentenceGraphic1"]
					});
					break;
				case 2:
					var questionDataSets = new List<Dictionary<string, Question>>{
						new Dictionary<string, Question>{{"Question1", new Question("question1")}},
						new Dictionary<string, Question>{{"Question2", new Question(null, null, "DummyGraphicsForDatasets")}},
						new Dictionary<string, Question>{{"Question3", new Question(null, null, null, null, "Instruct2s")}},
					};
					var question = new List<Question> {
						new Question("question1"),
						new Question(null, null, "TargetSentenceGraphic1"),
						new Question(null, null, null, null, "Instruct2s"),
					};
					// The question has three parts keyed Text, Graphic and Animation, the keys
					// used by ShowTxtOnPressed and PlayTxtOnPressed. Of the five answers, three
					// are correct.
					_multipleCorrectWaitEvent = _multipleCorrectFactory.Create(new MultCorrectData(
						new Dictionary<string, Question> {
							{ "Text",  new Question("Which of these are primary colors?") },
							{ "Graphic", new Question(null, null, "DummyGraphicsForDatasets") },
							{ "Animation", new Question(null, null, null, null, "Instruct2s") },
						},
						new List<Answer> {
							new Answer(true, "red"),
							new Answer(true, "blue"),
							new Answer(true, "yellow"),
							new Answer(false, "purple"),
							new Answer(false, "orange"),
						})
					{
						MediaSet = MediaSet,
						AnswerBoxName = "BoxEmpty",
						AnswerBoxHighlightName = "BoxChecked",
						AnswerBoxDimName = "BoxEmpty",
						QuestionAreaWidth = 400,
						QuestionAreaHeight = 250,
						AnswerAreaWidth = 400,
						AnswerAreaHeight = 350,
						CorrectBoxName = "BoxCorrect",
						IncorrectBoxName = "BoxIncorrect",
						Orientation = Orientation.Vertical,
					});
					StateManager.WaitFor(_multipleCorrectWaitEvent);
					break;
				case 3:
					_multipleCorrect = _multipleCorrectWaitEvent.Value;
					// The four text buttons are placed 100 apart from y = 200 to y = 500 and each
					// is wired to its handler.
					StateManager.WaitFor(_multipleCorrect.Download());

					_showTxt.Location = new Point(100, SCROLL_PANE_WIDTH);
					_showTxt.Enable();
					_showTxt.Pressed += ShowTxtOnPressed;

					_playTxt.Location = new Point(100, 300);
					_playTxt.Enable();
					// The Play button starts hidden. ShowTxtOnPressed makes it visible only when
					// the Animation part is shown.
					_playTxt.Visible = false;
					_playTxt.Pressed += PlayTxtOnPressed;

					_gradeTxt.Location = new Point(100, 400);
					_gradeTxt.Enable();
					_gradeTxt.Pressed += GradeTxtOnPressed;

					_resetTxt.Location = new Point(100, 500);
					_resetTxt.Enable();
					_resetTxt.Pressed += ResetTxtOnPressed;
					break;
				case 4:
					// Answer handling and all layout settings are applied before
					// LayoutQuestionAndAnswers and Show.
					_multipleCorrect.AnswerSelected += OnAnswerSelected;
					_multipleCorrect.QuestionAreaLocation = new Point(400, 0);
					_multipleCorrect.QuestionJustification = Justification.Left;
					_multipleCorrect.AnswerJustification = Justification.Left;
					_multipleCorrect.AnswerBoxAdjustment = new Point(60, 7);
					_multipleCorrect.AnswerAreaLocation = new Point(450, 225);
					_multipleCorrect.TextFontSize = 18;
					_multipleCorrect.QuestionFontSize = 18;
					_multipleCorrect.LayoutQuestionAndAnswers();
					_multipleCorrect.Show();
					break;
				case 5:
                    EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void ResetTxtOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Clears grades, selections and highlights and enables answers again, so the question
			// returns to its ungraded state.
			_multipleCorrect.ClearAllAnswerGrades();
			_multipleCorrect.DeselectAllAnswers();
			_multipleCorrect.UnhighlightAnswers();
			_multipleCorrect.EnableAnswers();
		}

		private void GradeTxtOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Grades whatever answers are selected at the moment of the press.
			_multipleCorrect.GradeSelectedAnswers();
		}

		private void PlayTxtOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// Plays the media of the Animation part.
			_multipleCorrect.PlayQuestionMedia("Animation");
		}

		private void ShowTxtOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			// The post-increment chooses the case from the old value and then moves _qnum on. Case
			// 2 puts it back to 0, so the parts cycle Text, Graphic, Animation, Text. The Play
			// button shows only for the Animation part.
			switch (_qnum++) {
				case 0:
					_multipleCorrect.ShowQuestionPart("Text");
					_playTxt.Visible = false;
					break;
				case 1:
					_multipleCorrect.ShowQuestionPart("Graphic");
					_playTxt.Visible = false;
					break;
				case 2:
					_multipleCorrect.ShowQuestionPart("Animation");
					_playTxt.Visible = true;
					_qnum = 0;
					break;
			}
		}

		/// <summary>
		/// Each selection toggles the answer, and the highlight then follows the new selected
		/// state. That way a second press on the same answer clears both the selection and the
		/// highlight.
		/// </summary>
		private void OnAnswerSelected(object sender, AnswerSelectedEventArgs args) {
			// The answer is toggled first, so IsAnswerSelected reports the new state that the
			// highlight must follow.
			_multipleCorrect.ToggleAnswer(args.Index);
			if(_multipleCorrect.IsAnswerSelected(args.Index)) {
				_multipleCorrect.HighlightAnswer(args.Index);
			}
			else {
				_multipleCorrect.UnhighlightAnswer(args.Index);
			}
		}

		// Resizable Box
		protected IResizableBox test_resizableBox { get { return _resizableBox; } }
		protected int test_pressCounter { get { return pressedCounter; } }
		protected Point test_boxLocation { get { return _boxLocation; } }

		[StateAttribute(11)]
		public void ResizableBox() {
			switch(StateManager.Interaction) {
				case 0:
					// The box is built at _boxLocation with 236 and 75, then downloaded and
					// initialised in later interactions.
					_resizableBoxWaitEvent = _resizableBoxFactory.Create(_boxLocation, 236, 75);
					StateManager.WaitFor(_resizableBoxWaitEvent);
					break;
				case 1:
					_resizableBox = _resizableBoxWaitEvent.Value;
					StateManager.WaitFor(_resizableBox.Download());
					break;
				case 2:
					// Init runs only after the download has been waited on. Both press handlers
					// are attached before the box is enabled.
					_resizableBox.Init();
					_resizableBox.Pressed += ResizableBoxOnPressed;
					_resizableBox.PressBegan += ResizableBoxOnPressBegan;
					_resizableBox.Enable();
					EnableUserInput(15000);
					break;
                case 3:
                    ShowLetsGo();
                    break;
                default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// A new press always ungrays the box first, whatever the count. The Pressed handler then
		/// decides the final look.
		/// </summary>
		private void ResizableBoxOnPressBegan(object sender, PressEventArgs pressEventArgs)
		{
			IResizableBox box = sender as IResizableBox;
			if (box == null) {
				return;
			}
			box.Ungray();
		}

		private void ResizableBoxOnPressed(object sender, PressEventArgs pressEventArgs)
		{
			IResizableBox box = sender as IResizableBox;
			if (box == null) {
				return;
			}
			// The press count alternates the box between grayed and ungrayed. Even counts gray it
			// and odd counts ungray it, starting from 0, so the first press grays it.
			if (pressedCounter % 2 == 0) {
				// Traced with PressBegan: the first press (count 0) ungrays and then grays, so the
				// box ends gray. The second press (count 1) ungrays twice, so it ends ungray.
				box.Gray();
			}
			else {
				box.Ungray();
			}
			pressedCounter++;
		}
		// Word Splitter
		protected IWordSplitter test_wordSplitter { get { return _wordSplitter; } }
		protected string test_WordToSplit { get { return _wordToSplit; } }

		[StateAttribute(12)]
		public void WordSplitter() {
			switch(StateManager.Interaction) {
				case 0:
					// CompoundWorld media is looked up, and its divider graphics are merged into
					// MediaSet in interaction 1.
					_mediaSetWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("CompoundWorld", 2));
					StateManager.WaitFor(_mediaSetWaitEvent);
					break;
				case 1:
					_mediaSet = _mediaSetWaitEvent.Value;
					var graphicRecord = _mediaSet.Graphics["WordDivider"];
					_mediaRecords.Add(graphicRecord);
					graphicRecord = _mediaSet.Graphics["WordDividerHi"];
					_mediaRecords.Add(graphicRecord);
					MediaSet.AddMediaRecords(_mediaRecords);
					break;
				case 2:
					// The splitter gets the looked-up CompoundWorld set itself, along with the two
					// divider graphic names.
					_wordSplitter = _wordSplitterFactory.Create(_wordToSplit, new Point(400, 300), _mediaSet, "WordDivider", "WordDividerHi", null, 25, 60);
                    _wordSplitter.FontColor = Colors.White;
					_wordSplitter.SeparatorPressMoved += ((object sender, SeparatorMoveEventArgs args) => {
						// The separator stays highlighted while dragged only at index 3, which
						// splits "tugboat" into "tug" and "boat".
						if(args.CharacterSplitIndex == _correctSplitIndex) {
							_wordSplitter.HighlightSeparator();
						}
						else {
							_wordSplitter.UnhighlightSeparator();
						}
					});
					// A press highlights the separator at once. Movement then updates the
					// highlight by index, and release always clears it.
					_wordSplitter.SeparatorPressBegan += ((object sender, SeparatorMoveEventArgs args) => {
						_wordSplitter.HighlightSeparator();
					});
					_wordSplitter.SeparatorPressEnded += ((object sender, SeparatorMoveEventArgs args) => {
						_wordSplitter.UnhighlightSeparator();
					});
					break;
				case 3:
					StateManager.WaitFor(_wordSplitter.Download());
					break;
                case 4:
                    // Half the measured size is taken off so the splitter is centred on (400,
                    // 300). This needs the size known after Download.
                    _wordSplitter.Location = new Point(400 - _wordSplitter.Width / 2, 300 - _wordSplitter.Height / 2);
                    // For example, a measured size of 200 by 60 gives a location of (300, 270).
                    _wordSplitter.Layout();
                    break;
				case 5:
					EnableUserInput(15000);
					break;
				case 6:
					// The separator is hidden and then shown with flashing, and flashing stops one
					// interaction later.
					_wordSplitter.HideSeparator();
					break;
				case 7:
					_wordSplitter.ShowSeparator();
					_wordSplitter.StartFlashingSeparator();
					break;
				case 8:
					_wordSplitter.StopFlashingSeparator();
					break;
				case 9:
                    ShowLetsGo();
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		// Ticker Tape Visualizer
		protected ITickerTapeVisualizer test_tickerTapeVisualizer { get { return _tickerTapeVisualizer; } }
		protected IText test_sentenceText { get { return _sentenceText; } }
		protected string test_sentence { get { return _sentence; } }

		[StateAttribute(13)]
		public void TickerTapeVisualizer() {
			switch(StateManager.Interaction) {
				case 0:
					// CompoundWorld media is looked up again here, this time with 1, for the cloud
					// graphic and the sentence audio.
					_mediaSetWaitEvent = new TaskWaitEvent<IMediaSet>(_mediaSetFactory.LookupMedia("CompoundWorld", 1));
					StateManager.WaitFor(_mediaSetWaitEvent);
					break;
				case 1:
					_mediaSet = _mediaSetWaitEvent.Value;
					var graphicRecord = _mediaSet.Graphics["Cloud"];
					_mediaRecords.Add(graphicRecord);
					// Picks the English clip of Q2SentenceAudio and adds it to the shared records
					// before they are merged.
					var audioRecord = _mediaSet.LookupAudio("Q2SentenceAudio", Language.English, AudioRequirement.Pick1);
					_mediaRecords.Add(audioRecord);
					MediaSet.AddMediaRecords(_mediaRecords);
					break;
				case 2:
					_cloudGraphic = InitializeGraphic("Cloud");
					// The sentence text is created with the cloud as its parent, which is what
					// CenterAndLeftJustifyOnParent uses later.
					_sentenceText = InitializeText(_sentence, _cloudGraphic);
					_sentenceText.SetColor(Colors.Black);
					_sentenceText.FontSize = 36;
					_sentenceText.WordWrap = true;
					break;
				case 3:
					_cloudGraphic.Width = 400;
                    // This centres the 400-wide cloud in an 800-wide area, which puts x at 200.
                    _cloudGraphic.Location = new Point((LARGE_GRAPHIC_WIDTH - _cloudGraphic.Width)/2, 65);
					var sentenceAudio = InitializeAudio("Q2SentenceAudio", AudioType.Dialog, AudioRequirement.Pick1, true);
					// Justified against the cloud after the cloud's width and location are set in
					// this interaction.
					_sentenceText.CenterAndLeftJustifyOnParent();
					_sentenceAudioSequence = InitializeAudioSequence(new[] { sentenceAudio });
					// The visualizer gets the same audio sequence that interaction 4 plays,
					// together with the text it follows.
					_tickerTapeVisualizer = _tickerTapeVisualizerFactory.Create(_sentenceAudioSequence, _sentenceText);
					break;
				case 4:
					// The sentence plays as an instruction, and the state waits until it finishes
					// before opening input.
					StateManager.WaitFor(AudioManager.PlayInstruction(_sentenceAudioSequence));
					break;
				case 5:
					EnableUserInput(15000);
					break;
                case 6:
                    ShowLetsGo();
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		// Audio Player
		protected IAudioPlayer Test_audioPlayer1 { get { return _audioPlayer1; } }
		protected IAudioPlayer Test_audioPlayer2 { get { return _audioPlayer2; } }

		[StateAttribute(14)]
		public void AudioPlayer() {
			switch (StateManager.Interaction) {
				case 0:
					// The two players share every graphic name and differ only in their audio
					// clip.
					_audioPlayer1 = _audioPlayerFactory.CreateWithMediaset(MediaSet, "AudioPlayer_audio1", "AudioPlayer_backdrop", "AudioPlayer_slider", "AudioPlayer_sliderBackdrop", "AudioPlayer_play", "AudioPlayer_pause");
					_audioPlayer2 = _audioPlayerFactory.CreateWithMediaset(MediaSet, "AudioPlayer_audio2", "AudioPlayer_backdrop", "AudioPlayer_slider", "AudioPlayer_sliderBackdrop", "AudioPlayer_play", "AudioPlayer_pause");

					StateManager.WaitFor(_audioPlayer1.Download());
					StateManager.WaitFor(_audioPlayer2.Download());
					break;
				case 1:
					// Both players are laid out and their containers placed at (100, 100) and
					// (100, 300), 200 apart vertically.
					_audioPlayer1.Layout();
					_audioPlayer2.Layout();
					_audioPlayer1.ContainerSprite.Location = new Point(100, 100);
					_audioPlayer2.ContainerSprite.Location = new Point(100, 300);
					// The chained assignment gives both players the same layout, so they differ
					// only in container position.
					_audioPlayer1.PlayButtonLocation = _audioPlayer2.PlayButtonLocation = new Point(71, 21);
					_audioPlayer1.SliderBackdropLocation = _audioPlayer2.SliderBackdropLocation = new Point(157, 50);
					_audioPlayer1.SliderYOffset = _audioPlayer2.SliderYOffset = -18;
					break;
				case 2:
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		// Blur Slider
		[StateAttribute(15)]
		public void BlurSlider() {
			switch (StateManager.Interaction) {
				case 0:
					// The slider is built from four named graphics, two points and the values 0
					// and 9, then downloaded before Layout.
					_blurSlider = _blurSliderFactory.CreateWithMediaset(MediaSet, "BlurSliderImage", Point.Origin, "BlurSliderSlider", "BlurSliderBar", "BlurSliderBackground", new Point(125, 425), new Point(30, 48), 0, 9);
					StateManager.WaitFor(_blurSlider.Download());
					break;
				case 1:
					_blurSlider.Layout();
					break;
				case 2:
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The as cast yields null when the book does not implement IBookForTest, and also while
		/// _book is still null before state 16 runs.
		/// </summary>
		protected IBookForTest test_book { get { return _book as IBookForTest; } }
		// Book
		[StateAttribute(16)]
		public void BookComponent() {
			switch (StateManager.Interaction) {
				case 0:
					// The state constant 16 is cast to BookOperations.
					_book = _bookFactory.Create(2026, (BookOperations)BookComponentState, PageVisibilityOptions.Book, BookSegment.Full);
					// The single interaction builds the book, waits on its creation, opens input
					// and ends the state in one step.
					StateManager.WaitFor(_book.CreateBook());
					EnableUserInput(15000);
					ShowLetsGo();
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		// Here we define specific functionality for the next button instead of using
		// the state manager's MoveNext functionality.
		public override void OnMoveOnButton()
        {
			// The reward and drag-to-order states pause the state manager and wait for this
			// button, so they need their own handling here. The other states need none.
			if (StateManager.State == SpanishRewardScreen)
            {
                // The reward screen has two passes. Part 1 counts up by one per Accept, starting
                // at 0, until it equals MultipleCorrectState (10). After that, part 2 counts up by
                // three, starting at 1, until it also reaches 10. So part 2 takes the values 1, 4,
                // 7 and 10.
                if (_spanishRewardNumCorrectPart1 == MultipleCorrectState)
                {
                    // Interaction 6 restores the Accept button and ends the state.
                    if (_spanishRewardNumCorrectPart2 == MultipleCorrectState)
                    {
                        StateManager.Resume();
                        StateManager.GoToInteraction(6);
                    }
                    else
                    {
                        // Stepping by 3 from 1 lands exactly on 10 (1, 4, 7, 10). The equality
                        // test above therefore matches only while both the start value and the
                        // step stay as they are. Any other step would go past 10, and the check
                        // would never end the second pass.
                        _spanishRewardNumCorrectPart2 = _spanishRewardNumCorrectPart2 + 3;
                        StateManager.Resume();
                        // Interaction 3 builds a new second-pass screen with the raised part 2
                        // count.
                        StateManager.GoToInteraction(3);
                    }
                }
                else
                {
                    // This raises the count before re-entering interaction 0. That interaction
                    // builds a new reward screen with the updated count, so each press of Accept
                    // shows one more correct answer.
                    _spanishRewardNumCorrectPart1++;
                    StateManager.Resume();
                    StateManager.GoToInteraction(0);
                }
            }

			// Interactions 3 through 7 of the drag-to-order state pause in manual mode. This
			// Resume lets the next button restart the same interaction that paused.
			if (StateManager.State == DragToOrderState)
            {
                // Only resumes. Which interaction follows is left to the state manager.
                StateManager.Resume();
            }
        }

		/// <summary>
		/// The Talk button is disabled and the nav bar hidden before input opens. Each state uses
		/// this as its end step.
		/// </summary>
		private void ShowLetsGo() {
            // Input opens for 15000, even when the calling state has already opened it.
            NavBar.EnableButton(NavBarButton.Talk, false);
			NavBar.LegacyShow(false, false);
            EnableUserInput(15000);
		}

		/// <summary>
		/// Timeouts trigger no action in this activity.
		/// </summary>
		public override void TimedOut(int timedOutTimes) {
		}
	
	}
}
