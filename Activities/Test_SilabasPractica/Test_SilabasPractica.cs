/*
 * Drives the SilabasPractica activity as an automated test. Each state method hides its base
 * counterpart, runs the base logic, then performs scripted steps keyed on the interaction number.
 * The constructor fills _automation.Flow with the expected state.interaction pairs: states 3 and 5
 * for Interactive and Scripted runs, which click the correct tile, and states 4 and 6 for
 * Development and MVPDemo runs, which click a detractor tile. State 1 takes a screenshot whose
 * comparison result comes back through ScreenshotDone and ImageCompareDone. Failed checks clear
 * the shared _passed flag, which ActivityComplete passes through VerifyFlowAtEnd and then posts
 * once with PostFinalResult.
 */
using System.Collections.Generic;
using Imagine.Activities.SilabasPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using UnityEngine;
using ILogger = Imagine.Interface.Framework.ILogger;
using Random = UnityEngine.Random;
using Rect = UnityEngine.Rect;

namespace Imagine.Activities.Test_SilabasPractica
{
    /// <summary>
    /// Each TestModes value named in these attributes is one that the constructor and the state
    /// methods branch on through _automation.TestMode.
    /// </summary>
    [AutomationModeAttribute(TestModes.Interactive, Language.Español, true)]
    [AutomationModeAttribute(TestModes.Development, Language.Español, true)]
    [AutomationModeAttribute(TestModes.Scripted, false)]
    [AutomationModeAttribute(TestModes.MVPDemo, 1, true)]
    [AutomationActivityTestAttribute]
    public class Test_SilabasPractica : SilabasPractica.SilabasPractica
    {
        /// <summary>
        /// Automation service passed to the constructor; it holds the flow table, the step counter
        /// State and the controller used for clicks, and it receives every final result.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Used only in the constructor, where IsGUIMode decides whether the LastGameTime entry is
        /// forced.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Taken from dependencies.Logger rather than passed in separately.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Set once State 7 interaction 3 has posted the final result; after that, each further
        /// call at that interaction goes to AutomationLetsGo instead.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Suffix added to the activity's short name to form the template image name in
        /// ScreenshotDone; it is set to "TestImage" just before the screenshot is requested.
        /// </summary>
        private string _imageName;
        /// <summary>
        /// Running count of tile-click releases in State 2 interaction 6, used only in log output.
        /// </summary>
        private int _numTilesClicked;
        private string _imageBeingCompared = string.Empty;
        /// <summary>
        /// Board indexes of the tiles in play other than the target, rebuilt at State 2 interaction
        /// 5 in Development and MVPDemo modes; its first entry is the wrong tile clicked at
        /// interaction 6.
        /// </summary>
        private List<int> detractorLetter { get; set; }
        /// <summary>
        /// Starts true and is cleared by failing checks; VerifyFlowAtEnd is the one place that
        /// reassigns it, and its final value is what State 7 posts.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Interaction number copied from StateManager at the start of each state method, before
        /// the base call; it stays -1 until the first state runs.
        /// </summary>
        private int _currentInteraction = -1;
        #region Constructor

        /// <summary>
        /// Construct this script.
        /// </summary>
        public Test_SilabasPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            // Registers this script with the automation service before the flow table is filled
            // below.
            _automation.SetupAutomation(this, true);
            // Resets the step counter that the State 1 and State 7 sub-steps read and advance.
            _automation.State = 0;

            // When running on Interactive or Scripted Dev Workstation, use the first SilabasPractica activity (so it will play back totally scripted)
            if (DataSet == 2)
            {
                if (_automation.TestMode == TestModes.Interactive || _automation.TestMode == TestModes.Scripted)
                {
                    // The else belongs to the inner ContainsKey test, so in non-GUI runs the key
                    // is overwritten when present and added when absent. Either way LastGameTime
                    // ends up "01,01,01", with no duplicate-key Add.
                    if (!_automationDetector.IsGUIMode)
                        if (ActivitySpecific.ContainsKey("LastGameTime"))
                            ActivitySpecific["LastGameTime"] = "01,01,01";
                        else
                            ActivitySpecific.Add("LastGameTime", "01,01,01");
                }
            }
            // Created before any state runs, because State 2 clears and refills this list rather
            // than allocating it.
            detractorLetter = new List<int>();

