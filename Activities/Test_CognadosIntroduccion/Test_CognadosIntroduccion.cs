/*
 * Runs the CognadosIntroduccion card-matching activity under automation. Every state method checks
 * for a forced end, calls the product's own state logic, then at specific interactions verifies
 * the flow or acts like a player. Card flips and word clicks are spread across repeated state
 * calls. _automation.State serves as a step counter shared by FlipCorrectCards, FlipWrongCards and
 * ClickOnAllWordsAtEnd, and _startTime spaces each click after the previous release. Correct_State
 * and Incorrect_State check the answer reached against _correctAnswerExpected, then End_State or
 * PlayEndCardAudio_State clicks each review word, posts once and hands control back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Activities.CognadosIntroduccion;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Attributes;
using Imagine.Activities;

namespace Imagine.Activities.Test_CognadosIntroduccion
{ 
    [AutomationModeAttribute(TestModes.Dev_Flow, true)]
    [AutomationModeAttribute(TestModes.SingleRound, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.Family_v1, true)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.Flow_1x, Language.Spanish, true)]
    public class Test_CognadosIntroduccion : CognadosIntroduccion.CognadosIntroduccion
    {
        #region Fields
        /// <summary>
        /// Milliseconds that must pass after the last release or timer reset before the next card
        /// is pressed.
        /// </summary>
        private const Int32 CARDFLIPDELAY = 750;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes PostFinalResult run only once; afterwards the end states call AutomationLetsGo on
        /// each further visit.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Switches modes other than SingleRound and Family_v1 from wrong pairs to matching pairs.
        /// FlipWrongCards sets it after its twelfth release and FlipCorrectCards clears it after
        /// its eighth, so such runs alternate a wrong round and a correct round.
        /// </summary>
        private bool _enoughWrongDone = false;
        /// <summary>
        /// Becomes true when ClickOnAllWordsAtEnd reports every rectangle clicked; until then the
        /// end states keep clicking words instead of posting.
        /// </summary>
        bool _clickedOnAllWordsAtEnd = false; 
        /// <summary>
        /// Assigned from _automation.Script in Intro_State only when a script exists and the run is
        /// not a Family test; otherwise it stays null.
        /// </summary>
        Dictionary<string, object> listScriptString;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Reference time for click spacing, restarted at construction, at Play interaction 2, at
        /// End interaction 0 and after each release.
        /// </summary>
        DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// -1 until a state runs; it is captured before the base call so each switch acts on the
        /// interaction the state was entered with.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Running verdict, cleared by Correct_State or Incorrect_State on an unexpected answer and
        /// passed through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Answer the current pair should produce; FlipCorrectCards sets it true and FlipWrongCards
        /// sets it false on every call, before any click.
        /// </summary>
        private bool _correctAnswerExpected = true;
        #endregion

        // We need a constructor
        public Test_CognadosIntroduccion(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies) {
            _automation = auto;
            _logger = dependencies.Logger;

            // SetupAutomation runs before SetFlow, which reads _automation.TestMode and DataSet to
            // build the expected flow.
            _automation.SetupAutomation(this, true);

            _automationDetector = automationDetector;
            _dateTime = dateTime;
            _startTime = _dateTime.Now;

            SetFlow();
        }
  
        #region States
        [StateAttribute(1)]
        public void Intro_State()
        {
            // Handle the termination(forced logic) first.
            if (_automation.CheckToEndActivity())
            {
                // A forced end skips both the product logic and the test actions for this call.
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Handle any kind of exception in Product
                    base.Intro_State();
                }
                catch (Exception ex)
                {
                    // A product exception marks the test failed and ended, but the switch below
                    // still runs for this call.
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The bitwise check keeps Family runs from adopting the script even when
                        // one is present.
                        if (_automation.Script != null && (_automation.TestType & TestType.Family) != TestType.Family)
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
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(2)]
        public void Demo_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Demo_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // The demo needs no simulated input; only the flow is checked.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(3)]
        public void Play_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Play_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // Restarting the timer here makes the first flip at interaction 3 wait a
                        // full CARDFLIPDELAY.
                        _startTime = _dateTime.Now;
                        break;

                    case 3:
                        // Treat the Automation as though it were a human playing.
                        {
                            // SingleRound and Family_v1 always press matching pairs. Any other
                            // mode presses the twelve wrong clicks first, then the eight matching
                            // ones once _enoughWrongDone is set.
                            if (_automation.TestMode == TestModes.SingleRound || _automation.TestMode == TestModes.Family_v1 || _enoughWrongDone)
                            {
                                FlipCorrectCards();
                            }
                            else
                            {
                                FlipWrongCards();
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(4)]
        public void FlippedCard_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.FlippedCard_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // this happens when we move onto the next card by flipping the first card of the set
                    case 4:
                        // Same choice as Play_State interaction 3, repeated on later visits so the
                        // sequence carries on from the current _automation.State step.
                        if (_automation.TestMode == TestModes.SingleRound || _automation.TestMode == TestModes.Family_v1  || _enoughWrongDone)
                        {
                            FlipCorrectCards();
                        }
                        else
                        {
                            FlipWrongCards();
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(5)]
        public void Correct_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Correct_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching the correct state after FlipWrongCards fails the run without
                        // stopping it.
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when InCorrect answer was expected."));
                            _passed = false;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(6)]
        public void Incorrect_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Incorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching the wrong state after FlipCorrectCards fails the run without
                        // stopping it.
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected"));
                            _passed = false;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(7)]
        public void Shuffle_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Shuffle_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        // Shuffling needs no input; only the flow is checked.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(8)]
        public void Transition_State() 
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Transition_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                
                switch (_currentInteraction)
                {
                    // Only the flow is checked here; no clicks are made in this state.
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(9)]
        public void Review_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.Review_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Check the flow is as expected.
                        // The most important thing here is we passed the correct interaction of the correct state
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(10)]
        public void End_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.End_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the shared step counter so ClickOnAllWordsAtEnd starts at
                        // rectangle 0, and restarts its one-second timer.
                        _automation.State = 0;
                        _startTime = _dateTime.Now;
                        break;

                    case 4:
                        // Three phases over successive visits: click words until all are done,
                        // then verify and post once, then keep calling AutomationLetsGo.
                        if (!_clickedOnAllWordsAtEnd)
                        {
                            _clickedOnAllWordsAtEnd = ClickOnAllWordsAtEnd();
                        }
                        else if (!_posted)
                        {
                            // The flow check at the end can turn a passing verdict into a failure
                            // before it is posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            _posted = true;

                            _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode.ToString() + "),  Dataset: (" + DataSet + ")");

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
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [StateAttribute(11)]
        public void PlayEndCardAudio_State()
        {
            // Handle the termination(forced logic) first.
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
                    // Handle any kind of exception in Product
                    base.PlayCardAudio_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        // Same three-phase ending as End_State at interaction 4. The two states
                        // share _clickedOnAllWordsAtEnd and _posted, so progress made in one
                        // carries over to the other.
                        if (!_clickedOnAllWordsAtEnd)
                        {
                            _clickedOnAllWordsAtEnd = ClickOnAllWordsAtEnd();
                        }
                        else if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            _posted = true;

                            _logger.Info("Automation LetsGo");

                            _automation.PostFinalResult(_passed);

                            // This state logs the final result after posting, where End_State logs
                            // it before.
                            _logger.Info("Final result: (" + _passed + "),  TestMode: (" + _automation.TestMode.ToString() + "),  Dataset: (" + DataSet + ")");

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
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Tests
        /// <summary>
        /// Flip the Correct cards and start the gesture for the hand clicking
        /// </summary>
        /// <returns></returns>
        Boolean FlipCorrectCards()
        {
            // Set before any click so the answer state reached by this pair is checked against a
            // correct result.
            _correctAnswerExpected = true;

            // A pending press is released first, so each call makes at most one press or one
            // release.
            if(_automation.Controller.IsProcessingClick)
            {
                _startTime = _dateTime.Now;

                _automation.Controller.ReleaseMouseButton(0);

                // Steps 0 to 7 press A1, A2, B1, B2, C1, C2, D1, D2 in order. After the release at
                // step 7 the counter wraps to 0 and _enoughWrongDone is cleared, so outside
                // SingleRound and Family_v1 the next round starts with wrong pairs again.
                if (_automation.State < 7)
                {
                    _automation.State += 1;
                }
                else
                {
                    _enoughWrongDone = false;
                    _automation.State = 0;
                }
                return true;
            }

            // Example: after a release at t=0 ms, the next press happens on the first call after
            // t=750 ms; earlier calls return false without clicking.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > CARDFLIPDELAY)
            {
                switch (_automation.State)
                {
                    case 0:
                        _automation.Controller.ClickOnSprite(test_cardA1.CardBack, true);
                        break;
                    case 1:
                        _automation.Controller.ClickOnSprite(test_cardA2.CardBack, true);
                        break;
                    case 2:
                        _automation.Controller.ClickOnSprite(test_cardB1.CardBack, true);
                        break;
                    case 3:
                        _automation.Controller.ClickOnSprite(test_cardB2.CardBack, true);
                        break;
                    case 4:
                        _automation.Controller.ClickOnSprite(test_cardC1.CardBack, true);
                        break;
                    case 5:
                        _automation.Controller.ClickOnSprite(test_cardC2.CardBack, true);
                        break;
                    case 6:
                        _automation.Controller.ClickOnSprite(test_cardD1.CardBack, true);
                        break;
                    case 7:
                        _automation.Controller.ClickOnSprite(test_cardD2.CardBack, true);
                        break;
                }
            }
            // true only on a call that released a press; the callers here ignore the result.
            return false;

        }

        /// <summary>
        /// Flip the Wrong cards and start the gesture for the hand clicking
        /// </summary>
        /// <returns></returns>
        Boolean FlipWrongCards()
        {
            // Set before any click so the answer state reached by this pair is checked against a
            // wrong result.
            _correctAnswerExpected = false;

            if(_automation.Controller.IsProcessingClick)
            {
                #region Handle Release

                _automation.Controller.ReleaseMouseButton(0);

                _startTime = _dateTime.Now;

                // Twelve steps: A1 is pressed at each even step and paired with B1, B2, C1, C2, D1
                // and D2 at steps 1, 3, 5, 7, 9 and 11. After the release at step 11 the counter
                // wraps to 0 and _enoughWrongDone switches play to matching pairs.
                if (_automation.State < 11)
                {
                    _automation.State += 1;
                }
                else
                {
                    _enoughWrongDone = true;
                    _automation.State = 0;
                }
                return true;
                #endregion
            }
            else
            {
                // Same delay rule as FlipCorrectCards: no press until more than CARDFLIPDELAY ms
                // have passed since the last release.
                if ((_dateTime.Now - _startTime).TotalMilliseconds > CARDFLIPDELAY)
                {
                    switch (_automation.State)
                    {                        
                        case 0:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 1:
                            _automation.Controller.ClickOnSprite(test_cardB1.CardBack);
                            break;
                        case 2:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 3:
                            _automation.Controller.ClickOnSprite(test_cardB2.CardBack);
                            break;
                        case 4:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 5:
                            _automation.Controller.ClickOnSprite(test_cardC1.CardBack);
                            break;
                        case 6:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 7:
                            _automation.Controller.ClickOnSprite(test_cardC2.CardBack);
                            break;
                        case 8:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 9:
                            _automation.Controller.ClickOnSprite(test_cardD1.CardBack);
                            break;
                        case 10:
                            _automation.Controller.ClickOnSprite(test_cardA1.CardBack);
                            break;
                        case 11:
                            _automation.Controller.ClickOnSprite(test_cardD2.CardBack);
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Presses test_clickableRectangles in index order, one press or release per call, and
        /// returns true on the release of the last one. Example with three rectangles and State 0:
        /// press [0]; release, State becomes 1 and the timer restarts; after 1000 ms press [1];
        /// release, State 2; press [2]; release, State 3 equals the count, so it returns true.
        /// </summary>
        Boolean ClickOnAllWordsAtEnd()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0);

                // The counter advances only after a release. Reaching the count ends the word
                // clicks; otherwise the timer restarts and the next press waits for a later call.
                if (_automation.State < test_clickableRectangles.Count)
                {
                    _automation.State += 1;
                    _logger.Info("     ##########  Clicked on Review Words #-(" + _automation.State + ")  #########");

                    if (_automation.State == test_clickableRectangles.Count)
                    {
                        return true;
                    }
                    else
                    {
                        _startTime = _dateTime.Now;
                        return false;
                    }
                }


            }
            // Words wait more than 1000 ms between presses, longer than the card delay.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
            {
                // _automation.State indexes the rectangle, so it must start at 0, which End_State
                // interaction 0 sets.
                _automation.Controller.ClickOnSprite(test_clickableRectangles[_automation.State]);
            }

            return false;
        }


        #endregion

        /// <summary>
        /// Builds the expected flow as "state.0" strings, each added with false. It reads DataSet
        /// and TestMode during construction, so both must already hold their values then.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(String.Format("{0}.0", 1), false);
            // DataSet 1 also expects states 2 and 9.
            if (DataSet == 1)
            {
                _automation.Flow.Add(String.Format("{0}.0", 2), false);
                _automation.Flow.Add(String.Format("{0}.0", 9), false);
            }
            _automation.Flow.Add(String.Format("{0}.0", 3), false);
            _automation.Flow.Add(String.Format("{0}.0", 4), false);
            _automation.Flow.Add(String.Format("{0}.0", 5), false);

            // State 6 is expected only in Flow_1x and Dev_Flow; SingleRound and Family_v1 use only
            // FlipCorrectCards and so expect no Incorrect state.
            if (_automation.TestMode == TestModes.Flow_1x || _automation.TestMode == TestModes.Dev_Flow)
            {
                _automation.Flow.Add(String.Format("{0}.0", 6), false);
            }
            _automation.Flow.Add(String.Format("{0}.0", 7), false);
            _automation.Flow.Add(String.Format("{0}.0", 8), false);
            // States 10 and 11 are both listed, so the run is expected to pass through both end
            // states.
            _automation.Flow.Add(String.Format("{0}.0", 10), false);
            _automation.Flow.Add(String.Format("{0}.0", 11), false);
        }
    }
}
