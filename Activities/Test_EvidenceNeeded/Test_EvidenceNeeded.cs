/*
 * Runs automated checks of the EvidenceNeeded activity by subclassing it and wrapping each
 * numbered state method. Most states first let the automation end the run, then call the base
 * state, then act on the interaction number read on entry: they press or release the mouse on
 * buttons and sentences, or check that the activity reached the correct or incorrect feedback
 * state the mode predicts. Evidence mode gives right answers and Stress mode gives wrong ones.
 * setFlow lists the 'state.interaction' entries each mode and dataset should reach. Multi-step
 * clicks are kept as step counters in fields, so each call advances one step, and LetsGoState
 * posts the pass result once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.EvidenceNeeded;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_EvidenceNeeded
{
    // This is an automation test for the EvidenceNeeded activity:

    [AutomationActivityTest]
    [AutomationMode(TestModes.Stress)] // Indicates that this "check" must run for the Stress tests.
    [AutomationMode(TestModes.Evidence)] // Indicates that this "check" must run for the Evidence tests.
    public class Test_EvidenceNeeded : Imagine.Activities.EvidenceNeeded.EvidenceNeeded
    {
        /// <summary>
        /// Set in the constructor and used by every state. Its Controller makes all the mouse
        /// presses and releases, and its State field is also the step counter of
        /// clickOnTheSentence.
        /// </summary>
        protected readonly IAutomation _automation;   // The core of this automation test.
        /// <summary>
        /// Its IsGUIMode flag picks the vertical offset of every computed click point: a fixed 11
        /// in GUI mode, and a counter-driven or small fixed offset otherwise.
        /// </summary>
        private readonly IAutomationDetector _automationDetector; // Autodetects to see if the automation is in GUI or Command Line mode.
        /// <summary>
        /// Taken from the activity dependencies. It receives the debug traces, the 'AUTOMATION TEST
        /// FAILED' errors and the final result line.
        /// </summary>
        private ILogger _logger;

        // Variables:
        private QuaviTix.Point _endPoint;
        private string paragraphTxt;
        /// <summary>
        /// Result of ArticleContainsEvidence, refreshed on each article_evidence_noevidence call.
        /// It decides which of the two evidence buttons gets pressed in each mode.
        /// </summary>
        private bool _evidence_y_or_n;
        /// <summary>
        /// Result of SectionContainsEvidence(0), refreshed on each section_evidence_question call.
        /// When it is true, the no-evidence release in step 2 switches the prediction back to
        /// correct feedback.
        /// </summary>
        private bool sectionEvidence;
        /// <summary>
        /// Set by identifySentences. It is cleared in section_evidence_question step 2 for a
        /// section without evidence, and while it is false the find and section states classify
        /// sentences instead of clicking.
        /// </summary>
        private bool _sentenceIdentified;
        /// <summary>
        /// Latches the first-call decision in section_evidence_question, so the starting step is
        /// chosen from sectionEvidence only once per run.
        /// </summary>
        private bool _runThisOnce;
        /// <summary>
        /// Becomes true once the hint button has been released in IncorrectTypeState; from then on
        /// that state hands each call to fact_quote_statistic.
        /// </summary>
        private bool _clicked_fact_quote_statistic;
        /// <summary>
        /// Set by the Stress branch of fact_quote_statistic and cleared when its two wrong type
        /// picks are done. While it is set, HintButtonState routes to fact_quote_statistic instead
        /// of section_evidence_question.
        /// </summary>
        private bool _dontRunSectionEvidenceMethod;
        /// <summary>
        /// Raised when a Stress type-pick cycle resets, so that HintButtonState runs
        /// identifySentences once before the section steps resume.
        /// </summary>
        private bool _reRunIdenfitySentencesAgain;
        /// <summary>
        /// Marks a section whose first SectionContainsEvidence check was false. Its no-evidence
        /// release in step 2 then returns to sentence choosing and clears _sentenceIdentified.
        /// </summary>
        private bool _nothingInTheParagraph;


        /// <summary>
        /// Stress mode target chosen in clickOnMainPoint: the first non-null choice whose text
        /// differs from the main point. If no choice qualifies, it keeps its earlier value.
        /// </summary>
        private string _correct_sentence_to_click;
        /// <summary>
        /// Set in step 0 of clickOnTheSentence to the first unclicked wrong sentence; step 1 turns
        /// it into a screen point.
        /// </summary>
        private string _incorrect_sentence_to_click;
        /// <summary>
        /// Choices found in Test_allEvidence, filled by identifySentences with the value false.
        /// section_evidence_question uses the last key it enumerates as the correct sentence to
        /// click.
        /// </summary>
        private Dictionary<string, bool> _correct_sentence_inSection = new Dictionary<string, bool>();
        /// <summary>
        /// Choices absent from Test_allEvidence. False means the sentence hasn't been clicked yet,
        /// and clickOnTheSentence or section_evidence_question step 4 sets it to true, so
        /// ContainsValue(false) tells whether any wrong sentence is left.
        /// </summary>
        private Dictionary<string, bool> _incorrect_sentence = new Dictionary<string, bool>();
        /// <summary>
        /// The three type buttons registered in TypeOfEvidenceState. True marks a button already
        /// pressed as a wrong pick in Stress mode; the whole map is cleared after two picks.
        /// </summary>
        private Dictionary<IGraphic, bool> _Fact_Quote_Statistic_Buttons = new Dictionary<IGraphic, bool>();
        /// <summary>
        /// Type name, the ToString of an EvidenceType, compared with "Statistic", "Quote" and
        /// "Fact" to choose a button. It keeps its last value when no lookup matches.
        /// </summary>
        private string _evidenceTypeForSentence;
        /// <summary>
        /// Sentence picked in section_evidence_question step 1; step 4 checks it against the
        /// wrong-sentence map. In non-GUI mode a correct sentence is stored with its leading
        /// characters trimmed, so it may not match any key.
        /// </summary>
        private string _sentence_to_use;
        /// <summary>
        /// Button pressed by article_evidence_noevidence and by section_evidence_question step 2.
        /// The press and the release happen on separate calls, so the choice must persist between
        /// them.
        /// </summary>
        private IGraphic _clickEvidenceBtn;
        /// <summary>
        /// Current choice list read from Test_selText. The Stress branch of fact_quote_statistic
        /// consumes it from the first non-null entry, removing one entry per release.
        /// </summary>
        private List<string> _sentences = new List<string>();
        /// <summary>
        /// Filled from Test_allEvidence at CorrectHasEvidenceState interaction 3. Evidence mode
        /// aims clickOnTheSentence at its first non-null entry, and fact_quote_statistic removes
        /// that entry after each type release.
        /// </summary>
        private List<string> _allCorrectEvidenceList = new List<string>();
        private List<string> _allInCorrectEvidenceList = new List<string>();
        /// <summary>
        /// Reads and writes the automation's EndTest flag and holds no value of its own.
        /// </summary>
        private bool _letsGo   // Are we done and time to leave?
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }
        /// <summary>
        /// Prediction of which feedback the activity should show next. Correct-feedback states log
        /// a failure when it is false, and incorrect-feedback states when it is true; each click
        /// helper sets it to match the answer it is about to give.
        /// </summary>
        private bool _correctAnswerExpected = true;
        /// <summary>
        /// Interaction number captured at the top of each state before the base state runs; it is
        /// -1 until the first state call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Character offset added to a sentence's index before it is turned into a screen location.
        /// It starts at 1 and grows by one after each miss, and HasEvidenceState resets it to 1.
        /// Example: a sentence at index 40 with the counter at 3 aims at character 43.
        /// </summary>
        private int _counterForParagraphLength = 1;
        /// <summary>
        /// Overall verdict. Any expectation mismatch clears it, and in LetsGoState it is replaced
        /// by what VerifyFlowAtEnd returns for it before being posted.
        /// </summary>
        private bool _passed = true;
        private int _moveEndPointCounter;  //Keeps moving down using the _endPoint
        /// <summary>
        /// Step of section_evidence_question: 0 hint button, 1 choose sentence, 2 evidence button,
        /// 3 press sentence, 4 check button, 5 reclassify sentences.
        /// </summary>
        private int _switchCounter;
        /// <summary>
        /// Step of evidence_noEvidence_toClose. Step 0 presses the button matching
        /// Test_noEvidenceClicked, and step 1 keeps pressing whichever evidence button is
        /// clickable.
        /// </summary>
        private int _ev_noEV_toclose;
        /// <summary>
        /// Count of wrong type releases in Stress mode. When it reaches 2, the next call resets the
        /// type-pick cycle instead of pressing.
        /// </summary>
        private int _evidenceTypeSelectionCounter;
        /// <summary>
        /// Gates all debug logging, and in IntroState it also turns on Verbose, the grid and the
        /// mouse indicator.
        /// </summary>
        private bool printDebug;
        /// <summary>
        /// Makes PostFinalResult run once; later LetsGoState calls at interaction 2 only ask the
        /// automation to exit.
        /// </summary>
        private bool posted;
        /// <summary>
        /// The automation's script dictionary, stored in IntroState when a script exists and the
        /// run isn't a Sequence test.
        /// </summary>
        private Dictionary<string, object> listScriptString;

        /// <summary>
        /// Time of the most recent press on a computed point or of the last identifySentences run.
        /// After construction it comes from the injected clock.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Threshold in milliseconds for the time elapsed since _startTime; a held press on a
        /// sentence or on the main point is released only after it.
        /// </summary>
        private int waitTimeBeforeAction = 2000; //2000 ms is a 2 seconds default.

        /// <summary>
        /// Wires the automation to this activity instance, resets the automation's step field and
        /// builds the expected flow.
        /// </summary>
        public Test_EvidenceNeeded(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector,
                                    IDateTime dateTime, ISelectableTextFactory selText)
            : base(dependencies, selText)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            // SetupAutomation receives this instance before any state runs, so the automation's
            // Controller and Flow are usable in setFlow and the states.
            _automation.SetupAutomation(this);
            // State is the step counter of clickOnTheSentence, which must begin at its step 0.
            _automation.State = 0;
            _dateTime = dateTime;
            // Replaces the field initializer's DateTime.Now with the injected clock, so all timing
            // reads the same clock.
            _started = _dateTime.Now;
            // setFlow reads DataSet and TestMode, so it runs last, after the automation is set up.
            setFlow();
        }
        /// <summary>
        /// Reference time for the release delay in clickOnMainPoint and clickOnTheSentence,
        /// compared with waitTimeBeforeAction.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        // -----------------------------------------------------------------------
        //State Methods:
        // -----------------------------------------------------------------------

        [State(1)]
        public void IntroState()
        {
            // Most states open this way: if the automation says the activity should end, LetsGo
            // runs and the state does nothing more on this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base state runs, so the switch below acts on the interaction
                // the state had on entry, even if the base call moves it on.
                _currentInteraction = StateManager.Interaction;

                // Errors from the base state are logged as activity errors and don't stop the
                // automation step below. Errors in the automation code fall to the outer catch and
                // are logged as automation errors.
                try { base.IntroState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        // VerifyFlow gets the state with interaction 0, the same pair written as
                        // 'n.0' in the Flow list built by setFlow.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            // GUI debugger, set verbose to false to print via the console.
                            _automation.Verbose = true;
                            _automation.Controller.CreateGrid(this);
                            _automation.Controller.CreateMouseIndicator(this);
                        }

                        // The script is kept only when one exists and TestType lacks the Sequence
                        // flag; the bitwise AND isolates that one flag from any others set.
                        if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                        }

                        // In Script mode the count and mode are logged only in debug runs with
                        // more than one script entry. Other modes only log a debug warning.
                        if (_automation.TestMode == TestModes.Script)
                        {
                            if (listScriptString.Count > 1 && printDebug)
                            {
                                _logger.Warning("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                                _logger.Info("@@@@ DEBUG @@@@ - testMode = (" + _automation.TestMode + ")");
                            }
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Warning("**** DEBUG **** listScriptString = null");
                            }
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        /// <summary>
        /// Article reading: only interaction 5 acts, pressing or releasing the check button, which
        /// needs two calls for a full click.
        /// </summary>
        [State(2)]
        public void ReadArticleState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.ReadArticleState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 3 only traces the state and interaction in debug runs.
                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                    // clickOnRdyButton alternates press and release across calls and resets the
                    // vertical search counter on release.
                    case 5:
                        clickOnRdyButton();
                        break;
                    case 4:
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Main point selection: at interaction 2 the text is clicked until the check button
        /// enables, then check is pressed and released.
        /// </summary>
        [State(3)]
        public void MainPointState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.MainPointState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                            }

                            // A grayed check button means no main point is selected yet, so the
                            // text keeps being clicked. Once the button is enabled, the check
                            // press and release follow.
                            if (Test_checkBtn.IsGrayed)
                            {
                                clickOnMainPoint();
                            }
                            else
                            {
                                clickOnRdyButton();
                            }
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// No automation action here: only the base state runs, handed to EmptyAutomationState
        /// together with the current state and interaction.
        /// </summary>
        [State(4)]
        public void CorrectPointState()
        {
            _automation.EmptyAutomationState(() => base.CorrectPointState(),StateManager.State,StateManager.Interaction);
        }

        /// <summary>
        /// Article-level evidence question: interaction 4 answers it.
        /// </summary>
        [State(5)]
        public void HasEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.HasEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // Presses the evidence or no-evidence button according to mode; one call
                        // makes the press and a later call the release.
                        article_evidence_noevidence();
                        // Both sentence-search counters are reset on every call here, so later
                        // sentence clicks start from their first offsets.
                        _moveEndPointCounter = 0;
                        _counterForParagraphLength = 1;
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(6)]
        public void CorrectNoEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.CorrectNoEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Correct feedback while a wrong answer was predicted fails the run, but
                        // the run continues so the flow can still be checked at the end.
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State ({0}) when Incorrect answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Correct has-evidence feedback: interaction 0 checks the prediction, and interaction 3
        /// takes the evidence list for later sentence and type clicks.
        /// </summary>
        [State(7)]
        public void CorrectHasEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.CorrectHasEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State ({0}) when Incorrect answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        break;
                    case 3:
                        // Gives Evidence mode the full evidence list to walk one sentence at a
                        // time in clickOnTheSentence and fact_quote_statistic.
                        _allCorrectEvidenceList = Test_allEvidence;
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Finding evidence in the text: at interaction 1, each call does one part of classify,
        /// press sentence, then press check.
        /// </summary>
        [State(8)]
        public void FindEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.FindEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                    case 1:
                        // Phases across calls: classify the choices once, then click the sentence
                        // while the check button stays grayed, then press and release check once
                        // it enables.
                        if (!_sentenceIdentified)
                        {
                            identifySentences();
                        }
                        else if (Test_checkBtn.IsGrayed)
                        {
                            clickOnTheSentence();
                        }
                        else
                        {
                            clickOnRdyButton();
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Evidence type choice: interaction 5 registers the type buttons and then hands each call
        /// to fact_quote_statistic.
        /// </summary>
        [State(9)]
        public void TypeOfEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.TypeOfEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // Registers each type button once as not yet pressed. The ContainsKey
                        // checks stop repeated calls from making Dictionary.Add throw on a
                        // duplicate key.
                        if (!_Fact_Quote_Statistic_Buttons.ContainsKey(Test_quoteBtn))
                        {
                            _Fact_Quote_Statistic_Buttons.Add(Test_quoteBtn, false);
                        }
                        if (!_Fact_Quote_Statistic_Buttons.ContainsKey(Test_statBtn))
                        {
                            _Fact_Quote_Statistic_Buttons.Add(Test_statBtn, false);
                        }
                        if (!_Fact_Quote_Statistic_Buttons.ContainsKey(Test_factBtn))
                        {
                            _Fact_Quote_Statistic_Buttons.Add(Test_factBtn, false);
                        }

                        // Evidence mode presses the sentence's true type; Stress mode presses a
                        // wrong one.
                        fact_quote_statistic();
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Correct type feedback: only the prediction check at interaction 0.
        /// </summary>
        [State(10)]
        public void CorrectTypeState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.CorrectTypeState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State ({0}) when Incorrect answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(11)]
        public void IncorrectTypeState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.IncorrectTypeState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Incorrect feedback while a correct answer was predicted fails the run.
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State ({0}) when correct answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        break;
                    case 4:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // First the hint button is pressed, and a later call releases it and sets
                        // the flag. Every call after that advances the type picks through
                        // fact_quote_statistic.
                        if (!_clicked_fact_quote_statistic)
                        {
                            if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                            {
                                if (printDebug)
                                {
                                    _logger.Warning(string.Format("@@@@@@----- State ({0}.{1}) Release the HINT button ------@@@@@@", StateManager.State, StateManager.Interaction));
                                }
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _clicked_fact_quote_statistic = true;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_hintBtn, true, 0, 0, 0, 10, null);
                            }
                        }
                        else
                        {
                            fact_quote_statistic();
                        }
                        // Both sentence maps are emptied on every call at this interaction, so the
                        // next identifySentences call starts from empty maps.
                        _incorrect_sentence.Clear();
                        _correct_sentence_inSection.Clear();
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Forced correct type: only the prediction check, because the Stress type picks set the
        /// prediction to correct before this state.
        /// </summary>
        [State(12)]
        public void ForceCorrectTypeState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.ForceCorrectTypeState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Correct Answer State ({0}) when Incorrect answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Finding another piece of evidence: like FindEvidenceState, but it reuses the sentences
        /// already classified.
        /// </summary>
        [State(13)]
        public void FindAnotherState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.FindAnotherState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                    case 2:
                        // The same click-until-enabled rule as the main point: keep clicking the
                        // sentence while check is grayed, then press and release check.
                        if (Test_checkBtn.IsGrayed)
                        {
                            clickOnTheSentence();
                        }
                        else
                        {
                            clickOnRdyButton();
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("  ########click on sentence(2nd time around)########Test_checkBtn.IsGrayed: ({0})###############################################", Test_checkBtn.IsGrayed));
                            }
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }
        
        /// <summary>
        /// Incorrect evidence feedback: interaction 0 checks the prediction, and interaction 3 only
        /// traces in debug runs.
        /// </summary>
        [State(14)]
        public void IncorrectEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.IncorrectEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_correctAnswerExpected)
                        {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - In Incorrect Answer State ({0}) when correct answer was expected.", StateManager.State));
                            _passed = false;
                        }
                        break;
                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Section evidence question: interaction 3 drives section_evidence_question once sentences
        /// are classified.
        /// </summary>
        [State(15)]
        public void SectionHasEvidenceState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.SectionHasEvidenceState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // The section steps need classified sentences, so a call without them only
                        // runs identifySentences; later calls walk section_evidence_question one
                        // step each.
                        if (_sentenceIdentified)
                        {
                            section_evidence_question();
                        }
                        else
                        {
                            identifySentences();
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Correct section feedback needs no automation action; the base state runs through
        /// EmptyAutomationState.
        /// </summary>
        [State(16)]
        public void CorrectSectionState()
        {
            _automation.EmptyAutomationState(()=>base.CorrectSectionState(),StateManager.State,StateManager.Interaction);
        }

        [State(17)]
        public void IncorrectSectionState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.IncorrectSectionState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        // After an incorrect section answer, the same section step machine
                        // continues from its current step, classifying first if needed.
                        if (_sentenceIdentified)
                        {
                            section_evidence_question();
                        }
                        else
                        {
                            identifySentences();
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Article approval: interaction 6 presses the evidence buttons through
        /// evidence_noEvidence_toClose.
        /// </summary>
        [State(18)]
        public void ApprovArticleState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.ApprovArticleState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 6:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // One half-click per call; the step counter stays at 1 after the first
                        // release, so later calls keep pressing evidence buttons.
                        evidence_noEvidence_toClose();
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Correct approval feedback: the base state only, through EmptyAutomationState.
        /// </summary>
        [State(19)]
        public void CorrectApprovalState()
        {
            _automation.EmptyAutomationState(() => base.CorrectApprovalState(),StateManager.State,StateManager.Interaction);
        }
        
        [State(20)]
        public void IncorrectApprovalState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.IncorrectApprovalState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // Incorrect approval continues the same button sequence used in
                        // ApprovArticleState, keeping its step counter.
                        evidence_noEvidence_toClose();
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Hint button state: interaction 2 continues whichever of the section or type-pick
        /// sequences is active.
        /// </summary>
        [State(21)]
        public void HintButtonState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.HintButtonState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }
                        // After a finished Stress type cycle, sentences are classified once more
                        // before the section steps resume.
                        if (_reRunIdenfitySentencesAgain)
                        {
                            identifySentences();
                            _reRunIdenfitySentencesAgain = false;
                        }
                        // _dontRunSectionEvidenceMethod chooses between the section step machine
                        // and the Stress type picks.
                        if (!_dontRunSectionEvidenceMethod)
                        {
                            section_evidence_question();
                        }
                        else
                        {
                            fact_quote_statistic();
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        [State(22)]
        public void OutroState()
        {
            // Outro needs no automation action; the base state runs through EmptyAutomationState.
            _automation.EmptyAutomationState(() => base.OutroState(),StateManager.State,StateManager.Interaction);
        }
        
        [State(23)]
        public void StampState()
        {
            // Stamp needs no automation action; the base state runs through EmptyAutomationState.
            _automation.EmptyAutomationState(() => base.StampState(),StateManager.State,StateManager.Interaction);
        }

        /// <summary>
        /// Final state: interaction 2 posts the verdict on the first call and asks the automation
        /// to exit on later calls.
        /// </summary>
        [State(24)]
        public void LetsGoState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.LetsGoState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% State ({0}.{1}) %%%%%%%%%%%%%%%%%%%%", StateManager.State, StateManager.Interaction));
                        }

                        // The first call folds the end-of-run flow check into the verdict, logs it
                        // with the dataset and mode, and posts it. The posted flag stops a second
                        // post.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;
                            _logger.Info(@"Automation LetsGo");
                            if (printDebug)
                            {
                                _logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", StateManager.State, StateManager.Interaction));
                            }
                            // print the final results:
                            _logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", _passed, this.DataSet, ((_automation.TestMode).ToString())));
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Later calls ask the automation to leave the activity.
                            _automation.AutomationLetsGo(this); // just to make sure the automation exits
                        }
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Reward screen: at interaction 43 the automation is asked to leave the activity.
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

                try { base.RewardScreenState(); }
                catch (Exception e) { _automation.LogActivityError(e, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e) { _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction); }
        }

        //-------------------------------------------------------------------------------------------
        //Methods:
        //-------------------------------------------------------------------------------------------

        private void setFlow()
        {
            // Builds the 'state.0' entries the run should reach. Every run shares states 1 to 5,
            // 23 and 24. Evidence mode adds 7, 8, 9, 10, 13, 19 and 22, or only 6 for datasets 3,
            // 8 and 10. Example: Evidence with DataSet 3 gives 1, 2, 3, 4, 5, 23, 24, 6.
            _logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({0}), Mode: ({1}) <<<<<<<<<<<<<<<<<<<<<<<<<<", this.DataSet, _automation.TestMode));
            _automation.Flow.Add("1.0");
            _automation.Flow.Add("2.0");
            _automation.Flow.Add("3.0");
            _automation.Flow.Add("4.0");
            _automation.Flow.Add("5.0");
            _automation.Flow.Add("23.0");
            _automation.Flow.Add("24.0");
            if (_automation.TestMode == TestModes.Evidence)
            {
                if (DataSet != 3 && DataSet != 8 && DataSet != 10)
                {
                    _automation.Flow.Add("7.0");
                    _automation.Flow.Add("8.0");
                    _automation.Flow.Add("9.0");
                    _automation.Flow.Add("10.0");
                    _automation.Flow.Add("13.0");
                    _automation.Flow.Add("19.0");
                    _automation.Flow.Add("22.0");
                }
                if (DataSet == 3 || DataSet == 8 || DataSet == 10)
                {
                    _automation.Flow.Add("6.0");
                }
            }
            // Stress mode adds the wrong-answer path. Example: DataSet 5 gets 11, 12, 9 and 22 but
            // no 20, then 14 to 19 and 21; DataSet 3 gets 20, 14 to 19 and 21, but none of 11, 12,
            // 9 or 22.
            if (_automation.TestMode == TestModes.Stress)
            {
                if (DataSet != 3 && DataSet != 8 && DataSet != 10)  // 3/8/10 all have a base evidence of "None"
                {
                    _automation.Flow.Add("11.0");  // IncorrectTypeState
                    _automation.Flow.Add("12.0");  // ForceCorrectTypeState
                }
                if (DataSet != 11 && DataSet != 5) // HTML5 has all evidence layered and has no IncorrectApproval
                {
                     _automation.Flow.Add("20.0"); // IncorrectApprovalState
                }
                if (DataSet != 3 && DataSet != 8 && DataSet != 10) // 3/8/10 all have a base evidence of "None"
                {
                    _automation.Flow.Add("9.0");  // TypeOfEvidenceState
                    _automation.Flow.Add("22.0");  // OutroState
                }
                 _automation.Flow.Add("14.0"); //Incorrect Evidence State
                 _automation.Flow.Add("15.0"); //SectionHasEvidentState
                 _automation.Flow.Add("16.0"); //CorrectSectionState
                 _automation.Flow.Add("17.0"); //IncorrectSectionState
                 _automation.Flow.Add("18.0"); //ApprovalArticle
                 _automation.Flow.Add("19.0"); //CorrectApprovalState
                 _automation.Flow.Add("21.0"); //HintButtonState
            }
        }
        private void clickOnRdyButton()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% clickOnRdyButton %%%%%%%%%%%%%%%%%%%%"));
                _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
            }
            // One call is half a click on Test_checkBtn: a held button is released, otherwise a
            // new press is made. The release also sets _moveEndPointCounter to 0, so the next
            // sentence search starts at its base vertical offset.
            if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
            {
                if (printDebug)
                {
                    _logger.Warning(string.Format("@@@@@@----- (clickOnCheckButton) Release the mouse button ------@@@@@@"));
                }
                _automation.Controller.ReleaseMouseButton(0, true);
                _moveEndPointCounter = 0;
            }
            else
            {
                _automation.Controller.ClickOnSprite(Test_checkBtn, true, 0, 0, 0, 10, null);
            }
        }
        private void clickOnMainPoint()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% clickOnMainPoint %%%%%%%%%%%%%%%%%%%%"));
                _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
            }

            // Evidence mode aims at the main point: its index in the text plus 1, converted to a
            // location inside the text object and shifted by the text sprite's location. If
            // IndexOf finds nothing, it returns -1 and the target becomes position 0. A correct
            // answer is predicted.
            if (_automation.TestMode == TestModes.Evidence)
            {
                Point startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(Test_data.MainPoint) + 1) + Test_selText.Location;
                _correctAnswerExpected = true;
                if (_automationDetector.IsGUIMode)
                {
                    // GUI mode puts the point 11 below the character's location; other modes drop
                    // it by _moveEndPointCounter.
                    _endPoint = new Point(startPosition.X, startPosition.Y + 11);
                }
                else
                {
                    _endPoint = new Point(startPosition.X, startPosition.Y + _moveEndPointCounter);
                }

            }
            if (_automation.TestMode == TestModes.Stress)
            {
                // Stress mode clicks some other sentence as the main point, so incorrect feedback
                // is predicted.
                _correctAnswerExpected = false;
                _sentences = Test_selText.GetChoices().ToList();
                // Picks the first non-null choice that differs from the main point and stops
                // there.
                for (int i = 0; i < _sentences.Count; i++)
                {
                    if (_sentences[i] != null && _sentences[i].ToString() != Test_data.MainPoint.ToString())
                    {
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("@@@@@@----- (clickOnMainPoint) Sentence to click on: ({0}) ------@@@@@@", _sentences[i].ToString()));
                        }
                        _correct_sentence_to_click = _sentences[i];
                        break;
                    }
                }
                // The Stress target adds _counterForParagraphLength instead of 1, so each retry
                // aims one character further. Example: a choice at index 120 with the counter at 4
                // aims at character 124.
                Point startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_correct_sentence_to_click) + _counterForParagraphLength) + Test_selText.Location;
                if (_automationDetector.IsGUIMode)
                {
                    _endPoint = new Point(startPosition.X, startPosition.Y + 11);
                }
                else
                {
                    _endPoint = new Point(startPosition.X, startPosition.Y + _moveEndPointCounter);
                }
                if (printDebug)
                {
                    _logger.Warning(string.Format(" %%%%%@@@@@ (clickOnTheSentence) @@@@@%%%%% moveEndPointCounter: ({0}) ", _moveEndPointCounter));
                    _logger.Warning(string.Format(" %%%%%@@@@@ (clickOnTheSentence) @@@@@%%%%% _counterForParagraphLength: ({0}) ", _counterForParagraphLength));
                }
            }


            // Release path: the button is let go only after waitTimeBeforeAction has passed since
            // _startTime, while the horizontal offset grows on every call that finds the button
            // held.
            if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
            {
                if (printDebug)
                {
                    _logger.Warning(string.Format("@@@@@@----- (ClickOnMainPoint) Release the mouse button ------@@@@@@"));
                    _logger.Warning(string.Format("  ********** checkBtn.isGrayed after MainPoint clicked: ({0}) %%%%%%%%%%%%%%%%%%%%", Test_checkBtn.IsGrayed));
                }
                if (((_dateTime.Now - _startTime).TotalMilliseconds) > waitTimeBeforeAction) // if two second has passed
                {
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
                _counterForParagraphLength++;

            }
            else
            {
                // Press path: records the press time and presses at the computed _endPoint.
                _started = _dateTime.Now;
                _automation.Controller.ClickOnPoint(_endPoint, null, 0);
                if (printDebug)
                {
                    _logger.Warning(string.Format("@@@@@@----- (ClickOnMainPoint) %%%% Click on the main point %%%% ------@@@@@@"));
                }
            }
        }

        /// <summary>
        /// This will click on the "Has evidence" or "No evidence" button if the current sentence/point/paragraph 
        /// has evidence or no evidence.  
        /// </summary>
        private void article_evidence_noevidence()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% article_evidence_noevidence %%%%%%%%%%%%%%%%%%%%"));
                _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
            }
            // Evidence mode presses the button matching ArticleContainsEvidence and predicts
            // correct feedback; Stress mode presses the opposite button and predicts incorrect
            // feedback.
            _evidence_y_or_n = this.ArticleContainsEvidence();

            if (_automation.TestMode == TestModes.Evidence)
            {
                _correctAnswerExpected = true;
                if (_evidence_y_or_n)
                {
                    _clickEvidenceBtn = Test_evBtn;
                }
                else
                {
                    _clickEvidenceBtn = Test_noevBtn;
                }
            }
            if (_automation.TestMode == TestModes.Stress)
            {
                _correctAnswerExpected = false;
                if (_evidence_y_or_n)
                {
                    _clickEvidenceBtn = Test_noevBtn;
                }
                else
                {
                    _clickEvidenceBtn = Test_evBtn;
                }
            }

            // Press and release are split across calls: a held button is released, otherwise the
            // chosen button is pressed.
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                if (printDebug)
                {
                    _logger.Warning(string.Format("@@@@@@----- (article_evidence_noevidence) Release the mouse button ------@@@@@@"));
                }
                _automation.Controller.ReleaseMouseButton(0, true);
            }
            else
            {
                _automation.Controller.ClickOnSprite(_clickEvidenceBtn, true, 0, 0, 0, 10, null);
            }
        }

        /// <summary>
        /// This question will determind whether the passage has a sentence that is deemed evidence
        /// or if the paragraph doesn't have a single piece of evidence in it.
        /// </summary>
        private void section_evidence_question()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% section_evidence_question, Test mode: ({0}) %%%%%%%%%%%%%%%%%%%%", _automation.TestMode));
            }
            // The section index passed to SectionContainsEvidence is 0 on each call, and
            // startPosition starts at the default point until a step sets it.
            int _positionInArray = 0;
            Point startPosition = new Point();

            sectionEvidence = this.SectionContainsEvidence(_positionInArray);
            // On the first call only, the start step is chosen. A section with evidence goes
            // straight to the no-evidence press with a wrong answer predicted; a section without
            // evidence starts at the hint button.
            if (!_runThisOnce)
            {
                if (sectionEvidence)   // paragraph has evidence
                {
                    _clickEvidenceBtn = Test_noevBtn;
                    _switchCounter = 2;      // click on "no evidence" button
                    _runThisOnce = true;
                    _correctAnswerExpected = false;
                }
                else   // paragraph doesn't have evidence
                {
                    _nothingInTheParagraph = true;
                    _switchCounter = 0;      // click on the hint button
                    _runThisOnce = true;
                }
            }
            // Each call runs one step, and steps with a press finish on the next call with the
            // release before moving on. Example for a section with evidence: 2, 0, 1, 3, 4, then
            // back to 0 for each wrong sentence, until the correct sentence leads from 4 to 5.
            switch (_switchCounter)
            {
                case 0: // click on the hint button
                    {
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("   %%%%%%%<<<<section_evidence_question>>>>%%%%%%%  Switchcounter: ({0}) ", _switchCounter));
                            }
                            if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                            {
                                if (printDebug)
                                {
                                    _logger.Warning(string.Format("@@@@@@ ^^^^^^^ (section_evidence_question) Release the HINT button ^^^^^^^ @@@@@@"));
                                }
                                // The hint release moves on to choosing a sentence.
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _switchCounter = 1;    // move to the next case
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_hintBtn, true, 0, 0, 0, 10, null);
                            }
                        }
                        break;
                    }
                case 1: // identifying the sentence with evidence within the hintbox
                    {
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("@@@@@@ ^_^_^_^_^_^_^_^_ (section_evidence_question) Case 1\t _^_^_^_^_^_^_^_ @@@@@@"));
                            _logger.Warning(string.Format(" %%%%%@@@@@ (clickOnTheSentence) @@@@@%%%%% moveEndPointCounter: ({0}) ", _moveEndPointCounter));
                            _logger.Warning(string.Format(" %%%%%@@@@@ (clickOnTheSentence) @@@@@%%%%% _counterForParagraphLength: ({0}) ", _counterForParagraphLength));
                        }
                        // Wrong sentences come first. While any is unclicked, a wrong answer is
                        // predicted; the loop doesn't stop at the first match, so the target is
                        // the last unclicked entry enumerated.
                        if (_incorrect_sentence.ContainsValue(false))
                        {
                            _correctAnswerExpected = false;
                            foreach (KeyValuePair<string, bool> evidence in _incorrect_sentence)
                            {
                                if (!evidence.Value)
                                {
                                    _sentence_to_use = evidence.Key;
                                    _logger.Info(string.Format("          @@--@@@--@@@--@@@--@@@  Wrong sentence to be clicked ({0})\t@@@--@@@--@@@--@@@--@@", _sentence_to_use.ToString()));
                                    if (_automationDetector.IsGUIMode)
                                    {
                                        startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_sentence_to_use) + 1) + Test_selText.Location;
                                    }
                                    else
                                    {
                                        // In non-GUI mode the target adds
                                        // _counterForParagraphLength instead of 1 to the sentence
                                        // index.
                                        startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_sentence_to_use) + _counterForParagraphLength) + Test_selText.Location;
                                        if (printDebug)
                                        {
                                            _logger.Warning(string.Format("           @@@--@@@  X, Y ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Location));
                                            _logger.Warning(string.Format("           @@@--@@@  Height ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Height));
                                            _logger.Warning(string.Format("           @@@--@@@  Width ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Width));
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("\t\t*@@@@@@  (section_evidence_question) _correct_sentence_inSecion.count ({0})\t@@@@@@*", _correct_sentence_inSection.Count));
                            }
                            // With no wrong sentence left, a correct sentence is clicked and
                            // correct feedback is predicted.
                            _correctAnswerExpected = true;
                            if (_correct_sentence_inSection.Count != 0)
                            {
                                // The loop overwrites on each key, so the last key enumerated is
                                // used.
                                foreach (string item in _correct_sentence_inSection.Keys)
                                {
                                    _sentence_to_use = item;
                                    _logger.Info(string.Format("           @@--@@@--@@@--@@@--@@@  Correct sentence to be clicked ({0})\t @@@--@@@--@@@--@@@--@@", _sentence_to_use.ToString()));
                                }

                                if (_automationDetector.IsGUIMode)
                                {
                                    startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_sentence_to_use) + 1) + Test_selText.Location;
                                }
                                else
                                {
                                    // Non-GUI mode drops the first Length/9 characters (integer
                                    // division) before searching, so the target sits that far into
                                    // the sentence. Example: a 45-character sentence loses 5, and
                                    // one shorter than 9 loses none.
                                    int _remove = _sentence_to_use.Length / 9;
                                    _sentence_to_use = _sentence_to_use.Remove(0, _remove);
                                    startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_sentence_to_use) + _counterForParagraphLength) + Test_selText.Location;
                                    if (printDebug)
                                    {
                                        _logger.Warning(string.Format("           @@@--@@@  X, Y ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Location));
                                        _logger.Warning(string.Format("           @@@--@@@  Height ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Height));
                                        _logger.Warning(string.Format("           @@@--@@@  Width ({0})\t @@@--@@@--@@@--@@@--@@", Test_selText.Width));
                                    }
                                }
                            }
                            else
                            {
                                // With no sentence of either kind, the no-evidence button is
                                // pressed next and wrong feedback is predicted.
                                _clickEvidenceBtn = Test_noevBtn;
                                _correctAnswerExpected = false;
                                _switchCounter = 2;
                                // This break leaves the switch at once, skipping the end-point
                                // update and the move to step 3.
                                break;
                            }
                        }
                        // apply the movement number to the _endPoint for the y value:
                        if (_automationDetector.IsGUIMode)
                        {
                            _endPoint = new Point(startPosition.X, startPosition.Y + 11);
                        }
                        else
                        {
                            _endPoint = new Point(startPosition.X, startPosition.Y + 3);
                        }
                        _switchCounter = 3; // go to the next case
                        break;
                    }
                case 2: // click on the no evidence button
                    {
                        // The press uses whatever button _clickEvidenceBtn holds, which step 1 or
                        // the first-call setup may have set.
                        if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("@@@@@@ ^_^_^_^_^_^_^_^_ (section_evidence_question) Release the no evidence button _^_^_^_^_^_^_^_ @@@@@@"));
                            }
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // A section without evidence goes back to choosing a sentence and
                            // clears _sentenceIdentified, so the calling states classify again.
                            // Otherwise the cycle returns to the hint button.
                            if (_nothingInTheParagraph)
                            {
                                _switchCounter = 1; // click on the sentence with evidence
                                _sentenceIdentified = false;
                            }
                            else
                            {
                                _switchCounter = 0; // go to the hint button
                            }
                            // In a section with evidence the no-evidence answer was wrong, so the
                            // next feedback is predicted correct.
                            if (sectionEvidence == true)
                            {
                                _correctAnswerExpected = true;
                            }
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(_clickEvidenceBtn, true, 0, 0, 0, 10, null);
                        }
                        break;
                    }
                case 3: // click on the sentence that has evidence
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("@@@@@@ ----- (section_evidence_question) Release the mouse button (for sentence)------ @@@@@@"));
                            }
                            // The sentence release moves on to the check button.
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _switchCounter = 4; // click on the check button
                        }
                        else
                        {
                            _automation.Controller.ClickOnPoint(_endPoint, null, 0);
                        }
                        break;
                    }
                case 4: // click on the check button 
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("@@@@@@ --&&&&&&& (section_evidence_question) Release the mouse for check &&&&&&&-- @@@@@@"));
                            }
                            _automation.Controller.ReleaseMouseButton(0, true);
                            // A wrong sentence is marked clicked, and the cycle returns to the
                            // hint. Any other sentence leads to step 5, where sentences are
                            // reclassified.
                            if (_incorrect_sentence.ContainsKey(_sentence_to_use))
                            {
                                _incorrect_sentence[_sentence_to_use] = true;
                                _switchCounter = 0;
                            }
                            else
                            {
                                _switchCounter = 5;
                            }

                            // The prediction for the next feedback follows whether wrong sentences
                            // are still unclicked.
                            if (_incorrect_sentence.ContainsValue(false))
                            {
                                _correctAnswerExpected = false;
                            }
                            else
                            {
                                _correctAnswerExpected = true;
                            }
                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(Test_checkBtn, true, 0, 0, 0, 10, null);
                        }
                        break;
                    }
                case 5: // call identify sentences method
                    {
                        // After reclassifying, a section with only wrong sentences restarts at the
                        // hint button; any other result goes to the evidence-button press in step
                        // 2.
                        identifySentences();
                        if (_incorrect_sentence.Count > 0 && _correct_sentence_inSection.Count == 0)
                        {
                            _switchCounter = 0;
                        }
                        else
                        {
                            _switchCounter = 2;
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Identifies sentences as correct/incorrect and places them in two different dictionaries.
        /// </summary>
        private void identifySentences()
        {
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% identifySentences, Test mode: ({0}) %%%%%%%%%%%%%%%%%%%%", _automation.TestMode));
            }
            // Each current choice is sorted by whether Test_allEvidence contains it. Entries
            // already in a map keep their click flag, so repeat calls only add new choices.
            _sentences = Test_selText.GetChoices().ToList();
            foreach (string sentence in _sentences)
            {
                if (!Test_allEvidence.Contains(sentence))
                {
                    if (!_incorrect_sentence.ContainsKey(sentence))
                    {
                        _incorrect_sentence.Add(sentence, false);
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("\t\t+======== _incorrect_sentence added: {0}  ========+  ", sentence));
                        }
                    }
                    else if (!_incorrect_sentence.ContainsKey(sentence))
                    {
                        _incorrect_sentence.Add(sentence, false);
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("\t\t+======== _incorrect_sentence added: {0}  ========+  ", sentence));
                        }
                    }
                }
                else
                {
                    if (!_correct_sentence_inSection.ContainsKey(sentence))
                    {
                        _correct_sentence_inSection.Add(sentence, false);
                        if (printDebug)
                        {
                            _logger.Warning(String.Format("\t\t+======== _correct_sentence_inSection Added: {0}  ========+  ", sentence));
                        }
                    }
                }
            }
            // Marks classification as done and stamps _started with the current clock time.
            _sentenceIdentified = true;
            _started = _dateTime.Now;
        }
        
        /// <summary>
        /// This method is for clicking on the _endPoint to select a sentence with or without evidence.
        /// </summary>
        private void clickOnTheSentence()
        {
            // Index of the chosen evidence sentence; it stays 0 when no non-null entry is found.
            int counter = 0;
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% clickOnTheSentence %%%%%%%%%%%%%%%%%%%%"));
                _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
            }
            // Uses _automation.State as its own step counter: 0 chooses the target, 1 computes the
            // point, 2 presses and releases. The constructor starts it at 0.
            switch (_automation.State)
            {
                // Either clicks on the next correct or incorrect sentence, depending on the below if-statement.
                case 0:
                    {
                        if (_automation.TestMode == TestModes.Stress)
                        {
                            // Stress only: marks the first unclicked wrong sentence as clicked and
                            // makes it the target. Evidence mode just moves to step 1.
                            foreach (KeyValuePair<string, bool> evidence in _incorrect_sentence)
                            {
                                if (!evidence.Value)
                                {
                                    _incorrect_sentence[evidence.Key] = true;  // Change item status to true
                                    _incorrect_sentence_to_click = evidence.Key;
                                    break;
                                }
                            }
                        }
                        _automation.State = 1; // Go to the next state, still need to know what evidence type the sentence is (later state).
                        break;
                    }
                case 1:
                    {
                        if (_automation.TestMode == TestModes.Evidence)
                        {
                            _correctAnswerExpected = true;
                            // When the vertical counter is back at 0, the horizontal offset
                            // restarts at 1 too.
                            if (_moveEndPointCounter == 0)
                            {
                                _counterForParagraphLength = 1;
                            }
                            // Finds the first non-null entry of the evidence list. If the list is
                            // empty, the indexing below throws, and the calling state's outer
                            // catch logs it.
                            for (int i = 0; i < _allCorrectEvidenceList.Count; i++)
                            {
                                if (_allCorrectEvidenceList[i] != null)
                                {
                                    counter = i;
                                    break;
                                }
                            }

                            if (printDebug)
                            {
                                _logger.Warning(string.Format(@"@@@@@@----- (clickOnTheSentence) Automation.state ({0}), sentence ({1}), length ({2}) ------@@@@@@", _automation.State, _allCorrectEvidenceList[counter], _counterForParagraphLength));
                            }
                            Point startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_allCorrectEvidenceList[counter]) + _counterForParagraphLength) + Test_selText.Location;
                            if (_automationDetector.IsGUIMode)
                            {
                                _endPoint = new Point(startPosition.X, startPosition.Y + 11);
                            }
                            else
                            {
                                // Non-GUI mode drops the point by 1 plus _moveEndPointCounter.
                                // Example: after two misses both counters have grown by 2, so the
                                // target is index+3 horizontally and 3 below the location.
                                _endPoint = new Point(startPosition.X, startPosition.Y + 1 + _moveEndPointCounter);
                            }
                        }
                        if (_automation.TestMode == TestModes.Stress)
                        {                           
                            if (printDebug)
                            {
                                _logger.Warning(string.Format(" %%%%%@@@@@ (clickOnTheSentence) sentence: ({0}), Length: ({1}) @@@@@%%%%%", _incorrect_sentence_to_click, _incorrect_sentence_to_click.Length));
                            }
                            // Stress mode aims at the stored wrong sentence and predicts incorrect
                            // feedback.
                            _correctAnswerExpected = false;
                            Point startPosition = Test_selText.TextObject.ConvertPositionToLocation(Test_selText.TextObject.GetText().IndexOf(_incorrect_sentence_to_click) + _counterForParagraphLength) + Test_selText.Location;
                            if (_automationDetector.IsGUIMode)
                            {
                                _endPoint = new Point(startPosition.X, startPosition.Y + 11);
                            }
                            else
                            {
                                _endPoint = new Point(startPosition.X, startPosition.Y + _moveEndPointCounter);
                            }
                        }
                        // Step 1 only computes the point; the press happens on the next call.
                        _automation.State = 2; // Go to the next state, click on the sentence itself.
                    }
                    break;
                case 2:
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0))  //if mouse is pressed or wanna check it
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("@@@@@@----- (clickOnTheSentence) Release the mouse button ------@@@@@@"));
                            }
                            // The release waits until waitTimeBeforeAction has passed since
                            // _startTime.
                            if (((_dateTime.Now - _startTime).TotalMilliseconds) > waitTimeBeforeAction) // if two second has passed
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);
                            }
                            // A still-grayed check button means the press missed a sentence. The
                            // code goes back to step 1 to aim one step lower and one character
                            // further.
                            if (Test_checkBtn.IsGrayed == true)
                            {
                                _automation.State = 1;
                                _moveEndPointCounter++; // Keep going down in the circles. 
                                _counterForParagraphLength++;
                                if (printDebug)
                                {
                                    _logger.Warning(string.Format("  ********** checkBtn.isGrayed ({0}), automation.state({1}), counter: ({2}) **********", Test_checkBtn.IsGrayed, _automation.State, _moveEndPointCounter));
                                }
                            }
                        }
                        else
                        {
                            // Press path: records the press time and presses at _endPoint.
                            _started = _dateTime.Now;
                            _automation.Controller.ClickOnPoint(_endPoint, null, 0);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }  // end clickOnTheSentence

        /// <summary>
        /// Goes down a list and clicks on the "check" button depending on whether or not the sentence/evidence
        /// is a statistic, quote, or fact.
        /// </summary>
        private void fact_quote_statistic()
        {
            int counter = 0;
            if (printDebug)
            {
                _logger.Warning(string.Format("   %%%%%%%%%%%%%%%%%%%% fact_quote_statistic %%%%%%%%%%%%%%%%%%%%"));
                _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
            }

            // first find the evidence type, then figure out which button to click:
            #region EvidenceNeeded
            if (_automation.TestMode == TestModes.Evidence)
            {
                _correctAnswerExpected = true;
                // Evidence mode works on the first non-null entry of _allCorrectEvidenceList,
                // looks up its type by exact text in Test_evidenceTypes, and predicts correct
                // feedback.
                for (int i = 0; i < _allCorrectEvidenceList.Count; i++)
                {
                    if (_allCorrectEvidenceList[i] != null)
                    {
                        counter = i;
                        break;
                    }
                }
                foreach (KeyValuePair<string, EvidenceType> item in Test_evidenceTypes)
                {
                    if (item.Key == _allCorrectEvidenceList[counter].ToString())
                    {
                        if (printDebug)
                        {
                            _logger.Warning(string.Format("   @@@@@@Test mode:  ({0}) ------@@@@@@", _automation.TestMode));
                            _logger.Warning(string.Format("   @@@@@@----- The sentence ({1}) is:  ({0}) ------@@@@@@", item.Value, _allCorrectEvidenceList[counter]));
                        }
                        _evidenceTypeForSentence = item.Value.ToString();
                        break;
                    }
                }

                if (printDebug)
                {
                    _logger.Warning(string.Format("\t\t@@@@@@----- Click on the ({0}) button -----@@@@@@ ", _evidenceTypeForSentence));
                }
                // IsProcessingClick marks the release half. After the release the handled sentence
                // is removed, so the next call takes the next one.
                if (_automation.Controller.IsProcessingClick)
                {
                    if (printDebug)
                    {
                        _logger.Warning(string.Format("@@@@@@----- (fact_quote_statistic) Release the mouse button ------@@@@@@"));
                    }
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _allCorrectEvidenceList.RemoveAt(counter);
                }
                else
                {
                    // At most one of the three comparisons matches a given name, and an unmatched
                    // type presses nothing.
                    if (_evidenceTypeForSentence == "Statistic")
                    {

                        _automation.Controller.ClickOnSprite(Test_statBtn, true, 0, 0, 0, 10, null);

                    }
                    if (_evidenceTypeForSentence == "Quote")
                    {

                        _automation.Controller.ClickOnSprite(Test_quoteBtn, true, 0, 0, 0, 10, null);

                    }
                    if (_evidenceTypeForSentence == "Fact")
                    {
                        _automation.Controller.ClickOnSprite(Test_factBtn, true, 0, 0, 0, 10, null);
                    }
                }
            #endregion
            }
            #region EvidencePatrol
            else if (_automation.TestMode == TestModes.Stress)
            {
                // Stress mode predicts wrong feedback and takes over HintButtonState's routing
                // until two wrong type picks are done.
                _correctAnswerExpected = false;
                _dontRunSectionEvidenceMethod = true;
                for (int i = 0; i < _sentences.Count; i++)
                {
                    if (_sentences[i] != null)
                    {
                        counter = i;
                        break;
                    }
                }

                // With no sentences left, the type lookup is skipped and the previous type is
                // kept.
                if (_sentences.Count > 0)
                {
                    foreach (KeyValuePair<string, EvidenceType> item in Test_evidenceTypes)
                    {
                        if (item.Key == _sentences[counter].ToString())
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("   @@@@@@----- The sentence ({1}).  The type is:  ({0}) ------@@@@@@", item.Value, _sentences[counter]));
                            }
                            _evidenceTypeForSentence = item.Value.ToString();
                            break;
                        }
                    }
                }

                if (_automation.Controller.IsProcessingClick)
                {
                    if (printDebug)
                    {
                        _logger.Warning(string.Format("@@@@@@----- (fact_quote_statistic) Release the mouse button ------@@@@@@"));
                    }
                    // On the release of the second wrong pick the counter is still 1 before the
                    // increment, so the next feedback is predicted correct.
                    if (_evidenceTypeSelectionCounter == 1)
                    {
                        _correctAnswerExpected = true;
                    }
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _evidenceTypeSelectionCounter++;
                    // Removing the released sentence means the next pick uses the next sentence's
                    // type.
                    _sentences.RemoveAt(counter);
                }
                else
                {
                    if (printDebug)
                    {
                        _logger.Warning(string.Format("   @@@@@@----- _evidenceTypeSelectionCounter ({0}) ------@@@@@@", _evidenceTypeSelectionCounter));
                    }
                    // At 2 nothing is pressed: the cycle resets, hint routing goes back to
                    // section_evidence_question, and sentences are reclassified on the next hint
                    // call.
                    if (_evidenceTypeSelectionCounter == 2)
                    {
                        _reRunIdenfitySentencesAgain = true;
                        _evidenceTypeSelectionCounter = 0;
                        _dontRunSectionEvidenceMethod = false;
                        _Fact_Quote_Statistic_Buttons.Clear();
                    }
                    else
                    {
                        // Presses the first not-yet-pressed button whose MediaName isn't the
                        // sentence's real type, and marks it. Pressed buttons are skipped, so the
                        // two picks in a cycle use different buttons, and if none qualifies
                        // nothing is pressed.
                        if (_evidenceTypeForSentence == "Statistic")
                        {
                            foreach (KeyValuePair<IGraphic, bool> button in _Fact_Quote_Statistic_Buttons)
                            {
                                if (button.Key.MediaName.ToString() != "statBtn" && !button.Value)
                                {
                                    _automation.Controller.ClickOnSprite(button.Key, true, 0, 0, 0, 10, null); 
                                    _Fact_Quote_Statistic_Buttons[button.Key] = true;
                                    break;
                                }
                            }

                        }
                        if (_evidenceTypeForSentence == "Quote")
                        {
                            foreach (KeyValuePair<IGraphic, bool> button in _Fact_Quote_Statistic_Buttons)
                            {
                                if (button.Key.MediaName.ToString() != "quoteBtn" && !button.Value)
                                {
                                    _automation.Controller.ClickOnSprite(button.Key, true, 0, 0, 0, 10, null); 
                                    _Fact_Quote_Statistic_Buttons[button.Key] = true;
                                    break;
                                }
                            }
                        }
                        if (_evidenceTypeForSentence == "Fact")
                        {
                            foreach (KeyValuePair<IGraphic, bool> button in _Fact_Quote_Statistic_Buttons)
                            {
                                if (button.Key.MediaName.ToString() != "factBtn" && !button.Value)
                                {
                                    _automation.Controller.ClickOnSprite(button.Key, true, 0, 0, 0, 10, null); 
                                    _Fact_Quote_Statistic_Buttons[button.Key] = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Clicks on "No Evidence" or "Has Evidence" buttons.  OR - Checks check button. OR - Checks evidence selection buttons
        /// that are [unexpectedly] present when _complete is called by automation.
        /// </summary>
        private void evidence_noEvidence_toClose()
        {
            // Step 0 presses no-evidence when Test_noEvidenceClicked is false and has-evidence
            // when it is true, moving to step 1 on release. Step 1 stays at 1 on release and keeps
            // pressing buttons.
            switch (_ev_noEV_toclose)
            {
                case 0:
                    {
                        if (!Test_noEvidenceClicked)
                        {
                            if (_automation.Controller.IsMouseButtonPressed(0))
                            {
                                if (printDebug)
                                {
                                    _logger.Warning(string.Format("@@@@@@----- (evidence_noEvidence_toClose) Release the mouse button for noevBtn ------@@@@@@"));
                                }
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _ev_noEV_toclose = 1;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_noevBtn, true, 0, 0, 0, 10, null);
                            }
                        }
                        else
                        {
                            if (_automation.Controller.IsMouseButtonPressed(0))
                            {
                                if(printDebug)
                                {
                                    _logger.Warning(string.Format("@@@@@@----- (evidence_noEvidence_toClose) Release the mouse button for evBtn ------@@@@@@"));
                                }
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _ev_noEV_toclose = 1;
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_evBtn, true, 0, 0, 0, 10, null);
                            }
                        }
                        break;
                    }
                case 1:
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            if (printDebug)
                            {
                                _logger.Warning(string.Format("@@@@@@----- (evidence_noEvidence_toClose) Release the mouse button  ------@@@@@@"));
                            }
                            _automation.Controller.ReleaseMouseButton(0, true);
                            _ev_noEV_toclose = 1;
                        }
                        else
                        {
                            // Has-evidence is pressed while it is clickable, otherwise
                            // no-evidence.
                            if (Test_evBtn.IsClickable)
                            {
                                _automation.Controller.ClickOnSprite(Test_evBtn, true, 0, 0, 0, 10, null);
                            }
                            else
                            {
                                _automation.Controller.ClickOnSprite(Test_noevBtn, true, 0, 0, 0, 10, null);
                            }
                        }
                        break;
                    }
            }
        }  // end evidence_noEvidence_toClose
    }
}
