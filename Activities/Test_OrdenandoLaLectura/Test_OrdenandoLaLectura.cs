/*
 * Drives the reading-order activity automatically during a test run by subclassing it and
 * extending each state handler with scripted mouse input. Every handler first lets the automation
 * end the activity; otherwise it runs the base state inside its own try, so a product exception
 * fails the test without stopping the script, and then picks an action from the current
 * interaction number. Interaction 0 of each state reports that state to the automation's flow
 * check, which SetFlow seeded in the constructor with the keys the test mode expects. Two step
 * counters, one for dragging pictures into boxes and one for paging through the book, advance one
 * step per call, so each press, move and release lands on a separate call. Failed page checks
 * clear _passed, which the Reward state runs through the end-of-flow check and posts once as the
 * final result.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.OrdenandoLaLectura;
using Imagine.Interface.Framework;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using QuaviTix;
using UnityEngine;
using Imagine.Interface.Factory;

namespace Imagine.Activities.Test_OrdenandoLaLectura
{
    [AutomationModeAttribute(TestModes.Incorrect, Language.Espanol, true)]
    [AutomationModeAttribute(TestModes.Default, Language.Espanol, true)]
    [AutomationModeAttribute(TestModes.Abbreviated, Language.English, true)]
    [AutomationModeAttribute(TestModes.Random, Language.English, true)]
    [AutomationActivityTest]
    public partial class Test_OrdenandoLaLectura : OrdenandoLaLectura.OrdenandoLaLectura
    {
        #region Regular Variables

        /// <summary>
        /// Supplies the mouse controller, test mode, expected flow, script and result reporting
        /// used by every state handler.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Interaction number copied from StateManager at the start of each state call; it is -1
        /// until a state has run.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// This script's own verdict: cleared by VerifyMax or VerifyMin, then replaced by
        /// VerifyFlowAtEnd's return when the reward state is reached.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Set once the final result is posted, so later Reward_State calls hand control back
        /// instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Only enables the extra debug log lines; the clicks and checks run the same either way.
        /// </summary>
        private bool _debug;
        /// <summary>
        /// Track the drag in DragPicture step 1: pressed and not yet done means the pointer is
        /// being walked toward the box.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// Set by the ForceCorrect state; from then on every test mode picks pictures from
        /// _correctOrder.
        /// </summary>
        private bool _forceCorrect;
        /// <summary>
        /// Set by releases in the page and arrow click helpers; BookPages steps 7 and 8 keep
        /// clicking arrows until it has been set.
        /// </summary>
        private bool _mouseReleased;
        /// <summary>
        /// Set when the next-to-last page has been minimized, which makes ClickToMaximizeBookPage
        /// step on to the last page.
        /// </summary>
        private bool _nextToLastPageComplete;

        /// <summary>
        /// Index into test_choices of the picture dragged into the current box.
        /// </summary>
        private int _targetPictureIndex;
        /// <summary>
        /// Box being filled, 0 to 2; a value of 3 means all three boxes are filled and Done is
        /// next.
        /// </summary>
        private int _choiceIndex;
        /// <summary>
        /// Book page to maximize, read from the minimized page at BookPages step 1.
        /// </summary>
        private int _pageToUse;
        /// <summary>
        /// test_numPages minus one, the last valid page index; e.g. 4 pages gives 3.
        /// </summary>
        private int _zeroBasedNumPages;
        /// <summary>
        /// Current step of the DragPicture and BookPages step machines; each call runs a single
        /// step and may move to another.
        /// </summary>
        private int _switchDragPicture;
        private int _switchBookPages;
        private int _boxesFilled;

        /// <summary>
        /// Start and end of a drag; _beginPoint is moved toward _endPoint by reference during the
        /// walk.
        /// </summary>
        private Point _beginPoint;
        private Point _endPoint;

        /// <summary>
        /// Picture index to use for each box in turn, indexed by _choiceIndex; both lists are
        /// rebuilt at MainPlay interaction 0.
        /// </summary>
        private List<int> _correctOrder = new List<int>();
        private List<int> _incorrectOrder = new List<int>();
        /// <summary>
        /// Question number passed to GetAnswer in Relaxed mode and written into the final result
        /// log line.
        /// </summary>
        private int _questionNum = 1;

        /// <summary>
        /// Holds the automation script when one exists and the test type lacks the CognitiveReading
        /// flag.
        /// </summary>
        private Dictionary<string, object> _listScriptString;

        #endregion Regular Variables

        #region Constructor

        /// <summary>
        /// Passes the activity dependencies to the base activity and keeps the automation and
        /// logger for the state handlers.
        /// </summary>
        public Test_OrdenandoLaLectura(ActivityDependencies dependencies, ISpanishRewardScreenFactory rewardFactory, IAutomation auto)
            : base(dependencies, rewardFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            // SetFlow reads _automation.TestMode and fills _automation.Flow, so it must run after
            // _automation is assigned.
            SetFlow();
        }

        #endregion Constructor

        #region State Logic

        /// <summary>
        /// Runs the base main-play state, then drives it: interaction 0 checks the flow and
        /// rebuilds the picture orders, and interaction 6 drags pictures into the boxes.
        /// </summary>
        [State((int) State.MainPlay)]
        public void MainPlay_State()
        {
            // When the automation says the run should end, both the base state and the script are
            // skipped and LetsGo is called; every handler below starts the same way.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // The product call has its own try so a failure there is logged as a product
                // exception and fails the test, yet the script switch below still runs; errors in
                // the script itself fall to the outer catch.
                try
                {
                    base.MainPlay_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The bitwise AND isolates the CognitiveReading flag, so other flags in
                        // TestType don't affect whether the script is kept.
                        if (_automation.Script != null && ((_automation.TestType) & AutomationType.CognitiveReading) != AutomationType.CognitiveReading)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            _listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
                        }

                        // Clearing first means reaching interaction 0 again rebuilds the lists
                        // instead of appending, which would leave the first three entries
                        // unchanged.
                        _correctOrder.Clear();
                        _incorrectOrder.Clear();

                        // Identity order: picture 0 into box 0, picture 1 into box 1, picture 2
                        // into box 2.
                        _correctOrder.Add(0);
                        _correctOrder.Add(1);
                        _correctOrder.Add(2);

                        // Rotated order: picture 1 into box 0, picture 2 into box 1, picture 0
                        // into box 2.
                        _incorrectOrder.Add(1);
                        _incorrectOrder.Add(2);
                        _incorrectOrder.Add(0);

                        break;

                    // DragPicture advances one step per call, so it relies on this handler being
                    // called again while interaction 6 stays current.
                    case 6:
                        DragPicture();
                        break;

                    case 5:
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base incorrect state; at interaction 6 it presses and then releases the top
        /// arrow.
        /// </summary>
        [State((int) State.Incorrect)]
        public void Incorrect_State()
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
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        if (_debug)
                            _logger.Info("@@@@ DEBUG @@@@  In First Incorrect **********", false);

                        // The first call presses test_topArrow and the next releases it, which
                        // also sets _mouseReleased used by the book paging steps.
                        ClickOnDownArrowSprite();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base review state; interaction 4 steps through the book pages.
        /// </summary>
        [State((int) State.Review)]
        public void Review_State()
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
                    base.Review_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // Review and MovePage share the BookPages counter, which isn't reset here,
                        // so paging resumes wherever the last step left off.
                        BookPages();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base move-page state; interaction 2 continues the same book paging.
        /// </summary>
        [State((int) State.MovePage)]
        public void MovePage_State()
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
                    base.MovePage_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        BookPages();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base return-to-question state; interaction 3 drags pictures again.
        /// </summary>
        [State((int) State.ReturnToQuestion)]
        public void ReturnToQuestion_State()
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
                    base.ReturnToQuestion_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        if (_debug)
                            _logger.Info("@@@@ DEBUG @@@@  In State 5 - Return to Question **********");

                        // After the Done step both drag counters are back at 0, so this starts a
                        // fresh round of three drags; _forceCorrect is still unset, so Incorrect
                        // and Abbreviated modes use the rotated order again.
                        DragPicture();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base forced-correct state; interaction 5 redoes the drags using the correct
        /// order.
        /// </summary>
        [State((int) State.ForceCorrect)]
        public void ForcedCorrect_State()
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
                    base.ForcedCorrect_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        if (_debug)
                            _logger.Info("@@@@ DEBUG @@@@  In State 6 - Return to Question **********");

                        // The flag is set before dragging and stays set, so every test mode now
                        // takes pictures from _correctOrder.
                        _forceCorrect = true;
                        DragPicture();
                        break;

                    case 3:
                        break;

                    case 4:
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Runs the base reward state; interaction 6 posts the final result once, then hands
        /// control back on later calls.
        /// </summary>
        [State((int) State.Reward)]
        public void Reward_State()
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
                    base.Reward_State();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                                                StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 6:
                        // _posted ensures the end-of-flow check and the post happen once; later
                        // calls at interaction 6 call AutomationLetsGo instead.
                        if (!_posted)
                        {
                            // The test's own verdict goes in and the automation's return replaces
                            // it, so the logged and posted result is what the end-of-flow check
                            // yields.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("<>><><><><><><><><><> Final result: " + _passed + ", Ending Question Number " +
                                         _questionNum + " in Dataset " + DataSet + " <>><><><><><><><><><>", false);

                            _automation.PostFinalResult(_passed);
                        }
                        else
                            _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                                            StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion State Logic

        #region Sprite Logic

        /// <summary>
        /// Step machine that opens and closes each book page in turn: steps 1 to 6 maximize the
        /// current page, verify it, minimize it and verify again; step 7 pages right and returns to
        /// step 1 until the last page is done; step 8 pages left back to page 0 and then presses
        /// the bottom arrow. E.g. with 3 pages the right arrow is used until _pageToUse reaches 2.
        /// </summary>
        private void BookPages()
        {
            switch (_switchBookPages)
            {
                case 0:
                    if (_debug)
                        _logger.Info("@@@@ DEBUG @@@@ CASE 0 of bookPages()", false);

                    // Finishes a click left over from an earlier action; only once no click is in
                    // progress does paging start at step 1.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton();
                    }
                    else
                        _switchBookPages = 1;

                    break;

                case 1:
                    _pageToUse = TestCurrPageMinimized;
                    // E.g. 4 pages gives _zeroBasedNumPages 3, so the next-to-last page is index
                    // 2.
                    _zeroBasedNumPages = test_numPages - 1;

                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 1 of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                        _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                    }

                    // ClickToMaximizeBookPage either clicks the page or, if a click is in
                    // progress, only releases it; the step advances either way.
                    ClickToMaximizeBookPage();
                    _switchBookPages = 2;
                    break;

                case 2:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Case 2 of bookPages() -- released mouse click", false);
                            _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                            _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                        }

                        _automation.Controller.ReleaseMouseButton();
                    }

                    // The step advances whether or not a release was needed; step 3 then checks
                    // the outcome.
                    _switchBookPages = 3;
                    break;

                case 3:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 3 bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Verify page was maximized ", false);
                    }

                    // VerifyMax only clears _passed on failure, so paging continues even when the
                    // page didn't maximize.
                    VerifyMax();
                    _switchBookPages = 4;
                    break;

                case 4:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 4 bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMaximized, false);
                        _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                    }

                    ClickToMinimizeBookPage();
                    _switchBookPages = 5;
                    break;

                case 5:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Case 5  of bookPages() -- released mouse click", false);
                            _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMaximized, false);
                            _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                        }

                        _automation.Controller.ReleaseMouseButton();

                        // Records that the next-to-last page is done, e.g. page 2 when
                        // _zeroBasedNumPages is 3; ClickToMaximizeBookPage uses the flag to click
                        // the last page next.
                        if (TestCurrPageMaximized == _zeroBasedNumPages - 1)
                            _nextToLastPageComplete = true;

                    }

                    _switchBookPages = 6;
                    break;

                case 6:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 6 of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Verify page was minimized ", false);
                    }

                    // VerifyMin clears _passed if the book is still maximized; paging carries on
                    // either way.
                    VerifyMin();
                    _switchBookPages = 7;
                    break;

                case 7:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 7 of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                        _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                        _logger.Info("@@@@ DEBUG @@@@ Move to next page if _pageToUse (" + _pageToUse +
                                     ") != _zeroBasedNumPages (" + _zeroBasedNumPages + ")", false);
                    }

                    // Keeps paging right while the last index hasn't been reached; ClickRightArrow
                    // sends the machine back to step 1 after its release, so each page is opened
                    // in turn. Step 8 is reached only after some release has set _mouseReleased.
                    if (_pageToUse != _zeroBasedNumPages || !_mouseReleased)
                        ClickRightArrow();
                    else
                        _switchBookPages = 8;

                    break;


                case 8:
                    if (_debug)
                    {
                        _logger.Info("@@@@ DEBUG @@@@ CASE 6 of bookPages()", false);
                        _logger.Info("@@@@ DEBUG @@@@ test_currPage = " + TestCurrPageMinimized, false);
                    }

                    // ClickLeftArrow leaves the step at 8, so each call presses or releases once
                    // more until page 0 is shown; then the bottom arrow is used.
                    if (TestCurrPageMinimized != 0 || !_mouseReleased)
                        ClickLeftArrow();
                    else
                        ClickOnUpArrowSprite();

                    break;
            }
        }

        /// <summary>
        /// Presses test_topArrow on one call and releases it on the next; the release sets
        /// _mouseReleased.
        /// </summary>
        private void ClickOnDownArrowSprite()
        {
            if (_debug)
                _logger.Info("@@@@ DEBUG @@@@ Clicking on top arrow to move story pane down", false);

            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
                _mouseReleased = true;
            }
            else
                _automation.Controller.ClickOnSprite(test_topArrow);
        }

        /// <summary>
        /// Presses test_bottomArrow; on the following call it releases the arrow and rewinds
        /// BookPages to step 6, so the minimized state is verified again.
        /// </summary>
        private void ClickOnUpArrowSprite()
        {
            if (_debug)
                _logger.Info("@@@@ DEBUG @@@@ Clicking on bottom arrow to move story pane up **********", false);

            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
                _switchBookPages = 6;
            }
            else
                _automation.Controller.ClickOnSprite(test_bottomArrow);
        }

        /// <summary>
        /// Step machine that fills three target boxes one drag at a time and then clicks Done: step
        /// 0 picks the picture for the current box and that box's centre, step 1 presses on the
        /// picture and walks the pointer to the centre before releasing, and step 2 presses and
        /// releases Done. _choiceIndex counts filled boxes and returns to 0 after Done, so a later
        /// call starts a fresh round.
        /// </summary>
        private void DragPicture()
        {
            switch (_switchDragPicture)
            {
                case 0:
                    if (_debug)
                    {
                        // Counting the filled hot spots happens only when debugging and only feeds
                        // the log line below.
                        _boxesFilled = 0;

                        foreach (var pair in test_hotSpots)
                        {
                            if (pair.Value)
                                _boxesFilled++;
                        }

                        _logger.Info("@@@@ DEBUG @@@@ CASE 0 of dragPicture()", false);
                        _logger.Info("@@@@ DEBUG @@@@ Number of boxes filled = " + _boxesFilled, false);
                    }

                    // Three drags fill the boxes, so index 3 goes to the Done step instead of
                    // reading past the end of the order lists.
                    if (_choiceIndex == 3)
                    {
                        _switchDragPicture = 2;
                    }
                    else
                    {
                        switch (_automation.TestMode)
                        {
                            // Default falls through to Random: both always take the identity
                            // order.
                            case TestModes.Default:

                            case TestModes.Random:
                                _targetPictureIndex = _correctOrder[_choiceIndex];
                                break;

                            // Abbreviated and Incorrect drag the rotated order until ForcedCorrect
                            // sets _forceCorrect, then switch to the identity order.
                            case TestModes.Abbreviated:
                                if (!_forceCorrect)
                                    _targetPictureIndex = _incorrectOrder[_choiceIndex];
                                else
                                    _targetPictureIndex = _correctOrder[_choiceIndex];

                                break;

                            case TestModes.Incorrect:
                                if (!_forceCorrect)
                                    _targetPictureIndex = _incorrectOrder[_choiceIndex];
                                else
                                    _targetPictureIndex = _correctOrder[_choiceIndex];

                                break;

                            // Relaxed asks the automation for the expected answer to the current
                            // question; when that is false and nothing is forced, the rotated
                            // order is used and keys 2.0 through 6.0 join the expected flow,
                            // matching the Incorrect and Abbreviated list in SetFlow.
                            case TestModes.Relaxed:
                                if (_automation.GetAnswer(_questionNum.ToString()) || _forceCorrect)
                                {
                                    _targetPictureIndex = _correctOrder[_choiceIndex];
                                }
                                else
                                {
                                    _targetPictureIndex = _incorrectOrder[_choiceIndex];

                                    // This branch runs again for the second and third drag of a
                                    // round, so the ContainsKey checks stop the same key from
                                    // being added twice.
                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 2)))
                                        _automation.Flow.Add(string.Format("{0}.0", 2), false);

                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 3)))
                                        _automation.Flow.Add(string.Format("{0}.0", 3), false);

                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                        _automation.Flow.Add(string.Format("{0}.0", 4), false);

                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                        _automation.Flow.Add(string.Format("{0}.0", 5), false);

                                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 6)))
                                        _automation.Flow.Add(string.Format("{0}.0", 6), false);
                                }

                                break;

                            // Any other mode changes the target only when forced; otherwise the
                            // picture index from the previous drag is kept.
                            default:
                                if (_forceCorrect)
                                    _targetPictureIndex = _correctOrder[_choiceIndex];

                                break;
                        }

                        // The drop point is the centre of the target box, e.g. a box at X 100 with
                        // Width 60 gives an end X of 130.
                        _endPoint = new Point(test_targetBoxes[_choiceIndex].X + (test_targetBoxes[_choiceIndex].Width / 2),
                                              test_targetBoxes[_choiceIndex].Y + (test_targetBoxes[_choiceIndex].Height / 2));

                        _switchDragPicture = 1;
                    }

                    break;

                case 1:
                    // The first call of step 1 presses on the chosen picture; the flags then make
                    // later calls walk instead of pressing again.
                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        // The offsets passed to ClickOnSprite are a tenth of the picture's
                        // position, e.g. X 250 gives 25.0f after the conversion from double to
                        // float.
                        var xDouble = test_choices[_targetPictureIndex].X * 0.10;
                        var xFloat = Convert.ToSingle(xDouble);

                        var yDouble = test_choices[_targetPictureIndex].Y * 0.10;
                        var yFloat = Convert.ToSingle(yDouble);

                        // ClickOnSprite returns the point where the press landed, which becomes
                        // the start of the walk.
                        _beginPoint = _automation.Controller.ClickOnSprite(test_choices[_targetPictureIndex], false, 0, xFloat, yFloat);

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ CASE 1 of dragPicture()", false);
                            _logger.Info("@@@@ DEBUG @@@@ Choice index: " + _choiceIndex, false);
                            _logger.Info("@@@@ DEBUG @@@@ Clicking on picture index: " + _targetPictureIndex, false);
                        }

                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else if (_mousePressed && !_mouseWalkDone)
                    {
                        // WalkToPoint updates _beginPoint through the ref argument, with 20 as its
                        // step argument; the drag counts as finished once it returns true, and
                        // until then this branch repeats on each call.
                        var walkToPoint = _automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 20);

                        if (walkToPoint)
                        {
                            _mouseWalkDone = false;
                            _mousePressed = false;
                            _automation.Controller.ReleaseMouseButton();

                            if (_debug)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ CASE 1 of dragPicture()", false);
                                _logger.Info("@@@@ DEBUG @@@@ Choice index: " + _choiceIndex, false);
                                _logger.Info("@@@@ DEBUG @@@@ Releasing mouse on picture index: " + _targetPictureIndex, false);
                            }

                            // The box index advances only after the release, so the next step 0
                            // targets the following box.
                            _choiceIndex++;
                            _switchDragPicture = 0;
                        }
                    }

                    break;

                // A click already in progress here is the Done press, so releasing it ends the
                // round and resets both counters.
                case 2:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton();

                        if (_debug)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ CASE 2 of dragPicture()", false);
                            _logger.Info("@@@@ DEBUG @@@@ Choice index: " + _choiceIndex, false);
                            _logger.Info("@@@@ DEBUG @@@@ Releasing mouse on done button", false);
                        }

                        _switchDragPicture = 0;
                        _choiceIndex = 0;
                    }
                    else
                    {
                        if (_debug)
                        {
                            if (test_doneButton.IsEnabled)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ CASE 2 of dragPicture()", false);
                                _logger.Info("@@@@ DEBUG @@@@ Done Button: Enabled", false);
                            }
                            else
                            {
                                _logger.Info("@@@@ DEBUG @@@@ CASE 2 of dragPicture()", false);
                                _logger.Info("@@@@ DEBUG @@@@ DONE BUTTON: NOT ENABLED", false);
                            }
                        }

                        // While Done is disabled nothing is clicked, and step 2 simply repeats on
                        // the next call.
                        if (test_doneButton.IsEnabled)
                            _automation.Controller.ClickOnSprite(test_doneButton);
                    }

                    break;
            }
        }

        /// <summary>
        /// Clicks the book page at _pageToUse, or, if a click is already in progress, only releases
        /// it and sets _mouseReleased.
        /// </summary>
        private void ClickToMaximizeBookPage()
        {
            if (_debug)
                _logger.Info("@@@@ DEBUG @@@@ clickToMaximizeBookPage", false);

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                    _logger.Info("@@@@ DEBUG @@@@ clickToMaximizeBookPage -- released mouse click", false);

                _automation.Controller.ReleaseMouseButton();
                _mouseReleased = true;
            }
            else
            {
                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ BEFORE CHECK TO SEE IF NEXT TO LAST PAGE ", false);
                    _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                    _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                }

                // On the next-to-last page, once that page has been done, the index moves up by
                // one so the last page is clicked; e.g. with 4 pages, current page 2 and the flag
                // set, test_bookPages[3] is clicked.
                if (TestCurrPageMinimized == _zeroBasedNumPages - 1 && _nextToLastPageComplete)
                    _pageToUse += 1;

                if (_debug)
                {
                    _logger.Info("@@@@ DEBUG @@@@ ADJUSTED VALUE IF NEXT TO LAST PAGE", false);
                    _logger.Info("@@@@ DEBUG @@@@ Current Book Page: " + TestCurrPageMinimized, false);
                    _logger.Info("@@@@ DEBUG @@@@ _pageToUse: " + _pageToUse, false);
                }

                _automation.Controller.ClickOnSprite(test_bookPages[_pageToUse]);
            }
        }

        /// <summary>
        /// Clicks the currently maximized page to shrink it, or releases a click already in
        /// progress and sets _mouseReleased.
        /// </summary>
        private void ClickToMinimizeBookPage()
        {
            if (_debug)
                _logger.Info("@@@@ DEBUG @@@@ clickToMinimizeBookPage", false);

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                    _logger.Info("@@@@ DEBUG @@@@ clickToMinimizeBookPage -- released mouse click", false);

                _automation.Controller.ReleaseMouseButton();
                _mouseReleased = true;
            }
            else
                _automation.Controller.ClickOnSprite(test_bookPages[TestCurrPageMaximized]);
        }

        /// <summary>
        /// Presses the right arrow; the following call releases it and rewinds BookPages to step 1,
        /// so the newly shown page is read and maximized.
        /// </summary>
        private void ClickRightArrow()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                    _logger.Info("@@@@ DEBUG @@@@ Releasing right arrow", false);

                _automation.Controller.ReleaseMouseButton();
                _mouseReleased = true;
                _switchBookPages = 1;
            }
            else
            {
                if (_debug)
                    _logger.Info("@@@@ DEBUG @@@@ Clicking right arrow", false);

                _automation.Controller.ClickOnSprite(test_rightArrow);
            }
        }

        /// <summary>
        /// Presses or releases the left arrow without changing the BookPages step, so step 8 keeps
        /// calling it until page 0 is shown.
        /// </summary>
        private void ClickLeftArrow()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton();
                _mouseReleased = true;
            }
            else
            {
                if (_debug)
                    _logger.Info("@@@@ DEBUG @@@@ Clicking left arrow", false);

                _automation.Controller.ClickOnSprite(test_leftArrow);
            }
        }

        /// <summary>
        /// Records a failure without stopping the run when the book isn't maximized after the page
        /// click; the error names the page index and data set.
        /// </summary>
        private void VerifyMax()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Verify page has been maximized", false);
                _logger.Info("@@@@ DEBUG @@@@ IsMaximized = " + test_isMaximized, false);
            }

            if (!test_isMaximized)
            {
                _logger.Error("Book was not maximized when clicking on page " + _pageToUse + " --- Dataset: " + DataSet);
                _passed = false;
            }
        }

        /// <summary>
        /// Records a failure without stopping the run when the book is still maximized after the
        /// second click on the page.
        /// </summary>
        private void VerifyMin()
        {
            if (_debug)
            {
                _logger.Info("@@@@ DEBUG @@@@ Verify page has been minimized", false);
                _logger.Info("@@@@ DEBUG @@@@ IsMaximized = " + test_isMaximized, false);
            }

            if (test_isMaximized)
            {
                _logger.Error("Book was not minimized when clicking on page " + _pageToUse + " --- Dataset: " + DataSet);
                _passed = false;
            }
        }

        /// <summary>
        /// Seeds the automation's expected flow with keys formed as a number followed by ".0", e.g.
        /// "1.0"; modes not listed add nothing. It runs once, from the constructor.
        /// </summary>
        private void SetFlow()
        {
            switch (_automation.TestMode)
            {
                // Default falls through to Random: only 1.0 and 7.0 are expected.
                case TestModes.Default:

                case TestModes.Random:
                    _automation.Flow.Add(string.Format("{0}.0", 1), false);
                    _automation.Flow.Add(string.Format("{0}.0", 7), false);
                    break;

                // Incorrect falls through to Abbreviated: every key from 1.0 to 7.0 is expected.
                case TestModes.Incorrect:

                case TestModes.Abbreviated:
                    _automation.Flow.Add(string.Format("{0}.0", 1), false);
                    _automation.Flow.Add(string.Format("{0}.0", 2), false);
                    _automation.Flow.Add(string.Format("{0}.0", 3), false);
                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                    _automation.Flow.Add(string.Format("{0}.0", 6), false);
                    _automation.Flow.Add(string.Format("{0}.0", 7), false);
                    break;

                // Relaxed starts like Default; DragPicture adds 2.0 through 6.0 when GetAnswer
                // reports false.
                case TestModes.Relaxed:
                    _automation.Flow.Add(string.Format("{0}.0", 1), false);
                    _automation.Flow.Add(string.Format("{0}.0", 7), false);
                    break;
            }
        }

        #endregion Sprite Logic
    }
}
