/*
 * Runs a drag-and-drop word-in-context activity as a state machine. Each method tagged with a
 * State attribute switches on StateManager.Interaction. Its cases advance step by step, jump with
 * GoToInteraction or GoToState, or hold with RepeatInteraction until a press handler or the MoveOn
 * button moves things on. An intro and a scripted tutorial, both shortened when the learner is not
 * new and the data set number is above 2, lead into the question loop. There the learner drops one
 * of three answer words into a sentence's blank, first with no context and then with one and two
 * context passages appended. The drop and tap handlers set shared fields such as _currText,
 * _contextNum, _questionNum, _correct and _lastClicked before switching state, and the state
 * methods read them back. Each drop on the final context is logged in PercentageData, and the
 * outro shows the booster-bit balance before and after the count earned.
 */
using System;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Imagine.Activities.UnderstandingContext
{
    /// <summary>
    /// Eight state methods make up the flow: intro, tutorial, tutorial correct and incorrect
    /// feedback, question, correct and incorrect feedback, and outro. Within a state, the case
    /// numbers are the interaction steps; gaps between numbered cases fall into a default branch
    /// that calls RepeatInteraction, which parks the activity until an event handler moves it on.
    /// </summary>
    [ActivityVisibility(releaseLevel: ReleaseLevel.Beta,
        releaseVisibility: ReleaseVisibility.Public)]
    [ProductFeature(Product.Plus)]
    public class UnderstandingContext : Activity
    {
        // The activity screen is 800 wide.
        private const int GameWidth = 800;

        /// <summary>
        /// State identifiers passed to the State attribute and to StateManager.GoToState; they are
        /// spaced by ten and compared directly in Word_Dropped, Sentence_Pressed and
        /// OnMoveOnButton.
        /// </summary>
        protected const int STATE_INTRO = 10;
        protected const int STATE_TUTORIAL = 20;
        protected const int STATE_TUT_CORRECT = 30;
        protected const int STATE_TUT_INCORRECT = 40;
        protected const int STATE_QUESTION = 50;
        protected const int STATE_CORRECT = 60;
        protected const int STATE_INCORRECT = 70;
        protected const int STATE_OUTRO = 80;

        /// <summary>
        /// Interaction bases inside the tutorial state; each tutorial section uses its base plus
        /// small offsets (for example TUTORIAL_2 + 3 is interaction 23), so the offsets must stay
        /// below the next base.
        /// </summary>
        private const int TUTORIAL_1 = 10;
        private const int TUTORIAL_2 = 20;
        private const int TUTORIAL_3 = 30;
        private const int TUTORIAL_4 = 40;

        /// <summary>
        /// Interaction targets reused across states: NEW_QUESTION and NEW_CONTEXT are jump points
        /// into the question state, and they also serve as offset bases inside the tutorial-correct
        /// state; CORRECT_CLUE is where a sentence tap lands in the correct state.
        /// </summary>
        private const int QUESTION_CLUE = 10;
        private const int NEW_QUESTION = 2;
        private const int NEW_CONTEXT = 3;
        private const int CORRECT_CLUE = 20;
        private const int QUESTION_END = 30;

        /// <summary>
        /// Intro interactions that the skip path jumps to, bypassing the shark animation and the
        /// context-button demonstration.
        /// </summary>
        private const int SKIPTO_CONTEXTSCREEN = 14;
        private const int SKIPTO_ENDINTRO = 27;

        /// <summary>
        /// Draw layers from back to front; the context screen uses Z_BG - 2 and Z_BG - 1 so it sits
        /// behind everything else.
        /// </summary>
        private const int Z_BG = 10;
        private const int Z_BOX = 20;
        private const int Z_BUTTON = 30;
        private const int Z_TEXT = 40;

        private readonly Point ORIGIN = new Point(0, 0);
        /// <summary>
        /// Every run of underscores in a sentence is replaced by this exact string so that
        /// Word_Dropped can find the blank with a plain Replace.
        /// </summary>
        private const string BLANK = "_____";
        /// <summary>
        /// Key under which PlaceAnswers stores each answer text's resting position in its Vars,
        /// read back whenever a word has to slide home.
        /// </summary>
        private const string KEY_BASELOC = "BaseLocation";

        /// <summary>
        /// _tutData holds data set 0 and is loaded only when the intro is not skipped; _data holds
        /// the current DataSet and drives the question loop and progress bars.
        /// </summary>
        private readonly UnderstandingContextDataProvider _dynamicDataProvider;
		private UnderstandingContextData _data;
	    private UnderstandingContextData _tutData;

        private ISpriteAssetManager<IGraphic> _graphics;
        private IAudioAssetManager _audio;

        /// <summary>
        /// _pgraphTxt shows the sentence plus any appended contexts and is the drop and tap target;
        /// _answerTxts holds the three draggable words, matched by index to graphics
        /// textBtn1..textBtn3.
        /// </summary>
        private IText _pgraphTxt;
        private readonly Point PGRAPH_LOC = new Point(50, 40);
        private List<IText> _answerTxts; 
        private IText _contextTxt;

        /// <summary>
        /// Ties the tutorial sentence to its narration clips; it is created only on the non-skip
        /// tutorial path.
        /// </summary>
        private SyncHighlighter _syncHi;
        /// <summary>
        /// _progress has one dot per question during play; _splashProgress copies its results onto
        /// the reward screen.
        /// </summary>
        private ProgressBar _progress;
        private ProgressBar _splashProgress;

        /// <summary>
        /// Outro numbers: the balance at Init, the count earned this session, and their sum.
        /// </summary>
        private IText _priorBalance;
        private IText _earned;
        private IText _postBalance;

        /// <summary>
        /// Holds a single entry, created in Init, under the key that PercentageData reads; reading
        /// PercentageData before Init would throw a KeyNotFoundException.
        /// </summary>
        private Dictionary<string, ActivityPercentageData> _scoreResponses;
        private ActivityPercentageData PercentageData { get { return _scoreResponses["context_strategies_understanding"]; } }

        /// <summary>
        /// _currText is the sentence with the blank still in place plus any contexts added so far;
        /// a drop shows a filled-in copy, and ResetAfterIncorrect restores this value.
        /// </summary>
        private string _currText;
        /// <summary>
        /// _currWord is the text of the last word dropped; it builds the tutorial audio key and the
        /// scored response. _lastClicked is that word's text object, which is reset after a wrong
        /// drop.
        /// </summary>
        private string _currWord;
        private IText _lastClicked;
        private const int FONT_SIZE = 30;
        private const int LINE_HEIGHT = 37;

        /// <summary>
        /// Words that currently count as correct. It starts with all of a question's words and
        /// loses one each time a context is revealed, so later contexts narrow the answer down.
        /// </summary>
        private List<string> _correctAnswers;

        /// <summary>
        /// _questionNum indexes _data and is zero-based; _attemptNum counts drops on the final
        /// context of the current question and restarts at zero for each question.
        /// </summary>
        private int _questionNum;
        private int _attemptNum; 
        /// <summary>
        /// Number of contexts appended to the sentence, from 0 to 2; most branching in the feedback
        /// states and in Word_Dropped keys off this value.
        /// </summary>
        private int _contextNum;
        /// <summary>
        /// Set to true when a context is shown and cleared by a wrong drop, so it means "no mistake
        /// yet on this context"; a sentence tap also reuses it to report whether the tap hit a
        /// clue.
        /// </summary>
        private bool _correct;
        /// <summary>
        /// Counts questions whose final context was answered without a wrong drop; it chooses the
        /// reward tier and the number earned in the outro.
        /// </summary>
        private int _numCorrect;
        /// <summary>
        /// _introDone tells OnMoveOnButton whether MoveOn should leave the intro or just step it
        /// forward; _skipIntro selects the shortened path through the intro and tutorial.
        /// </summary>
        private bool _introDone;
        private bool _skipIntro;

        /// <summary>
        /// Area in which a dragged word counts as dropped on the sentence; it is set once during
        /// intro setup.
        /// </summary>
        private Rect _dropRect;
		private const int SLIDE_MS = 1000;

        /// <summary>
        /// Booster-bit balance captured at Init, before any bits are added this session, so the
        /// outro can show the before and after totals.
        /// </summary>
        private int _bbBalance;

        public UnderstandingContext(ActivityDependencies dependencies) : base(dependencies)
        {
            // Wraps the base DynamicDataProvider so that whole data sets can be fetched by number
            // in Init.
            _dynamicDataProvider = new UnderstandingContextDataProvider(DynamicDataProvider);
        }

        /// <summary>
        /// Decides the skip path, loads data and asset managers, and resets counters; the state
        /// methods assume all of these are set before they run.
        /// </summary>
        protected override void Init()
        {
            // Example: a returning learner (IsFirstTimeEver false) on DataSet 3 skips the intro;
            // the same learner on DataSet 2, or a first-time learner on any set, sees it.
            if (!IsFirstTimeEver && DataSet > 2)
            {
                _skipIntro = true;
            }
            else
            {
                _skipIntro = false;
            }

            if (!_skipIntro)
            {
                // Tutorial content always comes from data set 0, whatever the current DataSet.
                _tutData = _dynamicDataProvider.GetDatasetData(0);
            }

            _data = _dynamicDataProvider.GetDatasetData(DataSet);

            _graphics = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>(MediaSet);
            _audio = Factory.AssetManagerFactory.CreateAudioManager(MediaSet);

            _answerTxts = new List<IText>();
            _correctAnswers = new List<string>();

            _questionNum = 0;
            _contextNum = 0;
            _numCorrect = 0;
            // Snapshot taken here; AddBoosterBit calls during play do not change it, and the outro
            // adds _numCorrect to it itself.
            _bbBalance = RewardManager.BoosterBitCount;
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
            _scoreResponses["context_strategies_understanding"] = new ActivityPercentageData();
        }

        /// <summary>
        /// Read-only protected views of private fields, exposing activity state to subclasses.
        /// </summary>
        protected bool Test_introDone
        {
            get { return _introDone; }
        }

        protected List<IText> Test_answerTxts
        {
            get { return _answerTxts; }
        }

        protected ISpriteAssetManager<IGraphic> Test_graphics
        {
            get { return _graphics; }
        }

        protected IText Test_pgraphTxt
        {
            get { return _pgraphTxt; }
        }

        protected Point Test_PGRAPH_LOC
        {
            get { return PGRAPH_LOC; }
        }

        protected List<string> Test_correctAnswers
        {
            get { return _correctAnswers; }
        }

        protected UnderstandingContextData Test_data
        {
            get { return _data; }
        }

        protected UnderstandingContextData Test_tutData
        {
            get { return _tutData; }
        }

        protected int Test_questionNum
        {
            get { return _questionNum; }
        }

        protected int Test_contextNum
        {
            get { return _contextNum; }
        }

        protected bool Test_correct
        {
            get { return _correct; }
        }

        /// <summary>
        /// Intro. The full path zooms a shark graphic in and out around narration, shows the
        /// context title screen, then demonstrates the context button twice. The skip path sets up
        /// the context screen at once and jumps from interaction 3 to 14 and from 15 to 27.
        /// </summary>
        [State(STATE_INTRO)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                // Preloads intro audio and the context button with its dimmed and highlighted
                // sprites; the long narration list and the shark sprites are loaded only when the
                // full intro will play.
                case 1:

                    _audio.Add("p250", true);
                    _audio.Add("instruct13", AudioType.VO, true);
                    _audio.Add("instruct10", AudioType.VO, true);
                    _audio.Add("instruct11", AudioType.VO, true);
                    _audio.Add("instruct18", AudioType.VO, true);
                    _audio.Add("instruct36", true);

                    _graphics.Add("contextBg");
                    _graphics.Add("contextBtn");
                    _graphics["contextBtn"].GraySprite = InitializeGraphic("contextBtn_dim");
                    _graphics["contextBtn"].HighlightSprite = InitializeGraphic("contextBtn_hi");

                    if (!_skipIntro)
                    {
                        _audio.Add("instruct1",AudioType.VO, true);
                        _audio.Add("instruct2",AudioType.VO, true);
                        _audio.Add("instruct3",AudioType.VO, true);
                        _audio.Add("instruct4",AudioType.VO, true);
                        _audio.Add("instruct5",AudioType.VO, true);
                        _audio.Add("instruct6",AudioType.VO, true);
                        _audio.Add("instruct7",AudioType.VO, true);
                        _audio.Add("instruct8",AudioType.VO, true);
                        _audio.Add("instruct9",AudioType.VO, true);
                        _audio.Add("instruct12",AudioType.VO, true);
                        _audio.Add("instruct14",AudioType.VO, true);
                        _audio.Add("instruct15",AudioType.VO, true);
                        _audio.Add("instruct16",AudioType.VO, true);
                        _audio.Add("instruct17", AudioType.VO, true);
                        _audio.Add("instruct18",AudioType.VO, true);
						
                        _graphics.Add("sharkZoom");
                        _graphics.Add("sharkEyeZoom");
                    }
                    break;
                case 2:
                    // Wires the context button's press handlers once here; it stays hidden until
                    // the demonstration or feedback states reveal it.
                    _graphics["contextBtn"].Location = new Point(585, 385);
                    _graphics["contextBtn"].ZIndex = Z_BUTTON;
                    _graphics["contextBtn"].Visible = false;
                    _graphics["contextBtn"].PressBegan += Btn_PressBegan;
                    _graphics["contextBtn"].PressEnded += Btn_PressEnded;
                    _graphics["contextBtn"].Pressed += _contextBtn_Pressed;

                    if (!_skipIntro)
                    {               
                        // The shark starts zoomed to 8x and pushed far off-screen to (-10500,
                        // -15000), so that the later MoveTo and ResizeTo calls read as a zoom out.
                        _graphics["sharkZoom"].Location = new Point(-1500 * 7, -1500 * 10);
                        _graphics["sharkZoom"].Resize(8);
                        _graphics["sharkZoom"].Visible = true;
                        _graphics["sharkZoom"].ZIndex = Z_BG;
                        _graphics["sharkEyeZoom"].ZIndex = Z_BG + 1;
                        _graphics["sharkEyeZoom"].Location = new Point(-200, -201);                        
                    }
                    else
                    {
                        // With the skip path there is no shark animation, so the context title
                        // screen that the full path shows at interaction 10 appears here.
                        SetupContextScreen();
                    }
                    SetDropRect();
                    break;
				case 3:
						// Skip path jumps to SKIPTO_CONTEXTSCREEN (14), going straight to the
						// context narration.
						if (_skipIntro)
						{
							StateManager.GoToInteraction(SKIPTO_CONTEXTSCREEN);
						}
						else
						{
							WaitForAudio(_audio, "instruct1", "instruct2");
						}
                	break;
				case 4:
					//Delay screen
					StateManager.WaitFor(Delay(3000));					
					break;
				case 5: 
					//Move shark's eye to center
					StateManager.WaitFor(_graphics["sharkZoom"].MoveTo(new Point(-1066, -1629), 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkZoom"].ResizeTo(1, 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].MoveTo(new Point(221, 221), 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].ResizeTo(1.0/8, 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].FadeOut(2000));
					break;
				case 6:
						//Narration 
						WaitForAudio(_audio, "instruct3", "instruct4", "instruct5");
					break;
				case 7:
					//Delay
					StateManager.WaitFor(Delay(3000));
					break;
				case 8:
					//Move back to start
					StateManager.WaitFor(_graphics["sharkZoom"].MoveTo(ORIGIN, 2000, EaseType.EaseOut));
					StateManager.WaitFor(_graphics["sharkZoom"].ResizeTo(.25, 2000, EaseType.EaseOut));
					// Parks the eye sprite at 1/64 scale (1.0/8/8) at a fixed point on the
					// shrunken shark, ready to fade in at interaction 15.
					_graphics["sharkEyeZoom"].Location = new Point(185.25 + 144, 374.75 + 90);
					_graphics["sharkEyeZoom"].Resize(1.0/8/8);
					break;
				case 9:
					WaitForAudio(_audio, "instruct6", "instruct7");
					break;
				case 10:
                	// Shows the MoveOn button for the context screen; the instruct18 audio
                	// handlers flash it while the prompt plays.
                	NavBar.EnableButton(NavBarButton.MoveOn, false);
                	NavBar.LegacyShow(false, false);
					SetupContextScreen();
					AudioManager.PlayInstruction(_audio["instruct18"]);
					EnableUserInput();
					break;
				case 11:
					// Holds here until MoveOn is pressed; because _introDone is still false,
					// OnMoveOnButton advances to interaction 12 instead of leaving the intro.
					StateManager.RepeatInteraction();
					break;
				case 12:
                	DisableUserInput();
					NavBar.LegacyHide();
					StateManager.WaitFor(_graphics["sharkZoom"].FadeOut(2000));
					break;
				case 13:
					// Restores the shark and eye to the exact start values used at interaction 2,
					// so the zoom-in at interaction 19 replays from the same starting frame.
					_graphics["sharkZoom"].Visible = false;
					_graphics["sharkZoom"].Opacity = 1;
					_graphics["sharkZoom"].Resize(8);
					_graphics["sharkZoom"].Location = new Point(-1500 * 7, -1500 * 10);
					_graphics["sharkEyeZoom"].Resize(1);
					_graphics["sharkEyeZoom"].Location = new Point(-200, -201);
					break;
				case 14:
						// On the skip path this narration is the whole intro, so _introDone is set
						// here and the next MoveOn press goes straight to the tutorial.
						if (_skipIntro)
						{
							WaitForAudio(_audio, "instruct13", "instruct10", "p250", "p250", "instruct10", "instruct11", "instruct36");
							_introDone = true;
						}
						else
						{
							WaitForAudio(_audio, "instruct9", "instruct10", "p250", "p250", "instruct10", "instruct11");
						}
					break;
				case 15:
						// Skip path jumps to SKIPTO_ENDINTRO (27), which shows MoveOn with the
						// final prompt.
						if (_skipIntro)
						{
							StateManager.GoToInteraction(SKIPTO_ENDINTRO);
						}
						else
						{
							StateManager.WaitFor(_graphics["sharkEyeZoom"].FadeIn(2000));
						}
					break;
				case 16:
					// Leaves the context title screen for the button demonstration; the shark
					// becomes visible again behind the now-visible context button.
					_graphics["contextBg"].Dispose();
					_contextTxt.Dispose();
					_graphics["sharkZoom"].Visible = true;
					WaitForAudio(_audio, "instruct12");
					// Registers instruct14 as the last instruction, which matches the prompt
					// played at the next step.
					AudioManager.SetLastInstruction(_audio["instruct14"]);

					_graphics["contextBtn"].Visible = true;
					_graphics["contextBtn"].Enable();
					break;
				case 17:
					AudioManager.PlayInstruction(_audio["instruct14"]);
					EnableUserInput();
					break;
				case 18:
					// Waits for the context button; _contextBtn_Pressed grays and disables it and
					// advances to 19.
					StateManager.RepeatInteraction();
					break;
				case 19:
					_graphics["contextBtn"].Ungray();
					_graphics["contextBtn"].Visible = false;
					DisableUserInput();

					// Repeats the zoom from interaction 5 for the second demonstration round.
					StateManager.WaitFor(_graphics["sharkZoom"].MoveTo(new Point(-1066, -1629), 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkZoom"].ResizeTo(1, 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].MoveTo(new Point(221, 221), 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].ResizeTo(1.0/8, 2000, EaseType.EaseIn));
					StateManager.WaitFor(_graphics["sharkEyeZoom"].FadeOut(2000));
                    break;
                
				case 20:
					WaitForAudio(_audio, "instruct15");
                    break;
				
				case 21:
					// Shows the context button again without flashing; the instruct14 prompt at
					// the next step makes it flash through the audio handlers.
					EnableContextButton(false);
                    break;

                case 22:
					AudioManager.PlayInstruction(_audio["instruct14"]);
					EnableUserInput();
                    break;

				case 23:
					// Second wait on the context button; the press advances to 24.
					StateManager.RepeatInteraction();
                    break;
                
				case 24:
                    DisableUserInput();
					_graphics["contextBtn"].Ungray();
					_graphics["contextBtn"].Visible = false;

					// Zooms back out to a quarter scale at the origin.
					StateManager.WaitFor(_graphics["sharkZoom"].MoveTo(ORIGIN, 2000, EaseType.EaseOut));
					StateManager.WaitFor(_graphics["sharkZoom"].ResizeTo(1.0/4, 2000, EaseType.EaseOut));
					break;

				case 25:
					WaitForAudio(_audio, "instruct16", "instruct17");
					break;
				case 26:
					StateManager.WaitFor(Delay(SLIDE_MS));
					// From here on, MoveOn leaves the intro instead of stepping it.
					_introDone = true;
					break;
				case 27:
					// Final intro step: plays the prompt, enables input and shows MoveOn, then the
					// default branch holds until MoveOn is pressed.
					AudioManager.PlayInstruction(_audio["instruct18"]);
					EnableUserInput();   
					NavBar.EnableButton(NavBarButton.MoveOn, false);
					NavBar.LegacyShow(false, false);
					break;
				case 0:
					break;
				default:
					StateManager.RepeatInteraction();
					break;
            }
        }

        /// <summary>
        /// Builds the context title screen: the background at Z_BG - 2 and a 96-point caption one
        /// layer above it, centred horizontally. For example, a caption 300 wide gets X = 400 - 150
        /// = 250.
        /// </summary>
        private void SetupContextScreen()
        {
            _graphics["contextBg"].Location = ORIGIN;
            _graphics["contextBg"].Visible = true;
            _graphics["contextBg"].ZIndex = Z_BG - 2;

            _contextTxt = InitializeText("Context", 96);
            _contextTxt.Location = new Point(GameWidth / 2 - _contextTxt.Width / 2, 180);
            _contextTxt.ZIndex = Z_BG - 1;
        }

        /// <summary>
        /// Tutorial. Interactions 0 and 1 build the sentence, the three answer buttons and the
        /// draggable words for both paths. Then the skip path leaves for the question state at
        /// interaction 2. The full path walks through the sections for no context, the first
        /// context and the second context, and ends with the clue-tap exercise.
        /// </summary>
        [State(STATE_TUTORIAL)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    _audio.Add("instruct20", AudioType.VO, true);
                    _audio.Add("instruct35", true);
                    _audio.Add("instruct37", AudioType.VO, true);
                    _audio.Add("instruct38", AudioType.VO, true);
                    _audio.Add("instruct39", AudioType.VO, true);
                    _audio.Add("instruct42", AudioType.VO, true);

                    _graphics.Add("background");
                    // Each button has its own copies of the base, dimmed and highlighted sprites,
                    // named with suffixes 1 to 3 so that other methods can build the names with
                    // string.Format.
                    _graphics.Add("textBtn1", "textBtn");
                    _graphics.Add("textBtn_dim1", "textBtn_dim");
                    _graphics.Add("textBtn_hi1", "textBtn_hi");

                    _graphics.Add("textBtn2", "textBtn");
                    _graphics.Add("textBtn_dim2", "textBtn_dim");
                    _graphics.Add("textBtn_hi2", "textBtn_hi");

                    _graphics.Add("textBtn3", "textBtn");
                    _graphics.Add("textBtn_dim3", "textBtn_dim");
                    _graphics.Add("textBtn_hi3", "textBtn_hi");

                    // The sentence and answer texts are created empty here; the tutorial fills
                    // them below, and the question state fills them on the skip path.
                    _pgraphTxt = InitializeText("", FONT_SIZE);

                    _answerTxts.Add(InitializeText("", FONT_SIZE));
                    _answerTxts.Add(InitializeText("", FONT_SIZE));
                    _answerTxts.Add(InitializeText("", FONT_SIZE));

                    if (!_skipIntro)
                    {
                        _audio.Add("instruct19", AudioType.VO, true);
                        _audio.Add("instruct21", AudioType.VO, true);
                        _audio.Add("instruct22", AudioType.VO, true);
                        _audio.Add("instruct23", AudioType.VO, true);
                        _audio.Add("instruct24", AudioType.VO, true);
                        _audio.Add("instruct25", AudioType.VO, true);
                        _audio.Add("instruct26", AudioType.VO, true);
                        _audio.Add("instruct27", AudioType.VO, true);
                        _audio.Add("instruct28", AudioType.VO, true);
                        _audio.Add("instruct29", AudioType.VO, true);
                        _audio.Add("instruct30", AudioType.VO, true);
                        _audio.Add("instruct31", AudioType.VO, true);
                        _audio.Add("instruct32", AudioType.VO, true);
                        _audio.Add("instruct33", AudioType.VO, true);
                        _audio.Add("instruct34", AudioType.VO, true);
                        _audio.Add("instruct36", true);
                        _audio.Add("tutorial1", true);
                        _audio.Add("tutorial1a", true);
                        _audio.Add("tutorial1b", true);
                        _audio.Add("tutorial2", true);
                        _audio.Add("tutorial3", true);
                        _audio.Add("word_ball", "tutorial4", AudioType.FX, null, true);
                        _audio.Add("word_dress", "tutorial5", AudioType.FX, null, true);
                        _audio.Add("word_ring", "tutorial6", AudioType.FX, null, true);

                        _currText = _tutData.GetSentence(0);
                        _currText = Regex.Replace(_currText, "_+", BLANK);
                        _pgraphTxt.SetText(_currText);

                        _answerTxts[0].SetText(_tutData.GetWord(0, 0));
                        _answerTxts[1].SetText(_tutData.GetWord(0, 1));
                        _answerTxts[2].SetText(_tutData.GetWord(0, 2));
                    }

                    break;

                case 1:
                    _graphics["background"].Location = ORIGIN;
                    _graphics["background"].ZIndex = Z_BG;

                    _graphics["background"].Visible = true;

                    // The dimmed sprites are offset by (-15, -17) from their base buttons so they
                    // line up when swapped in by Gray.
                    _graphics["textBtn_dim1"].RegPoint = new Point(-15, -17);
                    _graphics["textBtn_dim2"].RegPoint = new Point(-15, -17);
                    _graphics["textBtn_dim3"].RegPoint = new Point(-15, -17);

                    _graphics["textBtn1"].HighlightSprite = _graphics["textBtn_hi1"];
                    _graphics["textBtn1"].GraySprite = _graphics["textBtn_dim1"];
                    _graphics["textBtn2"].HighlightSprite = _graphics["textBtn_hi2"];
                    _graphics["textBtn2"].GraySprite = _graphics["textBtn_dim2"];
                    _graphics["textBtn3"].HighlightSprite = _graphics["textBtn_hi3"];
                    _graphics["textBtn3"].GraySprite = _graphics["textBtn_dim3"];

                    _graphics["textBtn1"].Location = new Point(70, 345);
                    _graphics["textBtn1"].ZIndex = 30;
                    _graphics["textBtn1"].Visible = true;

                    _graphics["textBtn2"].Location = new Point(70, 425);
                    _graphics["textBtn2"].ZIndex = 30;
                    _graphics["textBtn2"].Visible = true;

                    _graphics["textBtn3"].Location = new Point(70, 505);
                    _graphics["textBtn3"].ZIndex = 30;
                    _graphics["textBtn3"].Visible = true;

                    // Buttons only highlight and unhighlight; the dropping is handled by the
                    // answer texts above them.
                    _graphics["textBtn1"].PressBegan += TxtBtn_PressBegan;
                    _graphics["textBtn1"].PressEnded += Btn_PressEnded;
                    _graphics["textBtn1"].Enable();

                    _graphics["textBtn2"].PressBegan += TxtBtn_PressBegan;
                    _graphics["textBtn2"].PressEnded += Btn_PressEnded;
                    _graphics["textBtn2"].Enable();
                    
                    _graphics["textBtn3"].PressBegan += TxtBtn_PressBegan;
                    _graphics["textBtn3"].PressEnded += Btn_PressEnded;
                    _graphics["textBtn3"].Enable();


                    _pgraphTxt.Location = PGRAPH_LOC;
                    _pgraphTxt.ZIndex = 40;
                    _pgraphTxt.Visible = true;

	                // Fixed wrap width for the sentence, so appended contexts wrap inside the
	                // screen.
	                _pgraphTxt.Width = 710;

                    _pgraphTxt.SetHighlightColor(new Color(50, 160, 190));
                    _pgraphTxt.Pressed += Sentence_Pressed;

                    // Centres each answer text on its button and records its base location; the
                    // texts must be set first, because centring uses their widths.
                    PlaceAnswers();

                    int i;
                    // Makes each word draggable and routes its release to Word_Dropped;
                    // PassthroughEvents lets presses reach what lies beneath the text, such as its
                    // button.
                    for (i = 0; i < _answerTxts.Count; i++)
                    {
                        var answerTxt = _answerTxts[i];
                        answerTxt.Dragging.IsEnabled = true;
                        answerTxt.Enable();
                        answerTxt.PressEnded += Word_Dropped;
                        answerTxt.PassthroughEvents = true;
                        answerTxt.SetGrayColor(new Color(186, 183, 176));
                    }

                    // The context button is shown but grayed and disabled until a correct drop
                    // earns the next context.
                    _graphics["contextBtn"].Visible = true;
                    _graphics["contextBtn"].Disable();
                    _graphics["contextBtn"].Gray();
                    if (!_skipIntro)
                    {
                        // The highlighter is given the tutorial sentence and every tutorial clip
                        // it can be asked to play, including the three word clips that State3
                        // picks by name.
                        _syncHi = new SyncHighlighter(_pgraphTxt,
                                                      _audio["tutorial1"],
                                                      _audio["tutorial1a"],
                                                      _audio["tutorial1b"],
                                                      _audio["tutorial2"],
                                                      _audio["tutorial3"],
                                                      _audio["word_ball"],
                                                      _audio["word_dress"],
                                                      _audio["word_ring"]);

                        _introDone = false;
                    }
                    break;

                case 2:

                    // Skip path: the tutorial content is bypassed and the question loop starts
                    // with the objects built above.
                    if (_skipIntro)
                    {
                        StateManager.GoToState(STATE_QUESTION);                       
                    }
                    else
                    {                        
                        _graphics["sharkZoom"].Dispose();
                        _graphics["sharkEyeZoom"].Dispose();

                        _graphics["contextBg"].Dispose();
                        _contextTxt.Dispose();
                        _contextNum = 0;
                        // With no context shown, any of the three tutorial words is accepted.
                        _correctAnswers.Add(_tutData.GetWord(0, 0));
                        _correctAnswers.Add(_tutData.GetWord(0, 1));
                        _correctAnswers.Add(_tutData.GetWord(0, 2));

                        _syncHi.Reset();
                        WaitForAudio(_audio, "instruct19");
                    }
                    
                    break;

                case 3:
                    // A fresh context starts with no mistake recorded.
                    _correct = true;
                    WaitForAudio(_audio, "tutorial1");
                    break;

                case 4:
                    AudioManager.PlayInstruction(_audio["instruct20"]);
                    EnableWords();
                    EnableUserInput();
                    break;

                // Entered from State3 after the context button press. It reveals the first context
                // and drops word 0 from the accepted list, so that word now counts as wrong.
                case TUTORIAL_1 + 0: //For the first word, section 1
                    _contextNum++;
                    _currText = _currText + "  " + _tutData.GetContext(0, 0);
                    _pgraphTxt.SetText(_currText);
                    PlaceAnswers();
                    // Example: with words ball, dress and ring and word 0 being ball, dropping
                    // ball on this context now goes to the tutorial-incorrect state.
                    _correctAnswers.Remove(_tutData.GetWord(0, 0));
                    StateManager.GoToInteraction(TUTORIAL_1 + 1);
                    break;

                case TUTORIAL_1 + 1:
                    _syncHi.Reset();
                    WaitForAudio(_audio, "instruct30");
                    break;

                case TUTORIAL_1 + 2:
                    _correct = true;
                    WaitForAudio(_audio, "tutorial1", "tutorial2", "instruct23");
                    break;

                case TUTORIAL_1 + 3:
                    AudioManager.PlayInstruction(_audio["instruct20"]);
                    EnableWords();
                    EnableUserInput();
                    break;

                case TUTORIAL_2 + 0: //For the second word, section 2
                    _contextNum++;
                    _currText = _currText + "  " + _tutData.GetContext(0, 1);
                    _pgraphTxt.SetText(_currText);
                    PlaceAnswers();
                    _correctAnswers.Remove(_tutData.GetWord(0, 1));
                    StateManager.GoToInteraction(TUTORIAL_2 + 1);
                    break;

                case TUTORIAL_2 + 1:
                    _syncHi.Reset();
                    EnableWords();

                    // Word 0 was ruled out by the first context, so its text and its textBtn
                    // (chosen by the word's index plus one) are grayed and disabled for this
                    // round.
                    foreach (var answerTxt in _answerTxts)
                    {
                        if (answerTxt.GetText() == _tutData.GetWord(0, 0))
                        {
                            answerTxt.Gray();
                            answerTxt.Disable();

                            var btnStr = string.Format("textBtn{0}", _answerTxts.IndexOf(answerTxt) + 1);
                            _graphics[btnStr].Disable();
                            _graphics[btnStr].Gray();
                        }
                    }

                    WaitForAudio(_audio, "instruct30");
                    break;

                case TUTORIAL_2 + 2:
                    _correct = true;
                    WaitForAudio(_audio, "tutorial1", "tutorial2", "tutorial3");
                    break;

                case TUTORIAL_2 + 3:
                    AudioManager.PlayInstruction(new AudioSequence(_audio["instruct23"],
                                                                    _audio["instruct20"]));
                    EnableUserInput();
                    break;

                // Reached from State3 after the correct drop on the second context; it moves into
                // the clue-tap exercise.
                case TUTORIAL_3 + 0: //when correct, section3
                    StateManager.GoToInteraction(TUTORIAL_3 + 1);
                    break;
                
                case TUTORIAL_3 + 1:
                    // Enables tapping the sentence; Sentence_Pressed then sets _correct and jumps
                    // to TUTORIAL_4.
                    _pgraphTxt.Enable();
                    break;

                case TUTORIAL_3 + 2:
                    AudioManager.PlayInstruction(_audio["instruct34"]);
                    EnableUserInput();
                    break;

                case TUTORIAL_4 + 0:
                    StateManager.GoToInteraction(TUTORIAL_4 + 1);
                    break;

                case TUTORIAL_4 + 1:
                    _pgraphTxt.Disable();

                    // Here _correct holds the outcome of the sentence tap, not of a drop.
                    if (!_correct)
                    {
                        WaitForAudio(_audio, "instruct39");
                    }
                    break;

                case TUTORIAL_4 + 2:

                    // Highlights the expected clue phrases from the second context whether the tap
                    // hit or missed, so the learner sees the answer either way.
                    foreach (var s in _tutData.GetClues(0, 1))
                    {
                        _pgraphTxt.HighlightText(s, 1);
                    }

                    if (_correct)
                    {
                        WaitForAudio(_audio, "instruct35");                  
                    }
                    else
                    {
                        WaitForAudio(_audio, "instruct42");
                    }
                    break;

                case TUTORIAL_4 + 3:
                    StateManager.WaitFor(Delay(SLIDE_MS));
                    break;

                case TUTORIAL_4 + 4:
                    WaitForAudio(_audio, "instruct36");                  
                    break;

                // Ends the tutorial with MoveOn; OnMoveOnButton in this state goes to the question
                // state.
                case TUTORIAL_4 + 5:
                    AudioManager.PlayInstruction(_audio["instruct18"]);
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Feedback after a correct tutorial drop. The filled sentence is read with the chosen
        /// word, the contexts shown so far are replayed, and a narration matched to _contextNum
        /// follows. The flow then either offers the context button or, after the second context,
        /// returns to the clue exercise.
        /// </summary>
        [State(STATE_TUT_CORRECT)]
        public void State3()
        {
			string word;

            switch (StateManager.Interaction)
            {
                case 2:
                    _syncHi.Reset();
                    DisableUserInput();
                    DisableWords();

                    // The key is built from the dropped text, so each tutorial word must have a
                    // clip registered as "word_" plus its text. Only word_ball, word_dress and
                    // word_ring are registered.
                    word = "word_" + _currWord;

                    WaitForAudio(_audio, "instruct38", "p250", "tutorial1a", word, "tutorial1b");
                    break;

                case NEW_QUESTION + 1:

                    // Interactions 3 and 4 replay the first and second contexts only if they have
                    // been revealed.
                    if (_contextNum >= 1)
                    {
                        WaitForAudio(_audio, "tutorial2");
                    }
                    break;

                case NEW_QUESTION + 2:

                    if (_contextNum >= 2)
                    {
                        WaitForAudio(_audio, "tutorial3");
                    }
                    break;
                
                case NEW_QUESTION + 3:
                    _syncHi.Disable();
                    break;

                case NEW_QUESTION + 4:
                    // Narration depends on how many contexts are showing: none, one, or two or
                    // more.
                    switch (_contextNum)
                    {
                        case 0:
                            WaitForAudio(_audio, "instruct21", "instruct22");
                            break;

                        case 1:
                            WaitForAudio(_audio, "word_dress", "p250", "p250", "word_ring", "p250", "p250", "instruct24");
                            break;

                        default:
                            WaitForAudio(_audio, "word_ring", "p250", "p250", "instruct25");
                            break;
                    }
                    break;                
                
                case NEW_QUESTION + 5:
                    _syncHi.Enable();

                    // After both contexts, the flow goes back to the tutorial's clue section;
                    // otherwise the context button is offered, and interaction 8 holds until it is
                    // pressed.
                    if (_contextNum > 1)
                    {
                        StateManager.GoToState(STATE_TUTORIAL, TUTORIAL_3);
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_audio["instruct14"]);
                        EnableContextButton(true);
                        EnableUserInput();
                    }

                    break;

                case NEW_QUESTION + 6:
					StateManager.RepeatInteraction();
                    break;

                case NEW_QUESTION + 7:
                    DisableUserInput();
                    // NEW_CONTEXT + 7 equals 10, which is TUTORIAL_1, so the first press shows the
                    // first context and the second press shows the second.
                    switch (_contextNum)
                    {
                        case 0:
                            StateManager.GoToState(STATE_TUTORIAL, NEW_CONTEXT + 7);
                            break;

                        case 1:
                            StateManager.GoToState(STATE_TUTORIAL, TUTORIAL_2);
                            break;
                    }
                    break;

                case 0:
                case 1:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Feedback after a wrong tutorial drop: the clue in the current context is highlighted and
        /// explained, and the dropped word is then grayed and slid back.
        /// </summary>
        [State(STATE_TUT_INCORRECT)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 2:

                    DisableUserInput();

                    // An incorrect drop needs at least one context, because with none every word
                    // is accepted; so only the one-context and two-context cases need narration.
                    if (_contextNum == 1)
                    {
                        _pgraphTxt.HighlightText("fit me", 1);
                        WaitForAudio(_audio, "instruct39", "p250", "instruct26", "p250", "p250", "instruct27", "instruct28");                        
                    }

                    if (_contextNum == 2)
                    {
                        _pgraphTxt.HighlightText("It falls off my finger", 1);
                        WaitForAudio(_audio, "instruct39", "p250", "instruct31", "p250", "p250", "instruct32", "instruct33");
                    }    
                    
                    break;

                case 3:
                    // Resets the wrong word and re-prompts; the following interactions fall to the
                    // default branch and wait for the next drop.
                    ResetAfterIncorrect();
                    WaitForInstruction(_audio, "instruct20");

                    break;

                case 0:
                case 1:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Question loop entry. Interaction 2 (NEW_QUESTION) loads the next sentence and shuffles
        /// its words onto the buttons. Interaction 3 (NEW_CONTEXT) appends the next context and
        /// re-prompts. State6 sends the flow back here for each new context and each new question.
        /// </summary>
        [State(STATE_QUESTION)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _audio.Add("instruct40", true);
                    _audio.Add("instruct41", AudioType.VO, true);
                    _audio.Add("instruct43", AudioType.VO, true);
                    _audio.Add("instruct44", AudioType.VO, true);

                    // One progress dot per question in _data.
                    _progress = new ProgressBar(this, _data.Count, "dotGray", "dotGreen", "dotRed");

                    break;

                case 1: //initial setup
                    _contextNum = 0;
                    _attemptNum = 0;

                    // The jump is requested first, but the rest of this case still runs, so the
                    // progress bar is laid out before interaction 2.
                    StateManager.GoToInteraction(2);

                    _progress.Buffer = 5;
                    _progress.Visible = true;
                    // Centres the bar on the 800-wide screen; for example, a bar 300 wide gets X =
                    // (800 - 300) / 2 = 250.
                    _progress.X = (GameWidth - _progress.Width) / 2;
                    _progress.Y = 305;
                    _progress.ZIndex = 30;
                    break;

                case 2: //Setup new question(sentence + context)
                    // The blank is normalised with the same pattern the tutorial uses, so
                    // Word_Dropped can find it.
                    _currText = Regex.Replace(_data.GetSentence(_questionNum), "_+", BLANK);
                    _correctAnswers = _data.GetWords(_questionNum);
                    // Shuffling sets which button shows which word. Correctness is judged by
                    // content, so the order does not matter to scoring.
                    _correctAnswers.Shuffle(RandomFactory);

                    // Fills as many buttons as there are answer texts, which is three, so each
                    // question needs at least three words.
                    for (var wij = 0; wij < _answerTxts.Count; wij++)
                    {
                        _answerTxts[wij].SetText(_correctAnswers[wij]);
                    }

                    StateManager.GoToInteraction(3);
                    break;

                case 3:
                    // A fresh context starts with no mistake recorded, so _correct describes only
                    // the attempts on this context.
                    _correct = true;

                    // _contextNum 1 appends context 0 and _contextNum 2 appends context 1; each is
                    // joined to the existing text with two spaces.
                    if (_contextNum > 0)
                    {
                        _currText = _currText + "  " + _data.GetContext(_questionNum, _contextNum - 1);
                    }

                    _pgraphTxt.SetText(_currText);
                    PlaceAnswers();
                    // Jumps past the unused numbers to the prompt; after it, the default branch
                    // waits for a drop.
                    StateManager.GoToInteraction(10);
                    break;

                case 10:
                    AudioManager.PlayInstruction(_audio["instruct20"]);
                    EnableWords();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Correct-drop feedback. Before the final context it removes the answered word and offers
        /// the next context. On the final context it either asks for a clue tap, after a first-try
        /// success, or moves to the next question. After the last question it plays the reward and
        /// scores.
        /// </summary>
        [State(STATE_CORRECT)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 2:
                    DisableUserInput();
                    DisableWords();
                    WaitForAudio(_audio, "instruct38");
                    // A dot is marked only for the final context and only if still unanswered. A
                    // question whose first drop there was wrong was already marked incorrect by
                    // State7, and it stays incorrect.
                    if (_contextNum >= 2)
                    {
                        if (_progress.IsUnanswered(_questionNum))
                        {
                            _progress.MarkCorrect(_questionNum);
                        }
                    }
                    break;

                case 3:
                    if (_contextNum < 2)
                    {
                        // Drops the word listed at position _contextNum. Example: after the
                        // no-context drop, word 0 is removed; after the first context, word 1 is
                        // removed; so on the final context the words at positions 0 and 1 no
                        // longer count as correct.
                        _correctAnswers.Remove(_data.GetWords(_questionNum)[_contextNum]);
                    }
                    break;

                case 4:
                    if (_contextNum < 2)
                    {
						AudioManager.PlayInstruction(new AudioSequence(_audio["instruct40"], _audio["instruct37"]));
						EnableContextButton(true);
						EnableUserInput();
                    }
                    else
                    {
                        // The clue-tap challenge comes only after a success with no wrong drop on
                        // the final context; otherwise the flow moves on to the next question.
                        if (_correct)
                        {
                        	StateManager.GoToInteraction(10);
                        }
                        else
                        {
							StateManager.GoToInteraction(30);
                        }				
                    }
					
                    break;

				case 5:
					StateManager.RepeatInteraction();
					break;

				case 6:
					// Reached after the context button press ends the wait at interaction 5; it
					// shows one more context in the question state.
					_contextNum++;
					StateManager.GoToState(STATE_QUESTION, NEW_CONTEXT);					
					break;

                case 10:					
					StateManager.GoToInteraction(11);
                    break;

				case 11:
					// Enables tapping the sentence; Sentence_Pressed sets _correct from the tap
					// and jumps to CORRECT_CLUE.
					AudioManager.PlayInstruction(_audio["instruct41"]);
					EnableUserInput();
					_pgraphTxt.Enable();
					break;

                case 20:
					StateManager.GoToInteraction(21);
					break;

                case 21:
                    _pgraphTxt.Disable();
                    DisableUserInput();

                    // From here on, _correct reflects the tap, not the drop.
                    if (!_correct)
                    {
						WaitForAudio(_audio, "instruct39");
                    }
					
					break;

				case 22:
                    // The clues are taken from context index 1, the second context, which is the
                    // one showing at this point.
                    foreach (var s in _data.GetClues(_questionNum, 1))
					{
						_pgraphTxt.HighlightText(s, 1);
					}

					if (_correct)
					{
                        WaitForAudio(_audio, "instruct35");
					}
					else
					{
						PlayClueInstruction();
					}
					break;

				case 23:
					StateManager.GoToInteraction(30);
					break;
                
                case 30:
                    // Moves to the next question and resets the per-question counters.
                    _questionNum++;
                    _contextNum = 0;
                    _attemptNum = 0;
                    
					StateManager.GoToInteraction(31);
                    break;

				case 31:
                    // Plays the next-question cue only while questions remain; interaction 32 then
                    // re-checks the same condition to choose where to go.
                    if (_questionNum < _data.Count)
                    {
                        WaitForAudio(_audio, "instruct44");
                    }
					break;

                case 32:
                    if (_questionNum < _data.Count)
                    {
                        StateManager.GoToState(STATE_QUESTION, NEW_QUESTION);
                    }
                    else
                    {
						StateManager.GoToInteraction(40);
                    }
                    break;
                
                case 40:
					int reward;

					// Reward tier from the first-try count: 3 or more gives 3, 2 gives 2, and 0 or
					// 1 gives 1. For example, 4 right gives reward_feedback3.
					if (_numCorrect >= 3)
					{
						reward = 3;
					}
					else if (_numCorrect >= 2)
					{
						reward = 2;
					}
					else
					{
						reward = 1;
					}
                    // The clip key is fixed but the file is chosen by tier, so interaction 41 can
                    // play it under one name.
                    _audio.Add("reward_feedback",string.Format("reward_feedback{0}", reward), AudioType.FX, null, true);
                    _audio.Add("instr_trans", true);
                    break;
                    
                case 41:
                    WaitForAudio(_audio, "reward_feedback", "instr_trans");
                    break;

                case 42:
                    // Records the final totals before the closing prompt; the outro records them
                    // again.
                    ScoreData();
                    break;

                case 43:
                    _audio.Add("instr_letsgo", true);
                    break;

                case 44:
                    WaitForInstruction(_audio, "instr_letsgo");
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false, false);
                    EnableUserInput();
                    break;

                case 0:
                case 1:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Wrong-drop feedback in the question loop. It marks the dot on the final context,
        /// highlights and reads each clue for the current context, then returns the word to its
        /// slot grayed out; the following interactions wait for the next drop.
        /// </summary>
        [State(STATE_INCORRECT)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
				case 2:
                    // Mistakes made before the final context do not affect the progress dot.
                    if (_contextNum >= 2)
                    {
                        _progress.MarkIncorrect(_questionNum);
                    }
					DisableUserInput();
					WaitForAudio(_audio, "instruct39");
					break;

				case 3:
					// Uses context index _contextNum - 1, the most recently shown context. A wrong
					// drop needs _contextNum of at least 1, since with no context every word is
					// accepted.
					for (var k = 0; k < _data.GetClues(_questionNum, _contextNum - 1).Count; k++)
					{
						var clue = _data.GetClues(_questionNum, _contextNum - 1)[k];
						_pgraphTxt.HighlightText(clue, 1);
						// Clip keys are question, context and clue numbers, all one-based. For
						// example, the second clue of context 1 on the first question is
						// clue1_1_2; TryAdd tolerates a clip already loaded by an earlier mistake.
						_audio.TryAdd(string.Format("clue{0}_{1}_{2}", _questionNum + 1, _contextNum, k + 1), AudioType.FX, true);
					}

					PlayClueInstruction();
					break;
				
				case 4:
					// Reads each clue clip in order, with a short pause clip after each one.
					var audioSeq = InitializeAudioSequence();

			        for (var k = 0; k < _data.GetClues(_questionNum, _contextNum - 1).Count; k++)
					{
                        audioSeq.Audios.Add(_audio[string.Format("clue{0}_{1}_{2}", _questionNum + 1, _contextNum, k + 1)]);
                        audioSeq.Audios.Add(_audio["p250"]);
					}

					WaitForAudio(audioSeq);				
					break;

				case 5:					
					StateManager.WaitFor(Delay(SLIDE_MS));
					break;

				case 6:
					// Restores the blank sentence and retires the wrong word; the re-prompt
					// follows, and then the default branch waits for another drop.
					ResetAfterIncorrect();
					AudioManager.PlayInstruction(_audio["instruct20"]);
					break;

				case 0:
				case 1:
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
        }

        /// <summary>
        /// Undoes a wrong drop. The sentence with the blank comes back, and the dropped word
        /// reappears but is grayed and disabled. Its button is grayed as well, the word slides back
        /// to its base location, and the clue highlights are cleared.
        /// </summary>
        private void ResetAfterIncorrect()
        {
			_pgraphTxt.SetText(_currText);
			// Word_Dropped hid the word when it was dropped, so it must be shown again before it
			// slides home.
			_lastClicked.Visible = true;
			_lastClicked.Gray();
			_lastClicked.Disable();
		
			// Answer text index plus one gives the button name; for example, the second answer
			// text maps to textBtn2.
			var btnStr = string.Format("textBtn{0}", _answerTxts.IndexOf(_lastClicked) + 1);
			_graphics[btnStr].Disable();
			_graphics[btnStr].Gray();

			_lastClicked.SlideTo((Point)(_lastClicked.Vars[KEY_BASELOC]), SLIDE_MS);
			EnableUserInput();
			_pgraphTxt.UnHighlightAllText();
        }

        /// <summary>
        /// Outro. It records the score, tears down the play screen, and builds a reward screen.
        /// That screen copies the progress dots and shows the starting balance, the amount earned
        /// and the new total, which the reward narration highlights in turn.
        /// </summary>
        [State(STATE_OUTRO)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Scored before the minimum below is applied, so the recorded NumCorrect is
                    // the true count and can be zero.
                    ScoreData(); 
                    _pgraphTxt.Dispose();

                    foreach (var answerTxt in _answerTxts)
                    {
                        answerTxt.Dispose();
                    }

                    _graphics["textBtn1"].Dispose();
                    _graphics["textBtn2"].Dispose();
                    _graphics["textBtn3"].Dispose();
                    _graphics["contextBtn"].Dispose();

                    _progress.Visible = false;

                    // At least one bit is shown as earned. Word_Dropped grants a bit on the last
                    // question even when none were right first time, and this keeps the display
                    // consistent with that.
                    _numCorrect = Math.Max(_numCorrect, 1);

                    _audio.Add("reward_howyoudid", true);
                    _audio.Add("reward_total", true);
                    _audio.Add("reward_earned", true);
                    _audio.Add("reward_staytuned", true);                   
                    _audio.Add("instr_letsgo", true);

                    _graphics.Add("progressBox");
                    _graphics.Add("progressBox_hi");
                    _graphics.Add("rewardScreen");
                    _graphics.Add("rewardBooster");
                    _graphics.Add("plusSign");

                    _splashProgress = new ProgressBar(this, _data.Count, "splashdotGray", "splashdotGreen", "splashdotRed");

                    // Example: a starting balance of 12 and 3 earned shows 12, 3 and 15.
                    _priorBalance = InitializeText(_bbBalance + "", 72);
                    _earned = InitializeText(_numCorrect + "", 72);
                    _bbBalance += _numCorrect;
                    _postBalance = InitializeText(_bbBalance + "", 72);

                    break;

                case 1:
                    _graphics["rewardScreen"].Visible = true;
                    _graphics["rewardScreen"].ZIndex = 10;
                    _graphics["rewardScreen"].Location = ORIGIN;

                    _graphics["progressBox"].Visible = true;
                    _graphics["progressBox"].ZIndex = 20;
                    // Centres the box on the 800-wide screen using its width less 8, which leaves
                    // room for the highlight sprite offset by (4, 3).
                    _graphics["progressBox"].X = (GameWidth - (_graphics["progressBox"].Width - 8)) / 2;
                    _graphics["progressBox"].Y = 70;

                    _graphics["progressBox_hi"].RegPoint = new Point(4, 3);
                    _graphics["progressBox"].HighlightSprite = _graphics["progressBox_hi"];

                    _graphics["rewardBooster"].Visible = true;
                    _graphics["rewardBooster"].ZIndex = 21;
                    _graphics["rewardBooster"].Location = new Point(30, 180);

                    _splashProgress.Visible = true;
                    _splashProgress.ZIndex = 30;
                    // The splash bar is 60 narrower than the box and centred, so its dots sit
                    // inside the box.
                    _splashProgress.Width = _graphics["progressBox"].Width - 60;
                    _splashProgress.X = (GameWidth - _splashProgress.Width) / 2;
                    _splashProgress.Y = 115;
                    
                    // Each question marked correct during play is shown as correct, and any other
                    // question, including one never reached, is shown as incorrect.
                    for (var dn = 0; dn < _progress.Count; dn++)
                    {
                        if (_progress.IsCorrect(dn))
                        {
                            _splashProgress.MarkCorrect(dn);
                        }
                        else
                        {
                            _splashProgress.MarkIncorrect(dn);
                        }
                    }

                    _priorBalance.Width = 200;
                    _priorBalance.TextAlignment = TextAlignment.Right;
                    _priorBalance.Visible = true;
                    _priorBalance.ZIndex = 40;
                    _priorBalance.Location = new Point(420, 240);
                    _priorBalance.SetHighlightColor(Colors.Orange);

                    _earned.Width = 200;
                    _earned.TextAlignment = TextAlignment.Right;
                    _earned.Visible = true;
                    _earned.ZIndex = 40;
                    _earned.Location = new Point(420, 310);
                    _earned.SetHighlightColor(Colors.Orange);

                    _postBalance.Width = 200;
                    _postBalance.TextAlignment = TextAlignment.Right;
                    _postBalance.Visible = true;
                    _postBalance.ZIndex = 40;
                    _postBalance.Location = new Point(420, 395);
                    _postBalance.SetHighlightColor(Colors.Orange);
                    
                    _graphics["plusSign"].Visible = true;
                    _graphics["plusSign"].ZIndex = 40;
                    _graphics["plusSign"].Location = new Point(420, 340);

                    break;

                case 3:
                    WaitForAudio(_audio, "reward_howyoudid", "p250", "p250", "reward_earned", "reward_total");
                    break;

                case 4:
                    WaitForAudio(_audio, "reward_staytuned");
                    break;

                case 5:
                    WaitForInstruction(_audio, "instr_letsgo");
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					NavBar.LegacyShow(false, false);
                    EnableUserInput();
                    break;

                case 2:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handles the context button press for every state that offers it. It stops the flashing,
        /// grays and disables the button, then advances one interaction, which ends the
        /// RepeatInteraction wait that follows each prompt.
        /// </summary>
        private void _contextBtn_Pressed(object sender, PressEventArgs e)
        {
            var graphic = sender as IGraphic;
            graphic.StopFlashing();
            graphic.Unhighlight();
            graphic.Gray();
            graphic.Disable();
            StateManager.GoToNextInteraction();
        }

        private void Btn_PressEnded(object sender, PressEventArgs e)
        {
            var graphic = sender as IGraphic;
            graphic.Unhighlight();
        }

        /// <summary>
        /// Highlights a text button only when more than one sprite lies under the press point.
        /// </summary>
        private void TxtBtn_PressBegan(object sender, PressEventArgs e)
        {
            if (e.SpritesUnderPoint.AllSprites.Length > 1)
            {
                var graphic = sender as IGraphic;
                graphic.Highlight();
            }
        }

        private void Btn_PressBegan(object sender, PressEventArgs e)
        {
            var graphic = sender as IGraphic;
            graphic.Highlight();
        }

        /// <summary>
        /// Handles the release of a dragged answer. A short press, or a drag released inside
        /// _dropRect, counts as a drop; anything else slides the word back. A drop fills the blank,
        /// logs final-context attempts, checks the word against _correctAnswers and hands off to
        /// the matching feedback state.
        /// </summary>
        private void Word_Dropped(object sender, PressEventArgs e)
        {
			var clicked = sender as IText;

            // A press that never dragged far enough to cancel its press event counts as a tap on
            // the word, and is treated the same as dropping it onto the sentence.
            if (!clicked.Dragging.WasDraggedTooFarToFirePressedEvent || _dropRect.Contains(e.Point))
            {
                _lastClicked = clicked;
                _currWord = clicked.GetText();
                // Shows the sentence with the word in place, while _currText keeps the blank for
                // any later reset.
                var tempStr = _currText.Replace(BLANK, _currWord);
                // Capitalises the first character so that a blank at the start of the sentence
                // reads correctly; for example, "_____ is round" with ball becomes "Ball is
                // round".
                tempStr = tempStr[0].ToString().ToUpper() + tempStr.Substring(1);
                _pgraphTxt.SetText(tempStr);

                // Tutorial drops go to the tutorial feedback states; every other state counts as
                // the question loop.
                var viewingContext = StateManager.State == STATE_TUTORIAL |
                                     StateManager.State == STATE_TUT_INCORRECT;

                // Only drops on the final context of a real question are logged; earlier contexts
                // are practice and are not scored.
                if (!viewingContext &&  _contextNum >= 2)
                {
					_attemptNum++;
					ScoreQuestion();
                }

                if (_correctAnswers.Contains(clicked.GetText()))
                {
                    // Example: with 5 questions, a first-try success on any final context adds to
                    // _numCorrect and grants a bit.
                    if (_contextNum == 2 && StateManager.State != STATE_TUTORIAL)
                    {
                        if (_correct)
                        {
                            _numCorrect++;
                        }

                        //Add BB on first correct attempt, or final missed question with 0 correct
                        if (_correct || (_questionNum == _data.Count - 1 && _numCorrect == 0))
                        {
                            // Example: with _data.Count 5 and _numCorrect still 0 on question
                            // index 4, a correct drop after a wrong one still grants one bit.
                            RewardManager.AddBoosterBit(BoosterBitColor.Silver);
                        }
                    }
                    
                    clicked.Visible = false;
                    // Hides the word, since the sentence now shows it; the feedback states bring
                    // it back through PlaceAnswers or ResetAfterIncorrect.
                    StateManager.GoToState(viewingContext ? STATE_TUT_CORRECT : STATE_CORRECT);
                }
                else
                {
                    // Clears the first-try flag for this context, so a later correct drop on it
                    // does not count toward _numCorrect.
                    _correct = false;
                    clicked.Visible = false;
                    StateManager.GoToState(viewingContext ? STATE_TUT_INCORRECT : STATE_INCORRECT);
                }
            }
            else
            {
                // A drag released outside the drop area does nothing except return the word to the
                // spot recorded by PlaceAnswers.
                clicked.SlideTo((Point)(clicked.Vars[KEY_BASELOC]), SLIDE_MS);
            }
        }

        /// <summary>
        /// Handles a tap on the sentence during a clue exercise. It turns the tap point into a
        /// character index, sets _correct according to whether that index falls in a clue phrase,
        /// and then jumps to the matching feedback interaction.
        /// </summary>
        private void Sentence_Pressed(object sender, PressEventArgs e)
        {
            // The tap point is made relative to the sentence's location before it is converted to
            // a character index.
            var position = _pgraphTxt.ConvertLocationToCharacterPosition(e.Point - _pgraphTxt.Location);

            if (StateManager.State == STATE_TUTORIAL |
                StateManager.State == STATE_TUT_INCORRECT)
            {
                var tutIndex = _pgraphTxt.GetText().IndexOf(_tutData.GetClues(0, 1)[0]);
                // In the tutorial, only the first clue of the second context is checked, over a
                // fixed span of seven positions. For example, a clue found at index 40 accepts
                // taps at 40 through 46.
                var tutLastIndex = tutIndex + 6;
                
                if (position >= tutIndex && position <= tutLastIndex)
                {
                    _correct = true;                
                }
                else
                {
                    _correct = false;   
                }

                StateManager.GoToState(STATE_TUTORIAL, TUTORIAL_4);
            }
            else
            {
                _correct = false;

                // Any one clue of the second context is enough. The span reaches one position past
                // the clue, so a clue of length 5 at index 20 accepts positions 20 through 25.
                foreach (var clueText in _data.GetClues(_questionNum, 1))
                {
                    var index = _pgraphTxt.GetText().IndexOf(clueText);
                    var lastIndex = index + clueText.Length;

                    if (position >= index && position <= lastIndex)
                    {
                        _correct = true;
                        break;
                    }
                }

                // This is interaction 20 within the current state, the correct-feedback state,
                // where the tap's result is narrated.
                StateManager.GoToInteraction(CORRECT_CLUE);    
            }

        }

        /// <summary>
        /// Starts the flashing that matches each prompt when its audio begins.
        /// AudioManager_AudioStopped stops the same items, so the two switches must list the same
        /// clip names.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "instruct18":
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    break;

                case "instruct14":
                case "instruct37":
                    _graphics["contextBtn"].StartFlashing();
                    break;

                case "instruct8":
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    break;

                case "instr_letsgo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;

                case "reward_howyoudid":
                    _graphics["progressBox"].StartFlashing();
                    break;

                case "reward_earned":
                    _earned.StartFlashing();
                    break;

                case "reward_total":
                    _postBalance.StartFlashing();
                    break;
            }

            // The base handler is still called for every clip, including clips with no flashing.
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Mirror of AudioManager_AudioStarted; each flashing started there is stopped here when
        /// the same clip ends.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                case "instruct18":
                    NavBar.StopFlashing(NavBarButton.MoveOn);
                    break;

                case "instruct14":
                case "instruct37":
                    _graphics["contextBtn"].StopFlashing();
                    break;

                case "instruct8":
                    NavBar.StopFlashing(NavBarButton.MoveOn);
                    break;

                case "instr_letsgo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;

                case "reward_howyoudid":
                    _graphics["progressBox"].StopFlashing();
                    break;

                case "reward_earned":
                    _earned.StopFlashing();
                    break;

                case "reward_total":
                    _postBalance.StopFlashing();
                    break;
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// MoveOn in the intro either steps forward, while the demonstration is still running, or
        /// leaves for the tutorial once _introDone is set. In the tutorial, it starts the
        /// questions. In every state, it then disables the button and input.
        /// </summary>
        public override void OnMoveOnButton()
        {
            if (StateManager.State == STATE_INTRO)
            {
                if (_introDone)
                {
                    StateManager.GoToState(STATE_TUTORIAL);
                }
                else
                {
					// Ends the intro's wait at interaction 11 and moves on to 12.
					StateManager.GoToNextInteraction();
                }
            }
            else if (StateManager.State == STATE_TUTORIAL)
            {
                StateManager.GoToState(STATE_QUESTION);
            }

            NavBar.DisableButton(NavBarButton.MoveOn);
            DisableUserInput();
            base.OnMoveOnButton();
        }

        /// <summary>
        /// Sets a fixed drop area over the upper part of the screen, where the sentence is drawn
        /// from (50, 40).
        /// </summary>
        private void SetDropRect()
        {
            _dropRect = new Rect(30, 25, 745, 310);
        }

        /// <summary>
        /// Enables each answer text with its button and ungrays the button, ready for a new round
        /// of drops.
        /// </summary>
        private void EnableWords()
        {
            for (var wij = 0; wij < _answerTxts.Count; wij++)
            {
                var answerTxt = _answerTxts[wij];
                answerTxt.Enable();
                var btnStr = string.Format("textBtn{0}", wij + 1);
                _graphics[btnStr].Enable();
                _graphics[btnStr].Ungray();
            }
        }

        /// <summary>
        /// Turns off the answer texts while feedback plays, so no new drop is handled mid-sequence.
        /// </summary>
        private void DisableWords()
        {
            for (var wij = 0; wij < _answerTxts.Count; wij++)
            {
                var answerTxt = _answerTxts[wij];
                answerTxt.Disable();
                _graphics[string.Format("textBtn{0}", wij + 1)].Enable();
            }
        }

        /// <summary>
        /// Makes the context button visible, ungrayed and pressable; flashing is optional because
        /// some callers rely on the instruct14 and instruct37 audio handlers to flash it.
        /// </summary>
        private void EnableContextButton(bool flash = false)
        {
            _graphics["contextBtn"].Visible = true;
            _graphics["contextBtn"].Ungray();

			if (flash)
			{
				_graphics["contextBtn"].StartFlashing();
			}

            _graphics["contextBtn"].Enable();
        }

        /// <summary>
        /// Re-enables and ungrays every answer, so a word grayed after a wrong drop is offered
        /// again when the next context is shown. Each word is centred on its button and its
        /// position stored under KEY_BASELOC for slide-backs.
        /// </summary>
        private void PlaceAnswers()
        {
            for (var k = 0; k < _answerTxts.Count; k++)
            {
                var answerText = _answerTxts[k];
                var answerButton = _graphics[string.Format("textBtn{0}", k + 1)];

                // Centring example: a button at X 70 and 400 wide with text 100 wide gives X = 70
                // + (400 - 100) / 2 = 220.
                answerText.X = answerButton.X + (answerButton.Width - answerText.Width) / 2.0;
                answerText.Y = answerButton.Y + (answerButton.Height - answerText.Height) / 2.0;
                answerText.ZIndex = 40;
                answerText.Visible = true;
                answerText.Enable();
                answerText.Ungray();
                answerText.Vars[KEY_BASELOC] = answerText.Location;
            }
        }

 	    /// <summary>
 	    /// Picks the singular or plural clue prompt for the latest context, each followed by two
 	    /// pause clips; _contextNum must be at least 1.
 	    /// </summary>
 	    private void PlayClueInstruction()
        {
            if (_data.GetClues(_questionNum, _contextNum - 1).Count == 1)
            {
				WaitForAudio(_audio, "instruct42", "p250", "p250");                   
            }
            else
            {
                WaitForAudio(_audio, "instruct43", "p250", "p250");
            }
        }

        /// <summary>
        /// Logs one drop on a final context: the dropped word's position in the question's word
        /// list (-1 if it is not listed), the attempt count, and the one-based question number.
        /// </summary>
        private void ScoreQuestion()
        {
            PercentageData.Responses.Add(new ActivityQuestionInfo
            {
                Response = Convert.ToInt16(_data.GetWords(_questionNum).IndexOf(_currWord)),
                AttemptNumber = Convert.ToInt16(_attemptNum),
                QuestionNumber = Convert.ToInt16(_questionNum + 1)
            });
        }

        /// <summary>
        /// Writes the totals (first-try successes and question count) into the percentage entry,
        /// then passes the whole dictionary to the base class for reporting.
        /// </summary>
        private void ScoreData()
        {
            PercentageData.NumCorrect = Convert.ToInt16(_numCorrect);
            PercentageData.NumPossible = Convert.ToInt16(_data.Count);
            SetPercentageScoresData(_scoreResponses);
        }
    }
}
