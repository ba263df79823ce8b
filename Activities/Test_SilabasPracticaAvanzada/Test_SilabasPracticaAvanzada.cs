/*
 * Drives the syllable practice activity through automated test runs by wrapping each of its state
 * methods. Each wrapper first lets the automation end the activity early, then runs the activity's
 * own state logic, logging any exception from it as a product failure, and afterwards acts on the
 * current interaction. On interaction 0 each state checks its visit against the expected sequence
 * built by SetFlow. Play_State clicks a colored answer button chosen from the syllables shown on
 * screen, and Incorrect_State checks that a wrong answer was intended. End_State waits briefly,
 * then over successive calls verifies the flow, logs the verdict held in _passed and posts it.
 */
using Imagine.Activities;
using Imagine.Activities.SilabasPracticaAvanzada;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Imagine.Interface.Activities;
using Imagine.Interface.SceneObjects;

namespace Imagine.Activities.Test_SilabasPracticaAvanzada
{
    /// <summary>
    /// Marks the class as an automation test and lists the five test modes it supports; SetFlow and
    /// Play_State branch on whichever of these _automation.TestMode reports.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.FunctionalGradeLevel, Language.English, true)]
    [AutomationMode(TestModes.Translations, 1, true)]
    [AutomationMode(TestModes.ShowAllMedia, false)]
    [AutomationMode(TestModes.SoundsOnClick, 1, false)]
    [AutomationMode(TestModes.QuestionAndAnswer, Language.English, true)]
    public class Test_SilabasPracticaAvanzada : Imagine.Activities.SilabasPracticaAvanzada.SilabasPracticaAvanzada
    {
        /// <summary>
        /// Automation service used for flow checks, mouse clicks, image comparison and posting the
        /// result; its State counter also sequences the closing steps of End_State.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once End_State has stepped past posting the final result; after that, End_State
        /// calls hand control back through AutomationLetsGo instead of stepping again.
        /// </summary>
        private bool posted;
        private string _imageName;
        /// <summary>
        /// Interaction index captured at the start of each state method; -1 until the first state
        /// runs.
        /// </summary>
        private int _currentInteraction = -1;
        private string _imageBeingCompared = string.Empty;
        /// <summary>
        /// Overall verdict, true until a check fails. It is cleared by an unexpected
        /// Incorrect_State or a failed or unknown image comparison, replaced by the return of
        /// VerifyFlowAtEnd, and posted in End_State.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Index of the tile FindCorrectTile matched for the last Play_State answer, or -1 when
        /// none matched; it is reported in the Incorrect_State failure message.
        /// </summary>
        private int _currentSelectedTile;
        /// <summary>
        /// Counts correct answers given in SoundsOnClick mode, capped at 2. Once it reaches 2,
        /// Play_State answers wrongly, and Incorrect_State resets it to 0.
        /// </summary>
        private int _correctSoundCount;
        /// <summary>
        /// Whether the last Play_State click was meant to be the right answer; reaching
        /// Incorrect_State while this is true fails the run.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Reference time for the 750 ms wait in End_State; set here at construction and again when
        /// End_State reaches interaction 1.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;


        /// <summary>
        /// Stores the automation services, registers this activity with the automation, clears its
        /// step counter and records the expected state sequence. The order matters: the State reset
        /// must come before End_State starts stepping from 0.
        /// </summary>
        public Test_SilabasPracticaAvanzada(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector, IDateTime dateTime) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Gives _startTime a value before End_State restamps it at interaction 1.
            _startTime = _dateTime.Now;

            // Registers this instance with the automation so its controller, flow checks and
            // result posting refer to this activity.
            _automation.SetupAutomation(this, true);

            // reset automation state
            _automation.State = 0;

            // SetFlow reads _automation.TestMode to decide which optional states belong in the
            // expected sequence.
            SetFlow();
        }


