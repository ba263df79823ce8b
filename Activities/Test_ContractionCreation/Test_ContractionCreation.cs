/*
 * Runs the contraction-building activity as an automated test by subclassing it. Each numbered
 * state method first lets the activity run its own state, then acts on chosen interaction numbers.
 * In state 2, interaction 1 picks a plan from the test mode: a correct answer for ClickWalk, the
 * wrong-answer path for KeyboardWalk, or a per-pass choice from GetAnswer for Default. Each later
 * call at interaction 3 does one part of a drag sequence: base letters, then contraction letters,
 * then the apostrophe, then the check box. Progress lives in shared fields rather than loops,
 * while SetFlow registers expected state keys and state 6 posts a single pass/fail result.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using System.Linq;

using Imagine.Activities.ContractionCreation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Automation;
#endregion

namespace Imagine.Activities.Test_ContractionCreation
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.ClickWalk, true)]
    [AutomationMode(TestModes.KeyboardWalk, true)]
    public class Test_ContractionCreation : ContractionCreation.ContractionCreation
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds -1 until a state method copies StateManager.Interaction into it; each state's
        /// switch reads the value copied at the start of that same call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Counts base letters dropped in the current pass; when it exceeds the last base-letter
        /// index, the base stage is complete.
        /// </summary>
        private int _numberOfLettersMoved;
        /// <summary>
        /// Index into test_basewordLetters of the next base letter to drag; it stops at the last
        /// letter and is reset to 0 when the base stage completes.
        /// </summary>
        private int _baseLetterIndex;
        /// <summary>
        /// Cursor into test_contractWordLetters used on wrong-answer passes; it cycles back to 0
        /// after the last letter.
        /// </summary>
        private int _contractLetterIndex;
        /// <summary>
        /// Drop spot that the next letter goes to; the base and contraction stages share it, so the
        /// contraction stage begins where the base stage stopped.
        /// </summary>
        private int _dropSpotIndex;
        /// <summary>
        /// Position of "*" in test_targetOrder; the contraction stage skips this spot and the
        /// apostrophe stage fills it.
        /// </summary>
        private int _apostropheIndex;
        /// <summary>
        /// Two-step sub-states for each kind of drag: 0 fixes the target point, and 1 presses,
        /// walks and releases the mouse; each goes back to 0 after a drop.
        /// </summary>
        private int _movingBaseLetter;
        private int _movingContractionLetter;
        private int _movingApostrophe;
        /// <summary>
        /// Mouse position during a walk, passed by reference so WalkToPoint can advance it toward
        /// _endPoint across calls.
        /// </summary>
        private Point _beginPoint;
        private Point _endPoint;
        /// <summary>
        /// Drop spot whose highlight ends a walk early, even before WalkToPoint reports arrival.
        /// </summary>
        private IGraphic _theCurrentDropSpot;
        /// <summary>
        /// True between a press and its release; it tells sub-step 1 whether to press or keep
        /// walking, and tells state 2 whether to click or release the check box.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// Stage flags that state 2 checks in order at interaction 3; only the first stage still
        /// marked false runs on a call.
        /// </summary>
        private bool _baseMoveComplete;
        private bool _contractionMoveComplete;
        private bool _apostropheMoveComplete;
        /// <summary>
        /// Starts as an empty Letter so the field is non-null before the contraction stage picks
        /// one.
        /// </summary>
        private Letter _contractionLetter = new Letter();
        /// <summary>
        /// Gates the extra Debug-level logging in the state and drag methods.
        /// </summary>
        private bool _debug;
        /// <summary>
        /// Overall result, starting true, that is handed to VerifyFlowAtEnd and then posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Guards state 6 so the final result is verified and posted only once.
        /// </summary>
        private bool _posted;

        public Test_ContractionCreation(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IAutomation automation, IAutomationDetector automationDetector)
            : base(dependencies, progressDotsFactory)
        {
            _automation = automation;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            // Hands this activity to the automation object first; SetFlow runs last and registers
            // Flow keys according to the automation's TestMode.
            _automation.SetupAutomation(this);
            _automation.Verbose = false;
            SetFlow();
        }

        /// <summary>
        /// Same pattern in every state method: stop if the automation asks, otherwise run the base
        /// state, logging its exceptions as activity errors apart from exceptions in the automation
        /// code that follows.
        /// </summary>
        [State(1)]
        public void State1()
        {
            // When CheckToEndActivity returns true, LetsGo is called and nothing else in this
            // state runs.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                // The interaction is copied before the base call, so the switch acts on the
                // interaction this call began with even if the base state changes it.
                _currentInteraction = StateManager.Interaction;
                try { Intro_State1(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    // Interaction 0 reports this state to VerifyFlow, which matches the keys
                    // registered in SetFlow.
                    case (0):
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (5): //To deal with view not being as big as necessary
                        // In non-GUI mode both the base-word letters and the contraction-word
                        // letters are forced to a fixed font size.
                        if (!_automationDetector.IsGUIMode)
                        {
                            ChangeLetterFontSize(test_basewordLetters);
                            ChangeLetterFontSize(test_contractWordLetters);
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { Play_State2(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case (0):
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (1): //testing to see what happens if the answer is right
                        // Counters are reset at the start of every pass, so a second pass starts
                        // again from the first base letter.
                        _numberOfLettersMoved = 0;
                        _baseLetterIndex = 0;

                        _movingBaseLetter = 0;                            //These states are part of the state machine for the automation
                        _movingContractionLetter = 0;                     //used instead of loops, as the states take about 10 seconds to complete in Slow Mode

                        // ClickWalk always redoes the base stage from spot 0, and its contraction
                        // letters come from GetValidContractionLetter.
                        if (_automation.TestMode == TestModes.ClickWalk)    //we want the correct answer
                        {
                            _baseMoveComplete = false;                      //flag the drag & drop of the base letters as incomplete
                            _dropSpotIndex = 0;                             //drop the first base letter in the first drop spot
                        }
                        if (_automation.TestMode == TestModes.KeyboardWalk)   //we don't want the correct answer
                        {
                            // The wrong-answer cycle starts at the first letter whose CorrectIndex
                            // is zero or below, or at index 0 if no letter has such a value.
                            _contractLetterIndex = GetInvalidContractionLetterIndex(test_contractWordLetters);

                            // After an earlier wrong attempt, filling resumes at the first
                            // unoccupied spot and _baseMoveComplete keeps the value the earlier
                            // pass left. On the first pass, filling starts at spot 0 with the base
                            // stage pending.
                            if (test_timesIncorrect >= 1)
                            {
                                _dropSpotIndex = GetFirstEmptySpot();
                            }
                            else
                            {
                                _dropSpotIndex = 0;
                                _baseMoveComplete = false;
                            }
                        }
                        if (_automation.TestMode == TestModes.Default)
                        {
                            // GetAnswer, keyed by the pass count, picks a correct pass (true) or a
                            // wrong one (false). The matching outcome key is added here because
                            // SetFlow leaves both 4.0 and 5.0 out in Default mode.
                            if (_automation.GetAnswer(test_timesThru.ToString()))  //request to see if we want to do correct or incorrect
                            {
                                _baseMoveComplete = false;                     //flag the drag & drop of the base letters as incomplete
                                _dropSpotIndex = 0;                            //drop the first base letter in the first drop spot
                                // The ContainsKey check keeps a repeated pass from adding the same
                                // key a second time.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 4), false);
                                }
                            }
                            else                                              // we want the incorrect answer
                            {
                                _contractLetterIndex = GetInvalidContractionLetterIndex(test_contractWordLetters);

                                if (test_timesIncorrect >= 1)
                                {
                                    _dropSpotIndex = GetFirstEmptySpot();
                                }
                                else
                                {
                                    _dropSpotIndex = 0;
                                    _baseMoveComplete = false;
                                }

                                // A wrong pass expects state 5, so its key is added once in the
                                // same way.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 5), false);
                                }
                            }
                        }
                        // The contraction and apostrophe stages are reset on every pass, whatever
                        // the mode.
                        _contractionMoveComplete = false;                    //flag the drag & drop of the contraction letters as incomplete
                        _apostropheMoveComplete = false;                     //flag the drag & drop of the apostrophe as incomplete
                        // IndexOf returns -1 when test_targetOrder holds no "*".
                        _apostropheIndex = Array.IndexOf(test_targetOrder, "*");     //Locate the apostrophe in the dataset (can change with dataset)
                        break;
                    // Interaction 3 is entered repeatedly, and each call runs one step of the
                    // first unfinished stage. After every stage is done, one call presses the
                    // check box and a later call releases it.
                    case (3):
                        if (!_baseMoveComplete)
                        {
                            MoveBaseLetters();                        //bypass if state 1 is completed
                        }
                        else if (!_contractionMoveComplete)
                        {
                            MoveContractionLetters();                 //bypass if state 2 is completed
                        }
                        else if (!_apostropheMoveComplete)
                        {
                            MoveApostrophe();                         //bypass if state 3 is completed
                        }
                        else if (test_checkBox.IsClickable && !_mousePressed)
                        {
                            CheckTheAnswer();                         //Check the answer after all letters are in their drop spots
                        }
                        else if ((test_checkBox.IsClickable) && (_mousePressed))
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _mousePressed = false;
                        }

                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { Check_State3(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case (0):
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 1 only dumps the drop spot contents, and only when _debug is
                    // set.
                    case (1):
                        if (_debug)
                        {
                            _logger.Debug("@@@@ DEBUG @@@@ - Current order of letters in DropSpot");
                            for (int i = 0; i < test_currentOrder.Length; i++)
                            {
                                _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Letter in DropSpot: {0}  Location: {1}, {2}", test_currentOrder[i], test_dropSpots[i].TonePad.Location.X, test_dropSpots[i].TonePad.Location.Y));
                            }
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { Correct_State4(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case (0):
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (3): //To deal with view not being as big as necessary
                        // Same font-size change as state 1, here at interaction 3 and again only
                        // outside GUI mode.
                        if (!_automationDetector.IsGUIMode)
                        {
                            ChangeLetterFontSize(test_basewordLetters);
                            ChangeLetterFontSize(test_contractWordLetters);
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(5)]
        public void State5()
        {
            // State 5 has no automation steps of its own; the base Incorrect_State5 is passed to
            // EmptyAutomationState with the current state and interaction.
            _automation.EmptyAutomationState(Incorrect_State5, StateManager.State, StateManager.Interaction);
        }

        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { Fin_State6(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case (0):
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The first call at interaction 4 runs VerifyFlowAtEnd on _passed, then logs
                    // and posts the result; any later call at interaction 4 calls AutomationLetsGo
                    // instead.
                    case (4):
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info(string.Format("Final result: {0} TestMode: {1} Dataset: {2}", _passed, _automation.TestMode, DataSet));
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Wraps the base reward screen state and calls AutomationLetsGo when the reward screen
        /// reaches interaction 43.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.RewardScreenState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }
                switch (_currentInteraction)
                {
                    case (43):
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        #region Custom Methods
        /// <summary>
        /// Drags base letters one per completed drag; starting from spot 0, base letter i lands in
        /// drop spot i. Example with a three-letter base word: after the third drop,
        /// _numberOfLettersMoved is 3, which exceeds 2. The stage then completes with
        /// _baseLetterIndex back at 0 and _dropSpotIndex at 3, where the contraction stage begins.
        /// </summary>
        private void MoveBaseLetters()
        {
            switch (_movingBaseLetter)
            {
                // Sub-step 0 logs what each drop spot holds and fixes the walk target at the
                // centre of the current drop spot.
                case 0:
                    _logger.Info("@@@@@@@ INFO @@@@@@@ - Current order of letters in DropSpot");
                    for (int i = 0; i < test_currentOrder.Length; i++)
                    {
                        _logger.Info(string.Format("@@@@@@@ INFO @@@@@@@ - Letter in DropSpot: {0}  Location: {1}, {2}", test_currentOrder[i], test_dropSpots[i].TonePad.Location.X, test_dropSpots[i].TonePad.Location.Y));
                    }
                    if (_debug)
                    {
                        _logger.Debug(" ");
                        _logger.Debug("@@@@ DEBUG @@@@ - Current size of Base Drop Spot");
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Drop Spot #{0}", _dropSpotIndex));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Top Left: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.TopLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Top Right: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.TopRight));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Bottom Left: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.BottomLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Bottom Right: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.BottomRight));
                        _logger.Debug(" ");
                    }

                    _theCurrentDropSpot = test_dropSpots[_dropSpotIndex].TonePad;                  //identify the current drop spot to put the letter

                    _endPoint = _automation.Controller.GetCenterPoint(_theCurrentDropSpot);                         //get the point to move the letter to
                    _movingBaseLetter = 1;                                                          //move to the next state
                    break;
                case 1:
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter Font Size: {0}", test_basewordLetters[_dropSpotIndex].TheLetter.FontSize));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter: {0} at Current Location: X = {1}, Y = {2}", test_basewordLetters[_dropSpotIndex].TheLetter.GetText(), test_basewordLetters[_dropSpotIndex].TheLetter.Location.X, test_basewordLetters[_dropSpotIndex].TheLetter.Location.Y));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter Top Left: {0}", test_basewordLetters[_dropSpotIndex].TheLetter.ScreenRect.TopLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter Top Right: {0}", test_basewordLetters[_dropSpotIndex].TheLetter.ScreenRect.TopRight));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter Bottom Left: {0}", test_basewordLetters[_dropSpotIndex].TheLetter.ScreenRect.BottomLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Base Letter Bottom Right: {0}", test_basewordLetters[_dropSpotIndex].TheLetter.ScreenRect.BottomRight));
                    }

                    // The first call of sub-step 1 presses on the base letter and records the
                    // press point as the start of the walk.
                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        _beginPoint = _automation.Controller.ClickOnSprite(test_basewordLetters[_baseLetterIndex].TheLetter, true);        //click on the base letter
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else
                    {
                        if (_mousePressed && !_mouseWalkDone)
                        {
                            // Later calls move _beginPoint toward _endPoint in steps of 5. The
                            // drop happens as soon as WalkToPoint returns true or the target spot
                            // reports a highlight, whichever comes first.
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint,step: 5f) || _theCurrentDropSpot.IsHighlighted)    //walk the mouse to the drop spot location
                            {
                                _mouseWalkDone = false;
                                _automation.Controller.ReleaseMouseButton();                                    //release the mouse button
                                _mousePressed = false;
                                _logger.Info(string.Format("@@@@@@@ INFO @@@@@@@ - Base letter ({0}) has been placed in drop spot", test_basewordLetters[_dropSpotIndex].TheLetter.GetText()));

                                // _baseLetterIndex stops at the last letter while
                                // _numberOfLettersMoved keeps counting, so completion is decided
                                // by the count.
                                if (_baseLetterIndex < test_basewordLetters.Length - 1)  //loop thru for all base letters that need to be moved
                                {
                                    _baseLetterIndex++;
                                }
                                _numberOfLettersMoved++;
                                if (_numberOfLettersMoved > test_basewordLetters.Length - 1)  //When the number of movements = the number of letters in the base word
                                {
                                    _baseMoveComplete = true;                                                   //set the flag to true, so we deactivate this state
                                    _baseLetterIndex = 0;                                                       //reset to the beginning of the loop
                                }
                                _movingBaseLetter = 0;                                                          //reset the loop
                                // The drop spot advances even after the final base drop, leaving
                                // it on the first spot after the base word.
                                _dropSpotIndex++;
                            }
                        }
                    }
                    break;

            }
        }
        /// <summary>
        /// Fills the remaining drop spots one drag at a time, skipping the apostrophe's spot.
        /// ClickWalk picks the letter whose CorrectIndex matches the spot. KeyboardWalk takes
        /// letters in cyclic order from _contractLetterIndex, and Default decides between these two
        /// through GetAnswer.
        /// </summary>
        private void MoveContractionLetters()
        {
            // If the base stage ended on the apostrophe's spot, it is skipped before a letter is
            // chosen.
            if (_dropSpotIndex == _apostropheIndex)
            {
                _dropSpotIndex++;
            }
            switch (_movingContractionLetter)
            {
                case 0:
                    _logger.Info("@@@@@@@ INFO @@@@@@@ - Current order of letters in DropSpot");
                    for (int i = 0; i < test_currentOrder.Length; i++)
                    {
                        _logger.Info(string.Format("@@@@@@@ INFO @@@@@@@ - Letter in DropSpot: {0}  Location: {1}, {2}", test_currentOrder[i], test_dropSpots[i].TonePad.Location.X, test_dropSpots[i].TonePad.Location.Y));

                    }

                    if (_automation.TestMode == TestModes.ClickWalk)
                    {
                        _contractionLetter = GetValidContractionLetter(test_contractWordLetters, _dropSpotIndex);
                    }
                    if (_automation.TestMode == TestModes.KeyboardWalk)
                    {
                        _contractionLetter = test_contractWordLetters[_contractLetterIndex];
                        _contractLetterIndex++;
                        // The cursor wraps to 0 after the last letter; with three contraction
                        // letters, index 2 is followed by 0.
                        if (_contractLetterIndex >= test_contractWordLetters.Length)
                        {
                            _contractLetterIndex = 0;
                        }
                    }
                    if (_automation.TestMode == TestModes.Default)
                    {
                        if (_automation.GetAnswer(test_timesThru.ToString()))
                        {
                            _contractionLetter = GetValidContractionLetter(test_contractWordLetters, _dropSpotIndex);
                        }
                        else
                        {
                            _contractionLetter = test_contractWordLetters[_contractLetterIndex];
                            _contractLetterIndex++;
                            if (_contractLetterIndex >= test_contractWordLetters.Length)
                            {
                                _contractLetterIndex = 0;
                            }
                        }
                    }
                    // If the spot already holds a letter, the target is the chosen letter's own
                    // centre, so the drag ends where it began. In KeyboardWalk the cursor is
                    // stepped back, wrapping from 0 to the last letter, so that letter is tried
                    // again at the next spot.
                    if (test_dropSpots[_dropSpotIndex].Occupied)
                    {
                        _endPoint = _automation.Controller.GetCenterPoint(_contractionLetter.TheLetter);
                        if (_automation.TestMode == TestModes.KeyboardWalk)
                        {
                            _contractLetterIndex--;
                            if (_contractLetterIndex < 0)
                            {
                                _contractLetterIndex = test_contractWordLetters.Length - 1;
                            }
                        }
                        if (_automation.TestMode == TestModes.Default)
                        {
                            if (_automation.GetAnswer(test_timesThru.ToString()))
                            {
                                _contractLetterIndex--;
                                if (_contractLetterIndex < 0)
                                {
                                    _contractLetterIndex = test_contractWordLetters.Length - 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (_debug)
                        {
                            _logger.Debug(" ");
                            _logger.Debug("@@@@ DEBUG @@@@ - Current size of Drop Spots");
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Drop Spot #{0}", _dropSpotIndex));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Top Left: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.TopLeft));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Top Right: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.TopRight));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Bottom Left: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.BottomLeft));
                            _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Bottom Right: {0}", test_dropSpots[_dropSpotIndex].TonePad.ScreenRect.BottomRight));
                            _logger.Debug(" ");
                        }
                        _theCurrentDropSpot = test_dropSpots[_dropSpotIndex].TonePad;                  //identify the current drop spot to put the letter

                        // The target is the drop spot's centre with a (0, -5) offset, unlike the
                        // base and apostrophe drags, which use the plain centre.
                        _endPoint = _automation.Controller.GetCenterPoint(_theCurrentDropSpot, 0, -5);                  //get the point to move the letter to
                    }
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Destination: X = {0}, Y = {1}", _endPoint.X, _endPoint.Y));
                    }
                    _movingContractionLetter = 1;                                                           //set the incrementor
                    break;
                case 1:
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Letter: {0} at Current Location: X = {1}, Y = {2}", _contractionLetter.TheLetter.GetText(), _contractionLetter.TheLetter.Location.X, _contractionLetter.TheLetter.Location.Y));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Letter Top Left: {0}", _contractionLetter.TheLetter.ScreenRect.TopLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Letter Top Right: {0}", _contractionLetter.TheLetter.ScreenRect.TopRight));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Letter Bottom Left: {0}", _contractionLetter.TheLetter.ScreenRect.BottomLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Contraction Letter Bottom Right: {0}", _contractionLetter.TheLetter.ScreenRect.BottomRight));
                    }
                    // The press works as in the base stage, with extra offset arguments passed to
                    // ClickOnSprite.
                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        _beginPoint = _automation.Controller.ClickOnSprite(_contractionLetter.TheLetter, true, 0, 0, 5);            //click on the contraction letter
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else
                    {
                        if (_mousePressed && !_mouseWalkDone)
                        {
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, step: 5f) || _theCurrentDropSpot.IsHighlighted)    //walk the mouse to the drop spot location
                            {
                                _mouseWalkDone = false;
                                _automation.Controller.ReleaseMouseButton();                             //release the mouse button
                                _mousePressed = false;
                                _logger.Info(string.Format("@@@@@@@ INFO @@@@@@@ - Contraction letter ({0}) has been placed in drop spot", _contractionLetter.TheLetter.GetText()));

                                _movingContractionLetter = 0;                                               //reset the loop

                                // The index advances unless this was the last spot, which ends the
                                // stage. Example: with five spots and "*" at index 3, a drop in
                                // spot 2 moves the index to 3; that equals the apostrophe index,
                                // so it moves on to 4.
                                if (_dropSpotIndex < test_dropSpots.Length - 1)  //loop thru all drop spots that need to be filled
                                {
                                    _dropSpotIndex++;
                                    if (_dropSpotIndex == _apostropheIndex)
                                    {
                                        // If the apostrophe is the last slot, this goes past the
                                        // end of test_dropSpots, so the contraction drag is marked
                                        // done.
                                        _dropSpotIndex++;
                                        // If the apostrophe's spot is already filled, the
                                        // apostrophe stage is marked done, so state 2 goes
                                        // straight to the check box.
                                        if (test_dropSpots[_apostropheIndex].Occupied)
                                        {
                                            _apostropheMoveComplete = true;
                                        }
                                        if (_dropSpotIndex >= test_dropSpots.Length)
                                        {
                                            _contractionMoveComplete = true;
                                        }
                                    }
                                }
                                else
                                {
                                    _contractionMoveComplete = true;
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Drags test_apostrophe into the spot at _apostropheIndex, using the same two sub-steps as
        /// the letter drags; a completed drop sets _apostropheMoveComplete and returns the sub-step
        /// to 0.
        /// </summary>
        private void MoveApostrophe()
        {
            switch (_movingApostrophe)
            {
                case 0:
                    _logger.Info("@@@@@@@ INFO @@@@@@@ - Current order of letters in DropSpot");
                    for (int i = 0; i < test_currentOrder.Length; i++)
                    {
                        _logger.Info(string.Format("@@@@@@@ INFO @@@@@@@ - Letter in DropSpot: {0}  Location: {1}, {2}", test_currentOrder[i], test_dropSpots[i].TonePad.Location.X, test_dropSpots[i].TonePad.Location.Y));
                    }
                    _theCurrentDropSpot = test_dropSpots[_apostropheIndex].TonePad;                  //identify the current drop spot to put the letter

                    _endPoint = _automation.Controller.GetCenterPoint(_theCurrentDropSpot);                         //get the point to move the letter to
                    _movingApostrophe = 1;                                                          //set the incrementor
                    break;
                case 1:
                    if (_debug)
                    {
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Apostrophe Current Location: X = {0}, Y = {1}", test_apostrophe.Location.X, test_apostrophe.Location.Y));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Apostrophe Top Left: {0}", test_apostrophe.ScreenRect.TopLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Apostrophe Top Right: {0}", test_apostrophe.ScreenRect.TopRight));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Apostrophe Bottom Left: {0}", test_apostrophe.ScreenRect.BottomLeft));
                        _logger.Debug(string.Format("@@@@ DEBUG @@@@ - Apostrophe Bottom Right: {0}", test_apostrophe.ScreenRect.BottomRight));
                    }

                    if (!_mousePressed && !_mouseWalkDone)
                    {
                        _beginPoint = _automation.Controller.ClickOnSprite(test_apostrophe, true);                //click on the apostrophe
                        _mousePressed = true;
                        _mouseWalkDone = false;
                    }
                    else
                    {
                        if (_mousePressed && !_mouseWalkDone)
                        {
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, step: 5f) || _theCurrentDropSpot.IsHighlighted)    //walk the mouse to the drop spot location
                            {
                                _mouseWalkDone = false;
                                _automation.Controller.ReleaseMouseButton();                             //release the mouse button
                                _mousePressed = false;
                                _logger.Info("@@@@@@@ INFO @@@@@@@ - Apostrophe (*) has been placed in drop spot");

                                _movingApostrophe = 0;                                                  //reset the loop
                                _apostropheMoveComplete = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the index of the first unoccupied drop spot, or 0 when every spot is occupied or
        /// there are none. Example: with spots 0 to 2 occupied and spot 3 empty, it returns 3.
        /// </summary>
        private int GetFirstEmptySpot()
        {
            int firstSpotIndex = 0;
            for (int i = 0; i < test_dropSpots.Length; i++)
            {
                if (!test_dropSpots[i].Occupied)
                {
                    firstSpotIndex = i;
                    break;
                }
            }
            return firstSpotIndex;
        }
        /// <summary>
        /// Presses on the check box and records the press; state 2 releases it on a later call
        /// while the box is still clickable.
        /// </summary>
        private void CheckTheAnswer()
        {
            _automation.Controller.ClickOnSprite(test_checkBox, true);
            _mousePressed = true;
        }
        /// <summary>
        /// Returns the first letter whose CorrectIndex equals the given drop spot index. If no
        /// letter matches, it falls back to the first letter, which throws on an empty array.
        /// </summary>
        private Letter GetValidContractionLetter(Letter[] contractWordLetters, int dropSpotIndex)
        {
            foreach (var letter in contractWordLetters.Where(letter => letter.CorrectIndex == dropSpotIndex))
            {
                return letter;
            }
            return contractWordLetters[0];
        }
        /// <summary>
        /// Returns the index of the first letter whose CorrectIndex is zero or below, or 0 if there
        /// is none. Example: CorrectIndex values {4, 0, 5} give 1.
        /// </summary>
        private int GetInvalidContractionLetterIndex(Letter[] contractWordLetters)
        {
            var tempIndex = 0;
            for (int i = 0; i < contractWordLetters.Length; i++)
            {
                if (contractWordLetters[i].CorrectIndex <= 0)
                {
                    tempIndex = i;
                    break;
                }
            }
            return tempIndex;
        }

        /// <summary>
        /// Sets the font size of every given letter to 36; it is called at state 1 interaction 5
        /// and state 4 interaction 3 when not in GUI mode.
        /// </summary>
        private void ChangeLetterFontSize(IEnumerable<Letter> _theLetters)  //To deal with view not being as big as necessary
        {
            foreach (var letter in _theLetters)
            {
                letter.TheLetter.FontSize = 36;
            }
        }
        /// <summary>
        /// Registers each expected state under a key of the form "state.0" with the value false.
        /// ClickWalk expects states 1, 2, 3, 4 and 6, and KeyboardWalk expects 1, 2, 3, 5 and 6.
        /// Default registers 1, 2, 3 and 6 and leaves 4 or 5 for state 2 to add once GetAnswer
        /// decides.
        /// </summary>
        private void SetFlow()
        {
            if (_automation.TestMode == TestModes.ClickWalk)
            {
                _automation.Flow.Add(string.Format("{0}.0",1), false);
                _automation.Flow.Add(string.Format("{0}.0",2), false);
                _automation.Flow.Add(string.Format("{0}.0",3), false);
                _automation.Flow.Add(string.Format("{0}.0",4), false);
                _automation.Flow.Add(string.Format("{0}.0",6), false);
            }
            if (_automation.TestMode == TestModes.KeyboardWalk)
            {
                _automation.Flow.Add(string.Format("{0}.0",1), false);
                _automation.Flow.Add(string.Format("{0}.0",2), false);
                _automation.Flow.Add(string.Format("{0}.0",3), false);
                _automation.Flow.Add(string.Format("{0}.0",5), false);
                _automation.Flow.Add(string.Format("{0}.0",6), false);
            }
            if (_automation.TestMode == TestModes.Default)
            {
                _automation.Flow.Add(string.Format("{0}.0", 1), false);
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
                _automation.Flow.Add(string.Format("{0}.0",6), false);
            }
        }
        #endregion
    }
}
