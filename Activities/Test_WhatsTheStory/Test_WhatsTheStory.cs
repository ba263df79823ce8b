/*
 * An automated test subclass of the WhatsTheStory activity. Each numbered state method first runs
 * the matching base activity state, then acts on chosen interaction numbers: it verifies the flow,
 * clicks glossary words and page turns, picks a story map part, drags an answer pill onto its drop
 * zone, and posts the final result. The constructor calls SetFlow, which registers the state
 * sequence expected for the current test mode and dataset. Several fields carry progress between
 * repeated state calls: _startTime spaces out clicks, _glossaryIndex and _leftOrRightPage track
 * the glossary walk, and _questionType, chosen in state 6, drives the answer lookups in states 7
 * to 9.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using Imagine.Activities;
using Imagine.Activities.Book;
using Imagine.Activities.WhatsTheStory;
using Imagine.Automation;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
#endregion

namespace Imagine.Activities.Test_WhatsTheStory
{
    /// <summary>
    /// Enables the IncorrectOnly and CorrectOnly modes through attributes. FiftyFifty is not listed
    /// here, although SetFlow and several states still branch on it.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.IncorrectOnly, true)]
    [AutomationMode(TestModes.CorrectOnly, true)]
    public class Test_WhatsTheStory : Imagine.Activities.WhatsTheStory.WhatsTheStory
    {
        // Avoid creating local variables on State Methods, some of them will be executed more than once.
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Copy of StateManager.Interaction taken at the top of each state run. It is -1 until the
        /// first state executes.
        /// </summary>
        private int _currentInteraction = -1;

        #region Locals for Automation
        private const int TWO = 2;
        private const int SEVEN = 7;
        private const int NINE = 9;
        /// <summary>
        /// Set once the final result has been posted, so later runs of the finale interaction call
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Starts true and is only ever set to false, by a failed lookup. It is then passed through
        /// VerifyFlowAtEnd and posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Shared generator used by RandomHelper for the FiftyFifty correct-or-incorrect choice.
        /// </summary>
        private readonly System.Random _randomInt = new System.Random();
        /// <summary>
        /// Toggled by the glossary audio handlers. State 1, interaction 18, waits while it is true
        /// before clicking the next word.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Holds one of "setting", "characters", "problem" or "solution", set in state 6. Any other
        /// value makes SetupBeforeNextAnswer and SetupForQuestionDropZones fail the test.
        /// </summary>
        private string _questionType = "";
        #endregion

        #region Locals For clicking on each section
        /// <summary>
        /// Drag phase flags read and written by WalkSprite through ref. SetupBeforeNextAnswer
        /// clears both flags before each answer.
        /// </summary>
        private bool mousePressed;
        private bool mouseWalkDone;
        #endregion

        #region Locals For glossary test only
        /// <summary>
        /// True once the current glossary word has been clicked on the current page. This keeps
        /// ClickGlossaryAndPageTurns from clicking it again and lets it move on.
        /// </summary>
        private bool _clickWordDone;
        /// <summary>
        /// Index into _glossaryWords. State 1 uses it to click each word and leaves it at Count, so
        /// state 3 interaction 0 resets it to 0 before the book walk.
        /// </summary>
        private int _glossaryIndex;
        /// <summary>
        /// Page offset added to the book's CurrentLeftPage: 0 for the left page, 1 for the right.
        /// </summary>
        private int _leftOrRightPage;
        /// <summary>
        /// Filled at state 1 interaction 17. States 3 and 4 index into it, so it must be loaded and
        /// non-empty by then.
        /// </summary>
        private List<string> _glossaryWords;
        /// <summary>
        /// Answer pill chosen by FindAnswerToClick. It is only assigned on a text match, so it can
        /// keep the previous question's pill, or stay null, when nothing matches.
        /// </summary>
        private ISprite _spriteToClick;
        /// <summary>
        /// Drag start and end points. fromPoint is a field because WalkToPoint advances it by ref
        /// on every call until the walk finishes.
        /// </summary>
        private Point fromPoint;
        private Point toPoint;
        /// <summary>
        /// Drop zone graphic found by FindAnswerDropBox. Its center becomes toPoint.
        /// </summary>
        private ISprite answerBoxToClick;
        #endregion

        #region Locals for data pulled before a question
        /// <summary>
        /// Answer texts loaded by SetupBeforeNextAnswer for the current question type. FindCorrect
        /// and FindIncorrect compare button text against them.
        /// </summary>
        private string correctAnswer = "";
        private string distractor1 = "";
        private string distractor2 = "";
        #endregion

        #region Clicking timing
        /// <summary>
        /// Time of the last completed click, or of a state's reset. ClickPic and ClickWord act only
        /// after the matching wait has elapsed since this moment.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        // If you're having too many issues where Credbot  doesn't click on the correct sprites, 
        // try increasing these numbers.
        private int waitTime_PicClicks = 500;
        /// <summary>
        /// Minimum gap in milliseconds before a glossary word click, against 500 for sprite clicks.
        /// </summary>
        private int waitTime_Glossary = 2000;
        #endregion
        #region CTOR

        /// <summary>
        /// _automation must be assigned before SetFlow runs, because SetFlow reads TestMode and
        /// adds to Flow. SetupAutomation is given this instance first, before the flow is
        /// registered.
        /// </summary>
        public Test_WhatsTheStory(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        #endregion

        /// <summary>
        /// Introduction state. Interaction 17 loads the glossary words and hooks their audio
        /// events. Interaction 18 then clicks one word per completed ClickPic, but only while no
        /// glossary audio is playing.
        /// </summary>
        [StateAttribute(1)]
        public void State1()
        {
            // Every automated state checks this first. When the automation says the activity
            // should end, LetsGo runs and the rest of the state is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    // The base state runs in its own try, so its exceptions are logged as activity
                    // errors and the automation switch below still runs.
                    try { IntroductionState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            // In FiftyFifty mode the flow is not verified at interaction 0 of this
                            // state.
                            if (_automation.TestMode != TestModes.FiftyFifty)
                            {
                                _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            }
                            break;

                        case 17:
                            // Looking up a word in Test_DictionaryOfWords ties each glossary word
                            // to its word and definition audio.
                            _glossaryWords = Test_Data.GetGlossaryWords();
                            for (int i = 0; i < _glossaryWords.Count; i++)
                            {
                                // Word audio starting sets _audioPlaying, and definition audio
                                // stopping clears it. The flag therefore stays true from the word
                                // until its definition finishes.
                                Test_DictionaryOfWords[_glossaryWords[i]].WordAudio.Started += Glossary_AudioStarted;
                                Test_DictionaryOfWords[_glossaryWords[i]].DefinitionAudio.Stopped += Glossary_AudioEnded;
                            }
                            break;
                        case 18:
                            // Clicking stops once _glossaryIndex reaches Count. For example, with
                            // three words the index goes 0, 1, 2, 3, and then nothing more is
                            // clicked.
                            if (!_audioPlaying && _glossaryIndex < _glossaryWords.Count)
                            {
                                // The index advances only when ClickPic returns true, which means
                                // the click was pressed and then released.
                                if (ClickPic(Test_DictionaryOfWords[_glossaryWords[_glossaryIndex]].Word, true))
                                {
                                    _glossaryIndex++;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Runs GlossaryWordsState through the automation's EmptyAutomationState, with no automated
        /// input of its own.
        /// </summary>
        [StateAttribute(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(GlossaryWordsState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Read book state. Interactions 0, 2 and 5 reset the glossary index, the page offset and
        /// the click clock. Interaction 6 then calls ClickGlossaryAndPageTurns on every run to step
        /// through glossary words and page turns.
        /// </summary>
        [StateAttribute(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { ReadBookState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // State 1 left the index at the end of the word list, so it is reset
                            // here for the page-by-page walk.
                            _glossaryIndex = 0;
                            break;
                        case 2:
                            _leftOrRightPage = 0;
                            break;
                        case 5:
                            // Restarting the clock here makes the first glossary click wait the
                            // full 2000 ms.
                            _startTime = _dateTime.Now;
                            break;
                        case 6:
                            ClickGlossaryAndPageTurns();
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// End of book state. It reuses ClickGlossaryAndPageTurns at interaction 4 and does not
        /// reset _glossaryIndex or _leftOrRightPage, so it continues from where state 3 left them.
        /// </summary>
        [StateAttribute(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { EndBookState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 3:
                            _startTime = _dateTime.Now;
                            break;
                        case 4:
                            ClickGlossaryAndPageTurns();
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Glossary box state. At interaction 7 it closes the box once its close button is
        /// clickable.
        /// </summary>
        [StateAttribute(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { ShowGlossaryBoxState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 7:
                            if (Test_GlossaryBox.GlossaryGraphics.CloseGlossaryButton.IsClickable && ClickPic(Test_GlossaryBox.GlossaryGraphics.CloseGlossaryButton, true))
                            {
                                // The clock restarts after the close completes, so the next click
                                // again waits its full interval.
                                _startTime = _dateTime.Now;
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Story map state. At interaction 5 it checks the parts in the fixed order setting,
        /// characters, problem, solution. It clicks the first clickable one and records its type
        /// for the question states.
        /// </summary>
        [StateAttribute(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try { StoryMapState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 5:
                            if (Test_SettingGraphic.IsClickable)
                            {
                                // _questionType is set on every attempt, even while ClickPic is
                                // still waiting or pressing, so it always names the part currently
                                // being clicked.
                                _questionType = "setting";
                                ClickPic(Test_SettingGraphic, true);
                            }
                            else if (Test_CharactersGraphic.IsClickable)
                            {
                                _questionType = "characters";
                                ClickPic(Test_CharactersGraphic, true);
                            }
                            else if (Test_ProblemGraphic.IsClickable)
                            {
                                _questionType = "problem";
                                ClickPic(Test_ProblemGraphic, true);
                            }
                            else if (Test_SolutionGraphic.IsClickable)
                            {
                                _questionType = "solution";
                                ClickPic(Test_SolutionGraphic, true);
                            }
                            else
                            {
                                // When no part is clickable, the test is marked failed but the
                                // state keeps running.
                                _passed = false;
                                _logger.Error("None of the story maps parts were clickable. Failing test.");
                            }
                            break;
                        case 1:
                            break;
                        case 2:
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Multiple choice state. Interaction 2 prepares the answer and interaction 3 performs the
        /// drag.
        /// </summary>
        [StateAttribute(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { MultipleChoiceState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 2:
                            // This must run before FindAnswerToClick, because the search compares
                            // button text against the strings loaded here. It also clears the drag
                            // flags so WalkSprite starts with a fresh pickup.
                            SetupBeforeNextAnswer(_questionType, ref correctAnswer, ref distractor1, ref distractor2, ref mousePressed, ref mouseWalkDone);
                            // find which answer to start walking
                            FindAnswerToClick(ref _spriteToClick);
                            // find the answer box to drop onto
                            FindAnswerDropBox(ref answerBoxToClick, _questionType);
                            break;
                        case 3:
                            // Called on each run of interaction 3. WalkSprite presses on the first
                            // call and advances the drag on later calls until the drop.
                            WalkSprite(_spriteToClick, ref mousePressed, ref mouseWalkDone, ref answerBoxToClick);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// First incorrect state. It repeats the state 7 preparation and drag at interactions 3 and
        /// 4. Here FindIncorrect picks distractor2, because the state is not 7.
        /// </summary>
        [StateAttribute(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { FirstIncorrectState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 3:
                            SetupBeforeNextAnswer(_questionType, ref correctAnswer, ref distractor1, ref distractor2, ref mousePressed, ref mouseWalkDone);
                            // find which answer to start walking
                            FindAnswerToClick(ref _spriteToClick);
                            // find the answer box to drop onto
                            FindAnswerDropBox(ref answerBoxToClick, _questionType);
                            break;
                        case 4:
                            WalkSprite(_spriteToClick, ref mousePressed, ref mouseWalkDone, ref answerBoxToClick);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Second incorrect state, with the same steps at interactions 3 and 4. FindAnswerToClick
        /// always picks the correct answer in state 9, whatever the test mode.
        /// </summary>
        [StateAttribute(9)]
        public void State9()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { SecondIncorrectState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 3:
                            SetupBeforeNextAnswer(_questionType, ref correctAnswer, ref distractor1, ref distractor2, ref mousePressed, ref mouseWalkDone);
                            // find which answer to start walking
                            FindAnswerToClick(ref _spriteToClick);
                            // find the answer box to drop onto
                            FindAnswerDropBox(ref answerBoxToClick, _questionType);
                            break;
                        case 4:
                            WalkSprite(_spriteToClick, ref mousePressed, ref mouseWalkDone, ref answerBoxToClick);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Runs CorrectChoiceState through EmptyAutomationState, without automated clicks.
        /// </summary>
        [StateAttribute(10)]
        public void State10()
        {
            _automation.EmptyAutomationState(CorrectChoiceState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Finale reached on odd datasets according to SetFlow. Interaction 6 posts the result
        /// once, and later runs hand control back through AutomationLetsGo.
        /// </summary>
        [StateAttribute(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try { OddDatasetFinaleState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            if (_automation.TestMode != TestModes.FiftyFifty)
                            {
                                _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            }
                            break;
                        case 6:
                            if (!_posted)
                            {
                                if (_automation.TestMode != TestModes.FiftyFifty)
                                {
                                    // In FiftyFifty mode the end-of-flow check is skipped, so the
                                    // posted result is _passed as the lookups left it.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                }
                                _logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode} Dataset: {DataSet}");
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Finale for even datasets. Unlike state 11, it always runs VerifyFlowAtEnd before
        /// posting, whatever the test mode.
        /// </summary>
        [StateAttribute(12)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try { EvenDatasetFinaleState(); } catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 5:
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode} Dataset: {DataSet}");
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        #region Click Functionality
        #region Helper Functions
        // Returns a random number from min (included) up to max (excluded).
        private int RandomHelper(System.Random range, int max, int min = 0)
        {
            // For example, max TWO with the default min gives 0 or 1.
            return range.Next(min, max);
        }

        // Handles clicking on a sprite. If sprite isn't clicked immediately, releases mouse down.
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            // Uses a two-call protocol. Example: 600 ms after _startTime, with no click in
            // progress, the sprite is pressed and false is returned. On a later call, while the
            // controller reports the click in progress, the button is released, the clock restarts
            // and true is returned. Callers must keep calling until they get true.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime_PicClicks)
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(IGraphic, centered);
                    // The click has only started, so false tells the caller the click is not
                    // finished yet.
                    return false;
                }
                _automation.Controller.ReleaseMouseButton(0, true);
                // Restarting the clock here makes the next ClickPic wait another 500 ms before
                // pressing.
                _startTime = _dateTime.Now;
                return true;
            }
            return false;
        }

        // Finds the sprite play CredBot will click on when answering each question.
        // If TestMode is CorrectOnly, always highlights the correct answer.
        // If TestMode is IncorrectOnly, always highlights an incorrect answer.
        // If the TestMode is FiftyFifty, it will randomly decide whether it'll click a correct or incorrect.
        private void FindAnswerToClick(ref ISprite spriteToClick)
        {
            // State 9 is the second incorrect answer state
            if (_automation.TestMode == TestModes.CorrectOnly || StateManager.State == 9)
            {
                FindCorrect(ref spriteToClick);
            }
            else if (_automation.TestMode == TestModes.IncorrectOnly)
            {
                FindIncorrect(ref spriteToClick);
            }
            else if (_automation.TestMode == TestModes.FiftyFifty)
            {
                // 0 selects the correct answer and 1 an incorrect one, so each question has an
                // even chance.
                var FiftyFifty = RandomHelper(_randomInt, TWO);
                if (FiftyFifty == 0)
                {
                    FindCorrect(ref spriteToClick);
                }
                else
                {
                    FindIncorrect(ref spriteToClick);
                }
            }
        }

        // Searches all answer text, selecting the correct one for CredBot to click on.
        private void FindCorrect(ref ISprite sprite_to_click)
        {
            // Button text must equal correctAnswer exactly, and the button must be clickable. The
            // first such button wins. If none matches, sprite_to_click keeps its earlier value.
            foreach (StoryMapButton StoryMapButton in Test_Buttons)
            {
                if (StoryMapButton.IText.GetText() == correctAnswer && StoryMapButton.Button.IsClickable)
                {
                    sprite_to_click = StoryMapButton.Button;
                    break;
                }
            }
        }

        // Depending on the current walk though, searches the incorrect answer text,
        // selecting either the first or second incorrect answer for CredBot to click on.
        private void FindIncorrect(ref ISprite sprite_to_click)
        {
            // State 7 drags distractor1 and any other state drags distractor2. Because state 9 is
            // routed to FindCorrect, only states 7 and 8 reach here, and the two attempts
            // therefore use different wrong answers.
            string incorrect = "";
            if (StateManager.State == 7)
            {
                incorrect = distractor1;
            }
            else
            {
                incorrect = distractor2;
            }
            // Same exact-match rule as FindCorrect. If no button matches, the passed sprite is
            // left as it was.
            foreach (StoryMapButton StoryMapButton in Test_Buttons)
            {
                if (StoryMapButton.IText.GetText() == incorrect && StoryMapButton.Button.IsClickable)
                {
                    sprite_to_click = StoryMapButton.Button;
                    break;
                }
            }
        }

        // Starts by picking up the sprite when CredBot attempts to click on it, 
        // then moves it off to the correct answer drop zone 
        private void WalkSprite(ISprite spriteToWalk, ref bool _mousePressed, ref bool _mouseWalkDone, ref ISprite _answerBoxToClick)
        {
            // First call: both flags are false, so the drag endpoints are computed and the pill is
            // pressed. Later calls walk until WalkToPoint reports arrival, then release. Once both
            // flags are true, further calls do nothing.
            if (!_mousePressed && !_mouseWalkDone)
            {
                // Setup points for walking
                fromPoint = new Point(spriteToWalk.ScreenX + spriteToWalk.Width / 2d, spriteToWalk.ScreenY + spriteToWalk.Height / 2d);
                toPoint = new Point(_answerBoxToClick.ScreenX + _answerBoxToClick.Width / 2d, _answerBoxToClick.ScreenY + _answerBoxToClick.Height / 2d);

                // Start clicking on the first answer pill
                _automation.Controller.ClickOnSprite(spriteToWalk, true);
                _mousePressed = true;
            }
            else if (_mousePressed && !_mouseWalkDone)
            {
                // Walk to the answer box and drop the answer there
                if (_automation.Controller.WalkToPoint(ref fromPoint, toPoint))
                {
                    _mouseWalkDone = true;
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }
        // Just before an answer is set to be walked, this finds the locations of each possible correct and 
        // incorrect answer, as well as the type of question.
        private void FindAnswerDropBox(ref ISprite _answerBox, string _questionType)
        {
            // The drop zone is the first detail graphic whose MediaName contains the fragment for
            // the question type, for example "setting" maps to "set". If no graphic matches,
            // _answerBox keeps its previous value.
            string drop_zone_name;
            // Sets up for finding the correct drop zone.
            drop_zone_name = SetupForQuestionDropZones(_questionType);

            foreach (IGraphic IGraphic in Test_StoryMapDetailGraphics)
            {
                if (IGraphic.MediaName.Contains(drop_zone_name))
                {
                    _answerBox = IGraphic;
                    break;
                }
            }
        }

        // Applies the data grabbed from SetupForQuestionDropZones to these references.
        private void SetupBeforeNextAnswer(string _questionType, ref string _correct, ref string _distractor1, ref string _distractor2, ref bool _mousePressed, ref bool _mouseWalkDone)
        {
            _mousePressed = false;
            _mouseWalkDone = false;

            // These four strings are exactly the values State6 writes into _questionType.
            if (_questionType == "setting")
            {
                _correct = Test_Data.GetSettingCorrectText();
                _distractor1 = Test_Data.GetSettingDistractor1();
                _distractor2 = Test_Data.GetSettingDistractor2();
            }
            else if (_questionType == "problem")
            {
                _correct = Test_Data.GetProblemCorrectText();
                _distractor1 = Test_Data.GetProblemDistractor1();
                _distractor2 = Test_Data.GetProblemDistractor2();
            }
            else if (_questionType == "solution")
            {
                _correct = Test_Data.GetSolutionCorrectText();
                _distractor1 = Test_Data.GetSolutionDistractor1();
                _distractor2 = Test_Data.GetSolutionDistractor2();
            }
            else if (_questionType == "characters")
            {
                _correct = Test_Data.GetCharacterCorrectText();
                _distractor1 = Test_Data.GetCharacterDistractor1();
                _distractor2 = Test_Data.GetCharacterDistractor2();
            }
            else
            {
                // An unknown question type clears all answer texts and fails the test, so
                // FindCorrect and FindIncorrect find no matching button.
                _correct = "";
                _distractor1 = "";
                _distractor2 = "";
                _passed = false;
                _logger.Error("Couldn't find correct answer in data");
            }
        }

        /// <summary>
        /// Maps a question type to the MediaName fragment used to find its drop zone. An unknown
        /// type fails the test and returns an empty fragment.
        /// </summary>
        private string SetupForQuestionDropZones(string _questionType)
        {
            if (_questionType == "setting")
            {
                return "set";
            }
            else if (_questionType == "problem")
            {
                return "prob";
            }
            else if (_questionType == "solution")
            {
                return "sol";
            }
            else if (_questionType == "characters")
            {
                return "char";
            }
            else
            {
                _passed = false;
                _logger.Error("Wasn't able to find one of the given question types in SetupForQuestionDropZones()");
                return "";
            }
        }

        // Finds the word you want to glossary click, and click on it.
        // Kind of specific. The 1 in these methods is basically the word count of the word to click on.
        private bool ClickWord(IText text, string word)
        {
            // Same press-then-release protocol as ClickPic, but it clicks a screen point on a word
            // and waits 2000 ms instead of 500.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime_Glossary)
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    // The word is located in the text with HTML formatting stripped, and that
                    // position is passed to GetTextRects.
                    int start = text.GetText().StripHtmlFormatting().IndexOf(word);
                    Rect[] words = text.GetTextRects(word, 1, start, true);
                    // The rect center is relative to the text box, so the box's screen position is
                    // added to get a screen point.
                    Point p = new Point(text.ScreenX + words[0].Center.X, text.ScreenY + words[0].Center.Y);
                    _automation.Controller.ClickOnPoint(p);
                    return false;
                }
                // The clock restarts before the release, so the next word again waits the full
                // glossary interval.
                _startTime = _dateTime.Now;
                _automation.Controller.ReleaseMouseButton(0, true);
                return true;
            }
            return false;
        }

        // Handles clicking on specified glossary words.
        // Also handles page turn clicking.
        // Order States:
        // Click Left Page Glossary Words
        // Click Right Page Glossary Words
        // Click Right Page Turn
        // Click Left Page Turn
        // Click Book Cover Page Turn
        private void ClickGlossaryAndPageTurns()
        {
            // Each call performs at most one step: one word, one page switch, or one page turn.
            // The page shown is the book's left page plus _leftOrRightPage, and only its first
            // text box is searched.
            IText text = Test_Book.Pages[Test_Book.CurrentLeftPage + _leftOrRightPage].TextBoxes[0];

            // A word is clicked only if it appears in the text, is bolded there, and has not yet
            // been clicked on this page.
            if (text.GetText().Contains(_glossaryWords[_glossaryIndex]) && text.IsBolded(_glossaryWords[_glossaryIndex], 1, true) && !_clickWordDone)
            {
                if (ClickWord(text, _glossaryWords[_glossaryIndex]))
                {
                    _clickWordDone = true;
                }
            }
            else
            {
                // Trace with words [a, b] when only b is on the page: first a is skipped (index
                // 1), then b is clicked until it is done. The next call finds index 1 equal to
                // Count - 1 and switches to the right page at index 0.
                if (_glossaryIndex < _glossaryWords.Count - 1)
                {
                    _glossaryIndex++;
                    _clickWordDone = false;
                }
                else if (_leftOrRightPage == 0)
                {
                    _leftOrRightPage = 1;
                    _glossaryIndex = 0;
                    _clickWordDone = false;
                }
                else if (NavBar.IsButtonEnabled(NavBarButton.MoveOn))
                {
                    OnMoveOnButton();
                }
                else if (ClickPic(Test_PageCurl, true))
                {
                    // After a completed page turn, the walk starts again at the first word on the
                    // new left page.
                    _leftOrRightPage = 0;
                    _glossaryIndex = 0;
                    _clickWordDone = false;
                }
            }
        }
        #endregion
        #region Story Flow
        // Adds states we go through, or directly skip to the end to the Flow List of Automation
        private void SetFlow()
        {
            // Flow keys take the form "state.interaction". In CorrectOnly mode, even datasets
            // include 5.0 and end with 12.0, while dataset 9 skips 5.0 and ends at 11.0. Example:
            // DataSet 4 gives 1.0 through 7.0, then 10.0, 11.0 and 12.0, with no 8.0 or 9.0.
            if (_automation.TestMode == TestModes.CorrectOnly)
            {
                if (DataSet % 2 == 0)
                {
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("2.0", false);
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("4.0", false);
                    _automation.Flow.Add("5.0", false);
                    _automation.Flow.Add("6.0", false);
                    _automation.Flow.Add("7.0", false);
                    _automation.Flow.Add("10.0", false);
                    _automation.Flow.Add("11.0", false);
                    _automation.Flow.Add("12.0", false);
                }
                else if (DataSet == 9)
                {
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("2.0", false);
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("4.0", false);
                    _automation.Flow.Add("6.0", false);
                    _automation.Flow.Add("7.0", false);
                    _automation.Flow.Add("10.0", false);
                    _automation.Flow.Add("11.0", false);
                }
                else
                {
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("2.0", false);
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("4.0", false);
                    _automation.Flow.Add("5.0", false);
                    _automation.Flow.Add("6.0", false);
                    _automation.Flow.Add("7.0", false);
                    _automation.Flow.Add("10.0", false);
                    _automation.Flow.Add("11.0", false);
                }
            }

            // Customize this for Failing questions
            if (_automation.TestMode == TestModes.IncorrectOnly)
            {
                // IncorrectOnly adds the incorrect-answer states 8.0 and 9.0. As in CorrectOnly,
                // odd datasets end at 11.0, dataset 9 skips 5.0, and even datasets add 12.0.
                if (DataSet % 2 == 1)
                {
                    if (DataSet == 9)
                    {
                        _automation.Flow.Add("1.0", false);
                        _automation.Flow.Add("2.0", false);
                        _automation.Flow.Add("3.0", false);
                        _automation.Flow.Add("4.0", false);
                        _automation.Flow.Add("6.0", false);
                        _automation.Flow.Add("7.0", false);
                        _automation.Flow.Add("8.0", false);
                        _automation.Flow.Add("9.0", false);
                        _automation.Flow.Add("10.0", false);
                        _automation.Flow.Add("11.0", false);
                    }
                    else
                    {
                        _automation.Flow.Add("1.0", false);
                        _automation.Flow.Add("2.0", false);
                        _automation.Flow.Add("3.0", false);
                        _automation.Flow.Add("4.0", false);
                        _automation.Flow.Add("5.0", false);
                        _automation.Flow.Add("6.0", false);
                        _automation.Flow.Add("7.0", false);
                        _automation.Flow.Add("8.0", false);
                        _automation.Flow.Add("9.0", false);
                        _automation.Flow.Add("10.0", false);
                        _automation.Flow.Add("11.0", false);
                    }
                }
                else
                {
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("2.0", false);
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("4.0", false);
                    _automation.Flow.Add("5.0", false);
                    _automation.Flow.Add("6.0", false);
                    _automation.Flow.Add("7.0", false);
                    _automation.Flow.Add("8.0", false);
                    _automation.Flow.Add("9.0", false);
                    _automation.Flow.Add("10.0", false);
                    _automation.Flow.Add("11.0", false);
                    _automation.Flow.Add("12.0", false);
                }
            }

            // Customize this for Correct and Failed Questions
            if (_automation.TestMode == TestModes.FiftyFifty)
            {
                // FiftyFifty registers every state from 1.0 to 12.0. Each entry gets true as its
                // second argument, except 6.0, which gets false.
                _automation.Flow.Add("1.0", true);
                _automation.Flow.Add("2.0", true);
                _automation.Flow.Add("3.0", true);
                _automation.Flow.Add("4.0", true);
                _automation.Flow.Add("5.0", true);
                _automation.Flow.Add("6.0", false);
                _automation.Flow.Add("7.0", true);
                _automation.Flow.Add("8.0", true);
                _automation.Flow.Add("9.0", true);
                _automation.Flow.Add("10.0", true);
                _automation.Flow.Add("11.0", true);
                _automation.Flow.Add("12.0", true);
            }
        }
        #endregion
        #region Automation FromInteractive Hooks

        /// <summary>
        /// Hooked to each glossary word's WordAudio.Started at state 1 interaction 17. It pauses
        /// glossary clicking until the definition audio stops.
        /// </summary>
        void Glossary_AudioStarted(object sender, AudioEventArgs e)
        {
            _audioPlaying = true;
        }

        /// <summary>
        /// Hooked to each word's DefinitionAudio.Stopped. It lets state 1 click the next glossary
        /// word.
        /// </summary>
        void Glossary_AudioEnded(object sender, AudioEventArgs e)
        {
            _audioPlaying = false;
        }
        #endregion
        #endregion
    }
}
