/*
 * Drives the Stop The Time Bugs activity automatically in two test modes by subclassing it and
 * overriding each state handler. Some handlers only pass the base handler to EmptyAutomationState.
 * The rest share one pattern: ask CheckToEndActivity, record StateManager.Interaction, run the
 * base handler, then act on chosen interaction values, calling VerifyFlow at 0 and simulating
 * clicks at later ones. Clicks are spread over calls: one call clicks a sprite, and a later call
 * sees IsProcessingClick and releases the mouse, so progress is kept in _automation.State,
 * _reviewWordsIndex and _started. The constructor fills the expected flow through SetFlow from
 * TestMode and DataSet, and LetsGoState posts the verdict once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Activities.StopTheTimeBugs;

namespace Imagine.Activities.Test_StopTheTimeBugs
{
    #region << Class Summary >>
    /// <summary>
    /// Automation for Stop The Time Bugs.
    /// </summary>
    #endregion
    [AutomationActivityTest]
    [AutomationMode(TestModes.StudentAutomationTest, true)]
    [AutomationMode(TestModes.TestingLogicForBrainiac, true)]
    public class Test_StopTheTimeBugs : StopTheTimeBugs.StopTheTimeBugs
    {
        #region >>> Variables <<<
        /// <summary>
        /// Interaction value copied from StateManager.Interaction at the start of each
        /// pattern-following handler; -1 until the first one runs, and each handler overwrites it
        /// before its switch so the switch reads this call's value.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index of the next word to click in whichever list ClickReviewWords is given; one field
        /// serves the left, right and one-column lists, so it must be back at 0 before a new list
        /// starts, which ClickReviewWords does when it releases the last click of a list.
        /// </summary>
        private int _reviewWordsIndex = 0;

        //Automation
        private int automationCorrectCount = 0;
        /// <summary>
        /// Together with automationCorrectCount above, which counts correct boxes clicked in
        /// StudentAutomationTest mode, this counts wrong boxes clicked in TestingLogicForBrainiac
        /// mode; both are compared against the activity's own totals in step 0 of BeginNewQuestion.
        /// </summary>
        private int automationIncorrectCount = 0;
        /// <summary>
        /// Overall verdict; the checks in this class only ever lower it to false, and LetsGoState
        /// then replaces it with what VerifyFlowAtEnd returns before posting it.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Start point for click pacing: ClickReviewWords clicks only after more than 300 ms have
        /// passed since this time and resets it after each mouse release; it is also set at
        /// construction and at interaction 2 of LeftColumnEnabled.
        /// </summary>
        private DateTime _started;

        /// <summary>
        /// Injected clock used for every read of the current time here, both for _started and for
        /// the 300 ms comparison.
        /// </summary>
        private readonly Imagine.Interface.Primitives.IDateTime _dateTime;

        /// <summary>
        /// Automation driver holding the expected Flow list, the TestMode, the step counter State
        /// used by BeginNewQuestion, and the Controller that clicks sprites and releases the mouse.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Logger taken from the activity dependencies; failures are written with the "**AUTOMATION
        /// TEST FAILED**" prefix, progress lines through Info.
        /// </summary>
        private readonly ILogger _logger;
        #endregion
        #region << Constructor >>
        /// <summary>
        /// Constructor.
        /// </summary>
        public Test_StopTheTimeBugs(ActivityDependencies dependencies, IAutomation auto, Imagine.Interface.Primitives.IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Gives ClickReviewWords a start point even before any interaction resets it.
            _started = _dateTime.Now;

            _automation.Verbose = true;
            // Registers this activity with the automation object; it runs before SetFlow, which
            // reads _automation.TestMode and appends to _automation.Flow.
            _automation.SetupAutomation(this);

            // Runs last; DataSet comes from the base activity, which base(dependencies) has
            // constructed before this body starts.
            SetFlow();
        }
        #endregion

        #region << SCRIPTING >>
        
        #region Intro
        /// <summary>
        /// One-shot guard for LetsGoState: false until the final result is posted, after which its
        /// interactions 1 to 5 call AutomationLetsGo instead of posting again.
        /// </summary>
        bool posted = false;

        /// <summary>
        /// Intro needs no simulated input: the base handler is handed to EmptyAutomationState as a
        /// delegate together with the current state and interaction.
        /// </summary>
        [State((int)StateTypes.Intro)]
        public void Intro()
        {
            _automation.EmptyAutomationState(base.Intro, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region AnswerQuestions
        /// <summary>
        /// Passed through EmptyAutomationState like Intro; in every flow SetFlow builds, this state
        /// sits between Intro and BeginNewQuestion.
        /// </summary>
        [State((int)StateTypes.AnswerQuestions)]
        public void AnswerQuestions()
        {
            _automation.EmptyAutomationState(base.AnswerQuestions, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region BeginNewQuestion
        /// <summary>
        /// Answer box clicked in step 2 of BeginNewQuestion, picked from test_ansBox1 or
        /// test_ansBox2 by TestMode and test_correctBox; null until the first pick.
        /// </summary>
        IGraphic _currentAnswer = null;

        /// <summary>
        /// Runs one question as a four-step cycle stored in _automation.State, acting only at
        /// interaction 2: step 0 checks the totals, 1 clicks test_question, 2 clicks an answer box,
        /// 3 clicks test_check and sets State back to 0. Steps 1 to 3 each span two calls: the
        /// first clicks and leaves State unchanged, the next finds IsProcessingClick set, releases
        /// button 0, advances State and returns without clicking. A full question therefore takes
        /// seven calls: 0, 1 click, 1 release, 2 click, 2 release, 3 click, 3 release.
        /// </summary>
        [State((int)StateTypes.BeginNewQuestion)]
        public void BeginNewQuestion()
        {
            // Checked on every call before anything else; when it is true LetsGo runs and neither
            // the base handler nor the scripted steps do.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            // Outer try: any exception from the scripted steps is logged through
            // LogAutomationError with the state and interaction and is not rethrown.
            try
            {
                // Copied once so the switch acts on the interaction in force when this call began,
                // even if base.BeginNewQuestion changes StateManager.Interaction.
                _currentInteraction = StateManager.Interaction;
                // The base handler runs first in its own try, so its exception is logged
                // separately through LogActivityError and the automation steps below still run in
                // the same call.
                try { base.BeginNewQuestion(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    // At interaction 0 the state and interaction go to VerifyFlow; SetFlow records
                    // each expected state with the matching ".0" suffix.
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 2 is the only point where input is simulated for a question;
                    // other interaction values do nothing beyond the base handler.
                    case 2:
                        switch (_automation.State)
                        {
                            // Step 0 makes no click; it runs at the start of every cycle, so the
                            // totals are compared once per question, including the first, when
                            // both counters here are still 0.
                            case 0:
                                #region Verify totals
                                // The base activity's test_correctCounter must equal the number of
                                // correct boxes clicked here; a mismatch logs and clears _passed,
                                // but the cycle carries on.
                                if (automationCorrectCount != test_correctCounter)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - automationCorrectCount (" + automationCorrectCount + "), is NOT equal to _correctCounter (" + test_correctCounter + ").");
                                    _passed = false;
                                }
                                // Each wrong box clicked should appear in
                                // test_secondRoundQuestions; in student mode
                                // automationIncorrectCount stays 0, so this check passes only
                                // while that list is empty.
                                if (automationIncorrectCount != test_secondRoundQuestions.Count)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - automationIncorrectCount (" + automationIncorrectCount + "), is NOT equal to test_secondRoundQuestions.Count (" + test_secondRoundQuestions.Count + ").");
                                    _passed = false;
                                }
                                // Advances to clicking the question box on the next call; this
                                // call ends after the break.
                                _automation.State += 1;
                                #endregion
                                break;
                            // Step 1: click the question box now and release it on a later call.
                            case 1:
                                #region Check answer - Click
                                //Release mouse button
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _logger.Info("***** Releasing mouse button for question box Click *****", false);

                                    _automation.Controller.ReleaseMouseButton(0);

                                    // State advances only after the release, so a click and its
                                    // release never share a call and step 2 cannot begin while a
                                    // click is held.
                                    _automation.State += 1;
                                    return;
                                }
                                // First call of step 1: only clicks; State stays 1 so the next
                                // call takes the release branch above.
                                _automation.Controller.ClickOnSprite(test_question);
                                #endregion
                                break;
                            // Step 2: choose an answer box by TestMode and click it; the release
                            // branch above then moves on to step 3.
                            case 2:
                                #region Answer
                                //Release mouse button
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _logger.Info("***** Releasing mouse button for answer Click *****", false);

                                    _automation.Controller.ReleaseMouseButton(0);

                                    _automation.State += 1;
                                    return;
                                }

                                // Student mode clicks the box named by test_correctBox: 1 gives
                                // test_ansBox1 and any other value gives test_ansBox2.
                                if (_automation.TestMode == TestModes.StudentAutomationTest)
                                {
                                    if (test_correctBox == 1)
                                    {
                                        _currentAnswer = test_ansBox1;
                                    }
                                    else
                                    {
                                        _currentAnswer = test_ansBox2;
                                    }
                                    // Counted when the click is issued, so the step 0 check of the
                                    // next cycle compares it with test_correctCounter after
                                    // test_check has been pressed.
                                    automationCorrectCount++;
                                }
                                else if (_automation.TestMode == TestModes.TestingLogicForBrainiac)
                                {
                                    // Brainiac mode clicks the opposite box: test_correctBox 1
                                    // gives test_ansBox2 and any other value gives test_ansBox1.
                                    if (test_correctBox == 1)
                                    {
                                        _currentAnswer = test_ansBox2;
                                    }
                                    else
                                    {
                                        _currentAnswer = test_ansBox1;
                                    }
                                    // Capped at NumberOfQuestions: with 5 questions, a sixth and
                                    // seventh wrong click leave the count at 5.
                                    if (automationIncorrectCount < test_datasetData.NumberOfQuestions)
                                    {
                                        automationIncorrectCount++;
                                    }
                                }
                                
                                // Clicks the chosen box; State stays 2 until the next call
                                // releases the button and advances to 3.
                                _automation.Controller.ClickOnSprite(_currentAnswer);
                                #endregion
                                break;
                            // Step 3: click test_check, then on the next call release and close
                            // the cycle.
                            case 3:
                                #region Check - Click
                                //Release mouse button
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _logger.Info("***** Releasing mouse button for Submit Click *****", false);

                                    _automation.Controller.ReleaseMouseButton(0);

                                    // Set to 0 rather than incremented, so the next pass through
                                    // interaction 2 begins with the totals check again.
                                    _automation.State = 0;
                                    return;
                                }
                                // First call of step 3: only clicks; the release branch above runs
                                // on the next call.
                                _automation.Controller.ClickOnSprite(test_check);
                                #endregion
                                break;
                        }
                        // Ends the interaction 2 case; the inner switch has no default, so a State
                        // outside 0 to 3 makes no click at all.
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion
        #region >>> Correct line answers <<<
        #region Still checking correctness
        /// <summary>
        /// CorrectGeneral and the three CorrectMode handlers below pass through
        /// EmptyAutomationState; each student flow in SetFlow lists CorrectGeneral followed by
        /// exactly one CorrectMode state chosen by DataSet.
        /// </summary>
        [State((int)StateTypes.CorrectGeneral)]
        public void CorrectGeneral()
        {
            _automation.EmptyAutomationState(base.CorrectGeneral, StateManager.State, StateManager.Interaction);
        }
        /// <summary>
        /// Expected in student mode for DataSet 1–20, 45–46, 51–52, 59–62, 65–66, 69–72 and 75–76.
        /// </summary>
        [State((int)StateTypes.CorrectMode1)]
        public void CorrectMode1()
        {
            _automation.EmptyAutomationState(base.CorrectMode1, StateManager.State, StateManager.Interaction);
        }
        /// <summary>
        /// Expected in student mode for DataSet 31–42, 47–50, 53–54, 63–64, 67–68 and 77–80.
        /// </summary>
        [State((int)StateTypes.CorrectMode2)]
        public void CorrectMode2()
        {
            _automation.EmptyAutomationState(base.CorrectMode2, StateManager.State, StateManager.Interaction);
        }
        /// <summary>
        /// Expected in student mode for DataSet 21–30, 43–44, 55–58 and 73–74.
        /// </summary>
        [State((int)StateTypes.CorrectMode3)]
        public void CorrectMode3()
        {
            _automation.EmptyAutomationState(base.CorrectMode3, StateManager.State, StateManager.Interaction);
        }
        #endregion
        /// <summary>
        /// Pass-through; in every student flow it follows the CorrectMode state and precedes
        /// CorrectFeedback.
        /// </summary>
        [State((int)StateTypes.CorrectEndState)]
        public void CorrectEndState()
        {
            _automation.EmptyAutomationState(base.CorrectEndState, StateManager.State, StateManager.Interaction);
        }
        #endregion
        #region >>> Incorrect <<<
        /// <summary>
        /// Pass-through; in every Brainiac flow it is the first state after BeginNewQuestion,
        /// reached because the wrong box was clicked.
        /// </summary>
        [State((int)StateTypes.Incorrect)]
        public void Incorrect()
        {
            _automation.EmptyAutomationState(base.Incorrect, StateManager.State, StateManager.Interaction);
        }

        #region Mode 0
        /// <summary>
        /// Pass-through; follows Incorrect in every Brainiac flow, ahead of the IncorrectReviewMode
        /// state chosen by DataSet.
        /// </summary>
        [State((int)StateTypes.IncorrectReviewGeneral)]
        public void IncorrectReviewGeneral()
        {
            _automation.EmptyAutomationState(base.IncorrectReviewGeneral, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Pass-through; in Brainiac flows for the same DataSet ranges as CorrectMode1 it is
        /// followed by LeftColumnEnabled, LeftColumnClicked, RightColumnEnabled and
        /// RightColumnClicked.
        /// </summary>
        [State((int)StateTypes.IncorrectReviewMode1)]
        public void IncorrectReviewMode1()
        {
            _automation.EmptyAutomationState(base.IncorrectReviewMode1, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Same pattern as BeginNewQuestion: interaction 0 checks the flow, interaction 2 restarts
        /// the pacing clock and interaction 3 clicks through test_leftColumnTexts one step per
        /// call.
        /// </summary>
        [State((int)StateTypes.LeftColumnEnabled)]
        public void LeftColumnEnabled()
        {
            // Checked first; on true the activity ends through LetsGo and the rest is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Copied before the base handler runs, so the switch follows the interaction this
                // call started in.
                _currentInteraction = StateManager.Interaction;
                // Base handler errors are logged apart from automation errors and do not stop the
                // switch below.
                try { base.LeftColumnEnabled(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Resetting _started here means the first left-column click waits more than
                    // 300 ms after interaction 2.
                    case 2: _started = _dateTime.Now;
                        break;
                    // Each call does at most one click or one release, so this case has to be
                    // entered once per word and once more per release.
                    case 3: ClickReviewWords(test_leftColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Interaction 4 keeps clicking test_leftColumnTexts from the shared index, so words not
        /// yet clicked under LeftColumnEnabled are picked up here.
        /// </summary>
        [State((int)StateTypes.LeftColumnClicked)]
        public void LeftColumnClicked()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before the base handler so the switch uses this call's interaction.
                _currentInteraction = StateManager.Interaction;
                try { base.LeftColumnClicked(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Continues the same list; after the last word's release the index returns to
                    // 0, ready for the right column.
                    case 4: ClickReviewWords(test_leftColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion
        #region Mode 3
        /// <summary>
        /// Interaction 3 starts on test_rightColumnTexts; it relies on _reviewWordsIndex having
        /// gone back to 0 after the left list, and unlike LeftColumnEnabled no interaction here
        /// resets _started.
        /// </summary>
        [State((int)StateTypes.RightColumnEnabled)]
        public void RightColumnEnabled()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // Base handler first, with its errors kept apart from automation errors.
                try { base.RightColumnEnabled(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Starts the right-column list from the shared index.
                    case 3: ClickReviewWords(test_rightColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Interaction 4 continues clicking test_rightColumnTexts where RightColumnEnabled left
        /// off.
        /// </summary>
        [State((int)StateTypes.RightColumnClicked)]
        public void RightColumnClicked()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.RightColumnClicked(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Same list and index as RightColumnEnabled; the final release resets the
                    // index to 0.
                    case 4: ClickReviewWords(test_rightColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        #region Mode 1
        /// <summary>
        /// Interaction 7 clicks through test_oneColumnTexts; Brainiac flows expect this state for
        /// the same DataSet ranges as CorrectMode2, followed by ListItemClickedMode2.
        /// </summary>
        [State((int)StateTypes.IncorrectReviewMode2)]
        public void IncorrectReviewMode2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.IncorrectReviewMode2(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Starts the one-column list from the shared index, one click or release per
                    // call.
                    case 7: ClickReviewWords(test_oneColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Interactions 5 and 6 both continue test_oneColumnTexts, so clicking goes on whichever of
        /// the two is current.
        /// </summary>
        [State((int)StateTypes.ListItemClickedMode2)]
        public void ListItemClickedMode2()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.ListItemClickedMode2(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Both case labels share one body; the shared index decides which word comes
                    // next.
                    case 5: case 6: ClickReviewWords(test_oneColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion
        #region Mode 2
        /// <summary>
        /// Interaction 7 clicks through test_oneColumnTexts; Brainiac flows expect this state for
        /// the same DataSet ranges as CorrectMode3, followed by ListItemClickedMode3.
        /// </summary>
        [State((int)StateTypes.IncorrectReviewMode3)]
        public void IncorrectReviewMode3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.IncorrectReviewMode3(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Same list as IncorrectReviewMode2 uses, started here from the shared index.
                    case 7: ClickReviewWords(test_oneColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        

        /// <summary>
        /// Interaction 4 continues test_oneColumnTexts for the Mode3 flows.
        /// </summary>
        [State((int)StateTypes.ListItemClickedMode3)]
        public void ListItemClickedMode3()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { base.ListItemClickedMode3(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Continues from the shared index; the final release resets it to 0.
                    case 4: ClickReviewWords(test_oneColumnTexts);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion
        #endregion
        #region >>> Correct final answers <<<
        /// <summary>
        /// Pass-through; in every student flow it is the last state before LetsGoState.
        /// </summary>
        [State((int)StateTypes.CorrectFeedback)]
        public void CorrectFeedback()
        {
            _automation.EmptyAutomationState(base.CorrectFeedback, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region >>> Closing <<<
        /// <summary>
        /// Final state of every flow SetFlow builds: interaction 0 checks the flow, and on any of
        /// interactions 1 to 5 the first call posts the verdict while later calls hand control to
        /// AutomationLetsGo.
        /// </summary>
        [State((int)StateTypes.LetsGoState)]
        public void LetsGoState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before the base handler runs so the interaction range check uses this
                // call's value.
                _currentInteraction = StateManager.Interaction;
                try { base.LetsGoState(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Any of these five interactions can trigger the post, whichever of them is
                    // reached first.
                    case 1: case 2: case 3: case 4: case 5:
                        if (posted == false)
                        {
                            // VerifyFlowAtEnd receives the verdict so far and its return replaces
                            // _passed, so the posted result reflects both the checks in this class
                            // and that final call.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            // Set before logging and posting, so even if PostFinalResult throws
                            // into the outer catch, later calls go to AutomationLetsGo instead of
                            // posting again.
                            posted = true;
                            // Logs the verdict with TestMode and DataSet, the two inputs that
                            // chose the expected flow.
                            _logger.Info("Final result: " + _passed + " TestMode: " +  _automation.TestMode + " Dataset: " + DataSet, false);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // After the post, each later call in interactions 1 to 5 calls
                            // AutomationLetsGo.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Only interaction 43 acts, calling AutomationLetsGo; this handler makes no VerifyFlow
        /// call at interaction 0, and no list built by SetFlow contains this state.
        /// </summary>
        [State((int)StateTypes.RewardScreenState)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Read before the base handler so the single case below matches this call's
                // interaction.
                _currentInteraction = StateManager.Interaction;
                try { base.RewardScreenState(); }
                catch (Exception storeForFuture) { _automation.LogActivityError(storeForFuture, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 43: _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception storeForFuture) { _automation.LogAutomationError(storeForFuture, StateManager.State, StateManager.Interaction); }
        }
        #endregion
        #endregion
        #region << Automation Functions >>
        #region > Review words (click all incorrect words) <
        /// <summary>
        /// Clicks each word of wordList in order, one action per call, and checks that each clicked
        /// word has become disabled. Example with words A and B and more than 300 ms since
        /// _started: call 1 clicks A and sets the index to 1; call 2, with B enabled, finds the
        /// click pending, releases it and resets _started; a call over 300 ms later checks that A
        /// is disabled and clicks B, index 2; the next call takes the else branch, releases, and
        /// resets the index to 0 and _started.
        /// </summary>
        void ClickReviewWords(List<IText> wordList)
        {
            // While words remain, a call either releases a pending click or clicks the next word;
            // once the index reaches Count only the final release is left.
            if (_reviewWordsIndex < wordList.Count)
            {
                // Both must hold: more than 300 ms since the last release or reset, and the word
                // at the index enabled; otherwise the call does nothing and a later call tries
                // again. A pending click is therefore released only on a call where the next word
                // is already enabled.
                if ((_dateTime.Now - _started).TotalMilliseconds > 300 && wordList[_reviewWordsIndex].IsEnabled)
                {
                    //Release mouse button
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _logger.Info("***** Releasing mouse button for Review words Click *****", false);

                        _automation.Controller.ReleaseMouseButton(0);

                        // Restarting the clock after each release makes the next click wait more
                        // than 300 ms after it.
                        _started = _dateTime.Now;
                        return;
                    }


                    //Verify that last word clicked became disabled
                    if (_reviewWordsIndex != 0 && wordList[_reviewWordsIndex - 1].IsEnabled)
                    {
                        // Runs only from the second word on, just before clicking the next one; a
                        // previous word still enabled logs its text and clears _passed without
                        // stopping the clicks.
                        _logger.Error("**AUTOMATION TEST FAILED** - Word (" + wordList[_reviewWordsIndex - 1].GetText() + "), is still Enabled and shouldn't be.");
                        _passed = false;
                    }


                    //Click word
                    _logger.Info("              @@@@@@@@@@@@@@@@@@@@@  Clicking Word - (" + wordList[_reviewWordsIndex].GetText() + "), WordIndex = (" + _reviewWordsIndex + ")  @@@@@@@@@@@@@@@@@@@@@@@", false);
                    // Post-increment clicks the word at the current index and then moves on; after
                    // the last word the index equals Count, so that word's release happens in the
                    // else branch.
                    _automation.Controller.ClickOnSprite(wordList[_reviewWordsIndex++]);
                }
            }
            else
            {
                //Release mouse button
                if (_automation.Controller.IsProcessingClick)
                {
                    // All words clicked: this release ends the list.
                    _logger.Info("***** Releasing mouse button for Review words Click *****", false);

                    _automation.Controller.ReleaseMouseButton(0);

                    // Resetting here readies the shared index for the next list, for example the
                    // right column after the left; if no click is pending, the index stays at
                    // Count and nothing happens.
                    _reviewWordsIndex = 0;
                    // Restarts the pacing clock so the first click of the next list also waits
                    // more than 300 ms.
                    _started = _dateTime.Now;
                }
            }
        }
        #endregion
        #region > Set up flow <
        /// <summary>
        /// Fills _automation.Flow with the ordered states expected for the current TestMode and
        /// DataSet, each written as the state's int value plus ".0": a state whose value were 7
        /// would be added as "7.0". The DataSet ranges in each mode do not overlap and together
        /// cover 1 to 80, so exactly one block adds entries for a DataSet in that range and none
        /// for a value outside it or for any other TestMode.
        /// </summary>
        private void SetFlow()
        {
            // Student flows have eight entries: Intro, AnswerQuestions, BeginNewQuestion,
            // CorrectGeneral, one CorrectMode state, CorrectEndState, CorrectFeedback and
            // LetsGoState; only the CorrectMode entry changes between ranges.
            if (_automation.TestMode == TestModes.StudentAutomationTest)
            {
                // DataSet 1 to 20, for example 12, expects CorrectMode1.
                if (DataSet >= 1 && DataSet <= 20)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 21 to 30 expects CorrectMode3.
                if (DataSet >= 21 && DataSet <= 30)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 31 to 42, the widest range after the first, expects CorrectMode2.
                if (DataSet >= 31 && DataSet <= 42)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 43 and 44 expect CorrectMode3.
                if (DataSet >= 43 && DataSet <= 44)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 45 and 46 expect CorrectMode1.
                if (DataSet >= 45 && DataSet <= 46)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 47 to 50 expect CorrectMode2.
                if (DataSet >= 47 && DataSet <= 50)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 51 and 52 expect CorrectMode1.
                if (DataSet >= 51 && DataSet <= 52)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 53 and 54 expect CorrectMode2.
                if (DataSet >= 53 && DataSet <= 54)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 55 to 58 expect CorrectMode3.
                if (DataSet >= 55 && DataSet <= 58)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 59 to 62 expect CorrectMode1.
                if (DataSet >= 59 && DataSet <= 62)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 63 and 64 expect CorrectMode2.
                if (DataSet >= 63 && DataSet <= 64)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 65 and 66 expect CorrectMode1.
                if (DataSet >= 65 && DataSet <= 66)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 67 and 68 expect CorrectMode2.
                if (DataSet >= 67 && DataSet <= 68)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 69 to 72 expect CorrectMode1.
                if (DataSet >= 69 && DataSet <= 72)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 73 and 74 expect CorrectMode3.
                if (DataSet >= 73 && DataSet <= 74)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 75 and 76 expect CorrectMode1.
                if (DataSet >= 75 && DataSet <= 76)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 77 to 80, the last range, expect CorrectMode2.
                if (DataSet >= 77 && DataSet <= 80)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectEndState));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.CorrectFeedback));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
            }
            // Brainiac flows start with Intro, AnswerQuestions, BeginNewQuestion, Incorrect and
            // IncorrectReviewGeneral; the ranges match the student ones, with Mode1 ranges adding
            // IncorrectReviewMode1 and the four column states (eleven entries) and Mode2 or Mode3
            // ranges adding the IncorrectReview and ListItemClicked pair (eight entries).
            if (_automation.TestMode == TestModes.TestingLogicForBrainiac)
            {
                // DataSet 1 to 20 take the two-column path: left column then right column, as
                // driven by the four column handlers.
                if (DataSet >= 1 && DataSet <= 20)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 21 to 30 expect IncorrectReviewMode3 then ListItemClickedMode3, the
                // Mode3 path through test_oneColumnTexts.
                if (DataSet >= 21 && DataSet <= 30)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 31 to 42 expect IncorrectReviewMode2 then ListItemClickedMode2.
                if (DataSet >= 31 && DataSet <= 42)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 43 and 44 take the Mode3 one-column path.
                if (DataSet >= 43 && DataSet <= 44)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 45 and 46 take the two-column path with its four column states.
                if (DataSet >= 45 && DataSet <= 46)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 47 to 50 take the Mode2 one-column path.
                if (DataSet >= 47 && DataSet <= 50)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 51 and 52 take the two-column path.
                if (DataSet >= 51 && DataSet <= 52)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 53 and 54 take the Mode2 one-column path.
                if (DataSet >= 53 && DataSet <= 54)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 55 to 58 take the Mode3 one-column path.
                if (DataSet >= 55 && DataSet <= 58)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 59 to 62 take the two-column path.
                if (DataSet >= 59 && DataSet <= 62)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 63 and 64 take the Mode2 one-column path.
                if (DataSet >= 63 && DataSet <= 64)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 65 and 66 take the two-column path.
                if (DataSet >= 65 && DataSet <= 66)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 67 and 68 take the Mode2 one-column path.
                if (DataSet >= 67 && DataSet <= 68)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 69 to 72 take the two-column path.
                if (DataSet >= 69 && DataSet <= 72)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 73 and 74 take the Mode3 one-column path.
                if (DataSet >= 73 && DataSet <= 74)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode3));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 75 and 76 take the two-column path.
                if (DataSet >= 75 && DataSet <= 76)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode1));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LeftColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnEnabled));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.RightColumnClicked));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
                // DataSet 77 to 80 take the Mode2 one-column path, ending like every Brainiac flow
                // with LetsGoState.
                if (DataSet >= 77 && DataSet <= 80)
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Intro));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.AnswerQuestions));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.BeginNewQuestion));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.Incorrect));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewGeneral));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.IncorrectReviewMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.ListItemClickedMode2));
                    _automation.Flow.Add(string.Format("{0}.0", (int)StateTypes.LetsGoState));
                }
            }
        }
        #endregion
        #endregion
    }
}
