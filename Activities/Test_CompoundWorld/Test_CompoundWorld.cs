/*
 * Plays the compound-word activity automatically for tests. Each [State(n)] method handles one
 * state number: it stops through LetsGo once CheckToEndActivity reports true, otherwise runs the
 * matching CompoundWorld step, then clicks, drags or releases the mouse through the automation
 * controller at set interaction indexes. The input chosen depends on _automation.TestMode: correct
 * answers only, wrong answers before the right one, or answers picked by GetAnswer in the combined
 * tester mode. Counter fields carry progress from a step to its retry state, so a wrong pick in
 * one state decides what the retry state clicks next. SetFlow registers the states each mode
 * should reach, interaction 0 of each input state calls VerifyFlow, and state 140 posts the final
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_CompoundWorld
{
    /// <summary>
    /// Marks the class as an automation test and lists the three TestModes it runs in; SetFlow and
    /// the state handlers branch on these same modes.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.IncorrectOnChoosingAnswersForTest, true)]
    [AutomationMode(TestModes.RandomCorrectAnswers, true)]
    [AutomationMode(TestModes.CorrectFlow, true)]
    public class Test_CompoundWorld : CompoundWorld.CompoundWorld
    {
        #region Constants

        /// <summary>
        /// Character offsets that MoveSlider adds to the length of the first base word. Example:
        /// for a first base word of length 4, offsets -2, 0 and 2 aim at Characters entries 1, 3
        /// and 5.
        /// </summary>
        private const int _IncorrectPosition1 = -2;
        private const int _IncorrectPosition2 = 2;
        private const int _CorrectPosition = 0;
        #endregion

        #region Fields

        private readonly IAutomation _automation;
        private readonly Automation.Interface.IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once state 140 has posted the result, so later ticks at that interaction only call
        /// AutomationLetsGo.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Has no backing field: every read or write goes straight to _automation.EndTest on the
        /// shared automation object.
        /// </summary>
        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }
        /// <summary>
        /// Snapshot of StateManager.Interaction taken at the start of each tick, before the base
        /// step runs; -1 until the first tick.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Last screen point computed by GetCorrectWord or GetIncorrectWords, which also return it.
        /// </summary>
        private Point _wordlocation;
        /// <summary>
        /// Starts true and is handed to VerifyFlowAtEnd in state 140; the value it returns is what
        /// gets posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Wrong word picks for the current question: state 20 sets it to 1, state 50 advances it
        /// to 2 (and to 3 in tester mode), then resets it to 0 when it clicks the correct word.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Rebuilt from the sentence text on every GetIncorrectWords call.
        /// </summary>
        private List<string> _wordList;
        /// <summary>
        /// _start is the press point at the separator center and _end the release point; MoveSlider
        /// sets both and a later interaction drags between them with WalkToPoint.
        /// </summary>
        private Point _start;
        private Point _end;
        /// <summary>
        /// Answer boxes whose "isCorrect" flag is false, built in state 100; state 120 reads
        /// entries 1 and 2, so it must be filled first and must hold at least three boxes.
        /// </summary>
        private List<IButtonSprite> _incorrect;
        /// <summary>
        /// Progress on the meaning question: 1 after the first wrong answer, 2 and 3 after later
        /// wrong answers in state 120, and 0 once the correct boxes are clicked.
        /// </summary>
        private int _questionAnswerCount;
        /// <summary>
        /// Step counter for RandomCorrectAnswers mode: 0 before the wrong word pick, 1 after it, 2
        /// after the wrong divider move, and back to 0 in state 120.
        /// </summary>
        private int _randomNumber;

        #endregion

        /// <summary>
        /// Passes the activity dependencies to the base, keeps the automation objects and logger,
        /// registers this activity with the automation and resets its State to 0. SetFlow runs last
        /// and reads TestMode, so the mode must already be set on auto when the constructor runs.
        /// </summary>
        public Test_CompoundWorld(ActivityDependencies dependencies, IAutomation auto, IProgressDotsFactory progressDotsFactory,
            ITickerTapeVisualizerFactory tickerTapeVisualizerFactory, IWordSplitterFactory wordSplitterFactory,
            Automation.Interface.IAutomationDetector automationDetector)
            : base(dependencies, progressDotsFactory, tickerTapeVisualizerFactory, wordSplitterFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            SetFlow();
        }

        #region States

        /// <summary>
        /// Hands the base Intro step to EmptyAutomationState with the current state and
        /// interaction; this state makes no input of its own.
        /// </summary>
        [State(10)]
        public void State1()
        {
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Word-selection step. The base SelectCompoundWord runs inside its own try, so an activity
        /// error is logged apart from automation errors and the input below still runs in the same
        /// tick.
        /// </summary>
        [State(20)]
        public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before the base step, so the switch acts on the interaction the tick
                // started in even if the base step changes StateManager.Interaction.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    SelectCompoundWord();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // test_cloud gets fixed sizes only outside GUI mode, and they are set
                        // before VerifyFlow runs.
                        if (!_automationDetector.IsGUIMode)
                        {
                            test_cloud.Width = 796;
                            test_cloud.Height = 294;
                        }
                        // Interaction 0 of each input state calls VerifyFlow with its state
                        // number, the same number used in the "<state>.0" keys that SetFlow
                        // registers.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Interaction 5 makes the word pick. The wrong-answer modes click distractor 3
                    // only while their counter is 0, so a later visit clicks again only after the
                    // counter has been reset.
                    case 5:
                        if (_automation.TestMode == TestModes.CorrectFlow)
                            _automation.Controller.ClickOnPoint(GetCorrectWord());

                        if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest && _incorrectCount == 0)
                        {
                            // Setting _incorrectCount to 1 hands the retry to state 50, which goes
                            // on with distractor 2.
                            _automation.Controller.ClickOnPoint(GetIncorrectWords(3));
                            _incorrectCount = 1;
                        }
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers && _randomNumber == 0)
                        {
                            // Random mode leaves _incorrectCount at 0, so state 50 goes straight
                            // to the correct word; _randomNumber 1 then makes state 60 place the
                            // divider wrong.
                            _automation.Controller.ClickOnPoint(GetIncorrectWords(3));
                            _randomNumber = 1;
                        }
                        // Compared against the combined flag value, so this branch runs only when
                        // TestMode equals IncorrectOnChoosingAnswersForTest together with
                        // TesterMode.
                        if (_automation.TestMode == (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode))
                        {
                            // GetAnswer, keyed by the target word, chooses between the correct
                            // word and distractor 3.
                            if (_automation.GetAnswer(test_targetWord))
                                _automation.Controller.ClickOnPoint(GetCorrectWord());
                            else
                            {
                                _automation.Controller.ClickOnPoint(GetIncorrectWords(3));
                                _incorrectCount = 1;
                            }
                        }
                        break;
                    // Releases the click made at interaction 5, if the controller still reports it
                    // in progress.
                    case 6:
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Checkmark step: interaction 1 clicks test_checkMark and interaction 2 releases that
        /// click.
        /// </summary>
        [State(30)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    ClickCheckmark();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 1:
                        _automation.Controller.ClickOnSprite(test_checkMark);
                        break;

                    case 2:
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Hands the base SelectCompoundWordCorrect step to EmptyAutomationState; no input is made
        /// here.
        /// </summary>
        [State(40)]
        public void State4()
        {
            _automation.EmptyAutomationState(SelectCompoundWordCorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Retry step after a wrong word pick. Interaction 0 also releases any click still held
        /// from state 20; interaction 2 picks the next word from _incorrectCount and the mode.
        /// </summary>
        [State(50)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    SelectCompoundWordIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;

                    case 2:
                        // Outside tester mode the second pick is distractor 2 and the one after it
                        // is the correct word. Trace for IncorrectOnChoosingAnswersForTest: state
                        // 20 sets 1, the first visit here clicks distractor 2 and sets 2, the next
                        // visit clicks the correct word and sets 0.
                        if (_automation.TestMode != (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode) && _incorrectCount == 1)
                        {
                            _automation.Controller.ClickOnPoint(GetIncorrectWords(2));
                            _incorrectCount = 2;
                        }
                        else if (_automation.TestMode != (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode) && _incorrectCount == 2)
                        {
                            _automation.Controller.ClickOnPoint(GetCorrectWord());
                            _incorrectCount = 0;
                        }
                        // In Random mode any held click is released first, then the correct word
                        // is clicked on every visit to this interaction.
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers)
                        {
                            if (_automation.Controller.IsProcessingClick)
                                _automation.Controller.ReleaseMouseButton();
                             _automation.Controller.ClickOnPoint(GetCorrectWord());
                            _incorrectCount = 0;
                            // SetFlow already registers "80.0" in this mode; the check keeps the
                            // key from being added twice.
                            if (!_automation.Flow.ContainsKey(String.Format("{0}.0", 80)))
                                _automation.Flow.Add(String.Format("{0}.0", 80), false);
                        }
                        // Tester mode follows state 20's wrong pick (distractor 3) with distractor
                        // 2, then distractor 3 again, then the correct word, moving the counter
                        // 1→2→3→0. If GetAnswer chose the correct word in state 20, the counter is
                        // 0 and nothing is clicked here.
                        if (_automation.TestMode == (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode))
                        {
                            if (_incorrectCount == 1)
                            {
                                _automation.Controller.ClickOnPoint(GetIncorrectWords(2));
                                _incorrectCount = 2;
                            }
                            else if (_incorrectCount == 2)
                            {
                                _automation.Controller.ClickOnPoint(GetIncorrectWords(3));
                                _incorrectCount = 3;
                            }
                            else if (_incorrectCount == 3)
                            {
                                _automation.Controller.ClickOnPoint(GetCorrectWord());
                                _incorrectCount = 0;
                            }
                        }
                        break;
                    // Releases the click made at interaction 2, if it is still in progress.
                    case 3:
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Divider step. Interaction 2 presses the separator through MoveSlider and interaction 3
        /// drags it to _end.
        /// </summary>
        [State(60)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    DivideWord();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // Outside GUI mode the word box and its first rectangle child get fixed
                        // sizes; First throws if no child is a rectangle sprite, and the outer
                        // catch logs that as an automation error.
                        if (!_automationDetector.IsGUIMode)
                        {
                            test_wordBox.Width = 688;
                            test_wordBox.Height = 168;
                            var back = test_wordBox.Children.First(x => x is IRectangleSprite);
                            back.Width = 267;
                            back.Height = 74;
                        }
                        // CorrectFlow aims at the last letter of the first base word;
                        // IncorrectOnChoosing aims two letters earlier.
                        if (_automation.TestMode == TestModes.CorrectFlow)
                            MoveSlider(_CorrectPosition);
                        if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest)
                            MoveSlider(_IncorrectPosition1);
                        // Random mode places the divider wrong only while _randomNumber is 1
                        // (after its wrong word pick), then moves the counter to 2.
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers && _randomNumber == 1)
                        {
                            MoveSlider(_IncorrectPosition1);
                            _randomNumber = 2;
                        }
                        if (_automation.TestMode == (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode))
                        {
                            // Tester mode reads the "worddivider" answer to choose the correct
                            // offset or the first wrong one.
                            if (_automation.GetAnswer("worddivider"))
                                MoveSlider(_CorrectPosition);
                            else
                                MoveSlider(_IncorrectPosition1);
                        }
                        break;
                    case 3:
                        // _start is passed by ref, so WalkToPoint may change it from tick to tick;
                        // the button is released only after the call returns true.
                        if (_automation.Controller.WalkToPoint(ref _start, _end) && _automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(70)]
        public void State7()
        {
            // Hands the base DividerMovedCorrect step to EmptyAutomationState; no input is made
            // here.
            _automation.EmptyAutomationState(DividerMovedCorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Retry after a wrong divider placement: interaction 3 presses again, aiming at offset 2
        /// in IncorrectOnChoosing mode or at the correct offset in Random mode, and interaction 4
        /// finishes the drag.
        /// </summary>
        [State(80)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    DividerMovedIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest)
                        {
                            MoveSlider(_IncorrectPosition2);
                            _randomNumber = 2;
                        }
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers)
                        {
                            MoveSlider(_CorrectPosition);
                        }
                        break;
                        //input mouse release
                    case 4:
                        // The release needs a pressed button, a finished walk and a click in
                        // progress; if any check is false, the button stays held for this tick.
                        if (_automation.Controller.IsMouseButtonPressed() && _automation.Controller.WalkToPoint(ref _start, _end) && _automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(90)]
        public void State9()
        {
            // Hands the base WordDivided step to EmptyAutomationState; no input is made here.
            _automation.EmptyAutomationState(WordDivided, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Meaning question. Interaction 9 clicks answer boxes chosen by their "isCorrect" flags
        /// from GetAnswers; interaction 10 releases the click.
        /// </summary>
        [State(100)]
        public void State10()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    WhatDoesTheWordMean();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;

                    case 9:
                        if (_automation.TestMode == TestModes.CorrectFlow)
                        {
                            // Clicks every box whose flag is true; GetAnswers builds a new
                            // dictionary on each lookup inside the filter.
                            foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                            {
                                _automation.Controller.ClickOnSprite(answer);
                            }
                        }
                        if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest)
                        {
                            // Collects the boxes flagged false and clicks the first; state 120
                            // goes on with entries 1 and 2 of this list.
                            _incorrect = new List<IButtonSprite>();
                            foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
                            {
                                _incorrect.Add(answer);
                            }
                            _automation.Controller.ClickOnSprite(_incorrect[0]);
                            _questionAnswerCount = 1;
                        }
                        // In Random mode the guard on _questionAnswerCount makes a wrong answer
                        // only while the counter is 0, that is until state 120 resets it.
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers && _questionAnswerCount == 0)
                        {
                            _incorrect = new List<IButtonSprite>();
                            foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
                            {
                                _incorrect.Add(answer);
                            }
                            _automation.Controller.ClickOnSprite(_incorrect[0]);
                            _questionAnswerCount = 1;
                        }
                        if(_automation.TestMode == (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode))
                        {
                            // Tester mode reads the "answer" key: true clicks all correct boxes,
                            // false starts the same wrong-answer sequence as IncorrectOnChoosing.
                            if (_automation.GetAnswer("answer"))
                            {
                                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                                {
                                    _automation.Controller.ClickOnSprite(answer);
                                }
                            }
                            else
                            {
                                _incorrect = new List<IButtonSprite>();
                                foreach (var answer in GetAnswers().Keys.Where(answer => !GetAnswers()[answer]))
                                {
                                    _incorrect.Add(answer);
                                }
                                _automation.Controller.ClickOnSprite(_incorrect[0]);
                                _questionAnswerCount = 1;
                            }
                        }
                        break;
                    case 10:
                        //input mouse release
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(110)]
        public void State11()
        {
            // Hands the base WhatDoesTheWordMeanCorrect step to EmptyAutomationState; no input is
            // made here.
            _automation.EmptyAutomationState(WhatDoesTheWordMeanCorrect, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Retry after a wrong meaning answer: interaction 5 goes on from _questionAnswerCount and
        /// interaction 6 releases the click.
        /// </summary>
        [State(120)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    WhatDoesTheWordMeanIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // IncorrectOnChoosing tries the remaining wrong boxes before the right
                        // one: count 1 clicks _incorrect[1], 2 clicks _incorrect[2], and 3 clicks
                        // every correct box and resets to 0.
                        if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest)
                        {
                            if (_questionAnswerCount == 1)
                            {
                                _automation.Controller.ClickOnSprite(_incorrect[1]);
                                _questionAnswerCount = 2;
                            }
                            else if (_questionAnswerCount == 2)
                            {
                                _automation.Controller.ClickOnSprite(_incorrect[2]);
                                _questionAnswerCount = 3;
                            }
                            else if (_questionAnswerCount == 3)
                            {
                                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                                {
                                    _automation.Controller.ClickOnSprite(answer);
                                }
                                _questionAnswerCount = 0;
                            }
                        }
                        // Random mode needs only one wrong answer: count 1 goes straight to the
                        // correct boxes, and _randomNumber returns to 0, so a later visit to state
                        // 20 makes a wrong word pick again.
                        if (_automation.TestMode == TestModes.RandomCorrectAnswers && _questionAnswerCount == 1)
                        {
                            foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                            {
                                _automation.Controller.ClickOnSprite(answer);
                                _randomNumber = 0;
                            }
                            _questionAnswerCount = 0;
                        }
                        // Tester mode repeats the three-step sequence used by IncorrectOnChoosing.
                        if (_automation.TestMode == (TestModes.IncorrectOnChoosingAnswersForTest|TestModes.TesterMode))
                        {
                            if (_questionAnswerCount == 1)
                            {
                                _automation.Controller.ClickOnSprite(_incorrect[1]);
                                _questionAnswerCount = 2;
                            }
                            else if (_questionAnswerCount == 2)
                            {
                                _automation.Controller.ClickOnSprite(_incorrect[2]);
                                _questionAnswerCount = 3;
                            }
                            else if (_questionAnswerCount == 3)
                            {
                                foreach (var answer in GetAnswers().Keys.Where(answer => GetAnswers()[answer]))
                                {
                                    _automation.Controller.ClickOnSprite(answer);
                                }
                                _questionAnswerCount = 0;
                            }
                        }
                        break;
                        //input mouse release
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Target step: interaction 0 verifies the flow, interaction 2 calls OnMoveOnButton, and no
        /// other input is made.
        /// </summary>
        [State(130)]
        public void State13()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    TargetIs();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Final step: at interaction 3 the result is computed and posted once; later ticks at that
        /// interaction call AutomationLetsGo.
        /// </summary>
        [State(140)]
        public void State14()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    RunOff();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the running _passed value; its return is
                            // logged together with DataSet and then posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs the base reward screen under the same end check and error logging as the other
        /// states, and calls AutomationLetsGo at interaction 43.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// Registers one "&lt;state&gt;.0" key set to false for each state the current mode should
        /// reach, such as "80.0" for state 80. Every mode gets 10 and 140. CorrectFlow leaves out
        /// the retry states 50, 80 and 120, IncorrectOnChoosing includes them but leaves out 70,
        /// and Random includes all of them. A TestMode equal to none of the three modes gets only
        /// 10 and 140.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(String.Format("{0}.0", 10), false);
            _automation.Flow.Add(String.Format("{0}.0", 140), false);
            if (_automation.TestMode == TestModes.CorrectFlow)
            {
                _automation.Flow.Add(String.Format("{0}.0", 20), false);
                _automation.Flow.Add(String.Format("{0}.0", 30), false);
                _automation.Flow.Add(String.Format("{0}.0", 40), false);
                _automation.Flow.Add(String.Format("{0}.0", 60), false);
                _automation.Flow.Add(String.Format("{0}.0", 70), false);
                _automation.Flow.Add(String.Format("{0}.0", 90), false);
                _automation.Flow.Add(String.Format("{0}.0", 100), false);
                _automation.Flow.Add(String.Format("{0}.0", 110), false);
                _automation.Flow.Add(String.Format("{0}.0", 130), false);
            }
            if (_automation.TestMode == TestModes.IncorrectOnChoosingAnswersForTest)
            {
                _automation.Flow.Add(String.Format("{0}.0", 60), false);
                _automation.Flow.Add(String.Format("{0}.0", 20), false);
                _automation.Flow.Add(String.Format("{0}.0", 30), false);
                _automation.Flow.Add(String.Format("{0}.0", 40), false);
                _automation.Flow.Add(String.Format("{0}.0", 50), false);
                _automation.Flow.Add(String.Format("{0}.0", 80), false);
                _automation.Flow.Add(String.Format("{0}.0", 120), false);
                _automation.Flow.Add(String.Format("{0}.0", 90), false);
                _automation.Flow.Add(String.Format("{0}.0", 100), false);
                _automation.Flow.Add(String.Format("{0}.0", 110), false);
                _automation.Flow.Add(String.Format("{0}.0", 130), false);
            }
            if (_automation.TestMode == TestModes.RandomCorrectAnswers)
            {
                _automation.Flow.Add(String.Format("{0}.0", 20), false);
                _automation.Flow.Add(String.Format("{0}.0", 30), false);
                _automation.Flow.Add(String.Format("{0}.0", 40), false);
                _automation.Flow.Add(String.Format("{0}.0", 50), false);
                _automation.Flow.Add(String.Format("{0}.0", 60), false);
                _automation.Flow.Add(String.Format("{0}.0", 70), false);
                _automation.Flow.Add(String.Format("{0}.0", 80), false);
                _automation.Flow.Add(String.Format("{0}.0", 90), false);
                _automation.Flow.Add(String.Format("{0}.0", 100), false);
                _automation.Flow.Add(String.Format("{0}.0", 110), false);
                _automation.Flow.Add(String.Format("{0}.0", 130), false);
                _automation.Flow.Add(String.Format("{0}.0", 120), false);
            }
        }

        /// <summary>
        /// Maps each of the four answer boxes to its "isCorrect" var. Each box must hold a bool
        /// under that key, because the cast to bool throws otherwise, and the calling state's catch
        /// logs the error.
        /// </summary>
        private Dictionary<IButtonSprite, bool> GetAnswers()
        {
            object isCorrect1;
            test_answerBox1.Vars.TryGetValue("isCorrect", out isCorrect1);
            var isCorrect1_ = (bool)isCorrect1;

            object isCorrect2;
            test_answerBox2.Vars.TryGetValue("isCorrect", out isCorrect2);
            var isCorrect2_ = (bool)isCorrect2;

            object isCorrect3;
            test_answerBox3.Vars.TryGetValue("isCorrect", out isCorrect3);
            var isCorrect3_ = (bool)isCorrect3;

            object isCorrect4;
            test_answerBox4.Vars.TryGetValue("isCorrect", out isCorrect4);
            var isCorrect4_ = (bool)isCorrect4;

            return new Dictionary<IButtonSprite, bool>()
            {
                {test_answerBox1, isCorrect1_},
                {test_answerBox2, isCorrect2_},
                {test_answerBox3, isCorrect3_},
                {test_answerBox4, isCorrect4_}
            };
        }

        /// <summary>
        /// Screen point of the target word: the center of the first rect GetTextRects returns,
        /// shifted by the sentence's ScreenX and ScreenY. An empty result makes rects[0] throw.
        /// </summary>
        private Point GetCorrectWord()
        {
            QuaviTix.Rect[] rects = test_sentenceText.GetTextRects(test_targetWord);
            _wordlocation = new Point(rects[0].Center.X + test_sentenceText.ScreenX, rects[0].Center.Y + test_sentenceText.ScreenY);
            return _wordlocation;
        }

        /// <summary>
        /// Returns the screen point of distractor number _distractorNum among the sentence words
        /// left after the target is removed, located the same way as in GetCorrectWord. Example:
        /// "Sun and rain made a rainbow today." with target "rainbow" gives [Sun, and, rain, made,
        /// a, today]; index 3 is "made" and index 2 is "rain".
        /// </summary>
        private Point GetIncorrectWords(int _distractorNum)
        {
            String text = test_sentenceText.GetTextMeshText(false);
            // Only commas and periods are stripped; any other mark stays part of its word.
            String text2 = text.Replace(",", "").Replace(".", "");
            // Adjacent separators give empty strings, which stay in the list and count toward the
            // index.
            String[] wordArray = text2.Split(new char[] { ' ', '\t', '\n' });
            _wordList = new List<string>();
            foreach (String word in wordArray)
            {
                {
                    _wordList.Add(word);
                }
            }
            // Remove drops only the first exact match of the target; a list shorter than
            // _distractorNum + 1 makes the indexing below throw.
            _wordList.Remove(test_targetWord);
            _wordList.RemoveAll(item => item == null);
            {
                QuaviTix.Rect[] rects = test_sentenceText.GetTextRects(_wordList[_distractorNum]);
                _wordlocation = new Point(rects[0].Center.X + test_sentenceText.ScreenX, rects[0].Center.Y + test_sentenceText.ScreenY);
                return _wordlocation;
            }
        }

        /// <summary>
        /// Presses the separator center and stores _end for the drag made in a later interaction.
        /// The drop x lies 80% across Characters entry i-1, where i is the first base word's length
        /// plus _number. Example: a first base word of length 4 with _CorrectPosition gives i = 4,
        /// so the drop lands 80% across entry 3; _IncorrectPosition1 moves it to entry 1.
        /// </summary>
        private void MoveSlider(int _number)
        {
            _start = new Point(test_divider.SeparatorLocation.X + test_divider.SeparatorWidth / 2, test_divider.SeparatorLocation.Y + (test_divider.SeparatorHeight / 2));
            // test_currentQuestionIndex selects the current question's data; an i of 0 or less, or
            // one past the end of Characters, makes Characters[i - 1] throw.
            int i = test_compoundWorldData.QuestionDatas[test_currentQuestionIndex].TargetBaseWord1.Length + _number;
            double x = test_divider.Characters[i - 1].Text.ScreenX + (test_divider.Characters[i - 1].Text.Width * 0.8);
            _end = new Point(x, test_divider.SeparatorLocation.Y + (test_divider.SeparatorHeight / 2));
            _automation.Controller.ClickOnPoint(_start);
        }
        #endregion
    }
}
