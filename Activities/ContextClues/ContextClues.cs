/*
 * Runs a lesson on working out word meanings from context clues. It is built as numbered states,
 * and each state is a switch on StateManager.Interaction: case numbers are steps, and
 * GoToInteraction or GoToState jumps elsewhere. First-time students get an intro, a guided example
 * where they drag the glass sprite onto clue words, and one or two strategy examples. Returning
 * students go straight to the transition video. Each scored question shows a passage, four answer
 * buttons and a check button; CheckBtn_Pressed scores the pick and routes to correct or incorrect
 * feedback, and the MoveOn button advances. Event handlers re-enter the states through sentinel
 * interaction numbers and share progress fields such as _questionNum, _incorrectNum and _clueNum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using Imagine.Activities.Framework;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using IActivityTimer = Imagine.Interface.Framework.IActivityTimer;
using Strategy = QuaviTix.DynamicDataPOCOs.English.Strategy;

namespace Imagine.Activities.ContextClues
    {
    /// <summary>
    /// Init must have filled _data, _graphics and _audio before any state method runs, since every
    /// state reads them; all of the flow lives in the [State] methods, which share the instance
    /// fields below.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Supporting, ReleaseVisibility.BOTH)]
    [ProductFeature(Product.Imagination)]
    public class ContextClues : Activity
        {
        #region Constants

        /// <summary>
        /// State ids bound by the [State] attributes; OnMoveOnButton and the event handlers move
        /// between them with StateManager.GoToState.
        /// </summary>
        protected const int STATE_TITLE = 1;
        protected const int STATE_SHARKEXAMPLE = 2;
        protected const int STATE_STRATEGIES = 3;
        protected const int STATE_TRANSITION = 4;
        protected const int STATE_NEWQUESTION = 5;
        protected const int STATE_CORRECT = 6;
        protected const int STATE_INCORRECT = 7;
        protected const int STATE_OUTRO = 8;
        /// <summary>
        /// Sentinel interaction numbers, far above any normal case, that event handlers pass to
        /// GoToState so a state resumes after a clue is found or an example answer is pressed.
        /// CLUE_3_FOUND's value, 300, is also passed as the blink timer's first argument in
        /// State2_Shark.
        /// </summary>
        private const int CLUE_1_FOUND = 100;
        private const int CLUE_2_FOUND = 200;
        private const int CLUE_3_FOUND = 300;
        private const int EXAMPLE_ANSWER = 400;

        /// <summary>
        /// ZIndex layers from lowest to highest: board, article background, elements, glass, video.
        /// Z_BOARD (10) and Z_BG (20) are also used as targets of GoToInteraction, so changing
        /// their values also moves those jumps.
        /// </summary>
        private const int Z_BOARD = 10;
        private const int Z_BG = 20;
        private const int Z_ELEMENT = 30;
        private const int Z_GLASS = 40;
        private const int Z_VIDEO = 50;
        /// <summary>
        /// Example passages start at size 30, and the article text switches to 26 from the strategy
        /// examples on.
        /// </summary>
        private const int EXAMPLE_FONTSIZE = 30;
        private const int ARTICLE_FONTSIZE = 26;
        /// <summary>
        /// NUM_BOARDS is how many articleBg images rotate behind scored questions. NUM_ANSWERS is
        /// how many answer texts are created, which caps definition plus distractors at four.
        /// </summary>
        private const int NUM_BOARDS = 3;
        private const int NUM_ANSWERS = 4;

        #endregion

        /// <summary>
        /// The data provider supplies both the scored dataset (_data) and the grade-based example
        /// set (_exampleData). The example set is only loaded on the first-time path.
        /// </summary>
        private readonly IAudioSyncHighlighterFactory _audioSyncHighlighterFactory;
        private readonly ContextCluesDataProvider _dynamicDataProvider;
        private ContextCluesDatasetData _data;
        private ContextCluesDatasetData _exampleData;

        private IVideo _video;
        private ISpriteAssetManager<IGraphic> _graphics;
        private IAudioAssetManager _audio;

        /// <summary>
        /// _articleText is reused for the shark example, the strategy examples and every scored
        /// passage; only its location, width and font size change between them.
        /// </summary>
        private IText _articleText, _questionText;
        /// <summary>
        /// Filled once in State1_Intro with NUM_ANSWERS texts; the same objects serve the example
        /// questions and the scored choices.
        /// </summary>
        private List<IText> _answerTexts;

        /// <summary>
        /// Draggable sprite whose collision targets are the on-screen rectangles of clue words
        /// added by AddTargets.
        /// </summary>
        private CollidableSprite _glass;

        /// <summary>
        /// Translucent yellow rectangle behind the article text; BlinkTimerHandler toggles it while
        /// the glass instructions play.
        /// </summary>
        private IRectangleSprite _articleBg;

        private IActivityTimer _blinkTimer;

        // synchs audio to text
        private IAudioSyncHighlighter _syncHi;
        /// <summary>
        /// The audio read aloud with word highlighting; in grade 2 it is the passage that
        /// _articleText_Pressed replays.
        /// </summary>
        private AudioSequence _syncSeq;
        private readonly Color WORD_COLOR = Colors.Orange;
        private readonly Color CLUE_COLOR = Colors.DarkCyan;

        /// <summary>
        /// Score buckets per strategy, keyed by GetScoreName. PercentageData creates them on
        /// demand, and they are handed to SetPercentageScoresData in the outro.
        /// </summary>
        private Dictionary<string, ActivityPercentageData> _scoreResponses;
        /// <summary>
        /// Index into the current example question's ContextClues of the clue the glass should find
        /// next. Glass_OnCollisionWithTarget highlights that clue and picks the resume interaction
        /// from it.
        /// </summary>
        private int _clueNum;
        private bool _isAssessment;
        /// <summary>
        /// True on the student's first run ever or when the dataset is flagged first in grade. It
        /// decides whether the example states run and which transition video plays.
        /// </summary>
        private bool _isFirsttime;

        /// <summary>
        /// Grade from the dataset. Grade 2 gets read-aloud passages and answers, grades up to 3 get
        /// target-word audio, and grades above 3 get a second strategy example.
        /// </summary>
        private int _gradeLvl;

        /// <summary>
        /// The answer text and button from the latest Answer_Pressed; reset for each question and
        /// read by CheckBtn_Pressed and the feedback states.
        /// </summary>
        private IText _clickedAnswer;
        private IGraphic _clickedBtn;

        /// <summary>
        /// _answerToRead drives the grade-2 read-aloud loop. _questionNum indexes _exampleData in
        /// the example states and _data afterwards. _incorrectNum counts wrong checks on the
        /// current scored question.
        /// </summary>
        private int _answerToRead;
        private int _questionNum;
        private int _incorrectNum;

        /// <summary>
        /// Keeps the highlighter factory and wraps the base DynamicDataProvider in a
        /// ContextCluesDataProvider; no data is loaded until Init.
        /// </summary>
        public ContextClues(ActivityDependencies dependencies,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies)
            {
            _audioSyncHighlighterFactory = audioSyncHighlighterFactory;
            _dynamicDataProvider = new ContextCluesDataProvider(DynamicDataProvider);
            }

        /// <summary>
        /// Score bucket for the current scored question's strategy, added with zero counts the
        /// first time that strategy is seen, so callers can update it without checking. An unknown
        /// strategy throws from GetScoreName.
        /// </summary>
        private ActivityPercentageData PercentageData
            {
            get
                {
                var score = GetScoreName(_data.Questions[_questionNum].Strategy);
                if (!_scoreResponses.ContainsKey(score))
                    {
                    _scoreResponses[score] = new ActivityPercentageData
                        {NumCorrect = 0, NumPossible = 0};
                    }
                return _scoreResponses[score];
                }
            }

        /// <summary>
        /// Stage of wrong-answer feedback; assessments start one stage later. After one wrong check
        /// it is 1 in practice (strategy hint) but 2 in an assessment (clue highlighting). After
        /// two wrong checks it is 2 or 3 (answer revealed).
        /// </summary>
        private int FeedbackNum
            {
            get { return _isAssessment ? _incorrectNum + 1 : _incorrectNum; }
            }

        /// <summary>
        /// Current scored question; only valid while _questionNum is inside _data.Questions, which
        /// OnMoveOnButton checks before entering STATE_NEWQUESTION.
        /// </summary>
        private ContextCluesQuestionData CurrQuestion
            {
            get { return _data.Questions[_questionNum]; }
            }

        #region State Management

        /// <summary>
        /// Loads the dataset, creates the sprite and audio managers, and creates the empty answer
        /// list and score map that every state relies on.
        /// </summary>
        protected override void Init()
            {
            _data = _dynamicDataProvider.GetDatasetData(DataSet);
            _graphics = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>(MediaSet);
            _audio = Factory.AssetManagerFactory.CreateAudioManager(MediaSet);
            _answerTexts = new List<IText>();
            _scoreResponses = new Dictionary<string, ActivityPercentageData>();
            }

        #region :::::::::: Explicit Test Methods ::::::::::

        #region ::::::::: Data Management ::::::::: 

        /// <summary>
        /// Read-only accessors exposing private state to subclasses for testing; they add no
        /// behavior.
        /// </summary>
        protected ContextCluesDatasetData Test_data
            {
            get { return _data; }
            }

        protected ContextCluesDatasetData Test_exampleData
            {
            get { return _exampleData; }
            }

        protected ContextCluesQuestionData Test_CurrQuestion
            {
            get { return _data.Questions[_questionNum]; }
            }

        protected CollidableSprite Test_glass
            {
            get { return _glass; }
            }

        #endregion

        #region ::::::::: Graphics ::::::::: 

        protected ISpriteAssetManager<IGraphic> Test_graphics
            {
            get { return _graphics; }
            }

        #endregion

        #region ::::::::: Behavior ::::::::: 

        protected bool Test_isFirsttime
            {
            get { return _isFirsttime; }
            }

        protected bool Test_isAssessment
            {
            get { return _isAssessment; }
            }

        protected List<IText> Test_answerTexts
            {
            get { return _answerTexts; }
            }

        protected IText Test_clickedAnswer
            {
            get { return _clickedAnswer; }
            }

        protected int Test_questionNum
            {
            get { return _questionNum; }
            }

        #endregion

        #region ::::::::: Text ::::::::: 

        protected IText Test_articleText
            {
            get { return _articleText; }
            }

        protected IText Test_questionText
            {
            get { return _questionText; }
            }

        #endregion

        #region ::::::::: Scoring ::::::::: 

        protected Dictionary<string, ActivityPercentageData> Test_scoreResponses
            {
            get { return _scoreResponses; }
            }

        #endregion

        #endregion


        /// <summary>
        /// Plays the title video. First-time students then see the intro video and get the example
        /// data loaded before going to the shark example; other students skip to the transition.
        /// Case 0 also preloads assets reused by later states, such as the boards, the question box
        /// and the answer texts.
        /// </summary>
        [State(STATE_TITLE)]
        public void State1_Intro()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    // These flags and the grade are read once here and steer every later state.
                    _isFirsttime = IsFirstTimeEver || _data.FirstInGrade;
                    _isAssessment = _data.Assessment;
                    _gradeLvl = _data.Grade;

                    // Assets are registered by key here, and later states look them up by the same
                    // names.
                    _video = InitializeVideo("titleVid");

                    _graphics.Add("boardBg");
                    _graphics.Add("articleBg1");
                    _graphics.Add("articleBg2");

                    _graphics.Add("questionBox");

                    _audio.Add("instruct_moveon");

                    // The article text starts empty; each example or question sets its passage
                    // later.
                    _articleText = InitializeText("", EXAMPLE_FONTSIZE);
                    for (int i = 0; i < NUM_ANSWERS; i++)
                        {
                        _answerTexts.Add(InitializeText("", 24));
                        }
                    break;

                case 1:
                    // go!

                    _video.Location = Point.Origin;
                    _video.ZIndex = Z_VIDEO;
                    _video.Visible = true;
                    break;

                case 2:
                    StateManager.WaitFor(_video.Play());
                    break;

                case 3:
                    _video.Dispose();
                    break;

                case 4:
                    // Only loaded for first-time students, since everyone else leaves at the next
                    // step.
                    if (_isFirsttime)
                        {
                        _video = InitializeVideo("nickintroVid");
                        }
                    break;

                case 5:
                    if (!_isFirsttime)
                        {
                        // skip the examples, go to the transition
                        StateManager.GoToState(STATE_TRANSITION);
                        break;
                        }

                    _video.Location = Point.Origin;
                    _video.ZIndex = Z_VIDEO;
                    _video.Visible = true;
                    break;

                case 6:
                    // Example data is chosen by grade and loaded only on the first-time path;
                    // every later use of _exampleData depends on this step.
                    _exampleData = _dynamicDataProvider.GetExampleData(_data.Grade);

                    StateManager.WaitFor(_video.Play());
                    break;

                case 7:
                    _video.Dispose();

                    // move to the board example state
                    StateManager.GoToState(STATE_SHARKEXAMPLE);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Guided example on example question 0. The passage appears under a picture, the target
        /// word is highlighted, and the passage is read with synced highlighting. The student then
        /// drags the glass onto a clue word, and the collision handler jumps to CLUE_1_FOUND, which
        /// continues at case 10.
        /// </summary>
        [State(STATE_SHARKEXAMPLE)]
        public void State2_Shark()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    _video.Dispose();

                    // audio
                    for (int i = 1; i <= 8; i++)
                        {
                        // Loads instruct1 through instruct8; State3_Strategies disposes all of
                        // them except instruct4 once the example ends.
                        _audio.Add(string.Format("instruct{0}", i));
                        }
                    // images
                    _graphics.Add("sharkImg");

                    // glass (cursor handled during user input interaction)
                    _glass = new CollidableSprite(
                        InitializeGraphic("glass"), 75, 30, 115, 115);

                    // text
                    _articleText.SetText(_exampleData.Questions[0].Passage);
                    break;

                case 1:
                    // board bg
                    _graphics["boardBg"].Location = Point.Origin;
                    _graphics["boardBg"].Resize(800, 600);
                    _graphics["boardBg"].ZIndex = Z_BOARD;
                    _graphics["boardBg"].Visible = true;
                    // passage bg
                    _graphics["articleBg1"].Location = Point.Origin;
                    _graphics["articleBg1"].Resize(800, 600);
                    _graphics["articleBg1"].ZIndex = Z_BG;
                    _graphics["articleBg1"].Visible = true;

                    // shark img
                    _graphics["sharkImg"].Location = new Point(145, 115);
                    _graphics["sharkImg"].ZIndex = Z_ELEMENT;
                    _graphics["sharkImg"].Visible = true;

                    // article text
                    _articleText.Location = new Point(105, 415);
                    _articleText.Width = 600;
                    _articleText.ZIndex = Z_ELEMENT;
                    _articleText.Visible = true;
                    // highlight
                    _articleBg = Factory.RectangleFactory.Create(
                        new Rect(_articleText.X - 5, _articleText.Y,
                            _articleText.Width, _articleText.Height));
                    // Semi-transparent yellow (alpha 100), placed one layer below the text and
                    // hidden at first; the blink timer makes it flash later.
                    _articleBg.SetColor(new Color(255, 255, 0, 100));
                    _articleBg.ZIndex = _articleText.ZIndex - 1;
                    _articleBg.Visible = false;

                    // glass 
                    _glass.Location = new Point(-240, 250);
                    _glass.ZIndex = Z_GLASS;
                    // Subscribed once here and removed in CleanupExampleStates; it serves both
                    // example states.
                    _glass.OnCollisionWithTarget += Glass_OnCollisionWithTarget;
                    break;

                case 2:
                    // listen
                    WaitForAudio(_audio, "instruct1");
                    break;

                case 3:
                    // highlight
                    _articleText.SetHighlightColor(WORD_COLOR);
                    _articleText.HighlightText(_exampleData.Questions[0].TargetWord);

                    // next instructions
                    WaitForAudio(_audio, "instruct2");
                    break;

                case 4:
                    // instruct5 is wrapped as the read-aloud sequence synced to the passage before
                    // instruct3 and instruct4 play, so the highlighter exists when case 5 waits on
                    // it.
                    _syncSeq = new AudioSequence(_audio["instruct5"]);
                    _syncHi = _audioSyncHighlighterFactory.Create(_syncSeq, _articleText);

                    WaitForAudio(_audio, "instruct3", "instruct4");
                    break;

                case 5:
                    // article blinking once instruction is finished
                    WaitForAudio(_syncSeq);
                    // The timer only toggles _articleBg. AudioManager_AudioStarted starts it when
                    // instruct6 or a stratInstruct audio begins, and AudioManager_AudioStopped
                    // stops it.
                    _blinkTimer = InitializeActivityTimer(
                        CLUE_3_FOUND, BlinkTimerHandler, true);
                    break;

                case 6:
                    // Disposing the synced highlighter ends the read-aloud highlighting, so the
                    // target word is highlighted again right after.
                    _syncHi.Dispose();
                    _articleText.HighlightText(_exampleData.Questions[0].TargetWord);

                    WaitForInstruction(_audio, "instruct6");
                    // Slides the glass on screen while instruct6 plays, and makes the words of
                    // every context clue collision targets.
                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(-7, 320), 2000));
                    foreach (string c in _exampleData.Questions[0].ContextClues)
                        {
                        AddTargets(c);
                        }
                    break;

                case 7:
                    // Here _clueNum is 0 and _questionNum still has its default 0, so a collision
                    // highlights clue 0 of example question 0.
                    _clueNum = 0;

                    _glass.EnableCollision();
                    _glass.EnableDragging();

                    // Input stays on until the glass hits a target; the collision handler then
                    // jumps to CLUE_1_FOUND.
                    EnableUserInput(15000, false);
                    break;

                case CLUE_1_FOUND: // 100
                    // Z_BOARD holds 10, so this resumes at case 10.
                    StateManager.GoToInteraction(Z_BOARD);
                    break;

                case 10:
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case 11:
                    // Input is turned off before the wrap-up audio while the glass slides off to
                    // the right.
                    DisableUserInput(true);

                    WaitForAudio(_audio,
                        "instruct7", "instruct8");
                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(640, 315), 1000));
                    break;

                case 12:
                    StateManager.GoToState(STATE_STRATEGIES);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Walks through example question 1 and, for grades above 3, example question 2, using the
        /// same loop of interactions 2 to 32. Each round reads the passage and has the student find
        /// one clue (CLUE_2_FOUND) and possibly a second (CLUE_3_FOUND). It then raises the
        /// multiple-choice question and waits for an answer press (EXAMPLE_ANSWER). Case 40 swaps
        /// to the second example and jumps back to case 2.
        /// </summary>
        [State(STATE_STRATEGIES)]
        public void State3_Strategies()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    // Example questions start at index 1 because index 0 was the shark example.
                    _questionNum = 1;
                    _graphics["sharkImg"].Dispose();
                    _graphics["articleBg1"].Visible = false;

                    _audio.Add("instruct9");
                    _audio.Add("instruct10");

                    _questionText = InitializeText("", EXAMPLE_FONTSIZE);

                    _articleText.Visible = false;

                    // StrategyExamples
                    _audio.Add("stratEx1", "stratEx_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                    // Each alias such as stratPrompt1 maps to an audio file for this question's
                    // strategy, so later steps can build names from _questionNum alone.
                    _audio.Add("stratPrompt1", "stratPrompt_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                    _audio.Add("strategy1", "strategy_" + _exampleData.Questions[1].Strategy, AudioType.Locution);

                    _audio.Add("stratInstruct1a", "stratInstructA_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                    _audio.Add("stratClue1a", "stratClueA_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                    // Audio for a second clue only exists when the example has more than one clue;
                    // case 12 checks the same count before playing it.
                    if (_exampleData.Questions[1].ContextClues.Count > 1)
                        {
                        _audio.Add("stratInstruct1b", "stratInstructB_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                        _audio.Add("stratClue1b", "stratClueB_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                        }
                    // Question-reading audio is only loaded for grades below 4, matching the check
                    // in case 22.
                    if (_gradeLvl < 4)
                        {
                        _audio.Add("stratQuestion1a", "stratQuestionA_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                        _audio.Add("stratQuestion1b", "stratQuestionB_" + _exampleData.Questions[1].Strategy, AudioType.Locution);
                        }
                    _audio.Add("stratAnswer1", "stratAnswer_" + _exampleData.Questions[1].Strategy, AudioType.Locution);

                    // strategy img 1
                    _graphics.Add("articleImg1", "articleImg_" + _exampleData.Questions[1].Strategy);

                    // instruct4 is kept because case 4 plays it again after instruct9.
                    for (int i = 1; i <= 8; i++)
                        {
                        if (i != 4)
                            {
                            _audio["instruct" + i].Dispose();
                            }
                        }

                    // Grades above 3 get a second strategy example, loaded under the suffix 2.
                    if (_gradeLvl > 3)
                        {
                        // strategy examples
                        _audio.Add("stratEx2", "stratEx_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                        _audio.Add("stratPrompt2", "stratPrompt_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                        _audio.Add("strategy2", "strategy_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                        _audio.Add("stratInstruct2a", "stratInstructA_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                        _audio.Add("stratClue2a", "stratClueA_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                        if (_exampleData.Questions[2].ContextClues.Count > 1)
                            {
                            _audio.Add("stratInstruct2b", "stratInstructB_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                            _audio.Add("stratClue2b", "stratClueB_" + _exampleData.Questions[2].Strategy, AudioType.Locution);
                            }
                        _audio.Add("stratAnswer2", "stratAnswer_" + _exampleData.Questions[2].Strategy, AudioType.Locution);

                        // strategy img 2
                        _graphics.Add("articleImg2", "articleImg_" + _exampleData.Questions[2].Strategy);
                        }
                    break;

                case 1:
                    _graphics["articleBg2"].Location = Point.Origin;
                    _graphics["articleBg2"].Resize(800, 600);
                    _graphics["articleBg2"].ZIndex = Z_BG;
                    _graphics["articleBg2"].Visible = true;

                    // strategy example 1 image
                    _graphics["articleImg1"].Location = new Point(65, 115);
                    _graphics["articleImg1"].ZIndex = Z_ELEMENT;
                    _graphics["articleImg1"].Visible = true;

                    // strategy example 2 image
                    if (_gradeLvl > 3)
                        {
                        // Both images share one spot; the second stays hidden until case 40 swaps
                        // them.
                        _graphics["articleImg2"].Location = new Point(65, 115);
                        _graphics["articleImg2"].ZIndex = Z_ELEMENT;
                        _graphics["articleImg2"].Visible = false;
                        }

                    // The question box starts centered below the 600-pixel screen at y 650 and
                    // slides up into view in case 22.
                    _graphics["questionBox"].Location =
                        new Point(400 - _graphics["questionBox"].Width / 2, 650);
                    _graphics["questionBox"].ZIndex = Z_ELEMENT;
                    _graphics["questionBox"].Visible = true;

                    _articleText.FontSize = ARTICLE_FONTSIZE;
                    _articleText.Location = new Point(410, 110);
                    _articleText.Width = 350;

                    _glass.ZIndex = Z_GLASS;
                    _glass.DisableDragging();

                    _questionText.ZIndex = Z_ELEMENT;
                    _questionText.Visible = true;
                    break;

                case 2:
                    // Case 40 loops back here for the second example, so everything from this step
                    // on reads _questionNum.
                    _articleText.SetText(_exampleData.Questions[_questionNum].Passage);
                    _articleText.Visible = true;

                    // The blink rectangle is refitted to the new passage, offset 5 pixels to the
                    // left and 5 pixels wider.
                    _articleBg.Location = _articleText.Location - new Point(5, 0);
                    _articleBg.Width = _articleText.Width + 5;
                    _articleBg.Height = _articleText.Height;
                    _articleBg.ZIndex = _articleText.ZIndex - 1;

                    // The glass waits just off the right edge (x 805), 50 pixels below the
                    // passage.
                    _glass.Location = new Point(805, (_articleText.Y + _articleText.Height + 50));

                    SetExampleAnswers();
                    break;

                case 3:
                    foreach (IText t in _answerTexts)
                        {
                        t.Unhighlight();
                        t.ZIndex = _graphics["questionBox"].ZIndex + 1;
                        t.Visible = true;

                        // Handlers are attached only on the first round. The same text objects are
                        // reused for the second example, and adding them again would call the
                        // handler twice per press.
                        if (_questionNum == 1)
                            {
                            t.Pressed += ExampleAnswer_Pressed;
                            }
                        t.SetHighlightColor(WORD_COLOR);
                        }
                    // stratEx1 or stratEx2 is the passage read aloud for this round.
                    _syncSeq = new AudioSequence(_audio["stratEx" + _questionNum]);
                    _syncHi = _audioSyncHighlighterFactory.Create(_syncSeq, _articleText);

                    _articleText.SetHighlightColor(WORD_COLOR);
                    break;

                case 4:
                    WaitForAudio(_audio, "instruct9", "instruct4");
                    break;

                case 5:
                    WaitForAudio(_syncSeq);
                    break;

                case 6:
                    _syncHi.Dispose();
                    _articleText.HighlightText(_exampleData.Questions[_questionNum].TargetWord);
                    WaitForAudio(_audio, "stratPrompt" + _questionNum, "strategy" + _questionNum);
                    break;

                case 7:
                    WaitForInstruction(_audio, "stratInstruct" + _questionNum + "a");
                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(600, _articleText.Y + _articleText.Height - 25), 2000));
                    // Targets from any earlier clue are cleared, so only words of the first clue
                    // can be hit.
                    _glass.ClearTargets();
                    AddTargets(_exampleData.Questions[_questionNum].ContextClues[0]);
                    break;

                case 8:
                    // _clueNum 0 makes the collision handler resume at CLUE_2_FOUND.
                    _clueNum = 0;

                    _glass.EnableCollision();
                    _glass.EnableDragging();

                    EnableUserInput(15000, false);
                    break;

                case CLUE_2_FOUND: // 200
                    // Z_BOARD holds 10, so this resumes at case 10.
                    StateManager.GoToInteraction(Z_BOARD);
                    break;

                case 10:
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case 11:
                    DisableUserInput(true);

                    WaitForAudio(_audio, "stratClue" + _questionNum + "a");

                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(600, _articleText.Y + _articleText.Height - 25), 2000));
                    break;

                case 12:
                    // The answers are laid out now, still below the screen, before they slide up
                    // in case 22.
                    PlaceExampleAnswers();

                    // With only one clue, the second search is skipped and the flow jumps straight
                    // to the question at case 22.
                    if (_exampleData.Questions[_questionNum].ContextClues.Count > 1)
                        {
                        WaitForInstruction(_audio, "stratInstruct" + _questionNum + "b");
                        AddTargets(_exampleData.Questions[_questionNum].ContextClues[1]);
                        }
                    else
                        {
                        StateManager.GoToInteraction(22);
                        }
                    break;

                case 13:
                    // _clueNum 1 makes the next collision highlight ContextClues[1] and resume at
                    // CLUE_3_FOUND.
                    _clueNum++;

                    _glass.EnableCollision();
                    _glass.EnableDragging();

                    EnableUserInput(15000, false);
                    break;

                case CLUE_3_FOUND: // 300
                    // Z_BG holds 20, so this resumes at case 20.
                    StateManager.GoToInteraction(Z_BG);
                    break;

                case 20:
                    StateManager.WaitFor(Delay(1000, true));
                    break;

                case 21:
                    DisableUserInput(true);

                    WaitForAudio(_audio, "stratClue" + _questionNum + "b");

                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(600, _articleText.Y + _articleText.Height - 25), 2000));
                    break;

                case 22:
                    _glass.DisableCollision();
                    _glass.DisableDragging();

                    StateManager.WaitFor(
                        _glass.SlideTo(new Point(-240, 300), 2000));

                    // Everything below the screen moves up 250 pixels: the box from y 650 to 400,
                    // the question from 690 to 440 and the answers from 740 to 490.
                    Point itemsMovement = new Point(0, -250);
                    StateManager.WaitFor(_graphics["questionBox"].SlideTo(
                        _graphics["questionBox"].Location + itemsMovement, 1000));
                    StateManager.WaitFor(_questionText.SlideTo(
                        _questionText.Location + itemsMovement, 1000));
                    foreach (IText t in _answerTexts)
                        {
                        StateManager.WaitFor(
                            t.SlideTo(t.Location + itemsMovement, 1000));
                        }

                    if (_gradeLvl < 4)
                        {
                        WaitForAudio(_audio,
                            "stratQuestion" + _questionNum + "a",
                            "stratQuestion" + _questionNum + "b");
                        }
                    break;

                case 23:
                    WaitForInstruction(_audio, "instruct10");

                    // Only answers with text are enabled; blank slots left by SetExampleAnswers
                    // stay inactive.
                    foreach (IText t in _answerTexts.Where(t => t.GetText() != ""))
                        {
                        t.Enable();
                        }
                    EnableUserInput(15000, false);
                    break;

                case EXAMPLE_ANSWER: // 400
                    // ExampleAnswer_Pressed resumes the state here, and the jump goes on to case
                    // 30.
                    StateManager.GoToInteraction(30);
                    break;

                case 30:
                    DisableUserInput(true);

                    WaitForAudio(_audio, "stratAnswer" + _questionNum);
                    break;

                case 31:
                    // Whatever was pressed, only the text equal to the definition stays
                    // highlighted, so the correct answer is what is left on screen.
                    foreach (IText t in _answerTexts)
                        {
                        t.Disable();

                        if (t.GetText() == _exampleData.Questions[_questionNum].Definition)
                            {
                            t.Highlight();
                            }
                        else
                            {
                            t.Unhighlight();
                            }
                        }
                    StateManager.WaitFor(Delay(500, true));
                    break;

                case 32:
                    // Grades below 4 have one example, and any grade finishing the second example
                    // is done. Grades 4 and up go to case 40 after their first example.
                    if (_gradeLvl < 4 || _questionNum > 1)
                        {
                        MoveOnSequence();
                        }
                    else
                        {
                        StateManager.GoToInteraction(40);
                        }
                    break;

                case 40:
                    // Reverses the 250-pixel lift so the question items sit below the screen again
                    // for the next round.
                    Point moveDistance = new Point(0, 250);
                    StateManager.WaitFor(_graphics["questionBox"].SlideTo(
                        _graphics["questionBox"].Location + moveDistance, 1000));
                    StateManager.WaitFor(_questionText.SlideTo(
                        _questionText.Location + moveDistance, 1000));
                    foreach (IText t in _answerTexts)
                        {
                        StateManager.WaitFor(
                            t.SlideTo(t.Location + moveDistance, 1000));
                        }

                    _graphics["articleImg1"].Visible = false;
                    _graphics["articleImg2"].Visible = true;

                    // Advances to example question 2 before case 41 loops back to case 2.
                    _questionNum++;
                    break;

                case 41:
                    StateManager.GoToInteraction(2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Plays one of three videos: assessment, first-time transition or reminder. On the
        /// first-time path it also tears down the example-only objects. It resets _questionNum to 0
        /// before offering the MoveOn button, which leads to STATE_NEWQUESTION.
        /// </summary>
        [State(STATE_TRANSITION)]
        public void State4_Transition()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    // Clears highlights left over from the example answers.
                    foreach (IText t in _answerTexts)
                        {
                        t.Unhighlight();
                        }
                    if (_isAssessment)
                        {
                        _video = InitializeVideo("assessVid");
                        }
                    else if (_isFirsttime)
                        {
                        _video = InitializeVideo("transVid");
                        }
                    else
                        {
                        _video = InitializeVideo("remindVid");
                        }
                    break;

                case 1:
                    // go!
                    _video.Location = Point.Origin;
                    _video.ZIndex = Z_VIDEO;
                    _video.Visible = true;
                    break;

                case 2:
                    // The example objects only exist when the examples ran, so cleanup is limited
                    // to first-time students.
                    if (_isFirsttime)
                        {
                        CleanupExampleStates();
                        }
                    StateManager.WaitFor(_video.Play());
                    break;

                case 3:
                    // The scored questions count from 0 in _data, independently of the example
                    // indices.
                    _questionNum = 0;
                    MoveOnSequence();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Sets up one scored question. On question 0 it builds the answer buttons, check button
        /// and boards once. Every question resets the answer state, shows the passage on a rotating
        /// board and asks for the meaning. Grade 2 students hear the passage and each answer read
        /// aloud (cases 5 to 7) before the instruction; higher grades jump from case 4 to case 10.
        /// </summary>
        [State(STATE_NEWQUESTION)]
        public void State5_NewQuestion()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    // One-time layout and event wiring; later questions reuse these objects.
                    if (_questionNum == 0)
                        {
                        _articleText.Location = new Point(120, 105);
                        _articleText.Width = 560;
                        _articleText.ZIndex = Z_ELEMENT;
                        _articleText.Visible = true;

                        _articleText.FontSize = ARTICLE_FONTSIZE;
                        if (_gradeLvl == 2)
                            {
                            // Grade 2 students can press the passage to hear it again; the handler
                            // is removed in the outro.
                            _articleText.Pressed += _articleText_Pressed;
                            }

                        _audio.Add("instruct11");
                        _audio.Add("instruct12");
                        _audio.Add("instruct18");
                        if (_gradeLvl == 2)
                            {
                            _audio.Add("instruct19");
                            }

                        _graphics.Add("choiceBtn1");
                        _graphics.Add("choiceBtn2");
                        _graphics.Add("choiceBtn3");
                        _graphics.Add("choiceBtn4");
                        _graphics.Add("check_btn");

                        // articleBg1 and articleBg2 were loaded in State1_Intro, so only the
                        // boards from 3 up to NUM_BOARDS are added.
                        for (int i = 3; i <= NUM_BOARDS; i++)
                            {
                            _graphics.Add("articleBg" + i);
                            }

                        foreach (IText answerText in _answerTexts)
                            {
                            answerText.Visible = true;
                            answerText.ZIndex = Z_ELEMENT;
                            answerText.SetHighlightColor(WORD_COLOR);
                            }
                        }

                    // Wrong answers are grayed and disabled during the previous question's
                    // feedback, so every answer and button is restored here.
                    for (int i = 0; i < _answerTexts.Count; i++)
                        {
                        IText t = _answerTexts[i];

                        t.Ungray();
                        t.Unhighlight();

                        t.Enable();
                        _graphics["choiceBtn" + (i + 1)].Enable();
                        }

                    // Clearing the selection keeps the instruct18 stop handler from treating the
                    // last question's pick as current.
                    _clickedAnswer = null;
                    _clickedBtn = null;

                    // Target-word audio is loaded per question for grades up to 3; it is used in
                    // case 3 and in the incorrect feedback.
                    if (_gradeLvl <= 3)
                        {
                        _audio.Add("target" + (_questionNum + 1));
                        }

                    if (_gradeLvl == 2)
                        {
                        _audio.Add("passage" + (_questionNum + 1));
                        _audio.Add("definition" + (_questionNum + 1));
                        // Distractor audio is named distractorQ_N with both numbers one-based; for
                        // example, question index 1 and its third distractor give distractor2_3.
                        for (int i = 0; i < CurrQuestion.Distractors.Count; i++)
                            {
                            _audio.Add(String.Format("distractor{0}_{1}",
                                (_questionNum + 1), (i + 1)));
                            }
                        }
                    break;

                case 1:
                    for (int i = 1; i <= NUM_BOARDS; i++)
                        {
                        _graphics["articleBg" + i].Location = Point.Origin;
                        _graphics["articleBg" + i].Resize(800, 600);
                        _graphics["articleBg" + i].ZIndex = Z_BG;
                        _graphics["articleBg" + i].Visible = false;
                        }

                    // First-time students already have boardBg shown from the shark example.
                    if (!_isFirsttime)
                        {
                        _graphics["boardBg"].Location = Point.Origin;
                        _graphics["boardBg"].Resize(800, 600);
                        _graphics["boardBg"].ZIndex = Z_BOARD;
                        _graphics["boardBg"].Visible = true;
                        }

                    if (_questionNum == 0)
                        {
                        for (int i = 0; i < _answerTexts.Count; i++)
                            {
                            IGraphic btn = _graphics["choiceBtn" + (i + 1)];
                            // Buttons stack 45 pixels apart from y 325, so the fourth (i = 3) sits
                            // at y 460. Each text is placed 60 pixels right and 6.5 pixels down
                            // from its button.
                            btn.Location = new Point(80, (325 + i * 45));
                            btn.ZIndex = Z_ELEMENT;
                            btn.Visible = true;

                            // The index stored in Vars lets Answer_Pressed map a pressed button
                            // back to its answer text.
                            btn.Vars["btn"] = i;
                            btn.Pressed += Answer_Pressed;
                            btn.Enable();

                            _answerTexts[i].Location = btn.Location + new Point(60, 6.5);
                            _answerTexts[i].ZIndex = btn.ZIndex + 1;
                            // Answer_Pressed reads the button's Vars, so presses on the text laid
                            // over a button are meant to pass through to the button.
                            _answerTexts[i].PassthroughEvents = true;
                            _answerTexts[i].Enable();
                            }

                        // The check button stays gray and disabled until Answer_Pressed enables
                        // it.
                        _graphics["check_btn"].Location = new Point(
                            400 - _graphics["check_btn"].Width / 2, 500);
                        _graphics["check_btn"].ZIndex = Z_ELEMENT;
                        _graphics["check_btn"].Visible = true;
                        _graphics["check_btn"].Gray();
                        _graphics["check_btn"].Disable();
                        _graphics["check_btn"].Pressed += CheckBtn_Pressed;
                        }
                    break;

                case 2:
                    // The video loaded in State4_Transition is disposed on the first question; the
                    // IsDisposed check stops later questions from disposing it again.
                    if (!_video.IsDisposed)
                        {
                        _video.Dispose();
                        }

                    // Each new question starts with no wrong attempts, which also resets
                    // FeedbackNum and the booster choice.
                    _incorrectNum = 0;

                    // Boards rotate 1, 2, 3. For example, question index 4 hides articleBg1 ((4 -
                    // 1) % 3 + 1) and shows articleBg2 (4 % 3 + 1).
                    if (_questionNum > 0)
                        {
                        _graphics["articleBg" + ((_questionNum - 1) % 3 + 1)].Visible = false;
                        }
                    _graphics["articleBg" + (_questionNum % 3 + 1)].Visible = true;

                    _articleText.SetText(CurrQuestion.Passage);
                    SetAnswers();

                    _articleText.SetHighlightColor(WORD_COLOR);
                    if (_gradeLvl == 2)
                        {
                        // The previous question's highlighter is unsubscribed and disposed before
                        // a new one is built for this passage.
                        if (_syncHi != null)
                            {
                            _syncHi.Stopped -= _syncSeq_Stopped;
                            _syncHi.Dispose();
                            }

                        _syncSeq = new AudioSequence(_audio["passage" + (_questionNum + 1)]);
                        _syncHi = _audioSyncHighlighterFactory.Create(_syncSeq, _articleText);
                        // When the read-aloud stops, _syncSeq_Stopped restores the target-word
                        // highlight.
                        _syncHi.Stopped += _syncSeq_Stopped;

                        _articleText.Enable();

                        WaitForAudio(_syncSeq);
                        }
                    break;

                case 3:
                    // Grade 2 gets the target highlight from _syncSeq_Stopped after the passage is
                    // read, so only higher grades highlight it now.
                    if (_gradeLvl > 2)
                        {
                        _articleText.HighlightText(CurrQuestion.TargetWord);
                        }

                    // The prompt is instruct11, then the target word for grades up to 3, then
                    // instruct12.
                    AudioSequence feedback = new AudioSequence(_audio["instruct11"]);
                    if (_gradeLvl <= 3)
                        {
                        feedback.Audios.Add(_audio["target" + (_questionNum + 1)]);
                        }
                    feedback.Audios.Add(_audio["instruct12"]);

                    WaitForAudio(feedback);
                    break;

                case 4:
                    // Z_BOARD holds 10, so higher grades skip the read-aloud loop; grade 2
                    // continues to case 5.
                    if (_gradeLvl > 2)
                        {
                        StateManager.GoToInteraction(Z_BOARD);
                        }

                    _answerToRead = 0;
                    break;

                case 5:
                    // Loop guard: once every answer has been read, jump to case 10.
                    if (_answerToRead >= _answerTexts.Count)
                        {
                        StateManager.GoToInteraction(Z_BOARD);
                        }
                    break;

                case 6:
                    _answerTexts[_answerToRead].Highlight();

                    // ans is 0 for the definition and the one-based distractor index otherwise, as
                    // tagged in SetAnswers.
                    int ans = Convert.ToInt32(_answerTexts[_answerToRead].Vars["ans"]);
                    WaitForAudio(_audio, ans > 0
                        ? string.Format("distractor{0}_{1}", _questionNum + 1, ans)
                        : string.Format("definition{0}", _questionNum + 1));
                    break;

                case 7:
                    _answerTexts[_answerToRead].Unhighlight();
                    _answerToRead++;

                    // Loops back to the guard at case 5.
                    StateManager.GoToInteraction(5);
                    break;

                case 10:
                    if (_gradeLvl == 2)
                        {
                        WaitForAudio(_audio, "instruct19");
                        }
                    break;

                case 11:
                    WaitForInstruction(_audio, "instruct18");
                    break;

                case 12:
                    if (_gradeLvl == 2)
                        {
                        // Later replays of the passage also restore the target highlight when they
                        // stop.
                        _syncSeq.Stopped += _syncSeq_Stopped;
                        }
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Handles a correct check. It disables the choices, awards a booster bit by the number of
        /// earlier wrong tries and highlights the chosen answer. It then plays instruct13 and
        /// offers MoveOn.
        /// </summary>
        [State(STATE_CORRECT)]
        public void State6_Correct()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    DisableUserInput(true);

                    _audio.TryAdd("instruct13", AudioType.Locution, true);
                    break;

                case 2:
                    for (int i = 0; i < _answerTexts.Count; i++)
                        {
                        _graphics["choiceBtn" + (i + 1)].Disable();
                        }

                    _articleText.Disable();

                    // Blue for a first-try answer, yellow after one wrong check, red after two or
                    // more.
                    if (_incorrectNum == 0)
                        {
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                        }
                    else if (_incorrectNum == 1)
                        {
                        RewardManager.AddBoosterBit(BoosterBitColor.Yellow);
                        }
                    else
                        {
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                        }

                    _clickedAnswer.Highlight();

                    WaitForAudio(_audio, "instruct13");
                    break;

                case 3:
                    // Only grade 2 creates a highlighter, so it can be null here.
                    if (_syncHi != null)
                        {
                        _syncHi.Dispose();
                        }
                    MoveOnSequence();
                    break;

                case 1:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Handles a wrong check. It grays out the chosen answer, then, by FeedbackNum, gives a
        /// strategy hint (case 10), highlights the clues (case 20), or reveals the answer and moves
        /// on (case 30). After either hint it re-enables input so the student picks again from the
        /// remaining choices.
        /// </summary>
        [State(STATE_INCORRECT)]
        public void State7_Incorrect()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    DisableUserInput(true);

                    // Counted before FeedbackNum is read in case 1, so the first wrong check
                    // yields 1, or 2 in an assessment.
                    _incorrectNum++;

                    _audio.TryAdd("instruct14", AudioType.Locution, true);

                    _clickedAnswer.Gray();
                    _clickedAnswer.Disable();

                    _clickedBtn.Disable();
                    // Nulling the button leaves no live selection until the student picks again;
                    // AudioManager_AudioStopped uses this when instruct18 ends.
                    _clickedBtn = null;
                    break;

                case 1:
                    // Example: a practice student's first wrong try goes to case 10, the second to
                    // case 20 and the third to case 30. An assessment student's first goes to case
                    // 20 and the second to case 30.
                    if (FeedbackNum == 1)
                        {
                        StateManager.GoToInteraction(Z_BOARD);
                        break;
                        }
                    if (FeedbackNum == 2)
                        {
                        StateManager.GoToInteraction(Z_BG);
                        break;
                        }
                    StateManager.GoToInteraction(30);
                    break;

                case 10:
                    _audio.TryAdd("strat_" + CurrQuestion.Strategy + "1", AudioType.Locution, true);
                    // Strategies SC and RD have a second hint clip, added after the target word in
                    // case 11.
                    if (CurrQuestion.Strategy == Strategy.SC || CurrQuestion.Strategy == Strategy.RD)
                        {
                        _audio.TryAdd("strat_" + CurrQuestion.Strategy + "2", AudioType.Locution, true);
                        }
                    _audio.TryAdd("target" + (_questionNum + 1), AudioType.Locution, true);
                    break;

                case 11:
                    AudioSequence feedback = new AudioSequence(
                        _audio["instruct14"],
                        _audio["strat_" + CurrQuestion.Strategy + "1"], _audio["target" + (_questionNum + 1)]);
                    if (CurrQuestion.Strategy == Strategy.SC || CurrQuestion.Strategy == Strategy.RD)
                        {
                        feedback.Audios.Add(_audio["strat_" + CurrQuestion.Strategy + "2"]);
                        }
                    WaitForAudio(feedback);
                    break;

                case 12:
                    EnableUserInput(15000, false);
                    break;

                case 20:
                    // instruct15 is used for a single clue and instruct16 for several; case 21
                    // makes the same choice.
                    _audio.TryAdd(CurrQuestion.ContextClues.Count == 1 ?
                        "instruct15" : "instruct16", AudioType.Locution, true);

                    // Grades above 3 get no clue audio for each question.
                    if (_gradeLvl > 3)
                        {
                        break;
                        }
                    _audio.Add("clues" + (_questionNum + 1));
                    break;

                case 21:
                    // Clues are shown in CLUE_COLOR; _syncSeq_Stopped does this again for grade 2
                    // while FeedbackNum is 2.
                    HighlightClues();

                    IAudio i_clue = CurrQuestion.ContextClues.Count == 1 ?
                        _audio["instruct15"] : _audio["instruct16"];

                    AudioSequence instruct = new AudioSequence(i_clue);

                    if (_gradeLvl <= 3)
                        {
                        instruct.Audios.Add(_audio["clues" + (_questionNum + 1)]);
                        }
                    WaitForAudio(instruct);
                    break;

                case 22:
                    EnableUserInput(15000, false);
                    break;

                case 30:
                    _audio.TryAdd("target" + (_questionNum + 1), AudioType.Locution, true);
                    _audio.TryAdd("instruct17", AudioType.Locution, true);
                    _audio.TryAdd("definition" + (_questionNum + 1), AudioType.Locution, true);

                    // Revealing the answer always earns a red bit.
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    break;

                case 31:
                    IText correctAns;
                    for (int i = 0; i < _answerTexts.Count; i++)
                        {
                        _graphics["choiceBtn" + (i + 1)].Disable();
                        }
                    // First throws if no answer text matches the definition, so SetAnswers must
                    // have placed the definition among the texts.
                    correctAns = _answerTexts.First(t => t.GetText() == CurrQuestion.Definition);
                    correctAns.Highlight();
                    correctAns.Disable();

                    WaitForAudio(_audio,
                        "instruct14",
                        "target" + (_questionNum + 1), "instruct17",
                        "definition" + (_questionNum + 1));
                    break;

                case 32:
                    // No more attempts; the MoveOn button takes the student to the next question
                    // or the outro.
                    MoveOnSequence();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        /// <summary>
        /// Sends the collected scores and detaches handlers from the scored screens. It then
        /// disposes the blink timer, plays the outro video and offers the Let's Go button.
        /// </summary>
        [State(STATE_OUTRO)]
        public void State8_Outro()
            {
            switch (StateManager.Interaction)
                {
                case 0:
                    ScoreData();
                    if (_gradeLvl == 2)
                        {
                        _articleText.Pressed -= _articleText_Pressed;
                        }
                    _graphics["check_btn"].Pressed -= CheckBtn_Pressed;

                    // The blink timer is only created in the shark example, so it is null for
                    // students who skipped the examples.
                    if (_blinkTimer != null)
                        {
                        _blinkTimer.Dispose();
                        }

                    for (int i = 0; i < NUM_ANSWERS; i++)
                        {
                        _graphics["choiceBtn" + (i + 1)].Pressed -= Answer_Pressed;
                        }

                    _video = InitializeVideo("outroVid");

                    _audio.Add("instruct_letsgo");
                    break;

                case 1:
                    // go!
                    _video.Location = Point.Origin;
                    _video.ZIndex = Z_VIDEO;
                    _video.Visible = true;
                    break;

                case 2:
                    StateManager.WaitFor(_video.Play());
                    break;

                case 3:
                    EnableUserInput(15000, false);

                    // The instruct_letsgo audio drives the Let's Go button's flashing through the
                    // audio start and stop handlers.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);

                    AudioManager.PlayInstruction(_audio["instruct_letsgo"], false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
                }
            }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Flips the highlight rectangle on each tick, making the passage background blink.
        /// </summary>
        private void BlinkTimerHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
            {
            _articleBg.Visible = !_articleBg.Visible;
            }

        /// <summary>
        /// Fires when the dragged glass hits a clue word. Collision is disabled at once so a single
        /// hit causes a single jump, and the clue at _clueNum is highlighted. The state then
        /// resumes at the matching sentinel: CLUE_1_FOUND in the shark example, or CLUE_2_FOUND or
        /// CLUE_3_FOUND for the first or second clue of a strategy example.
        /// </summary>
        private void Glass_OnCollisionWithTarget(object sender, CollidableSprite.CollisionEventArgs e)
            {
            _glass.DisableCollision();

            _articleText.SetHighlightColor(CLUE_COLOR);
            _articleText.HighlightText(_exampleData.Questions[_questionNum].ContextClues[_clueNum]);

            if (StateManager.State == STATE_SHARKEXAMPLE)
                {
                StateManager.GoToState(STATE_SHARKEXAMPLE, CLUE_1_FOUND);
                }
            else if (StateManager.State == STATE_STRATEGIES && _clueNum == 0)
                {
                StateManager.GoToState(STATE_STRATEGIES, CLUE_2_FOUND);
                }
            else if (StateManager.State == STATE_STRATEGIES && _clueNum == 1)
                {
                StateManager.GoToState(STATE_STRATEGIES, CLUE_3_FOUND);
                }
            }

        /// <summary>
        /// Highlights the pressed example answer and resumes State3_Strategies at EXAMPLE_ANSWER;
        /// case 31 later resets the highlights so only the definition stays lit.
        /// </summary>
        private void ExampleAnswer_Pressed(object sender, PressEventArgs e)
            {
            (sender as IText).Highlight();
            StateManager.GoToState(STATE_STRATEGIES, EXAMPLE_ANSWER);
            }

        /// <summary>
        /// Grade 2 only: replays the passage read-aloud, first resetting the highlight color
        /// because clue highlighting may have switched it to CLUE_COLOR.
        /// </summary>
        private void _articleText_Pressed(object sender, PressEventArgs e)
            {
            _articleText.SetHighlightColor(WORD_COLOR);
            AudioManager.Play(_syncSeq, false);
            }

        /// <summary>
        /// Runs when the passage read-aloud ends. It restores the target-word highlight and, during
        /// the clue-hint stage (FeedbackNum 2), the clue highlights too.
        /// </summary>
        private void _syncSeq_Stopped(object sender, AudioSequenceEventArgs e)
            {
            _articleText.SetHighlightColor(WORD_COLOR);
            _articleText.HighlightText(CurrQuestion.TargetWord);

            if (FeedbackNum == 2)
                {
                HighlightClues();
                }
            }

        /// <summary>
        /// Records the selection and enables the check button. Disabled texts are answers already
        /// ruled wrong, so they are grayed again after the unhighlight pass. Grade 2 students also
        /// hear the answer they picked.
        /// </summary>
        private void Answer_Pressed(object sender, PressEventArgs e)
            {
            //store button and corresponding answer text
            _clickedBtn = sender as IGraphic;
            int btnNum = Convert.ToInt32(_clickedBtn.Vars["btn"]);
            _clickedAnswer = _answerTexts[btnNum];
            int ans = Convert.ToInt32(_clickedAnswer.Vars["ans"]);

            _graphics["check_btn"].Enable();
            _graphics["check_btn"].Ungray();

            //unhighlight all answers
            foreach (IText p in _answerTexts)
                {
                p.Unhighlight();
                if (!p.IsEnabled)
                    {
                    p.Gray();
                    }
                }

            //highlight the answer the student selected
            _clickedAnswer.Highlight();

            if (_gradeLvl == 2)
                {
                // Same naming as the read-aloud loop: ans 0 plays the definition, any other value
                // plays that distractor.
                string audioName = ans > 0
                    ? string.Format("distractor{0}_{1}", _questionNum + 1, ans)
                    : string.Format("definition{0}", _questionNum + 1);
                AudioManager.Play(_audio[audioName], false);
                }
            }

        /// <summary>
        /// Compares the chosen text with the definition, records the attempt and routes to
        /// feedback; an attempt only counts toward the percentages when it is the first.
        /// ScoreQuestion runs before STATE_INCORRECT increments _incorrectNum, so AttemptNumber is
        /// the earlier wrong tries plus one.
        /// </summary>
        private void CheckBtn_Pressed(object sender, PressEventArgs e)
            {
            bool correct = _clickedAnswer.GetText() == CurrQuestion.Definition;

            ScoreQuestion(correct, _incorrectNum == 0);

            //disable check button
            _graphics["check_btn"].Disable();
            _graphics["check_btn"].Gray();

            //go to appropriate feedback state
            StateManager.GoToState(correct ? STATE_CORRECT : STATE_INCORRECT);
            }

        #endregion

        #region Asset Managing Methods

        /// <summary>
        /// Starts visual cues tied to audio: the blink timer for the glass instructions, a flashing
        /// check button for instruct18, and NavBar flashing for the move-on and let's-go prompts.
        /// Any audio whose name contains stratInstruct is treated as instruct_glass.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
            {
            string audioName = e.Audio.AudioName;

            if (audioName.Contains("stratInstruct"))
                {
                audioName = "instruct_glass";
                }

            switch (audioName)
                {
                case "instruct6":
                case "instruct_glass":
                    // These audios only play in the example states, after State2_Shark has created
                    // _blinkTimer.
                    _blinkTimer.Start();
                    break;

                case "instruct18":
                    _graphics["check_btn"].Ungray();
                    _graphics["check_btn"].StartFlashing();
                    break;

                case "instruct_moveon":
                    NavBar.StartFlashing(NavBarButton.MoveOn);
                    break;
                case "instruct_letsgo":
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;
                }

            base.AudioManager_AudioStarted(sender, e);
            }

        /// <summary>
        /// Undoes the cues started in AudioManager_AudioStarted for the same names. Stopping the
        /// glass instruction also hides the highlight rectangle, so it does not stay lit after the
        /// timer stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
            {
            string audioName = e.Audio.AudioName;

            if (audioName.Contains("stratInstruct"))
                {
                audioName = "instruct_glass";
                }

            switch (audioName)
                {
                case "instruct6":
                case "instruct_glass":
                    _blinkTimer.Stop();
                    _articleBg.Visible = false;
                    break;

                case "instruct18":
                    _graphics["check_btn"].StopFlashing();

                    // With an answer selected, the check button keeps its enabled look.
                    if (_clickedBtn != null)
                        {
                        break;
                        }
                    // for case of audio cancellation caused by clicking a button again causing
                    // the check button to both be enabled and off
                    _graphics["check_btn"].Unhighlight();
                    _graphics["check_btn"].Gray();
                    break;

                case "instruct_moveon":
                    NavBar.StopFlashing(NavBarButton.MoveOn);
                    break;
                case "instruct_letsgo":
                    NavBar.StopFlashing(NavBarButton.LetsGo);
                    break;
                }

            base.AudioManager_AudioStopped(sender, e);
            }

        /// <summary>
        /// For the nav bar arrow button, depending on state, 
        /// go to next interaction based upon current state
        /// </summary>
        public override void OnMoveOnButton()
            {
            // MoveOn and input are switched off before leaving the current state; MoveOnSequence
            // turns them back on where a state needs them.
            NavBar.DisableButton(NavBarButton.MoveOn, true);
            DisableUserInput(true);

            if (StateManager.State == STATE_STRATEGIES)
                {
                StateManager.GoToState(STATE_TRANSITION);
                }
            else if (StateManager.State == STATE_TRANSITION)
                {
                StateManager.GoToState(STATE_NEWQUESTION);
                }
            else if (StateManager.State == STATE_CORRECT || StateManager.State == STATE_INCORRECT)
                {
                // Example: with 5 questions, finishing index 4 makes ++_questionNum equal 5, which
                // is not below 5, so the outro follows.
                var nextState = ++_questionNum < _data.Questions.Count
                    ? STATE_NEWQUESTION
                    : STATE_OUTRO;
                StateManager.GoToState(nextState);
                }
            base.OnMoveOnButton();
            }

        #endregion

        #region Private Helpers
        /// <summary>
        /// Turns each word of a clue phrase into a glass collision target. The phrase is located in
        /// the passage, or offset 0 is used if it is absent. Each word is searched from that
        /// offset, and its first and last character positions are converted to screen points. The
        /// target starts 5 pixels right of and 20 down from the word start, is 10 high, and reaches
        /// the last character minus 5.
        /// </summary>
        private void AddTargets(string phrase)
            {
            string[] toks = phrase.Trim().Split(' ');
            // Every word is searched from the phrase start rather than from the previous word, so
            // a word repeated within the phrase matches its first occurrence.
            int offset = Math.Max(0, _articleText.GetText().IndexOf(phrase));
            foreach (string t in toks)
                {
                int startInd = _articleText.GetText().IndexOf(t, offset);
                int length = t.Length;

                Point startLoc = _articleText.ConvertPositionToLocation(startInd) + _articleText.Location;
                Point endLoc = _articleText.ConvertPositionToLocation(startInd + length - 1) + _articleText.Location;

                _glass.AddTarget(startLoc.X + 5, startLoc.Y + 20, endLoc.X - startLoc.X - 5, 10);
                }
            }

        /// <summary>
        /// Shared end-of-step prompt: enables input, shows the MoveOn button and plays
        /// instruct_moveon, whose start and stop make the button flash. OnMoveOnButton then picks
        /// the next state.
        /// </summary>
        private void MoveOnSequence()
            {
            EnableUserInput(15000, false);

            NavBar.EnableButton(NavBarButton.MoveOn, false);
            NavBar.LegacyShow(false);

            AudioManager.PlayInstruction(_audio["instruct_moveon"], false);
            }

        /// <summary>
        /// Spreads the non-blank example answers evenly across a 750-pixel band starting at x 25,
        /// on a row at y 740 below the screen. Example: widths 100, 120, 80 and 150 leave 300
        /// pixels, divided into 5 gaps of 60. The first answer sits at x 85, and each next one
        /// starts 60 pixels after the previous one's right edge. It relies on the non-blank answers
        /// being the first ones, as SetExampleAnswers fills them.
        /// </summary>
        private void PlaceExampleAnswers()
            {
            // assuming the most amount of answers
            // determine the amount of left padding we need
            double leftPadding = 750;
            int numAnswers = _answerTexts.Count(t => t.GetText() != "");
            for (int i = 0; i < numAnswers; i++)
                {
                leftPadding -= _answerTexts[i].Width;
                }
            leftPadding /= numAnswers + 1;

            _answerTexts[0].Location = new Point(25 + leftPadding, 740);
            for (int i = 1; i < numAnswers; i++)
                {
                _answerTexts[i].Location = _answerTexts[i - 1].Location +
                    new Point(_answerTexts[i - 1].Width + leftPadding, 0);
                }
            // The question text is centered horizontally at y 690, between the box top and the
            // answer row.
            _questionText.Location = new Point(400 - _questionText.Width/2, 690);
            }

        /// <summary>
        /// Fills the answer texts with the definition and the non-empty distractors in random
        /// order, blanks the unused slots, and sets the question prompt with the target word.
        /// </summary>
        private void SetExampleAnswers()
            {
            ContextCluesQuestionData q = _exampleData.Questions[_questionNum];

            List<string> answers = new List<string>()
            {
                q.Definition
            };
            answers.AddRange(q.Distractors.Where(d => d != ""));
            answers.Shuffle(RandomFactory);

            int i;
            for (i = 0; i < answers.Count; i++)
                {
                _answerTexts[i].SetText(answers[i]);
                }
            for (int j = i; j < _answerTexts.Count; j++)
                {
                _answerTexts[j].SetText("");
                }

            _questionText.SetText(string.Format(
                @"What does '{0}' mean?", _exampleData.Questions[_questionNum].TargetWord));
            }

        /// <summary>
        /// Fills the scored answer texts in random order and tags each with Vars["ans"]: 0 for the
        /// definition, where IndexOf returns -1, and the one-based distractor position otherwise.
        /// Example: distractors [a, b, c] give b the tag 2. Definition plus distractors must not
        /// exceed the four answer texts.
        /// </summary>
        private void SetAnswers()
            {
            List<string> answers = new List<string>
            {
                CurrQuestion.Definition
            };
            answers.AddRange(CurrQuestion.Distractors);
            answers.Shuffle(RandomFactory);

            for (int i = 0; i < answers.Count; i++)
                {
                _answerTexts[i].SetText(answers[i]);
                _answerTexts[i].Vars["ans"] = CurrQuestion.Distractors.IndexOf(answers[i]) + 1;
                }
            }

        /// <summary>
        /// Switches to CLUE_COLOR and highlights every clue of the current scored question.
        /// </summary>
        private void HighlightClues()
            {
            _articleText.SetHighlightColor(CLUE_COLOR);
            foreach (string c in CurrQuestion.ContextClues)
                {
                _articleText.HighlightText(c, 1, true);
                }
            }

        /// <summary>
        /// Releases the objects only the example states use: the collision handler, the strategy
        /// images, the example answer handlers, the question text and the question box. articleImg2
        /// only exists for grades above 3.
        /// </summary>
        private void CleanupExampleStates()
            {
            _glass.OnCollisionWithTarget -= Glass_OnCollisionWithTarget;
            _graphics["articleImg1"].Dispose();
            if (_graphics.ContainsKey("articleImg2"))
                {
                _graphics["articleImg2"].Dispose();
                }
            foreach (IText t in _answerTexts)
                {
                t.Pressed -= ExampleAnswer_Pressed;
                }
            _questionText.Dispose();
            _graphics["questionBox"].Dispose();
            }

        /// <summary>
        /// Appends one response record to the strategy's bucket. Response is 0 when correct, else
        /// the one-based index of the chosen distractor, and the attempt and question numbers are
        /// one-based. Only a first attempt changes NumPossible and NumCorrect, so a later correct
        /// pick never raises the percentage.
        /// </summary>
        private void ScoreQuestion(bool correct, bool first)
            {
            PercentageData.Responses.Add(new ActivityQuestionInfo
            {
                Response = Convert.ToInt16(correct
                    ? 0
                    : _data.Questions[_questionNum].Distractors.IndexOf(_clickedAnswer.GetText()) + 1),
                AttemptNumber = Convert.ToInt16(_incorrectNum + 1),
                QuestionNumber = Convert.ToInt16(_questionNum + 1)
            });

            if (first)
                {
                PercentageData.NumPossible++;
                if (correct)
                    {
                    PercentageData.NumCorrect++;
                    }
                }
            }

        /// <summary>
        /// Hands every strategy bucket to the base class for reporting.
        /// </summary>
        private void ScoreData()
            {
            SetPercentageScoresData(_scoreResponses);
            }

        /// <summary>
        /// Maps a strategy to its score bucket name; any other value throws ArgumentException,
        /// which surfaces through PercentageData and ScoreQuestion.
        /// </summary>
        private static string GetScoreName(Strategy s)
            {
            switch (s)
                {
                case Strategy.CE:
                    return "context_strategies_cause_effect";

                case Strategy.C:
                    return "context_strategies_comparison";

                case Strategy.E:
                    return "context_strategies_example";

                case Strategy.SC:
                    return "context_strategies_sentence";

                case Strategy.RD:
                    return "context_strategies_restatement_definition";

                default:
                    throw new ArgumentException("Invalid strategy name.", "s");
                }
            }
        #endregion
        }
    }