            // Add the correct, expected flow here:
            _automation.Flow.Add(1 + ".0", false);     // State 1, interaction 0 will always run first
            _automation.Flow.Add(2 + ".0", false);		// State 2, interaction 0 will always run second
            _automation.Flow.Add(7 + ".0", false);		// State 7, interaction 0 will always run at the end

            // States 3 and 5 are expected only in these modes, where State 2 interaction 6 clicks
            // the target tile.
            if (_automation.TestMode == TestModes.Interactive || _automation.TestMode == TestModes.Scripted)
            {
                _automation.Flow.Add(3 + ".0", false);	// State 3, interaction 0 will either run at the end of the flow (if correct) or before it (if incorrect)
                _automation.Flow.Add(5 + ".0", false);	// State 5, interaction 0 will always run next (since on MVP 12 it is always the first to stack up)
            }
            
            // States 4 and 6 are expected only in these modes, where State 2 interaction 6 clicks
            // a detractor tile.
            if (_automation.TestMode == TestModes.Development || _automation.TestMode == TestModes.MVPDemo)
            {
                _automation.Flow.Add(4 + ".0", false);	// State 4, interaction 0 only runs when clicking on the detractor.
                _automation.Flow.Add(6 + ".0", false);	// State 6, interaction 0 will always run next (since on MVP 12 it is always the first to stack up)
            }
        }
        #endregion

        #region Activity state overrides

        #region State One

