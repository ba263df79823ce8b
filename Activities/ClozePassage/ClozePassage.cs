/*
 * Runs a fill-in-the-blank reading activity: a passage whose numbered markers become empty boxes,
 * with a column of four word choices for whichever box was last pressed. The learner presses a
 * box, then presses a choice to drop that word into it. The State1 to State6 methods form a state
 * machine that StateManager steps through one Interaction at a time: setup and intro audio, then a
 * change-answers phase once every box is filled, then checking and reviewing results, then
 * scoring. ShowUnanswered and ScrollTimeout are short side states. The box and option handlers
 * share _clickedIndex, the _currentOption fields and _filledAllOnce, and _timeOutState chooses
 * which branch of TimedOut reacts to inactivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;

namespace Imagine.Activities.ClozePassage
{
    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.AvailableWithLogin)]
    [ProductFeature(Product.ReadingStair)]
    public class ClozePassage : Activity
    {
        #region Constants

        /// <summary>
        /// Added to the paragraph's natural height in State1 interaction 2, so the scroll pane has
        /// some room below the passage's last line.
        /// </summary>
        private const int EndParagraphBuffer = 30;

        /// <summary>
        /// State ids used by the [State] attributes and by StateManager.GoToState; each one is
        /// handled by one of State1 through State6 below.
        /// </summary>
        protected const int SetupState = 1;
        protected const int ChangeAnswers = 2;
        protected const int CheckAnswers = 3;
        protected const int ScoreReward = 4;
        protected const int ShowUnanswered = 5;
        protected const int ScrollTimeout = 6;
        
        /// <summary>
        /// ShowAllOptions lowers an option's font size one step at a time until its NaturalWidth is
        /// no more than this value.
        /// </summary>
        private const int MaxOptionWidth = 150;
        /// <summary>
        /// Option texts are reset up to this size before ShrinkAll-style fitting in ShowAllOptions;
        /// it is also used for the title, the Options heading and the results text.
        /// </summary>
        private const double DefaultFontSize = 24;

        #endregion

        #region ReadOnly Fields

        /// <summary>
        /// Wraps the base DynamicDataProvider and is used once, in the constructor, to load this
        /// DataSet's passage and items.
        /// </summary>
        protected readonly ClozePassageDataProvider _dynamicDataProvider;
        protected readonly IVerticalScrollPaneFactory _paneFactory;
        protected readonly IParagraphWithBoxesFactory _paragraphFactory;

        #endregion

        #region Fields

        private IGraphic _background, _optionsBkgd_hi;
        private IGraphic _titleBkgd, _titleOptions_bkgd;
        private IGraphic _arrowUp, _arrowUpHi, _arrowDown, _arrowDownHi;
        private IGraphic _passageImage;
        private IGraphic _finishedDim, _finishedReg, _finishedHigh;
        private IButtonSprite _finishedButtonSprite;

        private IVerticalScrollPane _scrollPane;
        private IText _title;
        private IText _optionsTitle;
        private IText _option1, _option2, _option3, _option4;
        private IParagraphWithBoxes _passage;

        /// <summary>
        /// These three fields are set in the constructor and hold this instance's passage and
        /// targets.
        /// </summary>
        private ClozePassageDatasetData _data;
        /// <summary>
        /// The raw passage with every '#' plus digits marker replaced by "_", as built by
        /// PreparePassageAndTargets.
        /// </summary>
        private string _passageWithBlanks;
        /// <summary>
        /// The correct word for each item, in ItemInfo order, so index i here matches box index i
        /// and ItemInfo[i].
        /// </summary>
        private List<string> _targets;
        private List<IText> _options;
        /// <summary>
        /// Stays -1 until the first box press; ShowAllOptions rewrites the four option texts only
        /// after a box has been pressed.
        /// </summary>
        private int _clickedIndex = -1;

        /// <summary>
        /// The pressed item's four choices in OptionOrder order; ShowAllOptions writes them back
        /// into the option texts on every call.
        /// </summary>
        private string _currentOption1;
        private string _currentOption2;
        private string _currentOption3;
        private string _currentOption4;

        #endregion

        #region Audio

        private IAudio _instructCheck1, _instructCheck2, _instructCheck3, _instructCheck4, _instructCheck5, _instructCheck6;
        private IAudio _instruct1, _instruct2, _instruct3, _instruct4, _instruct5, _instruct6, _instruct7;
        private IAudio _instructIntro1, _instructIntro2, _instructIntro3;
        private IAudio _instructResults1;

        /// <summary>
        /// Sequence of instruct_2 to instruct_5, registered as the last instruction at the end of
        /// the intro.
        /// </summary>
        private AudioSequence _timeout1;
        private int _timesTimedOut;
        private IActivityTimer _flashScrollbarTimer;
        /// <summary>
        /// Millisecond intervals for TimeOutManager, assigned in State1 and State2 and read in
        /// TimedOut and State4.
        /// </summary>
        private int _timeoutInterval1, _timeoutInterval2, _timeoutInterval3, _timeoutInterval4;

        /// <summary>
        /// Counts entries into ChangeAnswers; only the first entry, while it is still 1, plays the
        /// check_1 to check_3 instructions.
        /// </summary>
        private int _firstTimeChangeAnswers = 1;
        /// <summary>
        /// Set once every box has been filled; after that, emptying a box in BoxFillPassageHandler
        /// takes the learner out of the change-answers phase.
        /// </summary>
        private bool _filledAllOnce;

        /// <summary>
        /// Built in State3 from different clips depending on _allCorrect, and replayed by TimedOut
        /// during the review phase.
        /// </summary>
        private AudioSequence _instructCheckAnswers;

        private IGraphic _resultsBkgd, _reward1;
        private IText _results;

        /// <summary>
        /// True when every box held its target at the moment answers were checked; chooses the
        /// reward path in State3.
        /// </summary>
        private bool _allCorrect;

        private IAudio _results2, _instructLetsGo;

        /// <summary>
        /// Right and possible counts per skill name, filled in State4 and handed to
        /// SetPercentageScoresData.
        /// </summary>
        private Dictionary<string, ActivityPercentageData> _percentageDatas;


        #endregion

        #region TimedOut

        /// <summary>
        /// Chooses the TimedOut branch: 1 during the first fill, 2 while changing answers, 3 during
        /// review, 4 after scoring; any other value defers to the base class.
        /// </summary>
        private int _timeOutState;

        #endregion

        #region TestProps

        /// <summary>
        /// These read-only properties expose private state to derived classes; they do not change
        /// anything.
        /// </summary>
        protected ClozePassageDatasetData Test_data
        {
            get { return _data; }
        }

        protected IParagraphWithBoxes Test_passage
        {
            get { return _passage; }
        }

        protected IVerticalScrollPane Test_scrollPane
        {
            get { return _scrollPane; }
        }

        protected IText Test_results
        {
            get { return _results; }
        }

        protected IGraphic Test_finishedDim
        {
            get { return _finishedDim; }
        }

        protected IGraphic Test_finishedReg
        {
            get { return _finishedReg; }
        }

        protected List<IText> Test_options
        {
            get { return _options; }
        }

        protected List<string> Test_targets
        {
            get { return _targets; }
        }

        protected string Test_currentOption1
        {
            get { return _currentOption1; }
        }

        protected string Test_currentOption2
        {
            get { return _currentOption2; }
        }

        protected string Test_currentOption3
        {
            get { return _currentOption3; }
        }

        protected string Test_currentOption4
        {
            get { return _currentOption4; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The dataset is loaded and the blanks and targets are prepared here, before any state
        /// runs, because State1 interaction 0 hands both to the paragraph factory.
        /// </summary>
        public ClozePassage(ActivityDependencies dependencies,
            IVerticalScrollPaneFactory scrollPaneFactory,
            IParagraphWithBoxesFactory paragraphFactory) : base(dependencies)
        {
            _dynamicDataProvider = new ClozePassageDataProvider(DynamicDataProvider);
            _paneFactory = scrollPaneFactory;
            _paragraphFactory = paragraphFactory;

            _data = _dynamicDataProvider.GetDatasetData(DataSet);

            PreparePassageAndTargets(_data.Passage);
			
            RewardManager.SetPurpleBoosterBitChance(0.3f);
        }

        #endregion

        #region State1

        /// <summary>
        /// Builds the screen across interactions 0 to 2 and then plays the intro clips in
        /// interactions 2 to 5, each one waited on before the next interaction.
        /// </summary>
        [State(SetupState)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    #region Audio Initializing

                    _instructIntro1 = InitializeAudio("intro_1", AudioType.Instruct);
                    _instructIntro2 = InitializeAudio("intro_2", AudioType.Instruct);
                    // A DataSet above 100 uses intro_3 as its opening clip; any other DataSet uses
                    // intro_4.
                    _instructIntro3 = InitializeAudio((DataSet > 100 ? "intro_3" : "intro_4"),AudioType.Instruct);

                    _instruct1 = InitializeAudio("instruct_1", AudioType.Instruct);
                    _instruct2 = InitializeAudio("instruct_2", AudioType.Instruct);
                    _instruct3 = InitializeAudio("instruct_3", AudioType.Instruct);
                    _instruct4 = InitializeAudio("instruct_4", AudioType.Instruct);
                    _instruct5 = InitializeAudio("instruct_5", AudioType.Instruct);

                    _timeout1 = InitializeAudioSequence(_instruct2, _instruct3, _instruct4, _instruct5);

                    #endregion

                    #region Initialize Graphics

                    _arrowUp = InitializeGraphic("arrow_up");
                    _arrowDown = InitializeGraphic("arrow_down");
                    // ZIndex 10 keeps the arrows and their highlights above the options highlight,
                    // which is placed at 5.
                    _arrowUp.ZIndex = 10;
                    _arrowDown.ZIndex = 10;
                    _arrowUpHi = InitializeGraphic("arrow_upHi");
                    _arrowDownHi = InitializeGraphic("arrow_downHi");
                    _arrowUpHi.ZIndex = 10;
                    _arrowDownHi.ZIndex = 10;

                    _optionsBkgd_hi = InitializeGraphic("options_bkgd_hi");
                    _optionsBkgd_hi.Visible = false;
                    _optionsBkgd_hi.Location = new Point(637, 48);
                    _optionsBkgd_hi.ZIndex = 5;

                    _passageImage = InitializeGraphic("passageImage");

                    #endregion

                    #region Create Passage

                    // Box order follows the "_" order in the text, and the handlers and State4
                    // index ItemInfo by that same box index, so markers, targets and items must
                    // stay in the same order.
                    _passage = _paragraphFactory.Create(_passageWithBlanks, 22, 555, 1500, _targets);

                    #endregion
                    return;
                case 1:

                    #region Create More Components

                    // The up and down arrows given to the pane are the graphics that flash during
                    // timeouts and ShowUnanswered prompts.
                    _scrollPane = _paneFactory.Create(609, 470, Colors.White, _arrowUp, _arrowDown);
                    _scrollPane.PaneBackgroundColor = Colors.White;
                    _scrollPane.SetSliderColor(new Color(193, 206, 169));
                    _scrollPane.SetSliderPressedColor(new Color(205, 219, 380));

                    _background = InitializeGraphic("background");
                    _titleBkgd = InitializeGraphic("titleBox");
                    _titleOptions_bkgd = InitializeGraphic("titleOptions_bkgd");

                    _title = InitializeText(_data.Title);

                    _finishedButtonSprite = InitializeButtonSprite("btn_finished_norm", "btn_finished_hi", "btn_finished_dim");
                    _finishedDim = InitializeGraphic("btn_finished_dim");
                    _finishedReg = InitializeGraphic("btn_finished_norm");
                    // The highlight graphic is set up against _finishedReg and then assigned as
                    // its highlight sprite.
                    _finishedHigh = InitializeGraphic("btn_finished_hi", _finishedReg);

                    _finishedReg.HighlightSprite = _finishedHigh;

                    // While the Finished button is dim, pressing it sends the learner to
                    // ShowUnanswered, which scrolls to and flashes the first empty box.
                    _finishedDim.Pressed += FinishedBtn_Disabled_AnswerState_Handler;

                    _optionsTitle = InitializeText("Options", 168, 40, new Point(629, 5),  null, DefaultFontSize);
                    _optionsTitle.TextAlignment = TextAlignment.Center;

                    #endregion

                    #region Adjust Components

                    _passage.BoxHeightAdjust = 1;

                    _background.Location = new Point(0, 0);
                    _scrollPane.Location = new Point(11, 47);

                    _title.Width = 614;
                    _title.TextAlignment = TextAlignment.Center;
                    _title.Location = new Point(20, 5);
                    _titleBkgd.Location = new Point(5, 0);
                    _titleOptions_bkgd.Location = new Point(629, 0);

                    _finishedDim.Location = new Point(333, 535);
                    _finishedReg.Location = new Point(333, 535);
                    _finishedReg.Visible = false;

                    // Four option slots are stacked 80 apart in the right column under the Options
                    // heading, each starting as a single space.
                    _option1 = InitializeText(" ", 168, 40, new Point(629, 85),  null, DefaultFontSize);
                    _option2 = InitializeText(" ", 168, 40, new Point(629, 165), null, DefaultFontSize);
                    _option3 = InitializeText(" ", 168, 40, new Point(629, 245), null, DefaultFontSize);
                    _option4 = InitializeText(" ", 168, 40, new Point(629, 325), null, DefaultFontSize);

                    _options = new List<IText> { _option1, _option2, _option3, _option4 };

                    foreach (var option in _options)
                    {
                        option.TextAlignment = TextAlignment.Center;
                        // Every option press goes to OptionBoxHandler, which drops that option's
                        // text into the selected box.
                        option.Pressed += OptionBoxHandler;
                    }

                    _passage.BoxPressed += BoxFillPassageHandler;

                    // Boxes and options stay disabled until interaction 3, when intro_1 starts
                    // playing.
                    DisableTextAndOptions();
                    #endregion
                    break;

                case 2:

                    #region Adjust Arrows/Scrollpane

                    _arrowUp.HighlightSprite = _arrowUpHi;
                    // The highlight sprites are moved onto the arrows' current screen positions so
                    // they sit exactly over them.
                    _arrowUpHi.Location = new Point(_arrowUp.ScreenX, _arrowUp.ScreenY);
                    _arrowDown.HighlightSprite = _arrowDownHi;
                    _arrowDownHi.Location = new Point(_arrowDown.ScreenX, _arrowDown.ScreenY);

                    _scrollPane.ScrollBarColor = new Color(240, 240, 240);

                    // The passage image is optional and, when present, is added to the pane before
                    // the passage.
                    if ( _passageImage != null )
                        _scrollPane.AddItem(_passageImage, 100, 0);
                    // Pads the paragraph by EndParagraphBuffer beyond its natural height before it
                    // is placed in the scroll pane.
                    _passage.CurrentParagraph.Height = _passage.CurrentParagraph.NaturalHeight+EndParagraphBuffer;
                    _scrollPane.AddItem(_passage, 22, 0);

                    #endregion

                    // The intro order is intro_3 or intro_4, then intro_1, then intro_2, then
                    // instruct_1, one clip per interaction.
                    StateManager.WaitFor(AudioManager.Play(_instructIntro3)); //1
                    return;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instructIntro1)); //2

                    // Input opens while intro_1 is still playing, so the learner can start filling
                    // boxes during the remaining intro clips.
                    EnableTextAndOptions();
                    UserInput.Enable();

                    return;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_instructIntro2)); //3
                    return;
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_instruct1)); //4
                    // From here on, the timeout path replays _timeout1 as the last instruction.
                    AudioManager.SetLastInstruction(_timeout1);

                    // With these values the first timeout fires after 100000 ms of inactivity, the
                    // next after 60000 and the one after that after 10000; TimedOut switches
                    // between them.
                    _timeoutInterval1 = 100000;
                    _timeoutInterval2 = 60000;
                    _timeoutInterval3 = 10000;
                    _timeoutInterval4 = 15000;

                    _timeOutState = 1;

                    // The dim Finished button is raised and enabled so a press before every box is
                    // filled reaches ShowUnanswered.
                    _finishedDim.ZIndex = 10;
                    _finishedDim.Enable();

                    TimeOutManager.Start(_timeoutInterval1);
                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        #endregion

        #region State2

        /// <summary>
        /// Entered from OptionBoxHandler each time the last empty box is filled; step 0 rewires the
        /// Finished button so that a press now goes to CheckAnswers.
        /// </summary>
        [State(ChangeAnswers)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    _instructCheck1 = InitializeAudio("check_1", AudioType.Instruct);
                    _instructCheck2 = InitializeAudio("check_2", AudioType.Instruct);
                    _instructCheck3 = InitializeAudio("check_3", AudioType.Instruct);
                    _instructCheck4 = InitializeAudio("check_4", AudioType.Instruct);

                    _finishedButtonSprite.ButtonDepressed.Pressed -= FinishedBtn_Disabled_AnswerState_Handler;
                    _finishedButtonSprite.ButtonNormal.Pressed += CheckAnswersState;
                    _finishedReg.Pressed += CheckAnswersState;

                    return;
                case 1:
                    // The first entry plays check_1 to check_3 over interactions 1 to 3; a later
                    // entry, for example after a box was emptied and refilled with the counter at
                    // 2, jumps straight to interaction 4 without replaying them.
                    if (_firstTimeChangeAnswers == 1)
                    {
                        _firstTimeChangeAnswers = _firstTimeChangeAnswers + 1;
                        StateManager.WaitFor(AudioManager.Play(_instructCheck1)); //1


                    }
                    else
                    {
                        _firstTimeChangeAnswers = _firstTimeChangeAnswers + 1;


                        StateManager.GoToInteraction(4);
                    }
                    return;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instructCheck2)); //2
                    return;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_instructCheck3)); // 3
                    // check_4 becomes the replay clip, and the change-answers timeouts shorten to
                    // 25000 ms and then 17000 ms.
                    AudioManager.SetLastInstruction(_instructCheck4);

                    _timeoutInterval2 = 25000;
                    _timeoutInterval3 = 17000;

                    _timeOutState = 2;
                    return;
                case 4:
                    // Starts the inactivity timer and swaps the dim Finished graphic for the
                    // active one whose press goes to CheckAnswers.
                    TimeOutManager.Start(_timeoutInterval2);
                    _finishedDim.Disable();
                    _finishedDim.Visible = false;
                    _finishedReg.Visible = true;
                    _finishedReg.Enable();

                    EnableTextAndOptions();
                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        #endregion

        #region State3

        /// <summary>
        /// Scores the filled passage once in interaction 0, shows the score and plays the result
        /// audio; the reward steps 3 and 4 run only when every answer was right.
        /// </summary>
        [State(CheckAnswers)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    DisableOptions();

                    // Must be read before ClearPassageAndOptions and the box recolouring, since
                    // the result decides which audio and graphics are set up below.
                    _allCorrect = _passage.NumCorrectlyFilledBoxes == _passage.NumBoxes;

                    ClearPassageAndOptions();

                    _finishedButtonSprite.ButtonNormal.Pressed -= CheckAnswersState;
                    _finishedButtonSprite.Dispose();
                    _finishedReg.Pressed -= CheckAnswersState;
                    _finishedReg.Dispose();

                    // A fully transparent box colour leaves only the words visible, and the wrong
                    // ones are then highlighted.
                    _passage.BoxColor = new Color(0, 0, 0, 0);

                    _passage.HighlightWrongWords();

                    _resultsBkgd = InitializeGraphic("resultsBkgd");
                    _resultsBkgd.ZIndex = 5;

                    // Shows the score as, for example, "7 out of 9" for seven correct boxes out of
                    // nine.
                    _results = InitializeText(_passage.NumCorrectlyFilledBoxes + " out of " + _passage.NumBoxes, 203, 48, new Point(264, 550),  null, DefaultFontSize);
                    _results.ZIndex = 6;
                    _results.TextAlignment = TextAlignment.Center;

                    _finishedButtonSprite.Disable();
                    _finishedButtonSprite.ButtonNormal.Pressed -= CheckAnswersState;
                    _finishedButtonSprite.Visible = false;

                    _passage.BoxPressed -= BoxFillPassageHandler;
                    // From here on, pressing a box reveals its correct word through
                    // BoxShowCorrectHandler instead of opening it for filling.
                    _passage.BoxPressed += BoxShowCorrectHandler;



                    _instructResults1 = InitializeAudio("results_1", AudioType.Instruct); //2
                    _instruct6 = InitializeAudio("instruct_6", AudioType.Instruct); //2
                    _instruct7 = InitializeAudio("instruct_7", AudioType.Instruct); //2

                    // All correct: results_2 plays with a flashing reward graphic, and the replay
                    // sequence is results_3, instruct_6, instruct_7. Otherwise the sequence is
                    // check_5, check_6, instruct_6, instruct_7.
                    if (_allCorrect)
                    {
                        _results2 = InitializeAudio("results_2", AudioType.Instruct); //3
                        _instructCheck6 = InitializeAudio("results_3", AudioType.Instruct); //3

                        _reward1 = InitializeGraphic("reward1");
                        _reward1.HighlightSprite = InitializeGraphic("reward2");
                        _reward1.Location = new Point(270, 440);
                        _reward1.ZIndex = 2;


                        _instructCheckAnswers = InitializeAudioSequence(_instructCheck6, _instruct6, _instruct7);
                    }
                    else
                    {
                        _instructCheck5 = InitializeAudio("check_5", AudioType.Instruct); //7
                        _instructCheck6 = InitializeAudio("check_6", AudioType.Instruct); //8
                        _instructCheckAnswers = InitializeAudioSequence(_instructCheck5, _instructCheck6, _instruct6, _instruct7);
                    }


                    return;
                case 1:


                    _resultsBkgd.Location = new Point(258, 535);
                    AudioManager.SetLastInstruction(_instructCheckAnswers);
                    StateManager.WaitFor(AudioManager.Play(_instructResults1)); //1
                    return;
                case 2:
                    // With any wrong answer, the flow skips the reward interactions 3 and 4 and
                    // goes straight to interaction 5.
                    if (_allCorrect == false)
                    {
                        StateManager.GoToInteraction(5);
                        return;
                    }
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_results2)); //6 p
                    _reward1.StartFlashing();
                    return;
                case 4:
                    _reward1.StopFlashing();
                    _reward1.Visible = false;
                    return;
                case 5:
                    // Move On becomes available, and pressing it leads to ScoreReward through
                    // OnMoveOnButton.
                    NavBar.EnableButton(NavBarButton.MoveOn, false);
                    NavBar.LegacyShow(false, false);
                    AudioManager.Play(_instructCheckAnswers);

                    _timeOutState = 3;

                    // Only boxes holding a wrong word stay pressable, so the learner can view the
                    // correct answers for those.
                    _passage.DisableCorrect();
                    _passage.EnableIncorrect();

                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
		
        #region State4

        /// <summary>
        /// Reached from OnMoveOnButton; it gives booster bits for each box, tallies per-skill
        /// scores and saves them, then plays letsGo.
        /// </summary>
        [State(ScoreReward)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    #region DisableAndSaveScores

                    DisableUserInput(true);

                    AudioManager.InterruptAllAudio();

                    NavBar.DisableButton(NavBarButton.MoveOn, true);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    _instructLetsGo = InitializeAudio("letsGo", AudioType.Instruct);
                    
                    // One zeroed entry for each unique skill name, so the tally below can index
                    // strategy and word-type keys directly.
                    _percentageDatas = new Dictionary<string, ActivityPercentageData>();

                    var skillTypes = GetUniqueSkills();

                    foreach (var skill in skillTypes)
                    {
                        _percentageDatas.Add(skill, new ActivityPercentageData {NumCorrect = 0, NumPossible = 0});
                    }
                  
                    #endregion
                    break;
                case 1:

                    #region RewardBoosterBits

                    // One gold bit for each correct box and one black bit for each remaining box;
                    // for example, 7 of 9 correct gives 7 gold and 2 black.
                    var correct = _passage.NumCorrectlyFilledBoxes;
                    for (int i = 0; i < correct; i++)
                        RewardManager.AddBoosterBit(BoosterBitColor.Gold);

                    var wrong = _passage.NumBoxes - correct;
                    for (int i = 0; i < wrong; i++)
                        RewardManager.AddBoosterBit(BoosterBitColor.Black);
                    #endregion
                    return;
                case 2:

                    #region Prepare ScoreGoldBit
                    // The i-th hotspot value is matched to ItemInfo[i], relying on boxes and items
                    // sharing one order.
                    var playerselections = _passage.HotSpots.Select(x => x.CurrentValue).ToList();
                    for (int i = 0; i < playerselections.Count; i++)
                    {
                        var data = _data.ItemInfo[i];
                        var answer = playerselections[i];
                        var questionNumber = GetQuestionNumberForTarget(data.OptionOrder, answer);

                        if (answer == data.Target)
                        {
                            // Strategy and word-type keys always exist because GetUniqueSkills
                            // adds every one of them; a grammatical-issue key exists only when its
                            // name contains "cloze", hence the ContainsKey checks.
                            _percentageDatas[data.SkillStrategyType].NumCorrect += 1;
                            _percentageDatas[data.SkillWordType].NumCorrect += 1;
                            if (_percentageDatas.ContainsKey(data.SkillGrammaticalIssue))
                            {
                                _percentageDatas[data.SkillGrammaticalIssue].NumCorrect += 1;
                            }
                        }
                        // The response is logged only under the strategy skill; short.Parse throws
                        // when the ItemNumber text is not a number in the short range.
                        _percentageDatas[data.SkillStrategyType].Responses.Add(new
                            ActivityQuestionInfo { AttemptNumber = 1, QuestionNumber = short.Parse(data.ItemNumber.ToString()), Response = questionNumber }
                            );

                        _percentageDatas[data.SkillStrategyType].NumPossible += 1;
                        _percentageDatas[data.SkillWordType].NumPossible += 1;
                        if (_percentageDatas.ContainsKey(data.SkillGrammaticalIssue))
                        {
                            _percentageDatas[data.SkillGrammaticalIssue].NumPossible += 1;
                        }

                    }
                   

                    #endregion
                    break;
                case 3:

                    // Saves the per-skill data only after the tally interaction has finished
                    // filling it.
                    SetPercentageScoresData(_percentageDatas);
                    return;
                case 4:
                    // Switches to timeout state 4, which replays the last instruction twice before
                    // showing the teacher screen.
                    AudioManager.PlayInstruction(_instructLetsGo);
                    _timeOutState = 4;

                    TimeOutManager.Start(_timeoutInterval4);

                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Returns the answer's 1-based position in the space-separated option order, or 0 when the
        /// answer is not among them; for example, "cat dog bat hat" with "bat" gives 3.
        /// </summary>
        private short GetQuestionNumberForTarget(string itemsInOrder, string target)
        {
            var itemsOptionOrdered = itemsInOrder.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            return (short)(itemsOptionOrdered.IndexOf(target) + 1);
        }

        #endregion

        #region State5

        /// <summary>
        /// Triggered by pressing the dim Finished button: scrolls the pane to the first unanswered
        /// box, flashes the unanswered boxes for 2000 ms, then reopens input.
        /// </summary>
        [State(ShowUnanswered)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                DisableUserInput(true);

                    StateManager.WaitFor(this._scrollPane.SmoothScrollTo(this._passage.GetScreenYOfFirstUnanswered(), 1500, 80));
                    
                    return;
                    
                case 1:
                    _passage.StartFlashingUnanswered();
                    return;
                case 2:
                    StateManager.WaitFor(Delay(2000));
                    return;
                case 3:
                    _passage.StopFlashingUnanswered();
                    return;
                case 4:
                    EnableUserInput(15000);
                    
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        #endregion

        #region State6

        /// <summary>
        /// Flashes both scroll arrows for 3000 ms, then stops them.
        /// </summary>
        [State(ScrollTimeout)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StartFlashingScrollbar();

                    return;
                case 1:
                    StateManager.WaitFor(Delay(3000));

                    return;
                case 2:
                    StopFlashingScrollbar();

                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }

        #endregion

        #region StateChangingEvents

        /// <summary>
        /// This handler is attached to the dim Finished graphic, which is pressable only while some
        /// boxes are still empty.
        /// </summary>
        private void FinishedBtn_Disabled_AnswerState_Handler(object s, PressEventArgs e)
        {
            StateManager.GoToState(ShowUnanswered);
        }

        /// <summary>
        /// Attached in State2 to both the normal Finished sprite and _finishedReg, and detached
        /// from both in State3.
        /// </summary>
        private void CheckAnswersState(object s, PressEventArgs e)
        {
            StateManager.GoToState(CheckAnswers);
        }
        #endregion

        #region Flash scroll bar at the end

        private void _scroll_Timeout_Handler(object s, ActivityTimerEventArgs e)
        {
            StateManager.GoToState(ScrollTimeout);
        }

        /// <summary>
        /// Timer callback set up by FlashScrollbar; it stops the arrow flashing and disposes that
        /// one-shot timer.
        /// </summary>
        protected void StopFlashingScrollbarHandler(object s, ActivityTimerEventArgs e)
        {
            StopFlashingScrollbar();

            if (_flashScrollbarTimer != null)
            {
                _flashScrollbarTimer.Dispose();
            }

        }

        #endregion

        #region Event Handlers

        //The responsibilities of this handler method:
        //1. Add clicked box's info to the options based on the current ClozePassageDataItem


        protected void BoxFillPassageHandler(object s, BoxPressedEventArgs e)
        {
            // OptionOrder is split on spaces and needs at least four entries; with fewer, the
            // indexing below throws.
            _clickedIndex = e.BoxIndex;
            var boxStateValue = e.BoxContents;

            var item = _data.ItemInfo[_clickedIndex];

            // Set the option text for this item
            var options = item.OptionOrder.Split(new[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            _currentOption1 = options[0];
            _currentOption2 = options[1];
            _currentOption3 = options[2];
            _currentOption4 = options[3];

            // change the displayed text
            ShowAllOptions(boxStateValue);


            // If the pressed box already held a word, the word is taken back out and
            // ShowAllOptions runs again with no exclusion, so all four choices, including the
            // removed one, are offered.
            if (boxStateValue != _passage.ParagraphBlank)
            {
                _passage.RemoveWord(_clickedIndex);
                ShowAllOptions();
            }


            // After all boxes were filled once, emptying one leaves one box short: the Finished
            // button goes back to its dim form and the state machine leaves the change-answers
            // phase.
            if (_passage.NumFilledBoxes == _passage.NumBoxes - 1 && _filledAllOnce)
            {
                _finishedReg.Disable();
                _finishedReg.Visible = false;
                _finishedDim.Enable();
                _finishedDim.Visible = true;
                StateManager.GoToState(SetupState, ScrollTimeout);
            }
        }

        protected void BoxShowCorrectHandler(object s, BoxPressedEventArgs e)
        {
            // In review, pressing a wrong box shows its target word in the first option slot, then
            // refreshes the wrong-word and selected-box highlights.
            _clickedIndex = e.BoxIndex; //remembers which has been clicked

            var item = _data.ItemInfo[_clickedIndex];

            if (e.BoxContents != item.Target)
            {
                _option1.SetText(item.Target);
            }

            _passage.HighlightWrongWords();
            _passage.HighlightSelectedBox();
        }

        /// <summary>
        /// Restores every option to at least DefaultFontSize, writes in the current choices,
        /// shrinks any option wider than MaxOptionWidth, and blanks the option equal to
        /// clickedContents so a word already in the box is not offered twice.
        /// </summary>
        private void ShowAllOptions(string clickedContents = "")
        {
            foreach (var option in _options)
            {
                if ( option.FontSize < DefaultFontSize )
                    option.FontSize = DefaultFontSize;
            }

            if (_clickedIndex != -1)
            {
                _option1.SetText(_currentOption1);
                _option2.SetText(_currentOption2);
                _option3.SetText(_currentOption3);
                _option4.SetText(_currentOption4);
            }

            foreach (var option in _options)
            {
                // For example, at size 24 with a natural width of 170, the size drops one step at
                // a time until the width is 150 or less.
                while (option.NaturalWidth > MaxOptionWidth)
                    option.FontSize -= 1;

                if (option.GetText() == clickedContents)
                    option.SetText(string.Empty);
            }
        }

        protected void OptionBoxHandler(object s, PressEventArgs e)
        {
            // The sender is the pressed option text; options are refreshed first, then its word
            // fills the selected box and that option is blanked.
            var text = (IText)s;
            ShowAllOptions();
            _passage.DropWordOnSelectedBox(text.GetText());
            text.SetText("");

            // Filling the last empty box records _filledAllOnce and enters ChangeAnswers; this
            // happens again on every refill after a box was emptied.
            if (_passage.NumFilledBoxes == _passage.NumBoxes)
            {
                if (_filledAllOnce == false)
                {
                    _filledAllOnce = true;
                }
                StateManager.GoToState(ChangeAnswers);
            }
        }

        #endregion

        #region Custom Private Methods

        private void PreparePassageAndTargets(string rawPassage)
        {
            // Markers are '#' followed by one or more digits; for example, "The #1 sat on #2."
            // becomes "The _ sat on _.".
            var regex = new System.Text.RegularExpressions.Regex("#[\\d]+");
            _targets = _data.ItemInfo.Select(x => x.Target).ToList();
            _passageWithBlanks = regex.Replace(rawPassage, "_");

            var matches = regex.Matches(rawPassage);
            for (int i = 0; i < matches.Count; i++)
                rawPassage = rawPassage.Replace(matches[i].Value, _data.ItemInfo[i].Target);
        }

        private void EnableTextAndOptions()
        {
            _passage.EnableBoxes();
            foreach (var option in _options)
                option.Enable();
        }

        private void DisableTextAndOptions()
        {
            _passage.DisableBoxes();
            foreach (var option in _options)
                option.Disable();
        }

        /// <summary>
        /// Starts the arrow flashing and a 3000 ms timer whose handler stops it; used by the
        /// first-fill timeout branch.
        /// </summary>
        private void FlashScrollbar()
        {
            StartFlashingScrollbar();

            _flashScrollbarTimer = InitializeActivityTimer(3000, StopFlashingScrollbarHandler);

            _flashScrollbarTimer.Start();
        }

        protected void StartFlashingScrollbar()
        {
            _arrowUp.StartFlashing();
            _arrowDown.StartFlashing();
        }

        protected void StopFlashingScrollbar()
        {
            _arrowUp.StopFlashing();
            _arrowDown.StopFlashing();
        }

        private void EnableOptions()
        {
            _option1.Enable();
            _option2.Enable();
            _option3.Enable();
            _option4.Enable();
        }

        private void DisableOptions()
        {
            _option1.Disable();
            _option2.Disable();
            _option3.Disable();
            _option4.Disable();
        }

        private void ResetTimeout2()
        {
            TimeOutManager.Restart();
        }

        /// <summary>
        /// Removes box highlights and empties all four option texts before the results are shown.
        /// </summary>
        private void ClearPassageAndOptions()
        {
            _passage.UnhighlightBoxes();

            foreach (var option in _options)
                option.SetText(string.Empty);
        }

        private List<string> GetUniqueSkills()
        {
            // The three skill lists come from each item's strategy type, word type and grammatical
            // issue; only grammatical issues whose names contain "cloze" (case-sensitive) are
            // kept.
            var activityTypes = _data.ItemInfo
                .Select(x => x.SkillStrategyType)
                .Distinct().ToList();

            var activitySkills = _data.ItemInfo
                .Select(x => x.SkillWordType)
                .Distinct().ToList();

            var activitySkills2 = _data.ItemInfo
                .Select(x => x.SkillGrammaticalIssue)
                .Distinct().Where(x => x.Contains("cloze")).ToList();
                

            // If a skill name shows up in more than one category, Distinct keeps it only once, so
            // the Dictionary.Add in State4 gets unique keys.
            return activityTypes.Concat(activitySkills).Concat(activitySkills2).Distinct().ToList();
        }

        #endregion

        #region Overrides

        #region TimedOut

        /// <summary>
        /// Reacts by timeout phase and count; in phase 1, for example, 100000 ms idle flashes the
        /// arrows, 60000 ms more also plays instruct_5, and 10000 ms after that shows the teacher
        /// screen.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            switch (_timeOutState)
            {
                case 1:
                    switch (timedOutTimes)
                    {
                        case 1:
                            FlashScrollbar();
                            TimeOutManager.ChangeInterval(_timeoutInterval2);
                            return;
                        case 2:
                            AudioManager.Play(_instruct5);
                            FlashScrollbar();
                            TimeOutManager.ChangeInterval(_timeoutInterval3);
                            return;
                        case 3:
                            TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                            return;
                        default:
                            return;
                    }

                case 2:
                    switch (timedOutTimes)
                    {
                        case 1:
                            AudioManager.Play(_instructCheck4);
                            TimeOutManager.ChangeInterval(_timeoutInterval3);
                            return;
                        case 2:
                            TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                            return;
                        default:
                            return;
                    }


                case 3:
                    switch (timedOutTimes)
                    {
                        case 1:
                            AudioManager.Play(_instructCheckAnswers);
                            TimeOutManager.ChangeInterval(_timeoutInterval4);
                            return;
                        case 2:
                            TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                            return;
                        default:
                            return;
                    }

                case 4:

                    switch (timedOutTimes)
                    {
                        case 1:
                            AudioManager.PlayInstruction(AudioManager.GetLastInstruction());
                            return;
                        case 2:
                            AudioManager.PlayInstruction(AudioManager.GetLastInstruction());
                            return;
                        case 3:
                            TimeOutManager.ShowTeacherTimeOutScreen(ContentLevel);
                            return;

                        default:
                            return;
                    }

                default:
                    base.TimedOut(timedOutTimes);
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Requests ScoreReward before letting the base class handle the Move On press.
        /// </summary>
        public override void OnMoveOnButton()
        {
            StateManager.GoToState(ScoreReward);

            base.OnMoveOnButton();
        }


        #region Audio Triggered Events

        /// <summary>
        /// Ties prompts to clips: arrows flash during instruct_5 and check_5, the Finished button
        /// flashes during check_3 and check_4, and Move On flashes during instruct_7; the stopped
        /// handler below ends each one.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct5)
                StartFlashingScrollbar();
            else if (e.Audio == _instructCheck3)
                _finishedReg.StartFlashing();
            else if (e.Audio == _instructCheck4)
            {
                // check_4 also makes the active Finished graphic visible, because it can play as a
                // timeout reminder.
                _finishedReg.Visible = true;
                _finishedReg.StartFlashing();
            }

            else if (e.Audio == _instructCheck5)
                StartFlashingScrollbar();
            else if (e.Audio == _instruct7)
               NavBar.StartFlashing(NavBarButton.MoveOn);

            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct5)
                StopFlashingScrollbar();
            else if (e.Audio == _instructCheck3)
                _finishedReg.StopFlashing();
            else if (e.Audio == _instructCheck4)
                _finishedReg.StopFlashing();
            else if (e.Audio == _instructCheck5)
                StopFlashingScrollbar();

            else if (e.Audio == _instruct7)
                NavBar.StopFlashing(NavBarButton.MoveOn);

            
            base.AudioManager_AudioStopped(sender, e);
         }
        #endregion
        #endregion
    }
}