        /// <summary>
        /// Every wrapper below follows the same pattern, hiding the base state with new. It checks
        /// for early end, runs the base state inside its own try, then handles the interaction. A
        /// product failure and a script failure are logged differently, but both post a failing
        /// result.
        /// </summary>
        [State(1)]
        public new void IntroPart1_State()
        {
            // When the automation asks to end, LetsGo is called and the whole state is skipped,
            // including its base logic and flow check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before the base state runs, so the switch below acts on the interaction
                // that was current on entry even if the base call moves StateManager.Interaction
                // on.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.IntroPart1_State();
                }
                catch (Exception e)
                {
                    // A product exception is logged and posted as a failure, but execution falls
                    // through to the switch so the flow check still happens.
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Records this visit as State plus ".0", matching the entries SetFlow
                        // adds.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors in the test script itself, rather than in the activity, are logged with
                // the automation step and also fail the run.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// State 2 wrapper, same pattern as IntroPart1_State: base logic, then a flow check on
        /// interaction 0.
        /// </summary>
        [State(2)]
        public new void IntroPart2_State()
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
                    base.IntroPart2_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// State 3 wrapper; only the flow check is added on top of the base logic.
        /// </summary>
        [State(3)]
        public new void LightUpPart1_State()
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
                    base.LightUpPart1_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// State 4 wrapper; only the flow check is added on top of the base logic.
        /// </summary>
        [State(4)]
        public new void Listen_State()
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
                    base.Listen_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Besides the flow check on interaction 0, answers each prompt on interaction 2 by
        /// clicking one of four colored buttons. Whether it picks the right button or a wrong one
        /// depends on the test mode.
        /// </summary>
        [State(5)]
        public new void Play_State()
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
                    base.Play_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // A click still in progress is released and the method returns without a
                        // new click, so at most one click is started per call.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            break;
                        }
                        _correctAnswerExpected = true;

                        // Default label for the log line, overwritten by whichever branch actually
                        // clicks.
                        string colorPicked = "Red";
                        // QuestionAndAnswer and Translations runs always answer wrongly, so every
                        // prompt should lead to Incorrect_State; SoundsOnClick answers wrongly
                        // only after two correct answers.
                        if ((_automation.TestMode == TestModes.QuestionAndAnswer) || 
                            (_automation.TestMode == TestModes.Translations) ||
                            (_automation.TestMode == TestModes.SoundsOnClick && _correctSoundCount >= 2))
                        {
                            _correctAnswerExpected = false;
                        }
                        // Worked example in SoundsOnClick starting from 0. The first call expects
                        // correct and counts to 1. The second expects correct and counts to 2. The
                        // third sees 2, answers wrongly and does not count. Incorrect_State then
                        // resets the count to 0 and the cycle repeats.
                        if ((_automation.TestMode == TestModes.SoundsOnClick) && (_correctSoundCount < 2))
                        {
                            _correctSoundCount++;
                        }
                        // This switch maps tile index 0 to 3 onto red, yellow, blue and green when
                        // answering correctly; a wrong answer picks the next color in that order.
                        // An unmatched syllable gives -1, which falls to default and clicks
                        // nothing.
                        switch (_currentSelectedTile = FindCorrectTile())
                        {
                            case 0:
                                if (_correctAnswerExpected)
                                {
                                    colorPicked = "Red";
                                    _automation.Controller.ClickOnSprite(test_redButton);
                                }
                                else
                                {
                                    colorPicked = "Yellow";
                                    _automation.Controller.ClickOnSprite(test_yellowButton);
                                }
                                break;
                            case 1:
                                if (_correctAnswerExpected)
                                {
                                    colorPicked = "Yellow";
                                    _automation.Controller.ClickOnSprite(test_yellowButton);
                                }
                                else
                                {
                                    colorPicked = "Blue";
                                    _automation.Controller.ClickOnSprite(test_blueButton);
                                }
                                break;
                            case 2:
                                if (_correctAnswerExpected)
                                {
                                    colorPicked = "Blue";
                                    _automation.Controller.ClickOnSprite(test_blueButton);
                                }
                                else
                                {
                                    // For tile 2, the wrong answer is green except in data set 5,
                                    // where red is clicked instead.
                                    if (DataSet != 5)
                                    {
                                        colorPicked = "Green";
                                        _automation.Controller.ClickOnSprite(test_greenButton);
                                    }
                                    else
                                    {
                                        colorPicked = "Red";
                                        _automation.Controller.ClickOnSprite(test_redButton);
                                    }
                                }
                                break;
                            case 3:
                                if (_correctAnswerExpected)
                                {
                                    colorPicked = "Green";
                                    _automation.Controller.ClickOnSprite(test_greenButton);
                                }
                                else
                                {
                                    // Tile 3 wraps around, so its wrong answer is red.
                                    colorPicked = "Red";
                                    _automation.Controller.ClickOnSprite(test_redButton);
                                }
                                break;
                            default:
                                break;
                        }