        /// <summary>
        /// State One
        /// </summary>
        [StateAttribute(1)]
        new public void State1()
        {

            // When CheckToEndActivity returns true, the state hands control to LetsGo and skips
            // both the base logic and the scripted steps. Every state method below opens the same
            // way.
            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    // Captured before the base call so that the switch acts on the interaction
                    // this call started with, even if base.State1 moves StateManager on.
                    _currentInteraction = StateManager.Interaction;

                    // The inner try separates product failures from script failures. An exception
                    // from base.State1 is logged as a product exception and posts a failed result,
                    // yet the switch below still runs.
                    try
                    {
                        base.State1();
                    }
                    catch (System.Exception ex)
                    {
                        // The format arguments are ordered message, state, interaction, so {0},
                        // the exception message, is printed last.
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }


                    // Interaction 0 reports the visit to the flow check. Interaction 1 runs a
                    // short sequence driven by _automation.State across repeated calls.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            switch (_automation.State)
                            {
                                case 1:
                                    // Parking the counter at -1 matches no case, so calls made
                                    // while the screenshot is pending do nothing; ScreenshotDone
                                    // advances it afterward.
                                    _automation.State = -1;
                                    // Captures a 695 by 600 region starting at the origin.
                                    var rectangle = new Rect(0, 0, 695, 600);

                                    // Use an image name that will make comparisons easy, but save them "unique" anyway.
                                    _imageName = "TestImage";

                                    _automation.TakeScreenshot(ScreenshotDone, rectangle); // Take 2 screenshots (if specified in the props)
                                    break;
                                case 2:
                                    // Presses at point (1, 1); the release follows on the next
                                    // call, at step 3.
                                    _automation.Controller.ClickOnPoint(new Point(1, 1));
                                    _automation.State++;
                                    break;
                                case 3:
                                    // Releases the button pressed in step 2. The counter then
                                    // moves past 3, and no further steps run at this interaction.
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                    _automation.State++;
                                    break;
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    // Outer handler for errors in the script's own steps. It also reports the
                    // automation step counter, which is placed as {3}.
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion

        #region State Two

        /// <summary>
        /// State Two
        /// </summary>
        [StateAttribute(2)]
        new public void NextLetter()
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

                    try
                    {
                        base.NextLetter();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // Interaction 5 records the detractors before interaction 6 needs one;
                        // only Development and MVPDemo modes fill the list.
                        case 5:
                            {
                                if (_automation.TestMode == TestModes.Development || _automation.TestMode == TestModes.MVPDemo)
                                {
                                    detractorLetter.Clear();
                                    // Every in-use index except the target is kept, in enumeration
                                    // order. For example, with indexes 0, 2 and 3 in use and
                                    // target 2, the list becomes 0, 3 and interaction 6 clicks
                                    // tile 0.
                                    foreach (var lTile in test_gameBoard.test_currentlyUsingIndexes)
                                    {
                                        if (lTile != test_gameBoard.test_CurrentTargetIndex)
                                        {
                                            detractorLetter.Add(lTile);
                                        }
                                    }                                    
                                }
                            }
                            break;    
                        case 6:     //In this state we need to get the tile that has the image shown and click it.
                            {
                                // Interactive and Scripted modes click the target tile; every
                                // other mode clicks the first detractor.
                                if (_automation.TestMode == TestModes.Interactive || _automation.TestMode == TestModes.Scripted)
                                {
                                    // A click is split over two calls. A call with no click in
                                    // progress clicks the tile's sprite, and the next call,
                                    // finding the click still processing, releases the button and
                                    // bumps the count.
                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _logger.Info(string.Format("---********---- Tile Clicked Count = ({0})---********", ++_numTilesClicked), false);
                                        _automation.Controller.ReleaseMouseButton(0, true);
                                    }
                                    else
                                    {
                                        _logger.Info("---********---- State 2.6 Click the correct tile ---********---- " + test_gameBoard.Tiles[test_gameBoard.test_CurrentTargetIndex].TileText, false);

                                        _automation.Controller.ClickOnSprite(test_gameBoard.Tiles[test_gameBoard.test_CurrentTargetIndex].TileWithTarget);
                                    }
                                }
                                else
                                {
                                    if (_automation.Controller.IsProcessingClick)
                                    {
                                        _logger.Info(string.Format("---********---- Tile Clicked Count = ({0})---********", ++_numTilesClicked), false);
                                        _automation.Controller.ReleaseMouseButton(0, true);
                                    }
                                    else
                                    {
                                        _logger.Info("---********---- State 2.6 The correct tile is: " + test_gameBoard.Tiles[test_gameBoard.test_CurrentTargetIndex].TileText, false);
                                        // Indexing detractorLetter[0] needs interaction 5 to have
                                        // found at least one non-target tile. An empty list throws
                                        // here, and the outer handler posts a failed result.
                                        _logger.Info("---********---- State 2.6 Click the incorrect tile ---********---- " + test_gameBoard.Tiles[detractorLetter[0]].TileText, false);

                                        _automation.Controller.ClickOnSprite(test_gameBoard.Tiles[detractorLetter[0]].TileWithTarget);
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }            
        }
        #endregion

        #region State Three
        /// <summary>
        /// State Three
        /// </summary>
        [StateAttribute(3)]
        new public void State3()
        {

            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State3();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // Reaching interaction 3 in Development mode means the correct answer was
                        // taken even though this mode clicks the detractor, so the run is marked
                        // failed; other modes pass through.
                        case 3:
                            if (_automation.TestMode == TestModes.Development)
                            {
                                _logger.Error("********** In state 3.3 **********");
                                _logger.Error("********** This failure is because the test mode is set to incorrect but the test selected the correct answer. **********");
                                _passed = false;
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion

        #region State Four

        /// <summary>
        /// State Four - Applies to MVP 12
        /// </summary>
        [StateAttribute(4)]
        new public void State4()
        {

            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State4();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        // Interaction 5 here counts as a failure only in Interactive and Scripted
                        // modes, which are meant to click the target tile.
                        case 5:
                            if (_automation.TestMode == TestModes.Interactive || _automation.TestMode == TestModes.Scripted)
                            {
                                _logger.Error("********** In state 4.5 **********");
                                _logger.Error("********** This failure is because the test mode is set to 'correct' and the incorrect answer was selected. **********");
                                _passed = false;
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion

        #region Blackout

        /// <summary>
        /// Blackout
        /// </summary>
        [StateAttribute(5)]
        new public void Blackout()
        {

            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.Blackout();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    // Only interaction 0 is scripted here: the visit is reported to the flow check
                    // and the base logic does the rest.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion

        #region State Six
        // MVP12:
        // This state is entered after State 5 (Blackout) when the user selects an incorrect answer
        [StateAttribute(6)]
        new public void State6()
        {
            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.State6();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    // As in Blackout, the only scripted step is the flow report at interaction 0.
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion


        #region Activity Completed

        /// <summary>
        /// Activity Complete
        /// </summary>
        [StateAttribute(7)]
        new public void ActivityComplete()
        {

            if (_automation.CheckToEndActivity())
                LetsGo();
            else
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        // Calls the base class's EspanolActivityComplete, not a base method named
                        // ActivityComplete.
                        base.EspanolActivityComplete();
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 1:
                            // The end-of-flow check takes the current verdict as input and returns
                            // the one that replaces _passed, so earlier failures are handed to it.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            break;
                        // Logging, posting and marking as posted are spread over successive calls,
                        // stepping _automation.State from 0 to 2. Once posted is true, each later
                        // call hands off through AutomationLetsGo.
                        case 3:
                            if (!posted)
                            {
                                switch (_automation.State)
                                {
                                    case 0:
                                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                                        _automation.State++;
                                        break;
                                    case 1:
                                        // The one place a computed result is posted; the exception
                                        // handlers post false on their own.
                                        _automation.PostFinalResult(_passed);
                                        _automation.State++;
                                        break;
                                    case 2:
                                        // Leaves _automation.State at 2 and sets posted, so the
                                        // next call takes the AutomationLetsGo branch.
                                        posted = true;
                                        break;
                                }
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
        }
        #endregion
        #endregion

        #region Screenshot Done

        /// <summary>
        /// ScreenshotDone - Called when automation has a screenshot available
        /// </summary>
        /// <param name="image">Returned screenshot</param>
        private void ScreenshotDone(byte[] image)
        {
            if (_automation.Verbose) _logger.Info("Screenshot Done", false);

            // Break up the splash activity name so that we can compare images later.
            string[] split = System.Text.RegularExpressions.Regex.Split(ToString(), @"\.");
            // Splitting ToString() on literal dots keeps the last segment. For a dotted type name
            // ending in Test_SilabasPractica, adding _imageName gives
            // "Test_SilabasPracticaTestImage".
            List<string> templateNames;

            // First image named is the name of the activity.
            List<string> imageNames = new List<string> { split[split.Length - 1] + _imageName };
            templateNames = imageNames;

            // Compares against the "Test_Template" set for the current DataSet, and the verdict
            // string is delivered to ImageCompareDone.
            _automation.CompareImage(image, templateNames, "Test_Template", DataSet, ImageCompareDone, 5, 0.1f);
            // Advancing the counter afterward ends the parked -1 step that State 1 interaction 1
            // set while waiting for this callback.
            _automation.PreviousState();

            // Kick off Controller.Clicker
            _automation.State++;
        }
        #endregion

        #region Image Compare Done

        /// <summary>
        /// ImageCompareDone - Called when automation has finished comparing images.
        /// </summary>
        /// <param name="result">returned result</param>
        private void ImageCompareDone(string result)
        {
            if (_automation.Verbose) _logger.Info("Compare Image Done: " + result, false);

            // Matching runs on the lower-cased result. Only "fail" and unrecognized strings clear
            // _passed; disabled or disconnected comparisons leave it untouched.
            switch (result.ToLower())
            {
                case "pass":
                    _logger.Info("Image compare passed for (" + _imageBeingCompared + ")!", false);
                    break;
                case "fail":
                    _logger.Error("Image compare failed for (" + _imageBeingCompared + ")!");
                    _passed = false;
                    break;
                // A newly saved baseline counts as a pass and is logged as a warning.
                case "pass - new image saved":
                    _logger.Warning("New baseline image saved.");
                    break;
                case "disabled":
                case "screenshots disabled":
                    _logger.Info("Image compare disabled.", false);
                    break;
                case "not connected to automation server":
                    _logger.Info("Not Connected to Automation Server.", false);
                    break;
                // Any string not listed above is treated as a failure, so _passed is cleared.
                default:
                    _logger.Error("Unknown result returned from ImageCompare: " + result);
                    _passed = false;
                    break;
            }
        }
        #endregion
    }
}
