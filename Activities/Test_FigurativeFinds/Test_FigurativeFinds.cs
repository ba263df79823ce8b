/*
 * Drives the figurative-finds activity through its states automatically, so a run can be checked
 * without a person at the controls. Each state handler first lets the base activity run its own
 * logic for that state, then acts for the current interaction. Most of the actions press a click
 * on one call and release it on a later call into the same interaction, since each branch checks
 * IsProcessingClick first. Sentence and picture clicks shift by growing offsets after each
 * release, so a retry hits a different point. The flow keys registered at construction are checked
 * at interaction 0 of each state, and the final pass/fail is posted once, in state 7.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.FigurativeFinds;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_FigurativeFinds
{
    /// <summary>
    /// Test subclass of the activity, marked as runnable in DEMO, PLAY and SELECTION modes; its
    /// state methods carry the same State numbers as the base activity's steps.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.DEMO)]
    [AutomationMode(TestModes.PLAY)]
    [AutomationMode(TestModes.SELECTION)]
    public class Test_FigurativeFinds : FigurativeFinds.FigurativeFinds
    {
        #region Static Fields

        /// <summary>
        /// Milliseconds a press on the passage or a picture piece may stay down before it is
        /// released anyway, even when the screen has not reacted.
        /// </summary>
        private const int WaitTimeBeforeAction = 1000;

        #endregion

        #region Private Fields

        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Starts at -1 so no interaction branch matches until a state handler copies
        /// StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        private bool _debug;
        /// <summary>
        /// Overall test result, passed to VerifyFlowAtEnd and then posted in state 7.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set once the final result is posted, so it is sent a single time and later calls go on
        /// to AutomationLetsGo.
        /// </summary>
        private bool _posted;

        /// <summary>
        /// Wrong meaning chosen in state 3, kept so the debug log can print its text.
        /// </summary>
        private IText _incorrectMeaning;
        private string _incorrectSentence;

        /// <summary>
        /// Set when the state 5 retry clicks the correct sentence; cleared on release so that
        /// branch can click again.
        /// </summary>
        private bool _sentenceSelected;
        private bool _meaningSelected;
        /// <summary>
        /// Keeps the DEMO read-aloud button to one press per passage; reset at state 1 interaction
        /// 2.
        /// </summary>
        private bool _passageRead;

        /// <summary>
        /// Guards state 6 against pressing the picture piece again before the earlier press is
        /// released.
        /// </summary>
        private bool _picSelected;
        /// <summary>
        /// Number of picture pieces at state 6 entry; a smaller live count means the click removed
        /// a piece.
        /// </summary>
        private int _picCount;

        /// <summary>
        /// Wrong sentences already picked during this passage, so each wrong try in state 2 uses a
        /// new one; cleared at state 1 interaction 0.
        /// </summary>
        private readonly List<string> _selectedChoices = new List<string>();

        /// <summary>
        /// Screen position of the start of the target sentence, before any offset is applied.
        /// </summary>
        private Point _clickPoint;
        private Point _pointToClick;
        /// <summary>
        /// Offsets added to the sentence or picture click; ResetOffsets sets them and each release
        /// increases them.
        /// </summary>
        private int _xOffset;
        private int _yOffset;

        /// <summary>
        /// Number of arrow clicks made in state 7; two right then two left, four in all.
        /// </summary>
        private int _arrowPressedCount;
        private bool _pressingArrowsCompleted;

        /// <summary>
        /// Passage text taken at state 2 interaction 0 and reused in state 5 to locate sentences,
        /// so state 5 relies on state 2 having run first.
        /// </summary>
        private IText _sentenceObject;
        /// <summary>
        /// Time of the latest sentence or picture click, measured against WaitTimeBeforeAction.
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// Script from the automation, copied at state 1 interaction 0 only when the test type
        /// lacks the Sequence flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        #endregion

        #region Constructor

        /// <summary>
        /// Keeps the automation services, registers this activity with the automation, and then
        /// builds the expected flow.
        /// </summary>
        public Test_FigurativeFinds(ActivityDependencies dependencies,
            ISelectableTextFactory paragraphTextFactory,
            IProgressDotsFactory progressDotsFactory,
            IAutomation automation,
            IAutomationDetector automationDetector,
            IDateTime dateTime)
            : base(dependencies, paragraphTextFactory, progressDotsFactory)
        {
            _automation = automation;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            // Registers this activity with the automation before SetFlow, which reads
            // _automation.TestMode to choose its flow keys.
            _automation.SetupAutomation(this);

            _dateTime = dateTime;

            // Must run after _automation is assigned, as SetFlow adds its keys to
            // _automation.Flow.
            SetFlow();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Intro state: base intro logic runs, then interaction 0 checks the flow and loads the
        /// script, interaction 2 prepares the passage, interaction 9 plays the read-aloud in DEMO
        /// and interaction 11 presses the check mark.
        /// </summary>
        [State(1)] // Intro State 1
        public void IntroState1()
        {
            // When the automation says the run should end, the activity moves on at once and none
            // of this state's logic runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                // The inner catch logs failures of the base activity step as activity errors, so
                // the automation branch below still runs; the outer catch logs failures of the
                // automation logic itself.
                try
                {
                    Intro_State1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is kept only when the test type's Sequence bit is clear; the
                        // mask test passes for any TestType value whose Sequence bit is not set.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");

                        // Starting a passage forgets the wrong sentences used before, so
                        // SelectIncorrectSentence can pick them again.
                        _selectedChoices.Clear();
                        break;

                    case 2: // Passage Position
                        ResetOffsets();
                        _passageRead = false;
                        // Without the GUI the passage background is given a fixed 800 by 390 size.
                        if (!_automationDetector.IsGUIMode)
                        {
                            test_passageBackground.Height = 390;
                            test_passageBackground.Width = 800;
                        }
                        break;

                    case 9:
                        // A press still held from an earlier call is released first; a new click
                        // is made only when no click is in progress.
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);
                        else
                        {
                            // Only in DEMO, and only once per passage, is the read-to-me button
                            // pressed while it is enabled.
                            if (!_passageRead && test_readToMe.IsEnabled && _automation.TestMode == TestModes.DEMO)
                            {
                                _automation.Controller.ClickOnSprite(test_readToMe);
                                _passageRead = true;
                            }
                        }
                        break;
                    case 11:
                        // Releases any held press, otherwise presses the check mark to go on.
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_check);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Sentence-finding state: interaction 0 resets per-passage selection state and captures
        /// the passage text; interaction 3 clicks a sentence chosen by test mode, releases it, then
        /// presses the check mark.
        /// </summary>
        [State(2)] // Find the Sentence State 2
        public void FindSentenceState2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                try
                {
                    Sentence_State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _sentenceSelected = false;
                        ResetOffsets();
                        // Captured here and reused by state 5, which has no setup of its own for
                        // it.
                        _sentenceObject = test_thePassage.TextObject;
                        break;

                    case 3:
                        var downChoice = "";
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // The press is released as soon as the check mark becomes enabled,
                            // showing the sentence was taken, or once more than 1000 ms have
                            // passed since the click.
                            if (test_check.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                if (_debug)
                                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Release Mouse Button");

                                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);

                                // Each release moves the next attempt by (5,5) in GUI mode or
                                // (1,1) otherwise; starting from ResetOffsets' (1,15), the second
                                // GUI try lands at +6,+20 from the sentence start.
                                if(_automationDetector.IsGUIMode)
                                {
                                    _xOffset += 5;
                                    _yOffset+= 5;
                                }
                                else
                                {
                                    _xOffset++;
                                    _yOffset++;
                                }
                            }
                        }
                        else
                        {
                            // A new sentence click is made only while the check mark is still
                            // disabled and the passage accepts input; once the check mark is
                            // enabled it is pressed instead.
                            if (!test_check.IsEnabled && test_thePassage.IsEnabled)
                            {
                                switch (_automation.TestMode)
                                {
                                    case TestModes.DEMO:
                                        _clickPoint = GetSentencePointToClick(_sentenceObject, test_correctSentence);

                                        if (_debug)
                                            _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the CORRECT sentence: {0}", test_correctSentence));
                                        break;

                                    case TestModes.PLAY:
                                        // PLAY always picks a wrong sentence not used yet in this
                                        // passage, taken from the current pass's choices.
                                        _incorrectSentence = SelectIncorrectSentence(test_leData[test_timeThru].Choices);

                                        if (_debug)
                                            _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the INCORRECT sentence: {0}", _incorrectSentence));

                                        _clickPoint = GetSentencePointToClick(_sentenceObject, _incorrectSentence);
                                        break;

                                    case TestModes.SCRIPTED:
                                        // SCRIPTED mode asks the script, keyed by the pass number,
                                        // whether to answer correctly; otherwise a new wrong
                                        // sentence is used.
                                        if (_automation.GetAnswer(test_timeThru.ToString()))
                                        {
                                            _clickPoint = GetSentencePointToClick(_sentenceObject, test_correctSentence);
                                        }
                                        else
                                        {
                                            _incorrectSentence = SelectIncorrectSentence(test_leData[test_timeThru].Choices);
                                            _clickPoint = GetSentencePointToClick(_sentenceObject, _incorrectSentence);
                                        }
                                        break;

                                    case TestModes.SELECTION:
                                        // SELECTION answers wrong on the first try of a pass (no
                                        // wrong answers yet) and correctly after that.
                                        downChoice = test_correctSentence;
                                        if (test_timesIncorrect < 1)
                                        {
                                            downChoice = SelectIncorrectSentence(test_leData[test_timeThru].Choices);
                                        }

                                        _clickPoint = GetSentencePointToClick(_sentenceObject, downChoice);
                                        break;

                                    // TEST mode picks no sentence, so _clickPoint keeps its
                                    // earlier value.
                                    case TestModes.TEST:
                                        break;
                                }

                                if (_debug)
                                    _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Click Point: ({0},{1})", Math.Round(_clickPoint.X, 2), Math.Round(_clickPoint.Y, 2)));

                                // The offset keeps a retry from hitting the same pixel; with
                                // offsets (1,1) and a sentence start at (100,200) the click goes
                                // to (101,201).
                                _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);

                                if (_debug)
                                    _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Point to Click: ({0},{1})", Math.Round(_pointToClick.X, 2), Math.Round(_pointToClick.Y, 2)));

                                _automation.Controller.ClickOnPoint(_pointToClick);
                                // Starts the release timer checked against WaitTimeBeforeAction on
                                // the next call.
                                _startTime = _dateTime.Now;
                            }
                            else if (test_check.IsEnabled)
                            {
                                if (_debug)
                                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Click on CHECK MARK");

                                _automation.Controller.ClickOnSprite(test_check);
                            }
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
        /// Meaning state: interaction 0 clears the selection flag; interaction 5 clicks one meaning
        /// according to test mode, then presses the check mark once a meaning is selected.
        /// </summary>
        [State(3)] // Select the Meaning State 3
        public void SelectMeaningState3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                try
                {
                    Meaning_State3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _meaningSelected = false;
                        break;

                    case 5:
                        // A held press is released before anything else; the next call then either
                        // picks a meaning or, once one is chosen, presses the check mark.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);
                        }
                        else
                        {
                            if (!_meaningSelected)
                            {
                                switch (_automation.TestMode)
                                {
                                    case TestModes.PLAY:
                                        // Get the next incorrect answer
                                        _incorrectMeaning = GetNextIncorrectAnswer();
                                        // The extra arguments are passed unchanged to the
                                        // controller's ClickOnSprite overload.
                                        _automation.Controller.ClickOnSprite(_incorrectMeaning, true, 0, 0, 0, 10, null);

                                        if (_debug)
                                            _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the INCORRECT meaning: {0}", _incorrectMeaning.GetText()));

                                        _meaningSelected = true;
                                        break;

                                    case TestModes.DEMO:
                                        // Clicks every meaning whose text equals the correct
                                        // meaning; with one match this is one click.
                                        foreach (var meaning in test_theMeanings.Where(meaning => meaning.GetText().Equals(test_correctMeaning)))
                                        {
                                            // Even passes click the meaning sprite itself, odd
                                            // passes its first child, e.g. pass 0 hits the sprite
                                            // and pass 1 the child.
                                            if ((test_timeThru % 2) == 0)
                                                _automation.Controller.ClickOnSprite(meaning);
                                            else
                                                _automation.Controller.ClickOnSprite(meaning.Children[0]);

                                            if (_debug)
                                                _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the CORRECT meaning: {0}", test_correctMeaning));

                                            _meaningSelected = true;
                                        }
                                        break;

                                    case TestModes.SCRIPTED:
                                        // The script answer for this pass decides between the
                                        // correct meaning and the first enabled wrong one.
                                        if (_automation.GetAnswer(test_timeThru.ToString()))
                                        {
                                            foreach (var meaning in test_theMeanings.Where(meaning => meaning.GetText().Equals(test_correctMeaning)))
                                            {
                                                _automation.Controller.ClickOnSprite(meaning);
                                                _meaningSelected = true;
                                            }
                                        }
                                        else
                                        {
                                            _incorrectMeaning = GetNextIncorrectAnswer();
                                            _automation.Controller.ClickOnSprite(_incorrectMeaning);
                                            _meaningSelected = true;
                                        }
                                        break;

                                    case TestModes.SELECTION:
                                        // As with sentences, SELECTION answers wrong while no
                                        // wrong answer has been given this pass, then correctly.
                                        if (test_timesIncorrect < 1)
                                        {
                                            _incorrectMeaning = GetNextIncorrectAnswer();
                                            _automation.Controller.ClickOnSprite(_incorrectMeaning);
                                            _meaningSelected = true;
                                        }
                                        else
                                        {
                                            foreach (var meaning in test_theMeanings.Where(meaning => meaning.GetText().Equals(test_correctMeaning)))
                                            {
                                                _automation.Controller.ClickOnSprite(meaning);
                                                _meaningSelected = true;
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // After a meaning is chosen, the check mark is pressed only once
                                // it is enabled.
                                if (test_check.IsEnabled)
                                    _automation.Controller.ClickOnSprite(test_check);
                            }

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
        /// Runs the base correct-answer step through EmptyAutomationState, passing the current
        /// state and interaction; no clicks are made here.
        /// </summary>
        [State(4)] // Correct State 4
        public void CorrectState4()
        {
            _automation.EmptyAutomationState(() => Correct_State4(), StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Wrong-answer state: interaction 0 resets offsets and selection flags; interaction 3
        /// retries, correcting the sentence or the meaning only once more than one wrong answer has
        /// been given, then presses the check mark.
        /// </summary>
        [State(5)] // Incorrect State 5
        public void IncorrectState5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                try
                {
                    Incorrect_State5();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _sentenceSelected = false;
                        _meaningSelected = false;
                        break;

                    case 3:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // Same release rule as state 2: check mark enabled, or more than 1000
                            // ms since the click.
                            if (test_check.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                if (_debug)
                                    _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Release Mouse Button");

                                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);
                                // Clearing the flag lets the sentence be clicked again at the next
                                // offset if the first click did not take.
                                _sentenceSelected = false;

                                // In GUI mode each release moves x by 5 but y only by 1, unlike
                                // state 2's (5,5); from (1,15) the second try is at +6,+16.
                                if (_automationDetector.IsGUIMode)
                                {
                                    _xOffset += 5;
                                    _yOffset++;
                                }
                                else
                                {
                                    _xOffset++;
                                    _yOffset++;
                                }
                            }
                        }
                        else
                        {
                            // The base activity's test_selectingSentence tells whether the retry
                            // is on the sentence or on the meaning.
                            if (test_selectingSentence)
                            {
                                if (!_sentenceSelected)
                                {
                                    // Correct sentence is clicked only when test_timesIncorrect is
                                    // above 1; at 0 or 1 nothing is clicked here.
                                    if (test_timesIncorrect > 1)
                                    {
                                        // Uses the passage text captured in state 2.
                                        _clickPoint = GetSentencePointToClick(_sentenceObject, test_correctSentence);

                                        if (_debug)
                                            _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the CORRECT sentence: {0}", test_correctSentence));

                                        _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);

                                        _automation.Controller.ClickOnPoint(_pointToClick);
                                        _startTime = _dateTime.Now;
                                        _sentenceSelected = true;
                                    }
                                }
                            }
                            else
                            {
                                // With the meaning not yet chosen and more than one wrong answer,
                                // the correct meaning is clicked; in any other case only the check
                                // mark may be pressed, once enabled.
                                if (!_meaningSelected && test_timesIncorrect > 1)
                                {
                                    foreach (var meaning in test_theMeanings.Where(meaning => meaning.GetText().Equals(test_correctMeaning)))
                                    {
                                        _automation.Controller.ClickOnSprite(meaning);
                                        _logger.Info(string.Format("@@@@@@@@ INFO @@@@@@@@ - Selecting the CORRECT meaning: {0}", meaning.GetText()));
                                        _meaningSelected = true;
                                    }
                                }
                                else
                                {
                                    if (test_check.IsEnabled)
                                    {
                                        if(_debug)
                                            _logger.Info("@@@@@@@@ INFO @@@@@@@@ - Click on CHECK MARK");

                                        _automation.Controller.ClickOnSprite(test_check);
                                    }
                                }
                            }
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
        /// Picture-reveal state: interaction 0 records the piece count and resets offsets;
        /// interaction 3 clicks the first remaining piece and releases once a piece has gone or
        /// time runs out.
        /// </summary>
        [State(6)] // Reveal Pic State 6
        public void RevealPicState6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                try
                {
                    Reveal_State6();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _picSelected = false;
                        // Baseline for spotting a removed piece on later calls.
                        _picCount = test_picPieces.Count;

                        if (!_automationDetector.IsGUIMode)
                        {
                            // Without the GUI the first piece is moved to (10,10).
                            test_picPieces[0].X = 10;
                            test_picPieces[0].Y = 10;
                        }
                        break;

                    case 3:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            // Released when the piece count drops below the count taken at entry,
                            // meaning the click removed a piece, or after more than 1000 ms.
                            if (test_picPieces.Count < _picCount || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);

                                // Each release moves the next click by 10 in GUI mode or by 2
                                // otherwise, e.g. non-GUI (1,1) becomes (3,3).
                                if (_automationDetector.IsGUIMode)
                                {
                                    _xOffset += 10;
                                    _yOffset += 10;
                                }
                                else
                                {
                                    _xOffset+= 2;
                                    _yOffset+= 2;
                                }

                                _picSelected = false;
                                
                            }
                        }
                        else
                        {
                            // The first piece in the list is the target each time; a new click
                            // waits until the earlier one is released and that piece accepts
                            // clicks.
                            if (test_picPieces[0].IsClickable && !_picSelected)
                            {
                                // Offsets are passed to the controller here instead of being added
                                // to a point as in the sentence states.
                                _automation.Controller.ClickOnSprite(test_picPieces[0], true, 0, _xOffset, _yOffset);
                                _picSelected = true;
                                _startTime = _dateTime.Now;
                            }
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
        /// Finish state: interaction 4 arms the arrow sequence unless passages are individualized;
        /// interaction 5 presses the arrows, then posts the final result once, then lets the
        /// automation move on.
        /// </summary>
        [State(7)] // Scrolling State 7
        public void FinishState7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                #region Try Automation Logic in State

                try
                {
                    Fin_State7();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // With individualized passages the arrow presses are skipped by marking
                        // them already done.
                        if (!test_individualizedPassages)
                        {
                            _arrowPressedCount = 0;
                            _pressingArrowsCompleted = false;
                        }
                        else
                            _pressingArrowsCompleted = true;
                        break;

                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                            _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton);
                        else
                        {
                            if (!_pressingArrowsCompleted)
                            {
                                // Counts 0 and 1 press the right arrow and counts 2 and 3 the left
                                // arrow, so the passage is scrolled forward twice and back twice.
                                if (_arrowPressedCount < 2)
                                {
                                    _automation.Controller.ClickOnSprite(test_rightArrow);
                                    _arrowPressedCount++;
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(test_leftArrow);
                                    _arrowPressedCount++;
                                }

                                // After the fourth press the sequence is complete and the next
                                // call posts the result.
                                if (_arrowPressedCount >= 4)
                                {
                                    _pressingArrowsCompleted = true;
                                }
                            }
                            else if (!_posted && _pressingArrowsCompleted)
                            {
                                // The flow check at the end can turn the result false; what it
                                // returns is what gets posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _posted = true;
                                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                _automation.PostFinalResult(_passed);
                            }
                            else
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
        /// Runs the base listen-passage step through EmptyAutomationState with no automation
        /// actions; its flow key is registered only in DEMO.
        /// </summary>
        [State(8)] // Listen Passage State 8
        public void ReadPassageState8()
        {
            _automation.EmptyAutomationState(() => Read_State8(), StateManager.State, StateManager.Interaction);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Reward screen handler; it runs the base reward logic under the same error handling as
        /// the other states and, at interaction 43, lets the automation continue.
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

                #region Try Automation Logic in State

                try
                {
                    // Calls the base class's version explicitly so the base reward logic still
                    // runs.
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion

                switch (_currentInteraction)
                {
                    case 43: // RewardScreenState -- TestMode Continue
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Returns the first choice that is not the correct sentence and was not picked before,
        /// recording it in _selectedChoices; when every other choice is used it returns
        /// string.Empty.
        /// </summary>
        private string SelectIncorrectSentence(IEnumerable<string> sentenceChoices)
        {
            var output = string.Empty;

            foreach (var choice in sentenceChoices)
            {
                if (!choice.Equals(test_correctSentence) && !HasSentenceAlreadyBeenSelected(choice))
                {
                    _selectedChoices.Add(choice);
                    output = choice;
                    break;
                }
            }

            return output;
        }

        /// <summary>
        /// Exact string comparison against the wrong sentences already used in this passage.
        /// </summary>
        private bool HasSentenceAlreadyBeenSelected(string choice)
        {
            return _selectedChoices.Any(sentence => sentence.Equals(choice));
        }

        /// <summary>
        /// Finds where the choice starts in the passage text and turns that character position into
        /// a location, offset by the passage's own location to give a screen point.
        /// </summary>
        private Point GetSentencePointToClick(IText sentenceObject, string choice)
        {
            return sentenceObject.ConvertPositionToLocation(sentenceObject.GetText().IndexOf(choice)) + test_thePassage.Location;
        }

        /// <summary>
        /// Scans the meanings in order and returns the first that is enabled and not the correct
        /// meaning; returns null when there is none.
        /// </summary>
        private IText GetNextIncorrectAnswer()
        {
            IText output = null;

            for (var i = 0; i < test_theMeanings.Length; i++)
            {
                // The IsEnabled test skips meanings that cannot be clicked.
                if (test_theMeanings[i].GetText() != test_correctMeaning && test_theMeanings[i].IsEnabled)
                {
                    output = test_theMeanings[i];
                    break;
                }
            }

            return output;
        }

        /// <summary>
        /// Starting offsets for sentence and picture clicks: (1,15) in GUI mode, (1,1) otherwise.
        /// </summary>
        private void ResetOffsets()
        {
            if(_automationDetector.IsGUIMode)
            {
                _xOffset = 1;
                _yOffset = 15;
            }
            else
            {
                _xOffset = 1;
                _yOffset = 1;
            }
        }

        /// <summary>
        /// Registers the states expected to be entered as "state.0" keys, all false, which line up
        /// with the VerifyFlow calls at interaction 0 of each state.
        /// </summary>
        private void SetFlow()
        {
            // States 1, 2, 3, 4, 6 and 7 are expected in every mode.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);

            // DEMO adds the listen state 8, the answering modes add the wrong-answer state 5, and
            // TEST adds neither.
            switch (_automation.TestMode)
            {
                case TestModes.DEMO:
                    _automation.Flow.Add(string.Format("{0}.0", 8), false);
                    break;
                case TestModes.PLAY:
                case TestModes.SCRIPTED:
                case TestModes.SELECTION:
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    break;
                case TestModes.TEST:
                    // Do Nothing
                    break;
            }
        }

        #endregion
    }
}