                        // The logged syllable is looked up with the same test_pattern and
                        // test_clickCount indices FindCorrectTile used to choose the tile.
                        _logger.Info(string.Format("@@@@@@@  Pattern = ({0}), Color Picked = ({1}), Sylable = ({2}), TestMode = ({3})  @@@@@@@",
                            test_pattern, colorPicked, test_patternList[test_pattern][test_clickCount], _automation.TestMode), false);

                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Entering this state means the activity judged the last click wrong; the test checks on
        /// interaction 0 that a wrong answer was intended.
        /// </summary>
        [State(6)]
        public new void Incorrect_State()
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
                    base.Incorrect_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Arriving here after a click meant to be correct means the activity
                        // rejected what the test judged the right answer, so the verdict is
                        // cleared.
                        if (_correctAnswerExpected == true)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State 6 when Correct answer was expected for current selected Tile - ({0})",_currentSelectedTile));
                            _passed = false;
                        }
                        if (_automation.TestMode == TestModes.SoundsOnClick)
                        {
                            // Restarts the SoundsOnClick cycle so the next two prompts are
                            // answered correctly again.
                            _correctSoundCount = 0;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }
        /// <summary>
        /// State 7 wrapper; only the flow check is added on top of the base logic.
        /// </summary>
        [State(7)]
        public new void LightUpPart2_State()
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
                    base.LightUpPart2_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// Finishes the run in stages keyed by interaction. Interaction 0 checks the flow,
        /// interaction 1 stamps the start of a wait, and interaction 2 is called repeatedly,
        /// advancing _automation.State one step per call.
        /// </summary>
        [State(8)]
        public new void End_State()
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
                    base.End_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case (0):
                    {
                           _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                    case (1):
                        // Starts the wait that interaction 2 measures.
                        _startTime = _dateTime.Now;
                        break;
                    case (2):
                        if (posted == false)
                        {
                            // Nothing happens until more than 750 ms have passed since _startTime.
                            // For example, a call 500 ms after interaction 1 does nothing, and one
                            // at 800 ms performs the next step.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 750)
                            {
                                // One step per call, in order: check the whole flow, log the
                                // verdict, post the result, then set posted. The constructor's
                                // reset of State to 0 makes this begin at the first step.
                                switch (_automation.State)
                                {

                                    case (0):
                                        // VerifyFlowAtEnd receives the verdict gathered so far,
                                        // and its return replaces _passed before anything is
                                        // logged or posted.
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _automation.State++;
                                        break;
                                    case (1):
                                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                                        _automation.State++;
                                        break;
                                    case (2):
                                        _automation.PostFinalResult(_passed);
                                        _automation.State++;
                                        break;
                                    case (3):
                                        posted = true;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Once posted, each further call hands control back through
                            // AutomationLetsGo.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// SetFlow expects state 9 only in FunctionalGradeLevel and ShowAllMedia runs; here it is a
        /// plain wrapper with a flow check.
        /// </summary>
        [State(9)]
        public new void Win_State()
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
                    base.Win_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", e.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// Returns the first index among the four buttons of the current text button set whose text
        /// equals the syllable sought at this click, or -1 when none match. For example, button
        /// texts sa, lo, pe, mi with sought syllable pe give 2.
        /// </summary>
        private int FindCorrectTile()
        {
            int check = -1;
            string patternSought = test_patternList[test_pattern][test_clickCount];
            string text1 = test_buttonTextList[test_textButtonSet][0].GetText();
            // Four buttons are always read, so a set with fewer entries would throw inside
            // Play_State and be logged there as a script error.
            for (int i = 0; i < 4; i++)
            {
                text1 = test_buttonTextList[test_textButtonSet][i].GetText();
                // The match is exact and case-sensitive, since string.Equals is used with no
                // comparer.
                if (text1.Equals(patternSought))
                {
                    check = i;
                    break;
                }
            }
            return check;
        }


        /// <summary>
        /// Handles a captured screenshot. It names the baseline after the last dot-separated part
        /// of ToString() followed by _imageName, sends the image for comparison with
        /// ImageCompareDone as the result handler, and then moves the automation step.
        /// </summary>
        private void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose)
                _logger.Info("Screenshot Done", false);
            // For a ToString() result such as A.B.C, the last element is C, which prefixes the
            // image name.
            string[] names = Regex.Split(ToString(), @"\.");
            List<string> list;

            List<string> list1 = new List<string>();
            list1.Add(names[names.Length - 1] + _imageName);
            list = list1;
            // compare this image to the saved image
            _automation.CompareImage(image, list, "Test_Template", DataSet, ImageCompareDone, 5, 0.1f);

             // PreviousState is called before State is incremented; the comparison outcome is not
             // returned here but reported through ImageCompareDone.
             _automation.PreviousState();
            _automation.State++;
        }

        /// <summary>
        /// Maps the comparison result text, matched case-insensitively through ToLower, onto the
        /// verdict. Only "fail" and unrecognized results clear _passed; a pass, a newly saved
        /// baseline, disabled comparison and no server connection leave it unchanged.
        /// </summary>
        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose)
                _logger.Info("Compare Image Done: " + result, false);
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + _imageBeingCompared + ")!", false);

                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + _imageBeingCompared + ")!");
                    _passed = false;
                    break;
                case "pass - new image saved":
                    // A new baseline counts as a pass but is logged as a warning.
                    _logger.Warning("New baseline image saved.");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.", false);
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.", false);
                    break;
                default:
                    // Any other text is logged as an error and fails the run.
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }

        }

        /// <summary>
        /// Builds the expected visit list as "state.interaction" strings, all at interaction 0
        /// because that is where each state calls VerifyFlow. States 1 to 5, 7 and 8 are always
        /// expected, in that order.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(1 + ".0");
            _automation.Flow.Add(2 + ".0");
            _automation.Flow.Add(3 + ".0");
            _automation.Flow.Add(4 + ".0");
            _automation.Flow.Add(5 + ".0");
            // Incorrect_State is expected only in the modes where Play_State answers wrongly on
            // purpose, and it sits between Play and LightUpPart2 in the sequence.
            if (_automation.TestMode == TestModes.QuestionAndAnswer || _automation.TestMode == TestModes.Translations || _automation.TestMode == TestModes.SoundsOnClick)
            {
                _automation.Flow.Add(6 + ".0");
            }
            _automation.Flow.Add(7 + ".0");
            _automation.Flow.Add(8 + ".0");

            // Win_State is expected only in modes where Play_State always answers correctly.
            if (_automation.TestMode == TestModes.FunctionalGradeLevel || _automation.TestMode == TestModes.ShowAllMedia)
            {
                _automation.Flow.Add(9 + ".0");
            }

        }
    }
}
