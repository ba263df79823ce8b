/*
 * Runs the main-idea activity through scripted test runs and checks the path it takes. The class
 * extends the activity and overrides each numbered state. Each override calls the base state
 * first, then clicks chosen sprites through the automation controller at fixed interaction
 * numbers. The constructor fills _automation.Flow with the state keys expected for the current
 * DataSet and test mode, and every state checks that list at interaction 0 with VerifyFlow. Answer
 * states share the ds1_ and ds3_ExpectedCorrect flags, answerSelected and storyMapIndex, so a
 * value set when one state clicks is read by the state the activity moves to next. State20 folds
 * everything into _passed, logs it and posts it.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Imagine.Interface.Enum.Automation;

namespace Imagine.Activities.Test_IntroToMainIdea {
    /// <summary>
    /// Registers the class as an automation test for the Unit and GUI test modes. The constructor
    /// and several states branch on _automation.TestMode, so each mode takes its own answer path
    /// through the questions.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Unit, true)]
    [AutomationMode(TestModes.GUI, 1, true)]
    public class Test_IntroToMainIdea : IntroToMainIdea.IntroToMainIdea{
        /// <summary>
        /// Counts the story-map boxes clicked. State8 moves it from 0 to 1, and State9 uses the
        /// values 1 and 2 to pick the second and third box, leaving it at 3.
        /// </summary>
        private int storyMapIndex;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds the interaction read from StateManager on entry to each state, before the base
        /// state runs, so the switch acts on the value current at entry. It is -1 until the first
        /// state runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set to false, by a failed check. One failed check in any
        /// state therefore carries through to State20, where this value goes to VerifyFlowAtEnd and
        /// then to PostFinalResult.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Becomes true once State20 has finished all its result steps. From then on State20 only
        /// hands control to AutomationLetsGo.
        /// </summary>
        private bool posted;


        // **INITIALIZATION***
        private DateTime _startTime;
        /// <summary>
        /// Injected clock. State1 reads Now from it at interaction 2 and again at interaction 3 to
        /// time the intro video.
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Separates GUI runs from the rest. State1 uses it to skip the audio-accounting call in
        /// GUI mode and to apply the video-length check only in GUI mode.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Records whether the last answer clicked in the dataset 1 questions was the correct one.
        /// States 3, 4, 6 and 7 read it at interaction 0 to confirm the activity entered the
        /// matching correct-answer or wrong-answer state.
        /// </summary>
        private bool ds1_ExpectedCorrect;
        /// <summary>
        /// Plays the same role as ds1_ExpectedCorrect for the shared match flow of datasets 3, 7, 8
        /// and 9. States 16 to 18 set it and States 17 to 19 check it.
        /// </summary>
        private bool ds3_ExpectedCorrect;
        /// <summary>
        /// Two-step toggle used on question screens. While false, the next free call clicks an
        /// answer and sets it to true; while true, the next free call presses the check button and
        /// sets it back to false. Each question therefore takes a select click and then a check
        /// click, in that order.
        /// </summary>
        private bool answerSelected;

        /// <summary>
        /// The logger is taken from the same ActivityDependencies object that the base activity
        /// receives. SetupAutomation is given this instance before any flow entries are added.
        /// </summary>
        public Test_IntroToMainIdea(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies) {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            // setup activity states and flow
            _automation.State = 0;
            // Resetting State to 0 readies the step counter that State20 walks through when
            // posting results. "20.0" is expected for every dataset, because State20 is where the
            // result is posted. Every key is a state number with a ".0" suffix, added with the
            // value false, and every state here calls VerifyFlow only at interaction 0.
            _automation.Flow.Add("20.0", false);

            // Dataset 1 covers States 1 to 9: the intro video, two questions, each with a
            // wrong-answer and a correct-answer state, and the story map in States 8 and 9.
            if (DataSet == 1) {
                _automation.Flow.Add("1.0", false);
                _automation.Flow.Add("2.0", false);
                _automation.Flow.Add("4.0", false);
                _automation.Flow.Add("5.0", false);
                _automation.Flow.Add("7.0", false);
                _automation.Flow.Add("8.0", false);
                _automation.Flow.Add("9.0", false);
                // Unit runs answer both questions correctly at the first try, so they never enter
                // States 3 and 6. GUI runs click a wrong answer first, so both wrong-answer states
                // are added to their expected flow.
                if (_automation.TestMode == TestModes.GUI) {
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("6.0", false);
                }
            }
            // Dataset 2 runs States 10 to 15 in a straight line, one scripted click per state,
            // with no answer flags involved.
            if (DataSet == 2) {
                _automation.Flow.Add("10.0", false);
                _automation.Flow.Add("11.0", false);
                _automation.Flow.Add("12.0", false);
                _automation.Flow.Add("13.0", false);
                _automation.Flow.Add("14.0", false);
                _automation.Flow.Add("15.0", false);
            }

            // It's common for "Match" sub-activities, to share the same flow.
            if (DataSet.Equals(3) || DataSet.Equals(7) || DataSet.Equals(8) || DataSet.Equals(9)) {
                // States 16 and 19 are the shortest match path, where the first answer is correct.
                // State16 adds States 17 and 18 later, and only in the CBT modes.
                _automation.Flow.Add("16.0", false);
                _automation.Flow.Add("19.0", false);
            }

            // Datasets 4, 5 and 6 repeat dataset 2's six-step click sequence under their own state
            // numbers. Only the map sprite clicked in each first state differs.
            if (DataSet == 4) {
                _automation.Flow.Add("401.0", false);
                _automation.Flow.Add("402.0", false);
                _automation.Flow.Add("403.0", false);
                _automation.Flow.Add("404.0", false);
                _automation.Flow.Add("405.0", false);
                _automation.Flow.Add("406.0", false);
            }
            // Dataset 5 runs States 501 to 506 in the same six-step shape as dataset 4.
            if (DataSet == 5) {
                _automation.Flow.Add("501.0", false);
                _automation.Flow.Add("502.0", false);
                _automation.Flow.Add("503.0", false);
                _automation.Flow.Add("504.0", false);
                _automation.Flow.Add("505.0", false);
                _automation.Flow.Add("506.0", false);
            }
            // Dataset 6 runs States 601 to 606. A DataSet matching none of these branches expects
            // "20.0" alone.
            if (DataSet == 6) {
                _automation.Flow.Add("601.0", false);
                _automation.Flow.Add("602.0", false);
                _automation.Flow.Add("603.0", false);
                _automation.Flow.Add("604.0", false);
                _automation.Flow.Add("605.0", false);
                _automation.Flow.Add("606.0", false);
            }
        }


        [State(1)]
        public void State1() {
            // Every scripted state opens this way: when the automation reports that the activity
            // should end, LetsGo is called and nothing else runs, not even the base state.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                // Captured before base.State1, so the switch uses the interaction that was current
                // on entry even if the base call advances it.
                _currentInteraction = StateManager.Interaction;

                // Errors thrown by the activity go to LogActivityError and do not stop the
                // automation steps below. Errors thrown by the automation code reach the outer
                // catch and LogAutomationError, so the log keeps the two sources apart.
                try {
                    base.State1();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // When base.State1 has already moved the activity to another state, the state-1
                // handlers are skipped so no click lands on a screen that is no longer current. No
                // other state in this class makes this check.
                if (StateManager.State != 1) {
                    return;
                }
                // Interactions without a case need no scripted input and fall through with no
                // action.
                switch (_currentInteraction) {
                    case 0:
                        // Interaction 0 is the only point where each state compares itself with
                        // the Flow list built in the constructor.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The utility bar is disabled at the first state of each dataset's path.
                        // Nothing is done when it is not showing.
                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        // The audio-accounting call runs in every mode except GUI, so Unit runs
                        // touch that asset even though the scripted path never shows it.
                        if (!_automationDetector.IsGUIMode) {
                            AccountForSpecialAudioFilesThatAreNotUsedYet();
                        }
                        break;
                    // Interaction 2 stamps the start of the intro video. Interaction 3 measures
                    // from this stamp, so if 3 ran without 2 the elapsed time would count from the
                    // default DateTime.
                    case 2:
                        _logger.Info("@@@@ DEBUG @@@@ - TestMode = (" + _automation.TestMode +")");
                        _startTime = _dateTime.Now;
                        break;
                    case 3:
                        // Check verifies video plays for about the right amount of time.  When the Unit Test is run it appear that video is not playing, so time elapsed is very short.  The intent of this test is to verify timeing is working in the video playback in GUI Mode.
                        var timeSpan = _dateTime.Now - _startTime;
                        // Example: a reading taken 60.5 seconds after the stamp gives 60500 ms,
                        // which is inside the accepted window.
                        double elapsedMilliSeconds = timeSpan.TotalMilliseconds;

                        if (_automationDetector.IsGUIMode) {
                            // The bounds themselves pass: 58000 and 68000 are accepted, while
                            // 57999 or 68001 logs the actual value and sets _passed to false.
                            // Outside GUI mode no limit applies at all.
                            if (elapsedMilliSeconds < 58000 || elapsedMilliSeconds > 68000) {
                                _logger.Error("**AUTOMATION TEST FAILED** - Intro Video played too long or too short.  Expected time ( 58000 - 68000) milliseconds.  Actual time (" + elapsedMilliSeconds +").");
                                _passed = false;
                            }
                        }
                        break;
                    case 6:
                        // Interaction 6 is handled over repeated calls. A call made while a click
                        // is still being processed releases the left button; any other call
                        // presses on test_textMainIdea. Press and release therefore come on
                        // separate calls.
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            // When this state is first reached and the ActivityTimer() runs, the mouse click immmediately skipped this "interaction".  Adding a delay to the click to prevent the ActivityTimer from short-circuiting the mouse automation controller on the text.
                            _automation.Controller.ClickOnSprite(test_textMainIdea, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        } 
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State2();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                // Unlike State1, no state check follows the base call here, so the switch runs on
                // the entry interaction whatever base.State2 did.
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 14:
                        // The release here passes true as a second argument. States 3, 10, 401,
                        // 501 and 601 do the same; every other release in this class passes the
                        // button alone.
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            // Unit-mode trace: the first free call sets answerSelected, sets
                            // ds1_ExpectedCorrect to true and clicks test_sorry1Box1. The next
                            // free call clicks test_checkButton and clears answerSelected.
                            // State4's check then expects the correct answer, and State3's check
                            // the wrong one.
                            if (!answerSelected) {
                                answerSelected = true;
                                if (_automation.TestMode == TestModes.Unit) {
                                    // correct answer selected
                                    ds1_ExpectedCorrect = true;
                                    _automation.Controller.ClickOnSprite(test_sorry1Box1, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                } else {
                                    // incorrect answer selected
                                    ds1_ExpectedCorrect = false;
                                    _automation.Controller.ClickOnSprite(test_sorry1Box2, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds:10);
                                }
                            } else {
                                answerSelected = false;
                                _automation.Controller.ClickOnSprite(test_checkButton, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            } 
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wrong-answer state for the topic question, listed only in GUI flows. It confirms that a
        /// wrong answer was recorded, then clicks the correct box.
        /// </summary>
        [State(3)]
        public void State3() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State3();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A true flag here means the correct box was clicked even though the
                        // activity shows the wrong-answer state, so the run is marked failed.
                        if (ds1_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The correct Author's Topic answer was expected, but in the Incorrect answer given state.");
                            _passed = false;
                        }
                        break;
                    case 4:
                        // Only one press is scripted here, on test_sorry1Box1. It sets
                        // ds1_ExpectedCorrect to true so that State4's entry check passes when the
                        // activity reaches it.
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            // correct answer selected
                            ds1_ExpectedCorrect = true;
                            _automation.Controller.ClickOnSprite(test_sorry1Box1, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Correct-answer state for the topic question. Only its entry check is scripted;
        /// base.State4 drives everything after it.
        /// </summary>
        [State(4)]
        public void State4() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State4();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Mirror of the check in State3: it fails the run when the last recorded
                        // answer was the wrong one.
                        if (!ds1_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The Incorrect Author's Topic answer was expected, but in the Correct answer given state.");
                            _passed = false;
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Main-idea question for dataset 1, scripted like State2 but on the second set of boxes.
        /// Here test_sorry2Box2 is the choice recorded as correct and test_sorry2Box1 the one
        /// recorded as wrong.
        /// </summary>
        [State(5)]
        public void State5() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State5();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Cleared on entry, so interaction 10 always begins with answer selection
                        // whatever value States 2 to 4 left behind.
                        answerSelected = false;
                        break;
                    case 10:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            if (!answerSelected) {
                                // The flag is cleared here and then set again by the branch below,
                                // so only the branch decides its final value.
                                ds1_ExpectedCorrect = false;
                                answerSelected = true;
                                if (_automation.TestMode == TestModes.Unit) {
                                    // correct answer 
                                    ds1_ExpectedCorrect = true;
                                    _automation.Controller.ClickOnSprite(test_sorry2Box2, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                } else {
                                    // incorrect answer 
                                    ds1_ExpectedCorrect = false;
                                    _automation.Controller.ClickOnSprite(test_sorry2Box1, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                }
                            } else {
                                // check answers "click" button
                                answerSelected = false;
                                _automation.Controller.ClickOnSprite(test_checkButton, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            } 
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wrong-answer state for the main-idea question, listed only in GUI flows like State3. It
        /// checks the flag, then selects the correct box and presses check.
        /// </summary>
        [State(6)]
        public void State6() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State6();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Fails the run when the last recorded main-idea answer was the correct
                        // one but the activity entered this wrong-answer state.
                        if (ds1_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The correct Author's Main Idea answer was expected, but in the Incorrect answer given state.");
                            _passed = false;
                        }
                        break;
                    case 4:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            // This state uses the two-step toggle, so it presses test_checkButton
                            // after choosing test_sorry2Box2. It relies on State5's check click
                            // having left answerSelected false.
                            if (!answerSelected) {
                                ds1_ExpectedCorrect = true;
                                answerSelected = true;
                                _automation.Controller.ClickOnSprite(test_sorry2Box2, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            } else {
                                answerSelected = false;
                                _automation.Controller.ClickOnSprite(test_checkButton, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            }
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Correct-answer state for the main-idea question. It only checks, at entry, that the last
        /// recorded answer was correct.
        /// </summary>
        [State(7)]
        public void State7() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State7();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!ds1_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The Incorrect Author's Main Idea answer was expected, but in the Correct answer given state.");
                            _passed = false;
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First story-map state. At interaction 6 it clicks the first yellow map box and counts
        /// that click in storyMapIndex.
        /// </summary>
        [State(8)]
        public void State8() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State8();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            // The count rises on each press, not on each release. One press leaves
                            // it at 1, which points State9 to the second box.
                            storyMapIndex++;
                            _automation.Controller.ClickOnSprite(test_sorryMapBox1Yellow, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clicks the remaining story-map boxes. At interaction 2, each free call clicks the box
        /// after the last one counted.
        /// </summary>
        [State(9)]
        public void State9() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State9();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            // Trace: arriving with 1, a call clicks box 2 and stores 2; the next
                            // free call clicks box 3 and stores 3. With 3 or any other value no
                            // case matches and no click is made.
                            switch (storyMapIndex) {
                                case 1:
                                    storyMapIndex++;
                                    _automation.Controller.ClickOnSprite(test_sorryMapBox2Yellow, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                    break;
                                case 2:
                                    storyMapIndex++;
                                    _automation.Controller.ClickOnSprite(test_sorryMapBox3Yellow, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                    break;
                            }
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Called only from State1 at interaction 0 outside GUI mode. It takes no part in the click
        /// sequence and changes none of this class's fields.
        /// </summary>
        private void AccountForSpecialAudioFilesThatAreNotUsedYet() {
            //** Do not remove ** These audio files are not being used yet in the SetupSprite() section of the Even DSs, but are planned to be incorporated in the future.  These are out-of-scope for this round of updates.  These method calls account for the audio files so that the tests do not recognize the audio files as orphans.
            InitializeGraphic("circleTopic", null, readablePixels: false, waitForDownload: true);
        }

        [State(10)]
        public void State10() {
            // Dataset 2 opens here: the bar is disabled at interaction 0, and at interaction 17
            // test_seahorseMapDetail1Empty is clicked.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State10();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 17:
                        if (_automation.Controller.IsProcessingClick) {
                            // This release passes true, like the first-state releases in States
                            // 401, 501 and 601.
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            _automation.Controller.ClickOnSprite(test_seahorseMapDetail1Empty, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(11)]
        public void State11() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State11();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // One press on test_mostlyAbout at interaction 8. States 402, 502 and 602
                    // repeat this step at the same interaction.
                    case 8:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_mostlyAbout, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(12)]
        public void State12() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State12();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // One press on test_anotherTitle at interaction 7, the step that States 403,
                    // 503 and 603 repeat.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_anotherTitle, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(13)]
        public void State13() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State13();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // One press on test_summary at interaction 7, repeated in States 404, 504 and
                    // 604.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_summary, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(14)]
        public void State14() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State14();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // One press on test_authorsPurpose at interaction 7, repeated in States 405,
                    // 505 and 605. After it, dataset 2 reaches State15.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_authorsPurpose, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(15)]
        public void State15() {
            // base.State15 is handed to EmptyAutomationState with the current state and
            // interaction instead of being called directly. No CheckToEndActivity call, flow check
            // or switch is written in this state.
            _automation.EmptyAutomationState(base.State15, StateManager.State, StateManager.Interaction);
        }

        [State(16)]
        public void State16() {
            // Entry to the shared match flow for datasets 3, 7, 8 and 9. Interaction 0 extends the
            // expected flow for the test mode, and interaction 22 answers the question.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State16();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // In the "CBT" modes a wrong answer is given first, so the incorrect-answer states are expected in the flow as well.
                        if (_automation.TestMode == TestModes.CBT_SceneWideOnError || _automation.TestMode == TestModes.CBT_SpriteWideOnError) {
                            // Both CBT modes expect State17. Adding it at interaction 0 of State16
                            // puts it in the list before State17's own VerifyFlow call can run.
                            _automation.Flow.Add("17.0", false);
                        }

                        // Only the sprite-wide mode also expects State18, because State17 answers
                        // wrongly a second time in that mode and correctly in the scene-wide one.
                        if (_automation.TestMode == TestModes.CBT_SpriteWideOnError) {
                            _automation.Flow.Add("18.0", false);
                        }

                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 22:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            if (!answerSelected) {
                                answerSelected = true;
                                // Unit mode clicks test_correctAnswer and sets the flag true,
                                // which only State19 accepts. Every other mode clicks
                                // test_incorrectAnswer1 and leaves the flag false, which State17's
                                // check requires.
                                if (_automation.TestMode == TestModes.Unit) {
                                    // correct answer selected
                                    ds3_ExpectedCorrect = true;
                                    _automation.Controller.ClickOnSprite(test_correctAnswer, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10); 
                                } else {
                                    // incorrect answer selected
                                    ds3_ExpectedCorrect = false;
                                    _automation.Controller.ClickOnSprite(test_incorrectAnswer1, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                }
                            } else {
                                // check answers "click" button
                                answerSelected = false;
                                _automation.Controller.ClickOnSprite(test_checkButton, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            }
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// First wrong-answer state of the match flow. It confirms that a wrong answer was
        /// recorded, then answers again, and the test mode decides whether that answer is right or
        /// wrong.
        /// </summary>
        [State(17)]
        public void State17() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State17();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A true flag here means the correct answer from State16 still led to the
                        // wrong-answer state, so the run fails.
                        if (ds3_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The correct Main Idea answer was expected, but in the Incorrect answer given state.");
                            _passed = false;
                        }
                        break;
                    case 6:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            if (!answerSelected) {
                                answerSelected = true;
                                // Scene-wide CBT answers correctly at this point, setting the flag
                                // for State19's check. Any other mode clicks
                                // test_incorrectAnswer2, which State18's check expects. Both
                                // routes match the flow entries State16 added for each mode.
                                if (_automation.TestMode == TestModes.CBT_SceneWideOnError) {
                                    // correct answer selected
                                    ds3_ExpectedCorrect = true;
                                    _automation.Controller.ClickOnSprite(test_correctAnswer, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                } else {
                                    // incorrect answer selected
                                    ds3_ExpectedCorrect = false;
                                    _automation.Controller.ClickOnSprite(test_incorrectAnswer2, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                                }
                            } else {
                                // check answers "click" button
                                answerSelected = false;
                                _automation.Controller.ClickOnSprite(test_checkButton, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                            }
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Second wrong-answer state of the match flow, expected only in sprite-wide CBT runs. It
        /// checks the flag, then makes one press on test_correctAnswer.
        /// </summary>
        [State(18)]
        public void State18() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State18();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Same test as State17's: the flag must still be false from the wrong
                        // answer clicked there.
                        if (ds3_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The correct Main Idea answer was expected, but in the Incorrect answer given state.");
                            _passed = false;
                        }
                        break;
                    case 4:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            // correct answer selected
                            ds3_ExpectedCorrect = true;
                            _automation.Controller.ClickOnSprite(test_correctAnswer, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Last state of the match flow. It fails the run when the last match answer was recorded
        /// as wrong.
        /// </summary>
        [State(19)]
        public void State19() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State19();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!ds3_ExpectedCorrect) {
                            _logger.Error("**AUTOMATION TEST FAILED** - The incorrect Main Idea answer was expected, but in the Correct answer given state.");
                            _passed = false;
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // ********************************** Dataset 4 Automation Logic  *************************

        [State(401)]
        public void State401() {
            // Dataset 4 starts here with the same two steps as State10. The map sprite at
            // interaction 17 is test_hibernationMapDetail1Empty.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State401();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 17:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            _automation.Controller.ClickOnSprite(test_hibernationMapDetail1Empty, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(402)]
        public void State402() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State402();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 4 copy of State11's step: one press on test_mostlyAbout at
                    // interaction 8.
                    case 8:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_mostlyAbout, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(403)]
        public void State403() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State403();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 4 copy of State12's step: one press on test_anotherTitle at
                    // interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_anotherTitle, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(404)]
        public void State404() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State404();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 4 copy of State13's step: one press on test_summary at interaction
                    // 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_summary, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(405)]
        public void State405() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State405();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 4 copy of State14's step: one press on test_authorsPurpose at
                    // interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_authorsPurpose, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(406)]
        public void State406() {
            // Closing state of dataset 4, handled like State15 through EmptyAutomationState with
            // no switch of its own.
            _automation.EmptyAutomationState(base.State406, StateManager.State, StateManager.Interaction);
        }

        // ********************************** End Dataset 4 Automation Logic  *************************

        // ********************************** Dataset 5 Automation Logic  *************************

        [State(501)]
        public void State501() {
            // Dataset 5 starts here with the same two steps as State10. Its map sprite at
            // interaction 17 is test_sharkMapDetail1Empty.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State501();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 17:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            // When this state is first reached and the ActivityTimer() runs, the mouse click immmediately skipped this "interaction".  Adding a delay to the click to prevent the ActivityTimer from short-circuiting the mouse automation controller on the text.
                            _automation.Controller.ClickOnSprite(test_sharkMapDetail1Empty, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(502)]
        public void State502() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State502();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 5 copy of State11's step at interaction 8.
                    case 8:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_mostlyAbout, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(503)]
        public void State503() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State503();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 5 copy of State12's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_anotherTitle, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(504)]
        public void State504() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State504();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 5 copy of State13's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_summary, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(505)]
        public void State505() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State505();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 5 copy of State14's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_authorsPurpose, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(506)]
        public void State506() {
            // Closing state of dataset 5, handled through EmptyAutomationState like States 15 and
            // 406.
            _automation.EmptyAutomationState(base.State506, StateManager.State, StateManager.Interaction);
        }

        // ********************************** End Dataset 5 Automation Logic  *************************

        // ********************************** Dataset 6 Automation Logic  *************************

        [State(601)]
        public void State601() {
            // Dataset 6 starts here with the same two steps as State10, using
            // test_sandMapDetail1Empty at interaction 17.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State601();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true) {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 17:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton, true);
                        } else {
                            _automation.Controller.ClickOnSprite(test_sandMapDetail1Empty, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(602)]
        public void State602() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State602();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 6 copy of State11's step at interaction 8.
                    case 8:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_mostlyAbout, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(603)]
        public void State603() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State603();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 6 copy of State12's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_anotherTitle, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(604)]
        public void State604() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State604();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 6 copy of State13's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_summary, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(605)]
        public void State605() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State605();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Dataset 6 copy of State14's step at interaction 7.
                    case 7:
                        if (_automation.Controller.IsProcessingClick) {
                            _automation.Controller.ReleaseMouseButton(AutomationMouseButton.LeftMouseButton);
                        } else {
                            _automation.Controller.ClickOnSprite(test_authorsPurpose, true, AutomationMouseButton.LeftMouseButton, delayMilliSeconds: 10);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(606)]
        public void State606() {
            // Closing state of dataset 6, handled through EmptyAutomationState like the other
            // dataset endings.
            _automation.EmptyAutomationState(base.State606, StateManager.State, StateManager.Interaction);
        }

        // ********************************** End Dataset 6 Automation Logic  *************************

        // *************************************** Part 3 Final Encourage *************************************
        [State(20)]
        public void State20() {
            // Final encourage state, expected in every dataset's flow. At interaction 5 it posts
            // the run's result one step per call, then hands control back.
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;

                try {
                    base.State20();
                } catch (Exception e) {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // _automation.State serves here as a step counter, set to 0 in the
                        // constructor. Each call at interaction 5 performs one step, so the fourth
                        // call sets posted and the fifth starts AutomationLetsGo.
                        if (!posted) {
                            switch (_automation.State) {
                                case 0:
                                    // The end-of-run flow check receives the current _passed, and
                                    // its return value replaces it. Only the value after this step
                                    // is logged and posted.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    // Logging gets a call of its own, one step before posting, and
                                    // records the verdict together with the test mode and dataset.
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;
                                case 2:
                                    // Posts the verdict formed by every check in the run and by
                                    // the end-of-run flow check.
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    // This step leaves _automation.State at 3, so from here on
                                    // only the posted flag changes.
                                    posted = true;
                                    break;
                            }
                        } else {
                            // Every call after posting hands control to AutomationLetsGo with this
                            // test instance.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            } catch (Exception ex) {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
    }
}
