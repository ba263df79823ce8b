/*
 * Automates the figurative-language activity by subclassing it and adding, for each screen, a
 * method tagged with that screen's state number. Each method first runs the inherited screen
 * logic. It then acts on the current interaction by clicking sprites, clicking computed points
 * inside sentence text, or dragging options onto blanks. Positive and Negative modes choose right
 * or wrong answers, so different feedback states are reached. The constructor builds a list of
 * expected state keys with SetFlow; the full state methods report themselves through VerifyFlow at
 * interaction 0, and EndState1000 posts the final result. Offsets, the press timestamp, the drag
 * step and the selection flags carry progress between calls and are reset at interaction 0 of the
 * states that use them.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.FigurativelySpeaking;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using ISelectableText = Imagine.Interface.Components.ISelectableText;

namespace Imagine.Activities.Test_FigurativelySpeaking
{
    /// <summary>
    /// The class is declared for the Positive and Negative test modes. The answer-choosing branches
    /// below switch on _automation.TestMode with one case for each of exactly these two values, so
    /// the same screen is driven toward correct answers in one run and wrong answers in the other.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Positive)]
    [AutomationMode(TestModes.Negative)]
    public class Test_FigurativelySpeaking : FigurativelySpeaking.FigurativelySpeaking
    {
        /// <summary>
        /// Copy of StateManager.Interaction taken at the start of each full state method, before
        /// the inherited screen method runs. The switch statements test this copy, so they act on
        /// the interaction that was current when the call began, even if the screen method moves it
        /// on. The value is -1 only until the first such method executes.
        /// </summary>
        private int _currentInteraction = -1;

        #region Private Fields
        /// <summary>
        /// Starting horizontal nudge added to a computed character position before clicking;
        /// ResetOffsets copies it back into _xOffset.
        /// </summary>
        private const int XOffset = 1;
        /// <summary>
        /// Starting vertical nudge. With XOffset, the first click lands at (x + 1, y + 15) from the
        /// character position. Each release inside a text-click state adds 2 to both live offsets,
        /// so a second attempt goes to (x + 3, y + 17) and a third to (x + 5, y + 19).
        /// </summary>
        private const int YOffset = 15;
        /// <summary>
        /// Milliseconds a press may stay down in the text-click states before it is released
        /// without the awaited change. It is compared with the time elapsed since _startTime: a
        /// press at time t checked at t + 2001 ms is released, while one checked at t + 2000 ms is
        /// not, because the test is strictly greater.
        /// </summary>
        private const int WaitTimeBeforeAction = 2000;
        /// <summary>
        /// Automation service injected through the constructor. It supplies the mouse controller,
        /// the test mode and type, the flow list and script, and the State counter that
        /// DragAnOptionToSentence advances after each finished drag.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Consulted only in WhichSentenceIsSimile1State170, to move the scroll graphic when the
        /// run is not in GUI mode.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Taken from the activity dependencies rather than injected separately; it writes the
        /// script debug lines in the splash state and the final result line in EndState1000.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Overall result, starting true. EndState1000 hands it to VerifyFlowAtEnd and keeps the
        /// returned value as the result it logs and posts.
        /// </summary>
        private bool _passed = true;
        private bool _debug;
        /// <summary>
        /// Set once the final result has been posted, so later calls at interaction 1 of
        /// EndState1000 call AutomationLetsGo instead of posting a second time.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Live horizontal offset for text clicks. It grows by 2 after each release and is restored
        /// by ResetOffsets at interaction 0 of every state that clicks inside sentence text.
        /// </summary>
        private int _xOffset;
        /// <summary>
        /// Vertical counterpart of _xOffset, changed together with it so both axes move by the same
        /// step.
        /// </summary>
        private int _yOffset;
        /// <summary>
        /// Text object of the passage currently being clicked. GetSentencePointToClick reads its
        /// full text and converts a character index into a position. Most text-click states set it
        /// at interaction 0; SimileSecondHalfIncorrect2State183 does not, so it relies on the value
        /// left by an earlier state.
        /// </summary>
        private IText _sentenceObject;
        /// <summary>
        /// Character position returned by GetSentencePointToClick, before the live offsets are
        /// applied.
        /// </summary>
        private Point _clickPoint;
        /// <summary>
        /// Point actually clicked: _clickPoint shifted by _xOffset and _yOffset.
        /// </summary>
        private Point _pointToClick;
        /// <summary>
        /// Time of the latest text-click press, read from _dateTime. The next calls subtract it
        /// from the current time to apply the WaitTimeBeforeAction timeout.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Clock abstraction injected in the constructor. All press timing reads Now from it, so
        /// elapsed times come from this source rather than from the system clock directly.
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Copy of _automation.Script, made in the splash state only when a script exists and the
        /// Sequence flag is absent from the test type.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Phase of the drag in progress: 0 means the drop point still has to be found; 1 means
        /// pressing on the option and then walking to the drop point.
        /// </summary>
        private int _dragOptionStep;
        /// <summary>
        /// Centre of the drop sprite, computed in drag step 0 and used as the target of every walk
        /// in step 1.
        /// </summary>
        private Point _endPoint;
        /// <summary>
        /// True from the press on a drag option until its release. The single-click metaphor and
        /// quiz states also use it as a one-shot guard, so every state that depends on it clears it
        /// at interaction 0.
        /// </summary>
        private bool _mousePressed;
        /// <summary>
        /// Cleared at interaction 0 of the drag states and after each finished drag.
        /// DragAnOptionToSentence presses on an option only while both this flag and _mousePressed
        /// are false.
        /// </summary>
        private bool _walkComplete;
        /// <summary>
        /// Current pointer position during a drag. It starts at the point returned by the press on
        /// the option and is passed by ref to WalkToPoint, which can move it toward _endPoint from
        /// one call to the next.
        /// </summary>
        private Point _beginPoint;
        /// <summary>
        /// Picture-choice progress: set right after the left picture is clicked, so the next call
        /// with no press held clicks the right picture instead.
        /// </summary>
        private bool _leftChoiceSelected;
        /// <summary>
        /// Set right after the right picture is clicked. Once both choice flags are true, each call
        /// with no press held clicks the check button.
        /// </summary>
        private bool _rightChoiceSelected;
        /// <summary>
        /// Sentence substring that is located and clicked in Positive mode, and as the final answer
        /// in the second retry states.
        /// </summary>
        private string _correctSelection;
        /// <summary>
        /// Sentence substring clicked as a wrong answer: by Negative mode in the second-half
        /// states, and by both modes in the first retry states.
        /// </summary>
        private string _incorrectSelection;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies"></param>
        /// <param name="paragraphTextFactory">Selectable text factory</param>
        /// <param name="audioSyncHighlighterFactory"></param>
        /// <param name="automation"></param>
        /// <param name="automationDetector"></param>
        /// <param name="dateTime"></param>
        public Test_FigurativelySpeaking(ActivityDependencies dependencies,
                                         ISelectableTextFactory paragraphTextFactory,
                                         IAudioSyncHighlighterFactory audioSyncHighlighterFactory,
                                         IAutomation automation,
                                         IAutomationDetector automationDetector,
                                         IDateTime dateTime)
            : base(dependencies, paragraphTextFactory, audioSyncHighlighterFactory)
        {
            // Stored first, because SetupAutomation, the State reset and SetFlow below all go
            // through this field.
            _automation = automation;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            // Hands this activity to the automation service before the drag counter is zeroed and
            // the expected flow is built on the same service.
            _automation.SetupAutomation(this, true);

            // _automation.State is the drag sequence counter, separate from StateManager.State.
            // Starting it at 0 makes the first drag in a drag state take case 0; the drag states
            // also reset it at their interaction 0.
            _automation.State = 0;

            // The live offsets start at the constants. ResetOffsets repeats this at the start of
            // each text-click state so earlier misses do not carry over.
            _xOffset = XOffset;
            _yOffset = YOffset;

            _dateTime = dateTime;

            // Built last, because it reads _automation.TestMode and test_startPoint. With a start
            // point outside 1 to 5, only the splash and end states are expected.
            SetFlow();
        }
        #endregion

        #region Test Methods

        /// <summary>
        /// Splash screen.
        /// </summary>
        [State(1)]
        public void SplashScreenState1()
        {
            // When CheckToEndActivity returns true, LetsGo is called and this call does nothing
            // else. Every full state method starts with this check, before the interaction is even
            // read.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Copied before SplashScreen runs, so the switch below sees the interaction from
                // the start of this call.
                _currentInteraction = StateManager.Interaction;
                // The inherited screen logic has its own try block. Its exceptions are logged as
                // activity errors and the automation switch still runs; exceptions from the switch
                // reach the outer catch and are logged as automation errors.
                try
                {
                    SplashScreen();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // At interaction 0 the state reports its state number and interaction to
                        // VerifyFlow. These are the same pairs that SetFlow encodes as "state.0"
                        // keys.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The bit test is true when the Sequence flag is absent. If TestType held
                        // only Sequence, TestType & Sequence would equal Sequence, the condition
                        // would fail, and the script would not be copied even when it is non-null.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                break;

                }
            }
            catch (Exception e)
            {
                // Catches failures in this state's automation code, including VerifyFlow and the
                // script copy, and logs them with the current state and interaction; the method
                // then returns normally.
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Intro for Similes Part 1.
        /// </summary>
        [State(100)]
        public void IntroSimileState100()
        {
                // Screens without automated input hand the inherited screen method, wrapped in a
                // lambda, to EmptyAutomationState together with the current state and interaction,
                // instead of using the check, copy and switch pattern. SetFlow expects this screen
                // for start point 1.
                _automation.EmptyAutomationState(() => IntroSimile(), StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Explaining similes using example that Mary is meek as a lamb.
        /// </summary>
        [State(120)]
        public void SimileExampleState120()
        {
            // Same entry check as the splash state: the activity can be ended before any screen
            // logic or clicking happens.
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
                    SimileExample();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Offsets go back to (1, 15) so misses in an earlier text-click state do
                        // not shift the first click here.
                        ResetOffsets();
                        // Caches the passage's text object. GetSentencePointToClick needs this
                        // object for character positions and the selectable passage itself for its
                        // screen location.
                        _sentenceObject = test_maryHadALambText.TextObject;
                        break;
                    case 10:
                        // A press from an earlier call is still held. It is released once the
                        // passage is no longer enabled, or once more than WaitTimeBeforeAction ms
                        // have passed since the press. Either way both offsets grow by 2, so a
                        // further attempt lands slightly lower and further right.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_maryHadALambText.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (test_maryHadALambText.IsEnabled)
                        {
                            // With no press held and the passage enabled, the target is recomputed
                            // from the text on every attempt and then offset. For example, a
                            // character position of (200, 300) with the first offsets gives a
                            // click at (201, 315); after one release it gives (203, 317).
                            _clickPoint = GetSentencePointToClick(test_maryHadALambText, _sentenceObject, "white");
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            // Starts the timeout that the next calls measure before forcing a
                            // release.
                            _startTime = _dateTime.Now;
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
        /// click "check" with the Mouse.
        /// </summary>
        [State(121)]
        public void SelectedSimileExampleState121()
        {
                // No automated input on this screen; SetFlow expects it for start point 1 in both
                // modes.
                _automation.EmptyAutomationState(() => SelectedSimileExample(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Explaining the sentence.
        /// </summary>
        [State(130)]
        public void SimileLikeAsState130()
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
                    // Runs the inherited screen before the switch, and inside its own try, so a
                    // screen failure is logged and the click logic still runs.
                    SimileLikeAs();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _sentenceObject = test_simileSelectText.TextObject;
                        ResetOffsets();
                        break;
                    // Same press, timeout and release cycle as SimileExampleState120, here at
                    // interaction 4 on the simile selection passage.
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_simileSelectText.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (test_simileSelectText.IsEnabled)
                        {
                            // Targets the middle of the first case-sensitive occurrence of
                            // "simile" in the passage text, as found by IndexOf.
                            _clickPoint = GetSentencePointToClick(test_simileSelectText, _sentenceObject, "simile");
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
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
        /// Recap - simile "like".
        /// </summary>
        [State(140)]
        public void SimileWhatWordState140()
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
                    // Inherited screen logic for the what-word question, isolated so its errors
                    // are logged separately from click failures.
                    SimileWhatWord();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _sentenceObject = test_selectWhatWordText.TextObject;
                        ResetOffsets();
                        break;
                    // The click cycle runs at interaction 5. Which word is aimed at depends on the
                    // mode.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_selectWhatWordText.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (test_selectWhatWordText.IsEnabled)
                        {
                            // Positive mode aims at the first "like" in the sentence and Negative
                            // mode at the first "was". IndexOf matches substrings, so the earliest
                            // place those letters appear is used, even if it lies inside a longer
                            // word.
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _clickPoint = GetSentencePointToClick(test_selectWhatWordText, _sentenceObject, "like");
                                    break;
                                case TestModes.Negative:
                                    _clickPoint = GetSentencePointToClick(test_selectWhatWordText, _sentenceObject, "was");
                                    break;
                            }

                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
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
        /// Master announces the correct word is "like"
        /// click "next" to continue.
        /// </summary>
        [State(141)]
        public void SimileWhatWordCorrectState141()
        {
                // Feedback screen with no automated input. SetFlow lists 141 only when TestMode is
                // Positive, the mode in which state 140 clicks "like".
                _automation.EmptyAutomationState(() => SimileWhatWordCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// or 'uh Oh, let's try one more time... "is" or "was"
        /// </summary>
        [State(142)]
        public void SimileWhatWordIncorrectState142()
        {
                // SetFlow lists 142 only for Negative mode, the mode in which state 140 clicks
                // "was".
                _automation.EmptyAutomationState(() => SimileWhatWordIncorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Explanation of the other example Paula is as cross as a bull.
        /// </summary>
        [State(150)]
        public void LikeMirrorState150()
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
                    // Inherited screen logic for the mirror sentence; the drag automation runs
                    // afterwards at interaction 4.
                    LikeMirror();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets all drag progress: no press held, drag step 0, and the sequence
                        // counter _automation.State back to 0, so the first drag in the list below
                        // runs first.
                        _mousePressed = false;
                        _walkComplete = false;
                        _automation.State = 0;
                        _dragOptionStep = 0;
                        break;
                    case 4:
                        // _automation.State counts finished drags, because DragAnOptionToSentence
                        // increments it after each release. Positive mode makes three drags, one
                        // option per blank. Negative mode first drops options two and four on
                        // blank one, then makes the same three drags as Positive, five in all.
                        // Once the counter passes the last case, nothing more is dragged.
                        switch (_automation.TestMode)
                        {
                            case TestModes.Positive:
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOptionOneText, test_blankSpaceOne);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOptionThreeText, test_blankSpaceTwo);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOptionFiveText, test_blankSpaceThree);
                                        break;
                                }
                                break;
                            case TestModes.Negative:
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOptionTwoText, test_blankSpaceOne);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOptionFourText, test_blankSpaceOne);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOptionOneText, test_blankSpaceOne);
                                        break;
                                    case 3:
                                        DragAnOptionToSentence(test_dragOptionThreeText, test_blankSpaceTwo);
                                        break;
                                    case 4:
                                        DragAnOptionToSentence(test_dragOptionFiveText, test_blankSpaceThree);
                                        break;
                                }
                                break;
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
        /// Click play audio button under Master Teaches. 
        /// </summary>
        [State(151)]
        public void LikeMirrorPlayAudioState151()
        {
                // SetFlow expects this play-audio screen for start point 1; playback needs no
                // automated input here.
                _automation.EmptyAutomationState(() => LikeMirrorPlayAudio(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Intro create similie picture.
        /// </summary>
        [State(160)]
        public void IntroCreateSimilePictureState160()
        {
                // Intro screen for the picture task, expected for start point 1.
                _automation.EmptyAutomationState(() => IntroCreateSimilePicture(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Picture Toggle set comparages same and different.
        /// </summary>
        [State(161)]
        public void CreateSimilePictureState161()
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
                    CreateSimilePicture();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Both flags start false, so the picture sequence begins with the left
                        // choice.
                        _leftChoiceSelected = false;
                        _rightChoiceSelected = false;
                        break;
                    // There is no mode switch here: both modes pick the same two pictures.
                    case 7:
                        // Each call does one thing: it releases a held press, or it makes the next
                        // click in the order pond mirror, sunny sky, check button. If each click
                        // leaves a press held, calls at interaction 7 run click, release, click,
                        // release, check, release, check, and so on.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (!_leftChoiceSelected)
                        {
                            _automation.Controller.ClickOnSprite(test_pondMirror);
                            _leftChoiceSelected = true;
                        }
                        else if (!_rightChoiceSelected && _leftChoiceSelected)
                        {
                            _automation.Controller.ClickOnSprite(test_sunnySky);
                            _rightChoiceSelected = true;
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Done Create similie picture.
        /// </summary>
        [State(162)]
        public void DoneCreateSimilePictureState162()
        {
                // The done, recap and warning screens that follow the picture task need no input
                // and are all expected for start point 1.
                _automation.EmptyAutomationState(() => DoneCreateSimilePicture(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Recap on the Mirror and the Pond simile exercise.
        /// </summary>
        [State(163)]
        public void RecapMirrorAndPondState163()
        {
                // Recap screen with no input; expected for start point 1.
                _automation.EmptyAutomationState(() => RecapMirrorAndPond(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Warning if the answers are incorrect - go to the end.
        /// </summary>
        [State(164)]
        public void AlertWarningState164()
        {
                // Warning screen with no input; SetFlow expects it for start point 1 in both
                // modes.
                _automation.EmptyAutomationState(() => AlertWarning(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Answering simile questions - If the sentence uses the word "like or "as", then it is a simile.
        /// 1.	Fenella went for a ride on horse, her horse ran as fast as lightning.
        /// </summary>
        [State(170)]
        public void WhichSentenceIsSimile1State170()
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
                    // Inherited logic for the first which-sentence question; the answer is clicked
                    // at interaction 6.
                    WhichSentenceIsSimile1();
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
                        // Outside GUI mode, the scroll graphic is placed at the origin at
                        // interaction 5. In GUI mode it is left where it is.
                        if (!_automationDetector.IsGUIMode)
                        {
                            test_scrollGraphic.X = 0;
                            test_scrollGraphic.Y = 0;
                        }
                        break;
                    case 6:
                        // Alternates between releasing and clicking the answer sprite: the correct
                        // simile in Positive mode and the incorrect one in Negative mode. No flag
                        // records the first click, so it clicks again after each release while the
                        // interaction stays at 6.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _automation.Controller.ClickOnSprite(test_correctSimile);
                                    break;
                                case TestModes.Negative:
                                    _automation.Controller.ClickOnSprite(test_incorrectSimile);
                                    break;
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
        /// Correct - click "next" button.
        /// </summary>
        [State(171)]
        public void WhichSentenceIsSimile1CorrectState171()
        {
                // SetFlow lists 171 only for Positive mode, which clicked the correct simile in
                // state 170.
                _automation.EmptyAutomationState(() => WhichSentenceIsSimile1Correct(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect - click "next" button.
        /// </summary>
        [State(172)]
        public void WhichSentenceIsSimile1IncorrectState172()
        {
                // SetFlow lists 172 only for Negative mode, which clicked the incorrect simile in
                // state 170.
                _automation.EmptyAutomationState(() => WhichSentenceIsSimile1Incorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// 2. Gattie's measles were as bad as chains rattling in the wind.
        /// </summary>
        [State(173)]
        public void WhichSentenceIsSimile2State173()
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
                    WhichSentenceIsSimile2();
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
                    // Same answer click as state 170, here at interaction 5 and without the scroll
                    // adjustment.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _automation.Controller.ClickOnSprite(test_correctSimile);
                                    break;
                                case TestModes.Negative:
                                    _automation.Controller.ClickOnSprite(test_incorrectSimile);
                                    break;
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
        /// Correct - click "next" button.
        /// </summary>
        [State(174)]
        public void WhichSentenceIsSimile2CorrectState174()
        {
                // Positive-only feedback screen for the second question.
                _automation.EmptyAutomationState(() => WhichSentenceIsSimile2Correct(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect - click "next" button.
        /// </summary>
        [State(175)]
        public void WhichSentenceIsSimile2IncorrectState175()
        {
                // Negative-only feedback screen for the second question.
                _automation.EmptyAutomationState(() => WhichSentenceIsSimile2InCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// 1. She had her two braids as black as night.
        /// </summary>
        [State(180)]
        public void SimileSecondHalfState180()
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
                    SimileSecondHalf();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Prepares the second-half task: fresh offsets, the passage's text object,
                        // and the two sentences to look for.
                        ResetOffsets();
                        _sentenceObject = test_secondHalfText.TextObject;
                        // Both strings must appear verbatim in the passage text, punctuation
                        // included, because GetSentencePointToClick locates them with IndexOf.
                        _correctSelection = "She looked as gentle as a lamb.";
                        _incorrectSelection = "My dog was lying on the floor.";
                        break;
                    case 6:
                        // Release timing depends on the check button. Once it is enabled, a held
                        // press is released at once; while it is disabled, the press is held until
                        // more than WaitTimeBeforeAction ms have passed. Each release widens both
                        // offsets by 2.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (!test_checkButton.IsEnabled && test_secondHalfText.IsEnabled)
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _correctSelection);
                                    break;
                                case TestModes.Negative:
                                    _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject,
                                                                          _incorrectSelection);
                                    break;
                            }
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Correct - click "next" button.
        /// </summary>
        [State(181)]
        public void SimileSecondHalfCorrectState181()
        {
                // Positive-only feedback screen, expected for start point 2.
                _automation.EmptyAutomationState(() => SimileSecondHalfCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect - click "next" button.
        /// "Incorrect, try one more time. Click the word that best completes the sentence."
        /// "Incorrect, try one more time. Click the sentence that best completes the sentence."
        /// </summary>
        [State(182)]
        public void SimileSecondHalfIncorrectState182()
        {
            // First retry screen; SetFlow expects it only in Negative mode.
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
                    SimileSecondHalfIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _sentenceObject = test_secondHalfText.TextObject;
                        // Only the wrong sentence is set here, and there is no mode switch, so
                        // this retry clicks it in both modes.
                        _incorrectSelection = "Then someone knocked on the door,";
                        break;
                    case 3:
                        // Same release rules as SimileSecondHalfState180, here at interaction 3.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (!test_checkButton.IsEnabled && test_secondHalfText.IsEnabled)
                        {
                            // Aims at the middle of the wrong sentence, using the text object
                            // stored at interaction 0.
                            _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _incorrectSelection);
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Incorrect - click "next" button.
        /// "Incorrect, try one more time. Click the word that best completes the sentence."
        /// "Incorrect, try one more time. Click the sentence that best completes the sentence."
        /// </summary>
        [State(183)]
        public void SimileSecondHalfIncorrect2State183()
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
                    SimileSecondHalfIncorrect2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // This state does not assign _sentenceObject. It clicks inside whatever
                        // text object an earlier state stored, such as
                        // test_secondHalfText.TextObject from state 180 or 182.
                        ResetOffsets();
                        // On the second retry the correct sentence is the target.
                        _correctSelection = "She looked as gentle as a lamb.";
                        break;
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (test_secondHalfText.IsEnabled)
                        {
                            _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _correctSelection);
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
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
        /// Quiz pattern.
        /// </summary>
        [State(184)]
        public void SimileQuizState184()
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
                    // Inherited quiz screen logic; answer and check clicks follow at interaction
                    // 6.
                    SimileQuiz();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _correctSelection = "She looked as gentle as a lamb.";
                        break;
                    // Each call with no press held clicks once: the quiz answer while the check
                    // button is disabled (A in Positive mode, B in Negative mode), and the check
                    // button once it is enabled. A held press is released first.
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                switch (_automation.TestMode)
                                {
                                    case TestModes.Positive:
                                        _automation.Controller.ClickOnSprite(test_quizAText);
                                        break;
                                    case TestModes.Negative:
                                        _automation.Controller.ClickOnSprite(test_quizBText);
                                        break;
                                }
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Quiz Correct.
        /// </summary>
        [State(185)]
        public void SimileQuizCorrectState185()
        {
                // Positive-only quiz feedback, expected for start point 2.
                _automation.EmptyAutomationState(() => SimileQuizCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary> 
        /// Quiz Incorrect.
        /// </summary> 
        [State(186)]
        public void SimileQuizIncorrect1State186()
        {
            // First quiz retry; SetFlow lists it only in Negative mode.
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
                    SimileQuizIncorrect1();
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
                        // Option C is clicked while the check button is disabled, and the check
                        // button once it is enabled, in either mode; a held press is released
                        // first.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (!test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_quizCText);
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Quiz Incorrect 2.
        /// </summary>
        [State(187)]
        public void SimileQuizIncorrect2State187()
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
                    SimileQuizIncorrect2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared so the single click on option A at interaction 4 can happen.
                        _mousePressed = false;
                        break;
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (test_quizAText.IsHighlighted && !_mousePressed)
                        {
                            _automation.Controller.ClickOnSprite(test_quizAText);
                            _mousePressed = true;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Wrap Up.
        /// </summary>
        [State(190)]
        public void SimileWrapUpState190()
        {
                // Last screen of start point 2 in SetFlow; it needs no automated input.
                _automation.EmptyAutomationState(() => SimileWrapUp(), StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Introduction to metaphors.
        /// "Up until now we have been talking about similes, but that is not the only type of figurative language."
        /// </summary>
        [State(200)]
        public void IntroMetaphorState200()
        {
                // First screen of start point 3 in SetFlow; no automated input.
                _automation.EmptyAutomationState(() => IntroMetaphor(), StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Example a clown's face is a rainbow.
        /// </summary>
        [State(210)]
        public void MetaphorIsState210()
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
                    // Inherited logic for the metaphor example; the text sprite is clicked at
                    // interaction 4.
                    MetaphorIs();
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
                    case 4:
                        // Clicks test_metaphorText on each call with no press held, releasing in
                        // between. Both modes behave the same.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_metaphorText);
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
        /// "Choose which word makes this metaphor work.:
        /// "A clown's face is a ____ of many colors."
        /// </summary>
        [State(220)]
        public void MetaphorWhatWordState220()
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
                    MetaphorWhatWord();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // select sentence "A clown's face is a rainbow of many colors."
                        _sentenceObject = test_selectWhatWordText.TextObject;
                        ResetOffsets();
                        break;
                    // Same press, timeout and release cycle as the simile what-word state, here at
                    // interaction 4.
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_selectWhatWordText.IsEnabled || (_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (test_selectWhatWordText.IsEnabled)
                        {
                            // Positive mode aims at the first "clown" and Negative mode at the
                            // first "is". Both are substring matches, so the first place the
                            // letters occur in the text is used.
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _clickPoint = GetSentencePointToClick(test_selectWhatWordText, _sentenceObject, "clown");
                                    break;
                                case TestModes.Negative:
                                    _clickPoint = GetSentencePointToClick(test_selectWhatWordText, _sentenceObject, "is");
                                    break;
                            }
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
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
        /// Show metaphor is "rainbow".
        /// </summary>
        [State(221)]
        public void MetaphorWhatWordCorrectState221()
        {
                // Positive-only feedback, expected for start point 3.
                _automation.EmptyAutomationState(() => MetaphorWhatWordCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// That is not correct, try again.
        /// </summary>
        [State(222)]
        public void MetaphorWhatWordIncorrectState222()
        {
                // Negative-only feedback, expected for start point 3.
                _automation.EmptyAutomationState(() => MetaphorWhatWordIncorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// "Paula's face was a clown when I told her she had to clean the storage closet."
        /// </summary>
        [State(230)]
        public void LikeClownState230()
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
                    // Inherited logic for the clown sentence; the drag sequence runs at
                    // interaction 5.
                    LikeClown();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _mousePressed = false;
                        _walkComplete = false;
                        // The same drag reset as LikeMirrorState150. The counter must be zero
                        // before interaction 5 so the first drag in each list runs first.
                        _automation.State = 0;
                        _dragOptionStep = 0;
                        break;
                    case 5:
                        // "Drag and drop the word that makes this metaphor work.  You can have another try"
                        switch (_automation.TestMode)
                        {
                            case TestModes.Positive:
                                // Positive mode drags option two to blank one, four to blank two
                                // and five to blank three.
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOptionTwoText, test_blankSpaceOne);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOptionFourText, test_blankSpaceTwo);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOptionFiveText, test_blankSpaceThree);
                                        break;
                                }
                                break;
                            case TestModes.Negative:
                                // Negative mode first drops options one and three on blank one,
                                // then makes the three Positive drags, five drags in all before
                                // the counter passes the last case.
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOptionOneText, test_blankSpaceOne);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOptionThreeText, test_blankSpaceOne);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOptionTwoText, test_blankSpaceOne);
                                        break;
                                    case 3:
                                        DragAnOptionToSentence(test_dragOptionFourText, test_blankSpaceTwo);
                                        break;
                                    case 4:
                                        DragAnOptionToSentence(test_dragOptionFiveText, test_blankSpaceThree);
                                        break;
                                }
                                break;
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
        /// Click "Play" handled in audio player.
        /// </summary>
        [State(231)]
        public void LikeClownPlayAudioState231()
        {
                // Audio screen expected for start point 3; playback needs no automated input here.
                _automation.EmptyAutomationState(() => LikeClownPlayAudio(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Now create your own metaphor by choosing the pictures that go with the
        /// "Paula is as a clown" exercise.
        /// </summary>
        [State(240)]
        public void IntroCreateMetaphorPictureState240()
        {
                // Intro for the metaphor picture task, expected for start point 3.
                _automation.EmptyAutomationState(() => IntroCreateMetaphorPicture(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Picture togle set
        /// 1. "Choose the picture that goes with the word "is" on the left.
        /// 2. "Choose the picture tat goes with the word "a" on the right.
        /// 3. "Now you CREATED "Paula is a clown".
        /// </summary>
        [State(241)]
        public void CreateMetaphorPictureState241()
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
                    CreateMetaphorPicture();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Both choice flags start false, so the left picture is clicked first.
                        _leftChoiceSelected = false;
                        _rightChoiceSelected = false;
                        break;
                    case 7:
                        // Same release-and-click order as state 161, but with the third left and
                        // third right graphics, and the same choice in both modes.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (!_leftChoiceSelected)
                        {
                            _automation.Controller.ClickOnSprite(test_leftChoice3Graphic);
                            _leftChoiceSelected = true;
                        }
                        else if (!_rightChoiceSelected && _leftChoiceSelected)
                        {
                            _automation.Controller.ClickOnSprite(test_rightChoice3Graphic);
                            _rightChoiceSelected = true;
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Click "next" for instruction to stop here.
        /// </summary>
        [State(242)]
        public void DoneCreateMetaphorPictureState242()
        {
                // No input; listed for start point 3.
                _automation.EmptyAutomationState(() => DoneCreateMetaphorPicture(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Recap on the clown and Paula exercise.
        /// </summary>
        [State(243)]
        public void RecapClownAndPaulaState243()
        {
                // Recap screen with no input, expected for start point 3.
                _automation.EmptyAutomationState(() => RecapClownAndPaula(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Alert wrong if incorrect.
        /// </summary>
        [State(244)]
        public void AlertWarningMetaphorState244()
        {
                // Warning screen with no input, expected for start point 3 in both modes.
                _automation.EmptyAutomationState(() => AlertWarningMetaphor(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Again some of these sentences has real pictures and other sentences have imaginary pictures.
        /// One sentence paints a "real picture" and the other a metaphor which paints "imagincary picture"
        /// so will should try our best to decide which sentence is a metaphor.
        /// "Pom Pom, your dog, was a tiger"
        /// </summary>
        [State(250)]
        public void WhichSentenceIsMetaphor1State250()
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
                    WhichSentenceIsMetaphor1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared so the one-shot answer click at interaction 6 can happen.
                        _mousePressed = false;
                        break;
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (test_correctMetaphorText.IsEnabled && !_mousePressed)
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _automation.Controller.ClickOnSprite(test_correctMetaphorText);
                                    _mousePressed = true;
                                    break;
                                case TestModes.Negative:
                                    _automation.Controller.ClickOnSprite(test_incorrectMetaphorText);
                                    _mousePressed = true;
                                    break;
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
        /// Answer correct.
        /// </summary>
        [State(251)]
        public void WhichSentenceIsMetaphor1CorrectState251()
        {
                // Positive-only feedback for the first metaphor question.
                _automation.EmptyAutomationState(() => WhichSentenceIsMetaphor1Correct(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Answer incorrect.
        /// </summary>
        [State(252)]
        public void WhichSentenceIsMetaphor1IncorrectState252()
        {
                // Negative-only feedback for the first metaphor question.
                _automation.EmptyAutomationState(() => WhichSentenceIsMetaphor1Incorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Sentence 2: "Our classroom is a freezer!
        /// </summary>
        [State(253)]
        public void WhichSentenceIsMetaphor2State253()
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
                    WhichSentenceIsMetaphor2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared so the single answer click at interaction 4 can happen.
                        _mousePressed = false;
                        break;
                    // Same one-shot answer click as state 250, here at interaction 4.
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (test_correctMetaphorText.IsEnabled && !_mousePressed)
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _automation.Controller.ClickOnSprite(test_correctMetaphorText);
                                    _mousePressed = true;
                                    break;
                                case TestModes.Negative:
                                    _automation.Controller.ClickOnSprite(test_incorrectMetaphorText);
                                    _mousePressed = true;
                                    break;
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
        /// Correct.
        /// </summary>
        [State(254)]
        public void WhichSentenceIsMetaphor2CorrectState254()
        {
                // Positive-only feedback for the second metaphor question.
                _automation.EmptyAutomationState(() => WhichSentenceIsMetaphor2Correct(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// incorrect.
        /// </summary>
        [State(255)]
        public void WhichSentenceIsMetaphor2IncorrectState255()
        {
                // Negative-only feedback for the second metaphor question.
                _automation.EmptyAutomationState(() => WhichSentenceIsMetaphor2Incorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// 1. The children was sad because teacher turned off the heater and our classroom turned into a very cold place real quick.
        /// </summary>
        [State(260)]
        public void MetaphorSecondHalfState260()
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
                    MetaphorSecondHalf();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _sentenceObject = test_secondHalfText.TextObject;
                        // These substrings have no final punctuation; IndexOf only needs them to
                        // occur somewhere in the passage text.
                        _correctSelection = "Our classroom is a freezer";
                        _incorrectSelection = "The heater was broken";
                        break;
                    case 8:
                        // Same release, press and check-button sequence as
                        // SimileSecondHalfState180, here at interaction 8 on the metaphor passage.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (!test_checkButton.IsEnabled && test_secondHalfText.IsEnabled)
                        {
                            switch (_automation.TestMode)
                            {
                                case TestModes.Positive:
                                    _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _correctSelection);
                                    break;
                                case TestModes.Negative:
                                    _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject,
                                                                          _incorrectSelection);
                                    break;
                            }
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Correct.
        /// </summary>
        [State(261)]
        public void MetaphorSecondHalfCorrectState260()
        {
                // Tagged 261; SetFlow lists it only in Positive mode for start point 4.
                _automation.EmptyAutomationState(() => MetaphorSecondHalfCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect.
        /// </summary>
        [State(262)]
        public void MetaphorSecondHalfIncorrect1State262()
        {
            // First metaphor second-half retry; SetFlow expects it only in Negative mode.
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
                    MetaphorSecondHalfIncorrect1();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _sentenceObject = test_secondHalfText.TextObject;
                        // Both modes click this wrong sentence on the first retry, since the state
                        // has no mode switch.
                        _incorrectSelection = "The whole day I was so miserable" ;
                        break;
                    case 3:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (!test_checkButton.IsEnabled && test_secondHalfText.IsEnabled)
                        {
                            _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _incorrectSelection);
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Incorrect.
        /// </summary>
        [State(263)]
        public void MetaphorSecondHalfIncorrect2State263()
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
                    MetaphorSecondHalfIncorrect2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetOffsets();
                        _sentenceObject = test_secondHalfText.TextObject;
                        // The second retry clicks the correct sentence. This state sets the text
                        // object itself before clicking.
                        _correctSelection = "Our classroom is a freezer"; 
                        break;
                    case 4:
                        // Same release rules as state 262, here at interaction 4, with the check
                        // button clicked once it is enabled.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WaitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _xOffset += 2;
                                    _yOffset += 2;
                                }
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _xOffset += 2;
                                _yOffset += 2;
                            }
                        }
                        else if (!test_checkButton.IsEnabled && test_secondHalfText.IsEnabled)
                        {
                            _clickPoint = GetSentencePointToClick(test_secondHalfText, _sentenceObject, _correctSelection);
                            _pointToClick = new Point(_clickPoint.X + _xOffset, _clickPoint.Y + _yOffset);
                            _automation.Controller.ClickOnPoint(_pointToClick);
                            _startTime = _dateTime.Now;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Metaphor quiz: Positive mode clicks option B and Negative mode option A, the reverse of
        /// SimileQuizState184. SetFlow lists 264 for start point 4 in both modes.
        /// </summary>
        [State(264)]
        public void MetaphorQuizState264()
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
                    MetaphorQuiz();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _correctSelection = "The room is cold";
                        break;
                    case 6:
                        // Releases a held press first. Otherwise it clicks the mode's answer while
                        // the check button is disabled, and the check button once it is enabled.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else
                        {
                            if (!test_checkButton.IsEnabled)
                            {
                                switch (_automation.TestMode)
                                {
                                    case TestModes.Positive:
                                        _automation.Controller.ClickOnSprite(test_quizBText);
                                        break;
                                    case TestModes.Negative:
                                        _automation.Controller.ClickOnSprite(test_quizAText);
                                        break;
                                }
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Correct.
        /// </summary>
        [State(265)]
        public void MetaphorQuizCorrectState265()
        {
                // Positive-only quiz feedback for start point 4.
                _automation.EmptyAutomationState(() => MetaphorQuizCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect.
        /// </summary>
        [State(266)]
        public void MetaphorQuizIncorrect1State266()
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
                    MetaphorQuizIncorrect1();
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
                    // Negative retry: option C, then the check button once it is enabled, as in
                    // SimileQuizIncorrect1State186.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (!test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_quizCText);
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Incorrect.
        /// </summary>
        [State(267)]
        public void MetaphorQuizIncorrect2State267()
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
                    MetaphorQuizIncorrect2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared so option B can be clicked once at interaction 4.
                        _mousePressed = false;
                        break;
                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (test_quizBText.IsHighlighted && !_mousePressed)
                        {
                            _automation.Controller.ClickOnSprite(test_quizBText);
                            _mousePressed = true;
                        }
                        else if (test_checkButton.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_checkButton);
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
        /// Wrap-up screen with no input, listed for start point 4.
        /// </summary>
        [State(270)]
        public void MetaphorWrapUpState270()
        {
                _automation.EmptyAutomationState(() => MetaphorWrapUp(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Screen comparing the two kinds of figurative language. At interaction 7, it clicks
        /// test_metaphorText whenever that sprite is enabled and no press is held. SetFlow lists it
        /// for start point 4.
        /// </summary>
        [State(280)]
        public void TwoKindsOfFigurativeLanguageState280()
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
                    TwoKindsOfFigurativeLanguage();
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
                    case 7:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else if (test_metaphorText.IsEnabled)
                        {
                            _automation.Controller.ClickOnSprite(test_metaphorText);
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
        /// No input; the last screen listed for start point 4.
        /// </summary>
        [State(290)]
        public void MetaphorsOtherFormsState290()
        {
                _automation.EmptyAutomationState(() => MetaphorsOtherForms(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// First screen of start point 5 in SetFlow.
        /// </summary>
        [State(300)]
        public void IntroMetaphorAndSimileState300()
        {
                _automation.EmptyAutomationState(() => IntroMetaphorAndSimile(), StateManager.State, StateManager.Interaction);
            }
        
        /// <summary>
        /// should always be a simile: "Joe sing like a bird."
        /// </summary>
        [State(310)]
        public void SimileAndMetaphoreState310()
        {
                // No input; listed for start point 5.
                _automation.EmptyAutomationState(() => SimileAndMetaphore(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Drags into a single rectangular drop area at interaction 7. Positive mode drags option 2
        /// and does not consult _automation.State. Negative mode drags options 3, 4 and then 2, one
        /// per finished drag.
        /// </summary>
        [State(320)]
        public void SimileDragAndDropState320()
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
                    SimileDragAndDrop();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Full drag reset: no press held, step 0 and counter 0, all done before
                        // interaction 7.
                        _mousePressed = false;
                        _walkComplete = false;
                        _dragOptionStep = 0;
                        _automation.State = 0;
                        break;
                    case 7:
                        switch (_automation.TestMode)
                        {
                            case TestModes.Positive:
                                DragAnOptionToSentence(test_dragOption2Text, test_recDragAreaSprite);
                                break;
                            case TestModes.Negative:
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOption3Text, test_recDragAreaSprite);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOption4Text, test_recDragAreaSprite);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOption2Text, test_recDragAreaSprite);
                                        break;
                                }
                                break;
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
        /// Correct sentence.
        /// </summary>
        [State(321)]
        public void SimileDragAndDropCorrectState321()
        {
                // Expected in both modes for start point 5; the Negative drag list also ends on
                // option 2.
                _automation.EmptyAutomationState(() => SimileDragAndDropCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect.
        /// </summary>
        [State(322)]
        public void SimileDragAndDropIncorrectState322()
        {
                // Expected only in Negative mode, where wrong options are dropped first.
                _automation.EmptyAutomationState(() => SimileDragAndDropIncorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Metaphor version of the drag task: Positive mode drags option 1, and Negative mode drags
        /// 2, 5 and then 1 as the counter advances.
        /// </summary>
        [State(330)]
        public void MetaphorDragAndDropState330()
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
                    MetaphorDragAndDrop();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _mousePressed = false;
                        _walkComplete = false;
                        _dragOptionStep = 0;
                        _automation.State = 0;
                        break;
                    case 7:
                        switch (_automation.TestMode)
                        {
                            case TestModes.Positive:
                                DragAnOptionToSentence(test_dragOption1Text, test_recDragAreaSprite);
                                break;
                            case TestModes.Negative:
                                switch (_automation.State)
                                {
                                    case 0:
                                        DragAnOptionToSentence(test_dragOption2Text, test_recDragAreaSprite);
                                        break;
                                    case 1:
                                        DragAnOptionToSentence(test_dragOption5Text, test_recDragAreaSprite);
                                        break;
                                    case 2:
                                        DragAnOptionToSentence(test_dragOption1Text, test_recDragAreaSprite);
                                        break;
                                }
                                break;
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
        /// Correct.
        /// </summary>
        [State(331)]
        public void MetaphorDragAndDropCorrectState331()
        {
                // Expected in both modes for start point 5.
                _automation.EmptyAutomationState(() => MetaphorDragAndDropCorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Incorrect.
        /// </summary>
        [State(332)]
        public void MetaphorDragAndDropIncorrectState332()
        {
                // Expected only in Negative mode for start point 5.
                _automation.EmptyAutomationState(() => MetaphorDragAndDropIncorrect(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// Read-phrase screen with no automated input, listed for start point 5.
        /// </summary>
        [State(340)]
        public void ReadPhraseState340()
        {
                _automation.EmptyAutomationState(() => ReadPhrase(), StateManager.State, StateManager.Interaction);
            }

        /// <summary>
        /// End result pass or fail.
        /// </summary>
        [State(1000)]
        public void EndState1000()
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
                    End();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Interaction 0 only reports the state to VerifyFlow; the result is
                        // handled at interaction 1.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // The first call at interaction 1 computes, logs and posts the result.
                        // _posted ensures it is posted once, and each later call at this
                        // interaction calls AutomationLetsGo.
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the result so far, and its return value
                            // becomes the final result.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            // Writes a line such as "Final result: True TestMode: Positive
                            // Dataset: " followed by the DataSet value; the bool and the enum are
                            // turned into text by concatenation.
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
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
        /// Reward screen
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            // Shares its name with the inherited reward screen method, which it calls through
            // base, and is tagged with state -9999.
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
                    // The inherited reward screen is reached explicitly through base, because this
                    // method has the same name.
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43: // End of RewardScreenState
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

        #region Private Methods
        /// <summary>
        /// Drags selected text to proper location in sentences
        /// </summary>
        /// <param name="selectedText"></param>
        /// <param name="dropSpot"></param>
        private void DragAnOptionToSentence(ISprite selectedText, ISprite dropSpot)
        {
            // A two-phase drag driven by repeated calls. Step 0 only records the centre of the
            // drop sprite. Step 1 first presses on the option and then, on each later call, walks
            // the pointer toward the target. When WalkToPoint returns true, the button is
            // released, the step returns to 0 and _automation.State advances, which moves the
            // caller's switch on to its next drag.
            switch (_dragOptionStep)
            {
                case 0: // set the endpoint
                    _endPoint = _automation.Controller.GetCenterPoint(dropSpot);
                    _dragOptionStep = 1;
                    break;
                case 1:
                    if (!_mousePressed && !_walkComplete)
                    {
                        // ClickOnSprite returns the point it pressed on; that point becomes the
                        // start of the walk.
                        _beginPoint = _automation.Controller.ClickOnSprite(selectedText);
                        _mousePressed = true;
                        _walkComplete = false;
                    }
                    else if (_mousePressed && !_walkComplete)
                    {
                        // _beginPoint is passed by ref, so WalkToPoint can carry the position
                        // forward from call to call until it reports arrival; while it returns
                        // false, nothing else changes.
                        if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint))
                        {
                            _walkComplete = false;
                            _mousePressed = false;
                            // The release happens only after arrival, so the option is let go at
                            // _endPoint. The flags are cleared first, so the next drag starts with
                            // a fresh press.
                            _automation.Controller.ReleaseMouseButton();
                            _dragOptionStep = 0;
                            // Incrementing the shared counter is what selects the next option in
                            // the calling state. Without it, the same drag would start again.
                            _automation.State++;
                        }

                    }
                break;
            }
        }
        
        /// <summary>
        /// Finds the center of the phrase to click on.
        /// Also adds x and y offset to the point.
        /// </summary>
        /// <param name="thePassage"></param>
        /// <param name="sentenceObject"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        private Point GetSentencePointToClick(ISelectableText thePassage, IText sentenceObject, string choice)
        {
            // Takes the index of the first occurrence of choice and adds half its length, using
            // integer division, to reach its middle character. It converts that index to a
            // position in the text object and adds the passage location. For "The cat sat" and
            // "cat": 4 + 3 / 2 = 5. If choice is absent, IndexOf gives -1, so "was" maps to -1 + 1
            // = 0, the first character. The offsets are added by the callers, not here.
            Point adjustedPoint = sentenceObject.ConvertPositionToLocation(sentenceObject.GetText().IndexOf(choice) + (choice.Length / 2)) + thePassage.Location;
            return adjustedPoint;
        }

        /// <summary>
        /// Restores both live offsets to (1, 15). Text-click states call it at interaction 0 so
        /// growth from earlier misses does not carry over.
        /// </summary>
        private void ResetOffsets()
        {
            _xOffset = XOffset;
            _yOffset = YOffset;
        }

        /// <summary>
        /// Flow testing
        /// </summary>
        private void SetFlow()
        {
            // Every run expects the splash and end states. Each key is the state number with a
            // ".0" suffix, naming interaction 0 of that state, and starts with the value false.
            // For example, string.Format("{0}.0", 1) gives "1.0".
            _automation.Flow.Add(string.Format("{0}.0", 1), false); // Splash Screen State
            _automation.Flow.Add(string.Format("{0}.0", 1000), false); // End State

            // test_startPoint picks one segment of the activity, from 1 to 5. Each case lists that
            // segment's screens plus the feedback screens that the chosen mode should reach. Any
            // other value leaves only the two entries above.
            switch (test_startPoint)
            {
                case 1:
                    _automation.Flow.Add(string.Format("{0}.0", 100), false); // Intro Simile State
                    _automation.Flow.Add(string.Format("{0}.0", 120), false); // Simile Example State
                    _automation.Flow.Add(string.Format("{0}.0", 121), false); // Selected Simile Example State
                    _automation.Flow.Add(string.Format("{0}.0", 130), false); // Simile LikeAs State
                    _automation.Flow.Add(string.Format("{0}.0", 140), false); // Simile What Word State
                    // The Positive branch lists the correct-answer feedback states and the
                    // Negative branch the incorrect-answer ones. A TestMode that is neither would
                    // add no feedback states.
                    if (_automation.TestMode == TestModes.Positive)
                    {   // Set test flow for positive test mode
                        _automation.Flow.Add(string.Format("{0}.0", 141), false); // Simile What Word Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 171), false); // What Sentence Is Simile1 Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 174), false); // What Sentence Is Simile2 Correct State
                    }
                    else if (_automation.TestMode == TestModes.Negative)
                    {   // Set test flow for negative test mode
                        _automation.Flow.Add(string.Format("{0}.0", 142), false); // Simile What Word In Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 172), false); // What Sentence Is Simile1 InCorrect State
                        _automation.Flow.Add(string.Format("{0}.0", 175), false); // What Sentence Is Simile2 InCorrect State
                    }
                    _automation.Flow.Add(string.Format("{0}.0", 150), false); // Like Mirror
                    _automation.Flow.Add(string.Format("{0}.0", 151), false); // Like Mirror Play Audio
                    _automation.Flow.Add(string.Format("{0}.0", 160), false); // Intro Create SimilePicture State
                    _automation.Flow.Add(string.Format("{0}.0", 161), false); // Create SimilePicture State
                    _automation.Flow.Add(string.Format("{0}.0", 162), false); // DoneCreate SimilePicture State
                    _automation.Flow.Add(string.Format("{0}.0", 163), false); // Recap Mirror And Pond State
                    _automation.Flow.Add(string.Format("{0}.0", 164), false); // Alert Warning State
                    _automation.Flow.Add(string.Format("{0}.0", 170), false); // What Sentence Is Simile1 State
                    _automation.Flow.Add(string.Format("{0}.0", 173), false); // What Sentence Is Simile2 State
                    break;
                case 2:
                    _automation.Flow.Add(string.Format("{0}.0", 180), false); // Simile Second Half State
                    _automation.Flow.Add(string.Format("{0}.0", 184), false); // Simile Quiz State
                    // Negative mode expects two retries both for the second-half sentence (182,
                    // 183) and for the quiz (186, 187), matching the retry states that click a
                    // wrong answer and then the right one.
                    if (_automation.TestMode == TestModes.Positive)
                    {   // Set test flow for positive test mode
                        _automation.Flow.Add(string.Format("{0}.0", 181), false); // Simile Second Half Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 185), false); // Simile Quiz Correct State
                    }
                    else if (_automation.TestMode == TestModes.Negative)
                    {   // Set test flow for negative test mode
                        _automation.Flow.Add(string.Format("{0}.0", 182), false); // Simile Second Half In 1Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 183), false); // Simile Second Half In 2Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 186), false); // Simile Quiz In Correct1 State
                        _automation.Flow.Add(string.Format("{0}.0", 187), false); // Simile Quiz In Correct2 State
                    }
                    _automation.Flow.Add(string.Format("{0}.0", 190), false); // Simile Wrap Up State
                    break;
                case 3:
                    _automation.Flow.Add(string.Format("{0}.0", 200), false); // Intro MetaphorState State
                    _automation.Flow.Add(string.Format("{0}.0", 210), false); // MetaphorIs State
                    _automation.Flow.Add(string.Format("{0}.0", 220), false); // Metaphor What Word State
                    _automation.Flow.Add(string.Format("{0}.0", 230), false); // LikeClown State
                    _automation.Flow.Add(string.Format("{0}.0", 231), false); // LikeClown PlayAudio State
                    _automation.Flow.Add(string.Format("{0}.0", 240), false); // IntroCreateMetaphorPicture State
                    _automation.Flow.Add(string.Format("{0}.0", 241), false); // CreateMetaphorPicture State
                    _automation.Flow.Add(string.Format("{0}.0", 242), false); // DoneCreateMetaphorPicture State
                    _automation.Flow.Add(string.Format("{0}.0", 243), false); // RecapClown And Paula State
                    _automation.Flow.Add(string.Format("{0}.0", 244), false); // AlertWarning Metaphor State
                    _automation.Flow.Add(string.Format("{0}.0", 250), false); // Which Sentence Is Metaphor1 State
                    _automation.Flow.Add(string.Format("{0}.0", 253), false); // Which Sentence Is Metaphor2 State
                    // Feedback states for the three metaphor questions, chosen by mode, as for the
                    // simile segment.
                    if (_automation.TestMode == TestModes.Positive)
                    {   // Set test flow for positive test mode
                        _automation.Flow.Add(string.Format("{0}.0", 221), false); // Metaphor What Word Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 251), false); // WhichSentenceIsMetaphor1 Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 254), false); // Which Sentence Is Metaphor2 Correct State
                    }
                    else if (_automation.TestMode == TestModes.Negative)
                    {   // Set test flow for negative test mode
                        _automation.Flow.Add(string.Format("{0}.0", 222), false); // Metaphor What Word In Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 252), false); // WhichSentenceIsMetaphor1 InCorrect State
                        _automation.Flow.Add(string.Format("{0}.0", 255), false); // Which Sentence Is Metaphor2 InCorrect State
                    }
                    break;
                case 4:
                    _automation.Flow.Add(string.Format("{0}.0", 260), false); // Metaphor Second Half State
                    // 264 and the states listed after this branch are expected in both modes; only
                    // the feedback and retry states depend on the mode.
                    if (_automation.TestMode == TestModes.Positive)
                    {   // Set test flow for positive test mode
                        _automation.Flow.Add(string.Format("{0}.0", 261), false); // Metaphor Second Half Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 265), false); // Metaphor Quiz Correct State
                    }
                    else if (_automation.TestMode == TestModes.Negative)
                    {   // Set test flow for negative test mode
                        _automation.Flow.Add(string.Format("{0}.0", 262), false); // Metaphor Second Half1 In Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 263), false); // Metaphor Second Half In2 Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 266), false); // Metaphor Quiz In Correct1 State
                        _automation.Flow.Add(string.Format("{0}.0", 267), false); // Metaphor Quiz In Correct2 State
                    }
                    _automation.Flow.Add(string.Format("{0}.0", 264), false); // Metaphor Quiz State
                    _automation.Flow.Add(string.Format("{0}.0", 270), false); // Metaphor Wrap Up State
                    _automation.Flow.Add(string.Format("{0}.0", 280), false); // Two KindsOf Figurative Language State
                    _automation.Flow.Add(string.Format("{0}.0", 290), false); // Metaphors Other Forms State
                    break;
                case 5:
                    _automation.Flow.Add(string.Format("{0}.0", 300), false); // Intro Metaphor And Simile State
                    _automation.Flow.Add(string.Format("{0}.0", 310), false); // Simile And Metaphore State
                    _automation.Flow.Add(string.Format("{0}.0", 320), false); // Simile Drag And Drop State
                    _automation.Flow.Add(string.Format("{0}.0", 321), false); // Simile Drag And Drop Correct State
                    _automation.Flow.Add(string.Format("{0}.0", 330), false); // Metaphor Drag And Drop State
                    _automation.Flow.Add(string.Format("{0}.0", 340), false); // Read Phrase State
                    _automation.Flow.Add(string.Format("{0}.0", 331), false); // Metaphor Drag And Drop Correct State
                    // The correct-drop states 321 and 331 are listed in every mode, since the
                    // Negative drag sequences end on the same option as Positive. Negative mode
                    // also expects the incorrect-drop states 322 and 332.
                    if (_automation.TestMode == TestModes.Negative) // Negative test mode
                    {   //Set negative mode flow
                        _automation.Flow.Add(string.Format("{0}.0", 322), false); // Simile Drag And Drop In Correct State
                        _automation.Flow.Add(string.Format("{0}.0", 332), false); // Metaphor Drag And Drop In Correct State
                    }
                    break;
            }
        }
        #endregion
    }
}
