/*
 * Runs a word-recognition activity as a state machine: each state method is keyed by a
 * StateManager state number and branches on StateManager.Interaction, so each interaction step
 * runs one case. Control starts in initialization, goes through the intro and a repeated pick
 * cycle (drag a picture button onto the answer spot, then the correct or incorrect branch), and
 * ends with scoring and either a reward scene or a closing prompt. The state methods, the button
 * press handlers, the audio events and a move timer share fields for the current word, the
 * children's trail step, the score and the first-try flag. Words come from the data provider, one
 * footstep per word, and mastery results and the trail step are saved at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using System;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Enum;
using QuaviTix;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Media;
using QuaviTix.Effects;

namespace Imagine.Activities.WordSurvivor
{
    /// <summary>
    /// Attributes that register the activity with the host: release visibility, product feature,
    /// and the sequence name "RecognizeWords".
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Locked, ReleaseVisibility.Always)]
    [ProductFeature(Product.Bb)]
    [ActivitySequenceName("RecognizeWords")]
    public class WordSurvivor : Activity
    {
        #region Constants

        /// <summary>
        /// State numbers used in the [State] attributes and in every GoToState call; 11 is not
        /// used, so GOOD_JOB_STATE is 12.
        /// </summary>
        protected const int INITIALIZE_STATE = 1;
        protected const int INTRO_PART1_STATE = 2;
        protected const int INTRO_PART2_STATE = 3;
        protected const int PICK_STATE = 4;
        protected const int INCORRECT_STATE = 5;
        protected const int CORRECT_STATE = 6;
        protected const int CORRECT_PART2_STATE = 7;
        protected const int LAST_WORD_STATE = 8;
        protected const int NO_REWARD_STATE = 9;
        protected const int REWARD_STATE = 10;
        protected const int GOOD_JOB_STATE = 12;
        protected const int ACTIVITY_COMPLETE_STATE = 13;
                
        /// <summary>
        /// Draw order from back to front: background 98, trail, boxes and buttons 103, word 104,
        /// kids 105, reward scene 106, overlay 107, and the no-press cover 108 on top.
        /// </summary>
        private const int BACKGROUND_ZINDEX = 98;
        private const int MAP_HIGHLIGHT_ZINDEX = 103; 
        private const int KID_ZINDEX = 105;
        private const int WORD_ZINDEX = 104;
        private const int REWARD_ZINDEX = 106;
        private const int BACKGROUND_OVERLAY_ZINDEX = 107;
        private const int HIDE_BACKGROUND_ZINDEX = 108;
        /// <summary>
        /// Each question offers one target word and two distractors, so arrays for buttons, word
        /// audio and click flags all have this length.
        /// </summary>
        private const int NUM_BUTTONS = 3;
        /// <summary>
        /// Key under which ScoreActivity saves the children's trail step.
        /// </summary>
        private const string START_STEP_VARNAME = "CurrentKidsStep";
        #endregion

        /// <summary>
        /// Built in the constructor from the base DynamicDataProvider; Init asks it for the
        /// questions of the current DataSet.
        /// </summary>
        private readonly WordSurvivorDataProvider _dynamicDataProvider;
        /// <summary>
        /// One entry per question, indexed by _currentWord; its count sets _totalQuestions and the
        /// number of footsteps.
        /// </summary>
        private List<WordSurvivorWordData> _wordData;

        /// <summary>
        /// Index 0 is the start sign and index 1 the end sign, both created as children of the
        /// trail.
        /// </summary>
        private List<string> _trailSigns;
        /// <summary>
        /// Index 0 is the main background, index 1 the overlay and index 2 the reward scene used by
        /// InitializeReward.
        /// </summary>
        private List<string> _backgroundGraphics;

        //the viewable items in the activity (defined class-wide to make reference easier
        private IGraphic _background;		//this part is the surrounding board
        private IGraphic _backgroundOverlay;
        private IButtonSprite[] _buttons;	//this array stores the three buttons that will be used to choose a response

        /// <summary>
        /// Set per button index when a button is pressed; AudioManager_AudioStopped waits until all
        /// three are true before leaving the first intro state, and the click-to-hear prompt
        /// flashes the ones still false.
        /// </summary>
        private bool[] _firstTimeButtonsClicked;
        private IGraphic _choiceBox;		//the three chosen buttons will be placed in this choice box
        private IGraphic _answerBox;        //if one of the three buttons are chosen then they also are highlighted here

        private IButtonSprite _answerSpot;  //this is the spot where the word is to be placed
        private IGraphic _rewardScene;
        /// <summary>
        /// Built only in the reward state, so it stays null if the child never reaches the reward;
        /// LetsGo checks for that.
        /// </summary>
        private List<RewardHotSpot> _rewardHotSpots;
        private IGraphic _trail;            //this part is the the white part with the words
        /// <summary>
        /// One footprint per question, laid out along the trail by SetupTrail; the kids move from
        /// one to the next after each correct answer.
        /// </summary>
        private List<IButtonSprite> _footsteps;
        private IGraphic _trailStartSign;
        private IGraphic _trailEndSign;
        private IGraphic _kids;             //The "image" of the children moving across the footsteps

        //sounds
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        /// <summary>
        /// Five "good job" clips, loaded once on the first visit to GOOD_JOB_STATE, and one of them
        /// is picked at random each time.
        /// </summary>
        private IAudio[] _instruct4GoodJob;
        /// <summary>
        /// Built in the last word state from five clips that read out the count of first-try
        /// correct answers and the total.
        /// </summary>
        private AudioSequence _scoreAudio;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _instruct8;
        private IAudio _instructClickToHear;
        private IAudio _letsGo;
        private IAudio _stretchWord;
        private IAudio[] _wordAudioArray;       //variable holds the audio for the word and then the two distractors
        private IAudio _introMusic;
        private IAudio _footstepsAudio;
        private IAudio _incorrect;
        private IAudio _correct;
        /// <summary>
        /// Thirty-second limit on the reward scene; when it fires, RewardComplete closes the scene
        /// unless the reward screen is showing.
        /// </summary>
        private IActivityTimer _allowedRewardTimer;

        //variables
        public enum GameType
        {
            Hat,
            Lemur
        }

        /// <summary>
        /// Recreated on each MoveKids call; its tick (moveKidsHandler) moves the kids and sends
        /// control back to the correct states.
        /// </summary>
        private IActivityTimer _moveKidsTimer;
        private GameType _gameType;             //to determine whether we are using the hat graphics or the lemur graphics
        private IRandomFactory _generator;      //To generate a random number -- for audio, etc.
        private IText _word;                    //a holder for the one chosen word
        private int _currentWord;               //the current word we are working with, initialized to 0 for the first word
        private int _currentKidsStep;            //how far along we are on the trail
        /// <summary>
        /// Set once four incremental ticks have reached the footstep; moveKidsHandler uses it to
        /// decide when to advance the trail step.
        /// </summary>
        private bool _finishedIncrementalMove;   //has the gradual move reached the next step?
        /// <summary>
        /// Counts 1 to 4 during a gradual move and goes back to 0 once the fourth tick lands on the
        /// footstep.
        /// </summary>
        private int _incrementalStep;            //how far along we are on gradual move
        /// <summary>
        /// Index of the button whose Vars["correct"] is true for the current word, set by
        /// InitializeButtons.
        /// </summary>
        private int _correctButtonIndex;        //the index of the button that holds the correct word
        private bool _correctOnFirstTry;         //was the "child" correct on the first try?
        private bool _incremental;               //is the move a full move or a small gradual movement towards the next step?
        /// <summary>
        /// Guards the one-time loading of the good-job clips in State12.
        /// </summary>
        private bool _goodJobAudioUninitialized; //determines whether we need to intialize the audio or not
        /// <summary>
        /// Set when a button press starts so the press end removes the highlight added by
        /// PressBegan, then cleared.
        /// </summary>
        private bool _audioPlaying;              //determines whether the audio is already playing or not
        /// <summary>
        /// Set true in the second intro state so the first kids move uses a 1 ms timer; later moves
        /// wait 250 ms.
        /// </summary>
        private bool _firstStep;                 //determines whether the state of the children is the first or not
        private int _totalQuestions;             //how many questions there will be in this unit
        /// <summary>
        /// Counts only words answered correctly on the first try; it drives the good-job rhythm,
        /// the spoken score and the reward threshold.
        /// </summary>
        private int _numQuestionsAnsweredCorrectly;    //to keep track of the score
        /// <summary>
        /// Goes up on each entry into INCORRECT_STATE, so a word can add more than one to it.
        /// </summary>
        private int _numQuestionsAnseredIncorrectly;   //to keep track of the score

        /// <summary>
        /// Created by DisableRewardArea when the reward time runs out, to cover the screen and
        /// block further presses.
        /// </summary>
        private IRectangleSprite _noPressArea;  // Area to prevent presses during reward.
        /// <summary>
        /// Target words the child got wrong at least once; a word is added on each wrong drop.
        /// </summary>
        private List<string> _unmastered;

        //stored data
        private Dictionary<string, bool> _masteryScoresData = new Dictionary<string, bool>();

        /// <summary>
        /// Wraps the base DynamicDataProvider in the activity-specific provider, which Init uses to
        /// fetch the questions.
        /// </summary>
        public WordSurvivor(ActivityDependencies dependencies) : base(dependencies)
        {
            _dynamicDataProvider = new WordSurvivorDataProvider(DynamicDataProvider);
        }
        /// <summary>
        /// Fetches the questions for the current DataSet and resets all progress fields; it must
        /// run before State1, since the number of footsteps built there comes from _totalQuestions.
        /// </summary>
        protected override void Init()
        {
            _wordData = _dynamicDataProvider.GetQuestions(DataSet);
            _totalQuestions = _wordData.Count;
            _buttons = new IButtonSprite[NUM_BUTTONS];
            _firstTimeButtonsClicked = new bool[NUM_BUTTONS];
            _footsteps = new List<IButtonSprite>();
            _generator = this.RandomFactory;
            _currentWord = 0;
            _finishedIncrementalMove = false;
            _currentKidsStep = 0;
            _incrementalStep = 0;
            _correctOnFirstTry = true;
            _goodJobAudioUninitialized = true;
            _audioPlaying = false;
            _firstStep = true;
            _unmastered = new List<string>();
        }

        /// <summary>
        /// Read-only protected views of internal state, so derived classes can inspect buttons,
        /// audio, score and reward objects without changing them.
        /// </summary>
        protected int CorrectButtonIndex
        {
            get { return _correctButtonIndex; }
        }
        protected IButtonSprite[] Buttons
        {
            get { return _buttons; }
        }
        protected IButtonSprite AnswerSpot
        {
            get { return _answerSpot; }
        }
        protected IAudio[] WordAudioArray
        {
            get { return _wordAudioArray; }
        }
        protected IAudio Correct
        {
            get { return _correct; }
        }
        protected IAudio Incorrect
        {
            get { return _incorrect; }
        }
        protected IGraphic RewardScene
        {
            get { return _rewardScene; }
        }
        protected int NumQuestionsAnsweredCorrectly
        {
            get { return _numQuestionsAnsweredCorrectly; }
        }
        protected int NumQuestionsAnsweredIncorrectly
        {
            get { return _numQuestionsAnseredIncorrectly; }
        }
        protected List<RewardHotSpot> RewardHotSpots
        {
            get { return _rewardHotSpots; }
        }
        protected IGraphic AnswerBox
        {
            get { return _answerBox; }
        }
        protected IRectangleSprite NoPressArea
        {
            get { return _noPressArea; }
        }
        protected IActivityTimer RewardTimer
        {
            get { return _allowedRewardTimer; }
        }
        protected int TotalQuestions
        {
            get { return _totalQuestions; }
        }
        /// <summary>
        /// Exposes whether the current word is still on its first try.
        /// </summary>
        protected bool Test_correctOnFirstTry 
        {
            get { return _correctOnFirstTry; }
        }

        #region States

        /// <summary>
        /// Initialization state: interactions 0 to 4 load sounds, then the letsgo clip, then the
        /// graphics and buttons, then lay them out, and finally prepare the first word and go to
        /// the intro.
        /// </summary>
        [State(INITIALIZE_STATE)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                // Initialize all audio files
                case 0:
                    // Intro music, feedback sounds and footsteps are loaded as SFX, so they play
                    // over instructions instead of replacing them.
                    _introMusic = InitializeAudio("intro", AudioType.SFX);
                    _incorrect = InitializeAudio("incorrect", AudioType.SFX);
                    _correct = InitializeAudio("correct", AudioType.SFX);
                    _footstepsAudio = InitializeAudio("footsteps", AudioType.SFX);
                    return;

                // Initializes the wordsurvivor audio file, this file is used again in the final state.
                case 1:
                    // Loaded here because the final state plays it; AudioManager_AudioStarted and
                    // AudioStopped highlight the LetsGo button while it plays.
                    _letsGo = InitializeAudio("RW_letsgo");
                    return;

                // Initialize all graphic files
                case 2:
                    // Background, choice box, trail, answer box, signs and kids are created now
                    // and positioned in interaction 3; the signs and kids are children of the
                    // trail, so their locations are relative to it.
                    _backgroundGraphics = WordSurvivorData.GetBackgroundGraphics(DataSet);
                    _background = InitializeGraphic(_backgroundGraphics[0]);
                    _choiceBox = InitializeGraphic("RW_Choice_Box");
                    _trail = InitializeGraphic("RW_Map_backdrop");
                    _answerBox = InitializeGraphic("RW_Word_and_Answer_Box");
                    _trailSigns = WordSurvivorData.GetTrailGraphics(DataSet);
                    _trailStartSign = InitializeGraphic(_trailSigns[0], _trail);
                    _trailEndSign = InitializeGraphic(_trailSigns[1], _trail);
                    _kids = InitializeGraphic("rightkids", _trail);

                    // Builds one footprint button per question, alternating foot: for five
                    // questions the order is right, left, right, left, right.
                    for (int i = 0; i < _totalQuestions; i++)
                    {
                        if (i % 2 == 0)
                        {
                            _footsteps.Add(InitializeButtonSprite("RW_Footprint_Right_Dim", "RW_Footprint_Right_Correct",
                                                                  "RW_Footprint_Right_Wrong", _trail));
                        }
                        else
                        {
                            _footsteps.Add(InitializeButtonSprite("RW_Footprint_Left_Dim", "RW_Footprint_Left_Correct",
                                                                  "RW_Footprint_Left_Wrong", _trail));
                        }
                    }

                    // This is where we decide whether the "children" will be hat or lemur kids
                    int rightOrLeft = _generator.Next(2);
                    // Next(2) returns 0 or 1; 1 selects the hat set and 0 the lemur set, and that
                    // choice decides the button images and the hat or lemur instruction clips
                    // later.
                    _gameType = rightOrLeft == 1 ? GameType.Hat : GameType.Lemur;
                    // Creates the three draggable answer buttons and the answer spot in the answer
                    // box, using images for the chosen game type.
                    DownloadButtons(_gameType);
                    return;

                // Puts all the graphic files on the screen
                case 3:
                {
                    // Layout: background at the origin, trail along the bottom at (30, 410),
                    // choice box on the left and answer box at x 230, all on the same layer.
                    _background.ZIndex = BACKGROUND_ZINDEX;
                    _background.Location = new Point(0, 0);

                    _trail.ZIndex = MAP_HIGHLIGHT_ZINDEX;
                    _trail.Location = new Point(30, 410);

                    _choiceBox.ZIndex = MAP_HIGHLIGHT_ZINDEX;
                    _choiceBox.Location = new Point(30, 25);

                    _answerBox.ZIndex = MAP_HIGHLIGHT_ZINDEX;
                    _answerBox.Location = new Point(230, 25);
                    _answerBox.Enable();

                    // The answer spot is a child of the answer box, so this centers it
                    // horizontally in the box at a y of 200 within it.
                    _answerSpot.Location = new Point(_answerBox.Width / 2d - _answerSpot.Width / 2d, 200);
                    _answerSpot.ZIndex = MAP_HIGHLIGHT_ZINDEX;
                    int counter = 0;
                    // Stacks the buttons down the center of the choice box, starting at y 47 and
                    // stepping by the first button's height; with a height of 100 they sit at y
                    // 47, 147 and 247.
                    for (int i = 0; i < NUM_BUTTONS; i++)
                    {
                        _buttons[i].ZIndex = MAP_HIGHLIGHT_ZINDEX;
                        _buttons[i].Location = new Point(30 + _choiceBox.Width / 2 - _buttons[i].Width / 2d, 47 + counter);
                        _buttons[i].Visible = false;
                        // Saved so every failed or out-of-bounds drop, and each new word, can put
                        // the button back in its slot.
                        _buttons[i].Vars["originalLocation"] = _buttons[i].Location;
                        counter = counter + (int)_buttons[0].Height;
                    }
                    // Layout depends on the sizes just loaded, so it runs after all footprints,
                    // signs and kids exist.
                    SetupTrail();
                }
                    return;
                case 4:
                    // Creates the first target word hidden; the intro makes it visible in State2.
                    InitializeWord();
                    _kids.ZIndex = KID_ZINDEX;
                    _kids.Visible = false;
                    StateManager.GoToState(INTRO_PART1_STATE);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// First intro part: loads the instruction clips, plays the opening, reveals the kids, word
        /// and buttons with dragging off, and when IsFirstTimeEver is true asks the child to press
        /// each button to hear it.
        /// </summary>
        [State(INTRO_PART1_STATE)]
        public void State2()
        {
            int i;
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct1 = InitializeAudio("RW_1");
                    // The hat or lemur variant of the drag instruction follows the game type
                    // chosen during initialization.
                    _instruct2 = InitializeAudio(_gameType == GameType.Hat ? "RW_2_hat" : "RW_2_lemur");

                    if (IsFirstTimeEver)
                    {
                        // Only first-time players hear this prompt; its start and stop events make
                        // the unpressed buttons flash and then stop.
                        _instructClickToHear = InitializeAudio(_gameType == GameType.Hat ? "RW_9" : "RW_10");
                        _instructClickToHear.Started += _instructClickToHear_Started;
                        _instructClickToHear.Stopped += _instructClickToHear_Stopped;
                    }
                    return;
                case 1:
                    AudioManager.PlaySfx(_introMusic, .35f);
                    // The intro music is not waited on; only the first instruction holds the state
                    // machine.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    return;
                case 2:
                    _kids.Visible = true;
                    _word.Visible = true;
                    // Buttons are shown but not draggable yet, so in this state they can only be
                    // pressed to hear their words.
                    for (i = 0; i < NUM_BUTTONS; i++)
                    {
                        _buttons[i].Visible = true;
                        _buttons[i].Dragging.IsEnabled = false;
                    }

                    if (IsFirstTimeEver)
                    {
                        StateManager.WaitFor(
                            AudioManager.PlayInstruction(_instructClickToHear));
                    }
                    else
                    {
                        // Returning players skip the listen step and go straight to the drag
                        // instruction; their buttons get words in PICK_STATE.
                        StateManager.GoToState(INTRO_PART2_STATE);
                    }
                    
                    return;
                case 3:
                    // Loads the word audio and assigns words to buttons for the first word;
                    // PICK_STATE skips this for word 0 in this path so the assignment is not
                    // shuffled again.
                    InitializeButtons();
                    return;
                case 4:
                    _word.Unhighlight();
                    // Interaction 4 holds here with input enabled for 15000;
                    // AudioManager_AudioStopped moves on to INTRO_PART2_STATE once all three
                    // buttons have been pressed.
                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// Second intro part: enables dragging, plays the drag instruction and hands over to the
        /// pick cycle.
        /// </summary>
        [State(INTRO_PART2_STATE)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //make pickable
                    for (int i = 0; i < NUM_BUTTONS; i++)
                    {
                        _buttons[i].Dragging.IsEnabled = true;
                    }
                    // First-time players wait for the full instruction with input off; others can
                    // start dragging while it plays.
                    if (IsFirstTimeEver)
                    {
                        DisableUserInput();
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    }
                    else
                    {
                        AudioManager.PlayInstruction(_instruct2);
                    }
                    return;
                case 1:
                    EnableUserInput(15000);
                    // Resets the first-move flag so the first kids movement after the intro starts
                    // at once.
                    _firstStep = true;
                    return;
                case 2:
                    // Stops any SFX still playing on the single SFX channel before the first pick.
                    AudioManager.InterruptSingleChannelSfx();
                    return;
                case 3:
                    StateManager.GoToState(PICK_STATE);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// Pick cycle for each word: interaction 1 builds the new word (CORRECT_PART2_STATE jumps
        /// straight to it), interaction 2 shows it, interaction 3 resets the buttons, and
        /// interaction 4 waits for a drag.
        /// </summary>
        [State(PICK_STATE)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    return;
                case 1:
                    InitializeWord();
                    // Each new word starts as a first try; INCORRECT_STATE clears this and
                    // CORRECT_STATE reads it.
                    _correctOnFirstTry = true;
                    return;
                case 2:
                    _word.Unhighlight();
                    _word.Visible = true;
                    return;
                case 3:
                    _answerSpot.Unhighlight();
                    // Skips reassigning only for word 0 when IsFirstTimeEver is true, because
                    // State2 already called InitializeButtons for it.
                    if (!IsFirstTimeEver || _currentWord != 0)
                        InitializeButtons();
                    foreach (IButtonSprite button in _buttons)
                    {
                        // Puts every button back in its slot and removes the gray added by a wrong
                        // answer on the previous word.
                        button.Location = (Point)button.Vars["originalLocation"];
                        button.Ungray();
                    }
                    return;
                case 4:
                    EnableUserInput(15000);
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        
        /// <summary>
        /// Wrong drop: logs the word as unmastered, counts the miss, grays and disables the two
        /// wrong buttons, then plays the stretched word and the retry instruction while the correct
        /// button flashes.
        /// </summary>
        [State(INCORRECT_STATE)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct3 = InitializeAudio("RW_3");
                    // Added on every wrong drop, so the same word can appear more than once in the
                    // list.
                    _unmastered.Add(_wordData[_currentWord].TargetWord);
                    // The stretched pronunciation clip is the target audio file name with
                    // "_stretch" added.
                    _stretchWord = InitializeAudio(_wordData[_currentWord].EnglishFilename + "_stretch");
                    _correctOnFirstTry = false;
                    _numQuestionsAnseredIncorrectly++;
                    RewardManager.AddBoosterBit(BoosterBitColor.B);
                    DisableUserInput();
                    for (int i = 0; i < NUM_BUTTONS; i++)
                    {
                        // Only the wrong buttons are disabled, which leaves the correct one as the
                        // only button left to drag.
                        if ((bool)_buttons[i].Vars["correct"] == false)
                        {
                            _buttons[i].Disable();
                            _buttons[i].Gray();
                        }
                    }
                    AudioManager.PlaySfx(_incorrect, .5f);
                    return;
                case 1:
                    _word.Highlight();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_stretchWord));
                    return;
                case 2:
                    _word.Unhighlight();
                    EnableUserInput(15000);
                    // _instruct3 is loaded again on each entry to this state, so the handler is
                    // attached to the new clip, and starting it flashes the correct button.
                    _instruct3.Started += Instruct3Started;
                    AudioManager.PlayInstruction(_instruct3);
                    return;
                default: StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// Flashes the one button marked correct, stopping at the first match; pressing or dropping
        /// that button stops the flashing while the word is not on its first try.
        /// </summary>
        private void Instruct3Started(object sender, AudioEventArgs audioEventArgs)
        {
            for (int i = 0; i < NUM_BUTTONS; i++)
            {
                if ((bool)_buttons[i].Vars["correct"])
                {
                    _buttons[i].StartFlashing();
                    break;
                }
            }
        }

        /// <summary>
        /// Correct drop: records the score and mastery, plays the correct sound and the target
        /// word, then starts the footstep sound and a kids move whose timer ends in
        /// CORRECT_PART2_STATE.
        /// </summary>
        [State(CORRECT_STATE)]
        public void State6()
        {
            string skillName;
            switch (StateManager.Interaction)
            {
                case 0:
                    // The skill name is built from the word and its type, for example "ice cream"
                    // of type "dec" gives "ice_cream_decodable".
                    skillName = GetSkillName(_wordData[_currentWord].TargetWord, _wordData[_currentWord].WordType);
                    if (_correctOnFirstTry)
                    {
                        _numQuestionsAnsweredCorrectly++;
                        RewardManager.AddBoosterBit(BoosterBitColor.S);
                    }
                    // Mastery is true only for a first-try answer; a later result for the same
                    // skill name replaces an earlier one.
                    _masteryScoresData[skillName] = _correctOnFirstTry;
                    AudioManager.SetLastInstruction(_instruct2);
                    return;
                case 1:
                    DisableUserInput();
                    AudioManager.PlaySfx(_correct, .5f);
                    return;
                case 2:
                    _word.Highlight();
                    // Index 0 of _wordAudioArray always holds the target word, so this replays the
                    // word just placed.
                    StateManager.WaitFor(AudioManager.Play(_wordAudioArray[0]));
                    return;
                case 3:
                    // moveKidsHandler sends control back to interaction 3 during a gradual move,
                    // so the footstep sound and the move in interaction 4 are repeated on each of
                    // the four ticks.
                    AudioManager.PlaySfx(_footstepsAudio, .35f, true, true);
                    return;
                case 4:
                    // Starts a four-tick gradual move; the footprint under the kids is then marked
                    // as correct (Highlight) or as reached after a miss (ShowDepressed).
                    MoveKids(true);
                    if (_correctOnFirstTry)
                    {
                        _footsteps[_currentKidsStep].Highlight();
                    }
                    else
                    {
                        _footsteps[_currentKidsStep].ShowDepressed();
                    }
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// After the move: stops the footstep sound, may insert a good-job message, ends the game
        /// on the last word, or moves to the next word.
        /// </summary>
        [State(CORRECT_PART2_STATE)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptSingleChannelSfx();
                    break;
                case 1:
                    break;
                case 2:
                    // Praise only comes on a first-try answer that is not the last word, when the
                    // first-try count ends in 3 or 8 (3, 8, 13, 18 and so on).
                    if (_currentWord != _totalQuestions - 1)
                    {
                        if (_correctOnFirstTry)
                        {
                            if (_numQuestionsAnsweredCorrectly % 10 == 3 ||
                                _numQuestionsAnsweredCorrectly % 10 == 8)
                            {
                                StateManager.GoToState(GOOD_JOB_STATE);
                            }
                        }
                    }
                    break;
                case 3:
                    // GOOD_JOB_STATE returns to this interaction, so after praise the last-word
                    // check and the word advance still run.
                    if (_currentWord == _totalQuestions - 1)
                    {
                        StateManager.GoToState(LAST_WORD_STATE);
                    }
                    break;
                case 4:
                    // Advances to the next word and skips the empty interaction 0 of PICK_STATE.
                    _currentWord++;
                    StateManager.GoToState(PICK_STATE);
                    StateManager.GoToInteraction(1);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// End of questions: saves the results, builds and plays the spoken score, then chooses the
        /// reward or no-reward ending.
        /// </summary>
        [State(LAST_WORD_STATE)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioManager.InterruptSingleChannelSfx();
                    ScoreActivity();
                    
                    // The number clips are chosen by value, so 7 correct out of 10 plays RW_5a,
                    // RW_number7, RW_5b, RW_number10, RW_5c in that order.
                    string whichQuestionCorrect = "RW_number" + _numQuestionsAnsweredCorrectly.ToString();
                    string totalNumberOfQuestions = "RW_number" + _totalQuestions.ToString();
                    _scoreAudio = InitializeAudioSequence(new IAudio[]
                                                              {
                                                                  InitializeAudio("RW_5a"),
                                                                  InitializeAudio(whichQuestionCorrect),
                                                                  InitializeAudio("RW_5b"),
                                                                  InitializeAudio(totalNumberOfQuestions),
                                                                  InitializeAudio("RW_5c")
                                                              });
                    return;
                case 1:
                    for (int i = 0; i < NUM_BUTTONS; i++)
                    {
                        _buttons[i].Disable();
                        _buttons[i].Visible = false;
                    }
                    StateManager.WaitFor(AudioManager.PlayInstruction(_scoreAudio));
                    return;
                case 2:
                    // The reward needs at least 80 percent on first tries: 8 of 10 gives 0.8 and
                    // earns it, 7 of 10 gives 0.7 and does not.
                    double percentCorrect = (double)_numQuestionsAnsweredCorrectly / (double)_totalQuestions;
                    LoggingManager.InfoFormat("The student answered {0:P2} of the questions correctly", percentCorrect);
                    if (percentCorrect >= .8)
                    {
                        StateManager.GoToState(REWARD_STATE);
                    }
                    else
                    {
                        StateManager.GoToState(NO_REWARD_STATE);
                    }
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }
        /// <summary>
        /// No-reward ending: plays one closing instruction, then goes to the completion state.
        /// </summary>
        [State(NO_REWARD_STATE)]
        public void State9()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct7 = InitializeAudio("RW_7");
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct7));
                    break;
                case 2:
                    StateManager.GoToState(ACTIVITY_COMPLETE_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
            
            
        }
        /// <summary>
        /// Reward ending: loads the reward scene and hot spots, plays the reward instruction, swaps
        /// the question area for the scene, then opens it for presses for 30 seconds.
        /// </summary>
        [State(REWARD_STATE)]
        public void State10()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _instruct6 = InitializeAudio("RW_6");
                    _instruct8 = InitializeAudio("RW_8");
                    InitializeReward();
                    return;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));
                    return;
                case 2:
                    HideQuestionArea();
                    return;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct8));
                    // Passes false for the LetsGo button while the reward scene is open; the timer
                    // in the next lines ends the scene.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    EnableUserInput();
                    _allowedRewardTimer = InitializeActivityTimer(30000, RewardComplete);
                    _allowedRewardTimer.Start();
                    return;
                default:
                    StateManager.RepeatInteraction();
                    return;
            }
        }


        /// <summary>
        /// Runs when the reward time expires; if the reward screen is showing nothing happens,
        /// otherwise audio stops, the reward area is covered and control goes to the completion
        /// state.
        /// </summary>
        private void RewardComplete(object sender, ActivityTimerEventArgs e)
        {
            if (!RewardManager.RewardScreenIsShowing)
            {
                AudioManager.InterruptAllAudio();
                DisableRewardArea();
                StateManager.GoToState(ACTIVITY_COMPLETE_STATE);
            }
        }

        /// <summary>
        /// Final state: enables input, passes false for LetsGo on the nav bar, calls LegacyShow
        /// with false, false, and plays the letsgo clip, which highlights LetsGo while it plays.
        /// </summary>
        [State(ACTIVITY_COMPLETE_STATE)]
        public void ActivityComplete()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    EnableUserInput();
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false ,false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        /// <summary>
        /// Praise break: loads the five clips the first time, plays one picked at random, then
        /// resumes CORRECT_PART2_STATE at interaction 3.
        /// </summary>
        [State(GOOD_JOB_STATE)]
        public void State12()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    if (_goodJobAudioUninitialized)
                    {
                        _instruct4GoodJob = new IAudio[5];
                        // Clip names run from RW_4_goodjob1 to RW_4_goodjob5 and are stored at
                        // indexes 0 to 4, matching the range of Next(5).
                        for (int i = 1; i < 6; i++)
                        {
                            _instruct4GoodJob[i - 1] = InitializeAudio("RW_4_goodjob" + i);
                        }
                        _goodJobAudioUninitialized = false;
                    }
                    break;
                case 1:
                    int whichSoundToPlayForNoSpecificReason = _generator.Next(5);
                    StateManager.WaitFor(AudioManager.Play(_instruct4GoodJob[whichSoundToPlayForNoSpecificReason]));
                    break;
                case 2:
                    StateManager.GoToState(CORRECT_PART2_STATE);
                    StateManager.GoToInteraction(3);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Start of a button press: lifts the button above everything, plays the word stored at its
        /// soundIndex, marks it as heard for the intro and highlights it.
        /// </summary>
        private void Button_PressBegan(object sender, PressEventArgs e)
        {
            IButtonSprite button = sender as IButtonSprite;
            button.ZIndex = 9999;
            _audioPlaying = true;
            if (!_correctOnFirstTry)
            {
                button.StopFlashing();
            }
            AudioManager.Play(_wordAudioArray[(int)button.Vars["soundIndex"]]);
            // Vars["index"] is the button's own array index, set by InitializeButtons, so the
            // heard flag and highlight land on the pressed button.
            _firstTimeButtonsClicked[(int)button.Vars["index"]] = true;
            _buttons[(int)button.Vars["index"]].Highlight();

        }
        /// <summary>
        /// End of a press or drag: drops the button back to its layer and judges where it was
        /// released; only a release inside the answer spot changes state.
        /// </summary>
        private void Button_PressEnded(object sender, PressEventArgs e)
        {
            IButtonSprite button = sender as IButtonSprite;
            button.ZIndex = MAP_HIGHLIGHT_ZINDEX;
            if (_audioPlaying)
            {
                _buttons[(int)button.Vars["index"]].Unhighlight();
                _audioPlaying = false;
            }
            if (!_correctOnFirstTry)
            {
                button.StopFlashing();
            }

            // A drop on the spot with the correct button hides it and shows it as placed; a wrong
            // one snaps back and triggers the incorrect branch; any other release just snaps back.
            if (WithinBounds(e.Point, _answerSpot))
            {
                if ((bool)button.Vars["correct"])
                {
                    button.Visible = false;
                    _answerSpot.Highlight();
                    StateManager.GoToState(CORRECT_STATE);
                }
                else
                {
                    
                    button.Location = (Point)button.Vars["originalLocation"];
                    StateManager.GoToState(INCORRECT_STATE);
                }
            }
            else
            {
                button.Location = (Point)button.Vars["originalLocation"];
            }
        }
        /// <summary>
        /// Inclusive screen-space hit test: with the sprite at ScreenX 100 and Width 50, any X from
        /// 100 to 150 counts, and the same rule applies to Y.
        /// </summary>
        private static bool WithinBounds(Point a, ISprite b)
        {
            return a.X >= b.ScreenX && a.X <= b.ScreenX + b.Width && a.Y >= b.ScreenY && a.Y <= b.ScreenY + b.Height;
        }
        /// <summary>
        /// While the first-time listen prompt plays, flashes only the buttons the child has not
        /// pressed yet.
        /// </summary>
        private void _instructClickToHear_Started(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < NUM_BUTTONS; ++i)
            {
                if (!_firstTimeButtonsClicked[i])
                {
                    _buttons[i].StartFlashing();
                }
            }
        }
        /// <summary>
        /// When the prompt ends, stops flashing on all three buttons.
        /// </summary>
        private void _instructClickToHear_Stopped(object sender, AudioEventArgs e)
        {
            for (int i = 0; i < NUM_BUTTONS; ++i)
            {
                _buttons[i].StopFlashing();
            }
        }
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                case "":
                    TimeOutManager.Stop();
                    break;
                // Paired with AudioManager_AudioStopped so the LetsGo button stays highlighted
                // only while the letsgo clip plays.
                case "RW_letsgo":
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
            }
        }
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "RW_letsgo")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
            
            // Checked after every clip that stops, including the word played by a button press, so
            // the first intro part ends once the third distinct button has been heard.
            if (StateManager.State == INTRO_PART1_STATE)
            {
                if (_firstTimeButtonsClicked.All(x => x == true))
                {
                    StateManager.GoToState(INTRO_PART2_STATE);
                }
            }
        }
        /// <summary>
        /// Timer tick for a kids move: hides the kids, moves them toward the footprint at
        /// _currentKidsStep, shows them again, then either returns to CORRECT_STATE interaction 3
        /// for another tick or, once the move is done, advances the step and goes to
        /// CORRECT_PART2_STATE.
        /// </summary>
        public void moveKidsHandler(object sender, ActivityTimerEventArgs e)
        {
            _kids.Visible = false;
            int nextStep = _currentKidsStep + 1;
            // When there is no later footprint, no movement is made and only the check below runs.
            if (nextStep < _totalQuestions)
            {
                // The target X is the horizontal center of the current footprint, at the
                // footprint's Y.
                Point dest = _footsteps[_currentKidsStep].Location;
                dest = new Point(dest.X + _footsteps[_currentKidsStep].Width / 2, dest.Y);
                Point start = _kids.Location;
                if (_incremental)
                {
                    _incrementalStep++;
                    int totalIncremental = 4;
                    // Each tick covers a quarter of the remaining gap times the tick count: from
                    // 100 toward 180 the kids go to 120, 150, 172.5 and then exactly 180 on the
                    // fourth tick.
                    double incrementalMove = (dest.X - start.X) / totalIncremental;
                    _kids.Location = new Point(start.X + _incrementalStep * incrementalMove, start.Y);
                    if (_incrementalStep >= totalIncremental)
                    {
                        _incrementalStep = 0;
                        _finishedIncrementalMove = true;
                    }
                    else
                    {
                        _finishedIncrementalMove = false;
                    }
                }
                else
                {
                    // A full move places the kids so their center lines up with the footprint
                    // center.
                    Point kidsLoc = new Point(dest.X - _kids.Width/2, _kids.Location.Y);
                    _kids.Location = kidsLoc;
                }
                _kids.Visible = true;
                StateManager.GoToState(CORRECT_STATE);
                StateManager.GoToInteraction(3);
            }
            // When both calls run, the second GoToState follows the CORRECT_STATE one, so once the
            // move is complete the flow goes on to CORRECT_PART2_STATE.
            if (!_incremental || _finishedIncrementalMove)
            {
                _currentKidsStep++;
                StateManager.GoToState(CORRECT_PART2_STATE);
            }
        }

        /// <summary>
        /// Overridden to disable the reward hot spots before moving on.
        /// </summary>
        public override void LetsGo()
        {
            // Null until the reward state has run, so this loop is skipped for the no-reward
            // ending.
            if (_rewardHotSpots != null)
            {
                foreach (RewardHotSpot hs in _rewardHotSpots)
                {
                    hs.HotSpot.Disable();
                }
            }
            
            base.LetsGo();
        }

        /// <summary>
        /// We don't know at this point how many words there are or how much space they will take up
        /// See how much space the words take up, make kids and feet smaller or equally spaced out 
        /// </summary>
        private void SetupTrail()
        {
            // The margin falls back to 0 on a trail narrower than 30, and the end sign falls back
            // to the trail width if it cannot fit.
            double baseSpace = 1;
            int marginFromLeftAndRight = 30;
            double trailHeightCenter = _trail.Height / 2.0;

            //debugging
            if (marginFromLeftAndRight > _trail.Width)
            {
                marginFromLeftAndRight = 0;
            }

            //move start line
            _trailStartSign.Location = new Point(marginFromLeftAndRight,
                                                 trailHeightCenter - _trailStartSign.Height / 2.0);
            //move end line
            double endLineLocation = _trail.Width - (_trailEndSign.Width + marginFromLeftAndRight);
            if (endLineLocation < 0)
            {
                endLineLocation = _trail.Width;
            }

            _trailEndSign.Location = new Point(endLineLocation,
                                               trailHeightCenter - _trailEndSign.Height / 2.0);

            //get the white space
            double spaceOnTrail = _trail.Width - (marginFromLeftAndRight * 2);

            double startLineWidth = _trailStartSign.Width;
            double endLineWidth = _trailEndSign.Width;

            double footWidth = spaceOnTrail - (startLineWidth + endLineWidth);
            if (footWidth < 0)
            {
                footWidth = _trail.Width;
            }


            // Adds up the footprint widths at full size to decide between shrinking them and
            // spreading them out.
            double totalFootSpaceRequired = 0;
            foreach (IButtonSprite footprint in _footsteps)
            {
                totalFootSpaceRequired = totalFootSpaceRequired + footprint.Width;
            }
            
            double scaleKidsby = 1;
            if (totalFootSpaceRequired > footWidth)
            {
                LoggingManager.DebugFormat("Trail space available is: {0}. {1} is needed for full sized footprints.", footWidth, totalFootSpaceRequired);
                double currentY;
                double nextFootX = _trail.X + startLineWidth + baseSpace;
                // The shrink factor leaves room for one more footprint plus three units of
                // spacing: 10 prints of width 60 in 400 units give 400 / 663, about 0.60, which
                // scales the kids to 0.75.
                double scale = footWidth / (totalFootSpaceRequired + _footsteps[0].Width + baseSpace*3);
            

                LoggingManager.DebugFormat("Scaling footprints to {0:P2}", scale);
                // Kids shrink in bands: below 0.25 to 0.55, below 0.5 to 0.65, below 0.75 to 0.75,
                // and from 0.75 up they keep full size.
                if (scale < .25)
                {
                    scaleKidsby = .55;
                }
                else if (scale < .5)
                {
                    scaleKidsby = .65;
                }
                else if (scale < .75)
                {
                    scaleKidsby = .75;
                }
                LoggingManager.DebugFormat("Scaling kids to {0:P2}", scaleKidsby);

                // Shrunken footprints are packed one unit apart, each centered vertically on the
                // trail, starting just past the start sign.
                foreach (IButtonSprite footprint in _footsteps)
                {
                    _kids.Resize(scaleKidsby, true);
                    footprint.Resize(scale, true);
                    currentY = trailHeightCenter - footprint.Height / 2;
                    footprint.Location = new Point(nextFootX, currentY);
                    nextFootX = nextFootX + footprint.Width + baseSpace;
                }

            }
            else
            {
                    // When everything fits, the leftover space is split into equal gaps: 600 units
                    // with 5 prints of 60 leave 300, so each of the 6 gaps is 50.
                    totalFootSpaceRequired = footWidth - totalFootSpaceRequired;
                    baseSpace = totalFootSpaceRequired/(_totalQuestions + 1);

                    double currentY;
                    double nextFootX = _trail.X + startLineWidth + baseSpace;
                    foreach (IButtonSprite footprint in _footsteps)
                    {
                        currentY = trailHeightCenter - footprint.Height / 2;
                        footprint.Location = new Point(nextFootX, currentY);
                        nextFootX = nextFootX + footprint.Width + baseSpace;
                    }
            }
            // Full-size kids sit at the top of the trail over the first footprint; scaled kids are
            // placed above the first footprint using its height.
            if (scaleKidsby == 1)
            {
                _kids.Location = new Point(_footsteps[0].X, 0);
            }
            else
            {
                _kids.Location = new Point(_footsteps[0].X, _footsteps[0].Y - (_footsteps[0].Height + _kids.Height / 2));
            }

        }

        /// <summary>
        /// Replaces the on-screen word with the current target word, centered near the top of the
        /// answer box and highlighted; it starts hidden, and the caller makes it visible.
        /// </summary>
        public void InitializeWord()
        {
            if (_word != null)
            {
                _word.Dispose();
            }

            _word = InitializeText(_wordData[_currentWord].TargetWord, _answerBox);
            _word.FontFamily = FontFamily.ComicSansMS;
            _word.FontSize = 48;
            _word.Location = new Point(_answerBox.Width / 2d - _word.Width / 2d, 100);
            _word.SetHighlightColor(212, 133, 249);
            _word.Highlight();
            _word.ZIndex = WORD_ZINDEX;
            _word.Visible = false;
        }

        /// <summary>
        /// Loads the three word clips for the current word, gives each button a random one, and
        /// marks the button holding the target as correct.
        /// </summary>
        public void InitializeButtons()
        {
            _audioPlaying = false;
            if (_wordAudioArray == null)
            {
                _wordAudioArray = new IAudio[NUM_BUTTONS];
            }
            _wordAudioArray[0] = InitializeAudio(_wordData[_currentWord].EnglishFilename);
            _wordAudioArray[1] = InitializeAudio(_wordData[_currentWord].Distractor1AudioFilename);
            _wordAudioArray[2] = InitializeAudio(_wordData[_currentWord].Distractor2AudioFilename);

            
            // Button indexArray[i] plays clip i: for [2, 0, 1], button 2 gets the target and
            // becomes _correctButtonIndex, button 0 the first distractor and button 1 the second.
            int[] indexArray = generateIntArray(NUM_BUTTONS);
            for (int i = 0; i < NUM_BUTTONS; ++i)
            {
                _buttons[indexArray[i]].Vars["index"] = indexArray[i];
                _buttons[indexArray[i]].Vars["soundIndex"] = i;
                _buttons[indexArray[i]].Vars["correct"] = false;
            }
            _correctButtonIndex = indexArray[0];
            _buttons[_correctButtonIndex].Vars["correct"] = true;
            // The press handlers are attached only while on the first word, so later calls for
            // later words reuse them instead of adding them again.
            if (_currentWord == 0)
            {
                for (int i = 0; i < NUM_BUTTONS; ++i)
                {
                    _buttons[i].PressBegan += Button_PressBegan;
                    _buttons[i].PressEnded += Button_PressEnded;
                }
            }
            for (int i = 0; i < NUM_BUTTONS; ++i)
            {
                _buttons[i].Visible = true;
                _buttons[i].Enable();
            }
        }

        /// <summary>
        /// Creates the three button sprites from the same hat or lemur images, so only their word
        /// audio tells them apart, and the answer spot as an outline of that image inside the
        /// answer box.
        /// </summary>
        public void DownloadButtons(GameType gameType)
        {
            string normal;
            string pressed;
            string outline;
            if (gameType == GameType.Hat)
            {
                normal = "RW_Hat_normal";
                pressed = "RW_Hat_up";
                outline = "RW_Hat_outline";

            }
            else
            {
                normal = "RW_Lemur_normal";
                pressed = "RW_Lemur_up";
                outline = "RW_Lemur_outline";
            }

            for (int i = 1; i <= NUM_BUTTONS; ++i)
            {
                _buttons[i - 1] = this.InitializeButtonSprite(normal, null, pressed);
                _buttons[i - 1].Dragging.IsEnabled = true;
            }

            _answerSpot = InitializeButtonSprite(outline, normal, null, _answerBox);

        }



        /// <summary>
        /// Starts the timer that drives one tick of moveKidsHandler; the first move after the intro
        /// fires after 1 ms and every later tick after 250 ms.
        /// </summary>
        public void MoveKids(bool incremental)
        {
            _incremental = incremental;
            if (_firstStep)
            {
                _moveKidsTimer = InitializeActivityTimer(1, moveKidsHandler);
                _moveKidsTimer.Start();
                _firstStep = false;
            }
            else
            {
                _moveKidsTimer = InitializeActivityTimer(250, moveKidsHandler);
                _moveKidsTimer.Start();
            }

        }
        /// <summary>
        /// Builds a random ordering of 0 to length-1 by redrawing duplicates; values are drawn as 1
        /// to length because the new array starts filled with zeros, then shifted down, so 3 might
        /// yield [3, 1, 2] and return [2, 0, 1].
        /// </summary>
        private int[] generateIntArray(int length)
        {
            int[] tempArray = new int[length];
            for (int i = 0; i < length; ++i)
            {
                int newRandInt = _generator.Next(length) + 1;
                while (containsInt(tempArray, newRandInt))
                {
                    newRandInt = _generator.Next(length) + 1;
                }
                tempArray[i] = newRandInt;
            }
            for (int i = 0; i < length; ++i)
            {
                tempArray[i] = tempArray[i] - 1;
            }

            return tempArray;
        }
        /// <summary>
        /// Linear scan over the whole array that reports whether the value occurs anywhere.
        /// </summary>
        private bool containsInt(int[] ints, int newRandInt)
        {
            bool contains = false;
            for (int i = 0; i < ints.Length; ++i)
            {
                if (newRandInt == ints[i])
                {
                    contains = true;
                }
            }

            return contains;
        }

        /// <summary>
        /// Creates the overlay and reward scene from background graphics 1 and 2; HideQuestionArea
        /// later moves them into place in front.
        /// </summary>
        private void InitializeReward()
        {
            //background
            _backgroundOverlay = InitializeGraphic(_backgroundGraphics[1]);
            //reward
            _rewardScene = InitializeGraphic(_backgroundGraphics[2]);
            
            InitializeRewardHotSpots();
        }

        /// <summary>
        /// Turns each hot spot entry in the data set into a pressable graphic on the reward scene
        /// with its own sounds and animations.
        /// </summary>
        private void InitializeRewardHotSpots()
        {
            List<RewardHotSpotInfo> rewardHotSpots = WordSurvivorData.GetRewardHotSpots(DataSet);
            _rewardHotSpots = new List<RewardHotSpot>();

            // Loop through all reward hot spots and initialize them.
            for (int i = 0; i < rewardHotSpots.Count; ++i)
            {
                // Declared inside the loop so each press handler below refers to its own hot spot
                // and not the last one built.
                RewardHotSpot rewardHotSpot = new RewardHotSpot();
                // Initialize the hot spot.
                rewardHotSpot.HotSpot = InitializeGraphic(rewardHotSpots[i].HotSpotName, _rewardScene, true);
                rewardHotSpot.HotSpot.Location = rewardHotSpots[i].HotSpotLocation;
                // Hot spots and their animations sit on the reward layer plus the offset given in
                // the data, so entries can stack in a set order.
                rewardHotSpot.HotSpot.ZIndex = REWARD_ZINDEX + rewardHotSpots[i].ZIndex;
                rewardHotSpot.HotSpot.Enable();

                // Setup highlighting
                rewardHotSpot.HotSpot.HighlightEffect = new GlowEffect { GlowColor = Colors.White, GlowAmount = .025f};
                rewardHotSpot.HotSpot.PressBegan += ((object sender, PressEventArgs args) => rewardHotSpot.HotSpot.Highlight());
                rewardHotSpot.HotSpot.PressEnded += ((object sender, PressEventArgs args) => rewardHotSpot.HotSpot.Unhighlight());
               
                // Setup rewards.
                foreach (RewardData reward in rewardHotSpots[i].Rewards)
                {
                    if (reward.MediaType == MediaType.AUDIO)
                    {   // Currently audio rewards are just sounds, so we type them as SFX.  This type
                        // is why the sounds will play on top of each other.  If that is not desirable
                        // we will need to create AudioSequences.
                        IAudio audio = InitializeAudio(reward.RewardName, AudioType.SFX);
                        rewardHotSpot.AudioRewards.Add(audio);
                    }
                    if (reward.MediaType == MediaType.ANIMATION)
                    {
                        // Animations are placed at their data location and kept hidden until their
                        // hot spot is pressed.
                        IAnimation animation = InitializeAnimation(reward.RewardName, _rewardScene);
                        animation.Location = ((AnimationRewardData)reward).RewardLocation;
                        animation.ZIndex = REWARD_ZINDEX + rewardHotSpots[i].ZIndex;
                        animation.Visible = false;
                        rewardHotSpot.AnimationRewards.Add(animation);
                    }
                }

                // Local variable captures.
                rewardHotSpot.HotSpot.Pressed += ((object sender, PressEventArgs args) =>
                {
                    if (rewardHotSpot.AudioRewards != null && rewardHotSpot.AudioRewards.Count > 0)
                    {
                        // Play a random sound.
                        int currentChoice = _generator.Next(rewardHotSpot.AudioRewards.Count);
                        AudioManager.PlaySfx(rewardHotSpot.AudioRewards[currentChoice], 0.5f);
                    }
                    if (rewardHotSpot.AnimationRewards.Count >= 1)
                    {   // Only play an animation if the list has members.
                        IGraphic hotSpot = sender as IGraphic;
                        // The hot spot image is hidden while its animations play, and each
                        // completion shows the image again and hides that animation.
                        hotSpot.Visible = false;
                        if (rewardHotSpot.AnimationRewards != null)
                        {
                            foreach (IAnimation animation in rewardHotSpot.AnimationRewards)
                            {
                                animation.Stop(); // Stop the animation, so we can play it.
                                animation.Visible = true;
                                animation.Play(true);
                                IAnimation localanimVar = animation;
                                animation.Completed += ((object o, EventArgs eventArgs) =>
                                {
                                    // On completion turn the animation off, revealing the image.
                                    rewardHotSpot.HotSpot.Visible = true;
                                    localanimVar.Visible = false;
                                });
                            }
                        }
                    }
                });
                _rewardHotSpots.Add(rewardHotSpot);
            }
        }

        /// <summary>
        /// Switches from the question screen to the reward scene: hides the trail, boxes and
        /// buttons, and brings the overlay (107) and reward scene (106) to the origin above the
        /// background.
        /// </summary>
        private void HideQuestionArea()
        {

            _trail.Visible = false;
            _choiceBox.Visible = false;
            _answerBox.Visible = false;
            _answerSpot.Visible = false;

            foreach (IButtonSprite button in Buttons)
            {
                button.Visible = false;
            }

            _backgroundOverlay.ZIndex = BACKGROUND_OVERLAY_ZINDEX;
            _backgroundOverlay.Location = new Point(0, 0);
            _rewardScene.Location = new Point(0, 0);
            _rewardScene.ZIndex = REWARD_ZINDEX;
        }

        /// <summary>
        /// Ends reward interaction: disables every hot spot, then lays an 800 by 600 rectangle at z
        /// 108, above the overlay and reward layers, so presses land on it.
        /// </summary>
        private void DisableRewardArea()
        {
            // Stop the hotspots from being activated accidentally.
            foreach (RewardHotSpot hs in _rewardHotSpots)
            {
                hs.HotSpot.Disable();
            }

            // Set the entire reward area as no press
            _noPressArea = InitializeRectangleSprite();
            _noPressArea.SetColor(new Color(255, 255, 255, 127));
            _noPressArea.ZIndex = HIDE_BACKGROUND_ZINDEX;
            _noPressArea.Height = 600;
            _noPressArea.Width = 800;
            _noPressArea.Location = new Point(0, 0);
        }

        /// <summary>
        /// Called at the last word state, this method saves the mastery scores and
        /// the step the kids reached on the trail.
        /// </summary>
        private void ScoreActivity()
        {
            // Save mastery data and the current step
            SetMasteryScoresData(_masteryScoresData);
            // The kids step is saved as text, for example step 7 becomes "7" under
            // CurrentKidsStep.
            SetSavedData(new Dictionary<string, string> { { START_STEP_VARNAME, "" + _currentKidsStep} });
        }
        
        /// <summary>
        /// This function is only here for two lines of the code, and I don't want to rewrite it
        /// everywhere we need it.
        /// </summary>
        /// <param name="targetWord"></param>
        private string GetSkillName(string targetWord, string wordType)
        {
            LoggingManager.DebugFormat("GetSkillName called: targetWord: " + targetWord + "  wordType: " + wordType);
            string skillName = targetWord.Replace(" ", "_");
            skillName = skillName.Replace("'", "");
            if (skillName == "Miss")
                skillName = skillName.ToLower();
            switch (wordType)
            {
                case "dec":
                    skillName += "_decodable";
                    break;
                case "sight":
                    skillName += "_sight";
                    break;
                case "clue fam":
                    skillName += "_family";
                    break;
            }
            return skillName;
        }

        /// <summary>
        /// Disposes only the timers that were created, then the base activity.
        /// </summary>
        public override void Dispose()
        {
            if (_allowedRewardTimer != null)
                _allowedRewardTimer.Dispose();

            if (_moveKidsTimer != null)
                _moveKidsTimer.Dispose();

            base.Dispose();
        }
    }
}
