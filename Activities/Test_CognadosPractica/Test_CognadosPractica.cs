/*
 * Drives the Spanish cognates practice activity automatically as a test, by subclassing the
 * activity and hiding each of its state methods with a version that first runs the activity's own
 * logic and then simulates user input for the current interaction. Progress across ticks lives in
 * private fields (flipped-card index, chosen card, expected answer) and in the shared counter
 * _automation.State, which the drag and word-click helpers advance one step per call. Wrong cards
 * are picked on purpose in non-Demo/Register runs, and the Incorrect and Correct states check that
 * the activity reacted as the script expected. At the end every review word is clicked, the
 * visited flow is verified, and the pass/fail result is posted.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.CognadosPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
namespace Imagine.Activities.Test_CognadosPractica
{
    /// <summary>
    /// The test runs under five modes; Demo, Practice and Review also name Spanish as the language.
    /// </summary>
    [AutomationMode(TestModes.Demo, QuaviTix.Language.Espanol, true)]
    [AutomationMode(TestModes.Practice, QuaviTix.Language.Espanol, true)]
    [AutomationMode(TestModes.Register, true)]
    [AutomationMode(TestModes.Scored, true)]
    [AutomationMode(TestModes.Review, QuaviTix.Language.Espanol, true)]
    [AutomationActivityTest]
    public class Test_CognadosPractica : CognadosPractica.CognadosPractica
    {
        /// <summary>
        /// Index into test_optionCardsBack of the next card to flip; it rises only after FlipCard
        /// reports a finished click, and is reset to 0 in the Correct and SecondIncorrect states
        /// for the next question.
        /// </summary>
        private int _flippedCardIndex;
        /// <summary>
        /// Index into test_optionCards of the card the drag helper moves; it is chosen in the flip,
        /// incorrect and second-incorrect states before any drag starts.
        /// </summary>
        private int _selectedCardToDrag;
        /// <summary>
        /// Starts at -1 and is overwritten with StateManager.Interaction at the top of every state
        /// method.
        /// </summary>
        private int _currentInteraction = -1;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Accumulated test verdict: cleared by any expectation mismatch, then passed through
        /// VerifyFlowAtEnd and finally posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set whenever a card is chosen: true for the correct card, false for a wrong one; the
        /// Incorrect and Correct states compare it against the state the activity actually entered.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Becomes true only after the four-step end sequence finishes; from then on each end-state
        /// tick hands control back through AutomationLetsGo.
        /// </summary>
        private bool _posted;
        private bool _clickedOnAllWordsAtEnd;
        /// <summary>
        /// Step counter for the end sequence, 0 verify, 1 log, 2 post, 3 mark posted, so each step
        /// runs on its own tick.
        /// </summary>
        private int _endStateCount = 0;
        /// <summary>
        /// Receives the automation script at the splash screen's first interaction when the
        /// TestType check there allows it.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Baseline for the one-second waits between end-sequence steps and between review-word
        /// clicks.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Current pointer position during a drag; WalkToPoint takes it by ref and moves it toward
        /// _endingPoint on each call.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        /// <summary>
        /// The automation object receives this instance before the detector and clock fields are
        /// set, and the expected flow is filled in last.
        /// </summary>
        public Test_CognadosPractica(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            // Starts the clock here so the first review-word click waits at least one second after
            // construction or after the last reset.
            _startTime = _dateTime.Now;
            SetFlow();
        }

        /// <summary>
        /// Goes to next state of the Activity.
        /// </summary>
        [State(1)]
        public new void ASplashScreen_State()
        {
            // Every state method opens with this check: when the automation asks to end, the
            // activity moves on and neither the product logic nor the script runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;

            }

            // Nested try blocks: the inner one catches exceptions from the product's own state so
            // the scripted switch still runs, the outer one catches errors in the script itself;
            // both fail the test and ask it to end.
            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.SplashScreen_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is kept only when bit value 2 of TestType is clear.
                        if (_automation.Script != null && ((int)_automation.TestType & 2) != 2)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message,_automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// First question: once interaction 10 is reached, flips one card back per completed click
        /// until all backs are turned.
        /// </summary>
        [State(2)]
        public new void FirstQuestion_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.FirstQuestion_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 10:
                        // Short-circuit keeps FlipCard from indexing past the last card; the index
                        // grows only on the tick that FlipCard releases the button.
                        if (_flippedCardIndex < test_optionCardsBack.Count && FlipCard())
                        {
                            _flippedCardIndex++;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Additional questions behave like the first question, but the flipping happens at
        /// interaction 9.
        /// </summary>
        [State(3)]
        public new void AdditionalQuestions_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.AdditionalQuestions_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Same flip loop as the first question; _flippedCardIndex must have been reset
                    // to 0 by the Correct or SecondIncorrect state beforehand.
                    case 9:
                        if (_flippedCardIndex < test_optionCardsBack.Count && FlipCard())
                        {
                            _flippedCardIndex++;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        /// <summary>
        /// Goes to next state of the Activity. This state is if an incorrect answer was selected
        /// </summary>
        [State(4)]
        public new void FirstIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.FirstIncorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {
                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching this state when the correct card was chosen means the activity
                        // judged the drop wrongly, so the verdict fails but the test keeps going.
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestionNum));
                            _passed = false;
                        }
                        break;
                    case 5:
                        // In Review mode the second attempt goes straight to the correct card;
                        // otherwise a second, different wrong card is sought.
                        if (_automation.TestMode == TestModes.Review)
                        {
                            _selectedCardToDrag = test_correctOptionIndex;
                            _correctAnswerExpected = true;
                        }
                        else
                        {
                            // Takes the first index that is neither the correct card nor the card
                            // just dropped. Example: correct is 1 and card 0 was dropped, so 0 and
                            // 1 are skipped and card 2 is chosen. With only two cards no index
                            // qualifies, and both the selection and the expectation stay
                            // unchanged.
                            for (int i = 0; i < test_optionCards.Count; i++)
                            {
                                if (test_correctOptionIndex != i && _selectedCardToDrag != i)
                                {
                                    _selectedCardToDrag = i;
                                    _correctAnswerExpected = false;
                                    // A second wrong drop makes state 5 (SecondIncorrect) part of
                                    // the expected flow, so its key is added once, guarded against
                                    // repeat questions.
                                    if (!_automation.Flow.ContainsKey("5.0"))
                                        _automation.Flow.Add("5.0", false);
                                    break;
                                }
                            }
                        }
                        break;
                    case 6:
                        // Called on every tick of interaction 6; each call advances the drag
                        // helper by at most one phase.
                        ClickAndDragCard(test_optionCards[_selectedCardToDrag]);
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


       /// <summary>
       /// Entered after a second wrong drop; from here the script always finishes the question with
       /// the correct card.
       /// </summary>
       [State(5)]
        public new void SecondIncorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.SecondIncorrect_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Question #({0})", test_currQuestionNum));
                            _passed = false;
                        }
                        // Resets the selection and flip index so the next question starts flipping
                        // from the first card.
                        _selectedCardToDrag = 0;
                        _flippedCardIndex = 0;
                        break;
                    case 5:
                        // After two wrong drops the correct card is chosen, so the Correct state
                        // is expected next.
                        _selectedCardToDrag = test_correctOptionIndex;
                        _correctAnswerExpected = true;
                        break;
                    case 6:
                        ClickAndDragCard(test_optionCards[_selectedCardToDrag]);
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

       /// <summary>
       /// Entered when the activity accepts a drop; it resets flipping for the next question and
       /// checks that a correct answer was expected.
       /// </summary>
       [State(6)]
        public new void Correct_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.Correct_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the flip index so the next question's flip loop starts at the
                        // first card back.
                        _flippedCardIndex = 0;
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when InCorrect answer was expected for Question #({0})", test_currQuestionNum));
                            _passed = false;
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

       /// <summary>
       /// Final state reached through the base End_State; interaction 3 clicks the review words and
       /// then runs the result-posting steps.
       /// </summary>
       [State(7)]
        public new void EndofActivity_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.End_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        // Word clicking must finish first; ClickOnAllWordsAtEnd returns true only
                        // once every clickable rectangle has been clicked and released.
                        if (!_clickedOnAllWordsAtEnd)
                        {
                            _clickedOnAllWordsAtEnd = ClickOnAllWordsAtEnd();
                        }
                        else
                        {
                            if (_posted == false)
                            {
                                // One step per tick: verify the flow (which may clear _passed),
                                // log the result, post it, then set _posted; unlike the card-audio
                                // state there is no delay between steps.
                                switch (_endStateCount)
                                {
                                    case 0:
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        _endStateCount++;
                                        break;
                                    case 1:
                                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                        _endStateCount++;
                                        break;
                                    case 2:
                                        _automation.PostFinalResult(_passed);
                                        _endStateCount++;
                                        break;
                                    case 3:
                                        _posted = true;
                                        break;
                                }
                            }
                            else
                            {
                                // After posting, every later tick hands control back to the
                                // automation so the activity can move on.
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// State 100 covers flipping the remaining cards at interaction 2 and, once all are face
        /// up, choosing and dragging a card.
        /// </summary>
        [State(100)]
        public new void FlipCardState_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.FlipCard_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Flip phase: one card per completed click, the same two-tick handshake as
                        // the question states.
                        if (_flippedCardIndex < test_optionCardsBack.Count)
                        {
                            if (FlipCard())
                            {
                                _flippedCardIndex++;
                            }
                        }
                        else
                        {
                            // Demo and Register always pick the correct card;
                            // Lis_CreateBlind_Taboo picks it only when GetAnswer for this question
                            // number is true; every other case picks a wrong card.
                            if (_automation.TestMode == TestModes.Demo || _automation.TestMode == TestModes.Register ||
                                (_automation.TestMode == TestModes.Lis_CreateBlind_Taboo && _automation.GetAnswer(test_currQuestionNum.ToString())))
                            {
                                _selectedCardToDrag = test_correctOptionIndex;
                                _correctAnswerExpected = true;
                            }
                            else
                            {
                                // A wrong first pick makes state 4 (FirstIncorrect) expected, so
                                // its key is added once, guarded against later questions.
                                if (!_automation.Flow.ContainsKey("4.0"))
                                    _automation.Flow.Add("4.0", false);
                                // Wrong pick is card 0, or card 1 when 0 is correct. Example:
                                // correct index 0 gives card 1, correct index 2 gives card 0.
                                if (test_correctOptionIndex == 0)
                                    _selectedCardToDrag = 1;
                                else
                                    _selectedCardToDrag = 0;
                                _correctAnswerExpected = false;
                            }
                            // This branch runs again on every tick once all cards are flipped; the
                            // choice comes out the same each time, and the drag advances one phase
                            // per call.
                            ClickAndDragCard(test_optionCards[_selectedCardToDrag]);
                        }
                        break;

                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        [State(101)]
        public new void StartBlinkingState_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.StartBlinking_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // Continues or starts the drag of the card chosen earlier, using the same
                        // phased helper.
                        ClickAndDragCard(test_optionCards[_selectedCardToDrag]);
                        break;
                }

            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// State 102 runs the same word clicking and result posting as the end state, but with
        /// one-second gaps between steps.
        /// </summary>
        [State(102)]
        public new void PlayEndCardAudio_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                //Execute the normal flow of the Product
                try
                {
                    base.PlayCardAudio_State();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction,
                                   ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                //For each Interaction exercise the automation functinaliy required
                switch (_currentInteraction)
                {

                    //If flow is additional to the original one then Verify Flow is not required
                    //Or -> Verify Flow  
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        if (!_clickedOnAllWordsAtEnd)
                        {
                            _clickedOnAllWordsAtEnd = ClickOnAllWordsAtEnd();
                        }
                        else
                        {
                            if (_posted == false)
                            {
                                // Each end step waits until more than 1000 ms have passed since
                                // the last step, then restarts the clock, so the four steps are at
                                // least a second apart.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
                                {
                                    switch (_endStateCount)
                                    {
                                        case 0:
                                            _passed = _automation.VerifyFlowAtEnd(_passed);
                                            _startTime = _dateTime.Now;
                                            _endStateCount++;
                                            break;
                                        case 1:
                                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                                            _startTime = _dateTime.Now;
                                            _endStateCount++;
                                            break;
                                        case 2:
                                            _automation.PostFinalResult(_passed);
                                            _startTime = _dateTime.Now;
                                            _endStateCount++;
                                            break;
                                        case 3:
                                            _startTime = _dateTime.Now;
                                            _posted = true;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                _automation.AutomationLetsGo(this);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Two-tick click on the back of the card at _flippedCardIndex: when no click is in
        /// progress it presses on the sprite and returns false; on a later tick with the click in
        /// progress it releases the left button and returns true, telling the caller to move to the
        /// next card.
        /// </summary>
        private bool FlipCard()
        {

            if (_automation.Controller.IsProcessingClick == false)
            {
                _automation.Controller.ClickOnSprite((ISprite)test_optionCardsBack[_flippedCardIndex], true);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Four-phase drag kept in the shared _automation.State: 0 presses on the card, 1 walks the
        /// pointer to the card's own location and releases, 2 presses again, 3 walks to the centre
        /// of the missing-card slot and releases, then resets State to 0. It always returns false,
        /// so callers just call it each tick.
        /// </summary>
        private bool ClickAndDragCard(IGraphic SelectedCard)
        {
            // Step size handed to WalkToPoint on each call.
            float dragSpeed = 10;
            switch (_automation.State)
            {
                case 0:
                    // The start point is the position the controller clicked; the first target is
                    // the card's location, so phase 1 ends with a release on the card itself.
                    _startingPoint = _automation.Controller.ClickOnSprite((ISprite)SelectedCard, true);
                    _endingPoint = SelectedCard.Location;
                    _automation.State++;
                    break;
                case 1:
                    // Movement only advances while the click is still being processed; until then
                    // the call does nothing and the phase stays the same.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, dragSpeed, true) == true)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _automation.State++;
                        }
                    }
                    break;
                case 2:
                    _startingPoint = _automation.Controller.ClickOnSprite((ISprite)SelectedCard, true);
                    // Second target is the slot's centre: location plus half its size. Example:
                    // slot at (100, 200), 80 wide and 120 high, gives (140, 260).
                    _endingPoint = test_missingCardHi.Location;
                    _endingPoint.X += ((ISprite)test_missingCardHi).Width * 0.5;
                    _endingPoint.Y += ((ISprite)test_missingCardHi).Height * 0.5;
                    _automation.State++;
                    break;
                case 3:
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, dragSpeed, true) == true)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // Returning State to 0 makes the next drag, and the word-click counter
                            // that shares this field, start from the beginning.
                            _automation.State = 0;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Clicks each of test_clickableRectangles in turn, using _automation.State as the index of
        /// the next word. A press is made only after more than a second since _startTime, and the
        /// release on a later tick advances the index. Returns true on the release of the last
        /// word. Example with three words: clicks on 0, 1, 2, and the third release sets State to 3
        /// and returns true.
        /// </summary>
        private bool ClickOnAllWordsAtEnd()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                // The release and increment happen only while the index is below the word count.
                if (_automation.State < test_clickableRectangles.Count)
                {
                    _automation.State = _automation.State + 1;
                    _logger.Info("     ##########  Clicked on Review Words #-(" + _automation.State + ")  #########");
                    // Returns before resetting the clock, so the end steps can start right after
                    // the last word.
                    if (_automation.State == test_clickableRectangles.Count)
                        return true;
                    // Restarts the one-second wait before the next word is pressed.
                    _startTime = _dateTime.Now;

                    return false;
                }
            }

            // Without a click in progress, the next word is pressed only once more than a second
            // has passed since the last release.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > 1000)
            {
                _automation.Controller.ClickOnSprite((ISprite)test_clickableRectangles[_automation.State], true);
            }

            return false;
        }

        /// <summary>
        /// Seeds the expected flow with one key per state number at interaction 0, for the states
        /// every run visits; keys for states 4 and 5 are added later, only when a wrong card is
        /// chosen.
        /// </summary>
        private void SetFlow()
        {

            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("3.0", false);
            _automation.Flow.Add("6.0", false);
            _automation.Flow.Add("7.0", false);
            _automation.Flow.Add("100.0", false);
            _automation.Flow.Add("101.0", false);
            _automation.Flow.Add("102.0", false);
        }
    }
}
