/*
 * Drives the decodable and readable book activity as a scripted user. Each state handler, tagged
 * with a StateAttribute id, first runs the matching base step inside its own try, then acts on the
 * current StateManager.Interaction: it verifies the expected flow, resets _automation.State, or
 * calls ProcessWordClicksRecordingAndPageTurns. That method is a step machine keyed on
 * _automation.State; it clicks each countable word of every text-box group, waits for the word
 * audios counted down by Value_Stopped, presses Record and then Stop after a computed delay, and
 * turns pages. waitRecordTimeType is shared across the record-result states, so successive
 * recordings must come back too short, too long and just right, in that order. The
 * record-instruction states must load wordList and hook Page_WordMouseLeftButtonClick before the
 * word steps run, and any failed check clears _passed, which the LetsGo states post once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Imagine.Activities.DecodableBooks;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Framework;
using Imagine.Activities.Book;
using System.Text.RegularExpressions;
using Imagine.Interface.UI;

namespace Imagine.Activities.Test_DecodableBooks__Record
{
    /// <summary>
    /// Subclasses the activity so every state method can run the real base step and then script
    /// input on top of it; the result of all checks accumulates in _passed.
    /// </summary>
    [AutomationActivityTest]
    public class Test_DecodableBooks__Record : Imagine.Activities.DecodableBooks.DecodableBooks
    {
        /// <summary>
        /// Automation driver shared by every handler; its State property is a per-activity-state
        /// step counter, separate from StateManager.State, and it is reset or set explicitly by the
        /// handlers at chosen interactions.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Holds -1 until a handler copies StateManager.Interaction into it at the start of its try
        /// block.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set to false by a failed check, except that
        /// VerifyFlowAtEnd's return value replaces it just before the final result is posted.
        /// </summary>
        private bool _passed = true;
        private readonly ILogger _logger;
        private int pageNum;
        private string ImageBeingCompared;
        private string ImageName;
        /// <summary>
        /// Word chosen by the last ClickOnWord call, after trimming and tag stripping;
        /// Page_WordMouseLeftButtonClick compares the page's reported click against it.
        /// </summary>
        private string workingWord;
        /// <summary>
        /// Position inside the current group. It advances once per reported click, or directly in
        /// ClickOnWord when a word trims to empty, and it is reset to 0 by step 4 and after a page
        /// turn.
        /// </summary>
        private int wordIndex;
        /// <summary>
        /// Index into wordList of the group being clicked; step 4 moves it forward and a successful
        /// page turn resets it to 0.
        /// </summary>
        private int groupIndex;
        /// <summary>
        /// Words of the current page grouped by text box, taken from GetWordsGroupedByTextBox in
        /// the record-instruction states; every word step reads from it.
        /// </summary>
        private List<List<string>> wordList;
        /// <summary>
        /// Word audios still expected for the current group: step 2 sets it to the counted words,
        /// Value_Stopped and the glossary close subtract one each, and steps -2 and 3 wait for
        /// zero.
        /// </summary>
        private int audioLeftToPlay;
        /// <summary>
        /// Number of words in the current group that get a click, that is all words except single
        /// punctuation characters; wordIndex is compared against it to tell when the group is done.
        /// </summary>
        private int wordCount;
        /// <summary>
        /// When true, step 4 posts the final result instead of moving on, and ClickOnWord returns
        /// before clicking until letsGoAudioPlayed is set.
        /// </summary>
        private bool lastPage;
        /// <summary>
        /// Step 6 only times and stops the recording while this is true; otherwise it returns
        /// without advancing.
        /// </summary>
        private bool firstPage = true;
        /// <summary>
        /// Set by Test_ReadableBooks__Record_Stopped; on the last page ClickOnWord waits for it.
        /// </summary>
        private bool letsGoAudioPlayed;
        /// <summary>
        /// Makes the final-result posting in the LetsGo states happen once; after it is set, later
        /// ticks call AutomationLetsGo instead.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Glossary close handshake flag: true means the next press may be sent, false means a
        /// press was sent and the button still has to be released.
        /// </summary>
        private bool mouseReleased = true;
        /// <summary>
        /// Set after the glossary close button has been pressed and released, so interaction 7 of
        /// state 908 hands over to the word step machine.
        /// </summary>
        private bool glossaryDone;
        /// <summary>
        /// Lower-cased word to the number of times it has been clicked in the current group, passed
        /// to GetWordRects so a repeated word is clicked at its next occurrence. Keys are the raw
        /// words while lookups use the trimmed form, so a stored "dog." is looked up as "dog", is
        /// not found, and is passed as occurrence 0.
        /// </summary>
        private Dictionary<string, int> playedWordList = new Dictionary<string, int>();
        /// <summary>
        /// Reads and writes EndTest on the automation object; no value is held here.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        /// <summary>
        /// Set in step 5 when recording starts; step 6 measures elapsed time from it with the
        /// injected clock.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Initialised from the system clock, then overwritten in the constructor with the injected
        /// IDateTime so both come from one source.
        /// </summary>
        private DateTime _started = DateTime.Now;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Selects which delay step 6 waits before stopping. Each of the three record-result states
        /// checks that it holds the value that state expects and then moves it forward, so the runs
        /// must arrive in the order 0, 1, 2, and it stays at 2 afterwards.
        /// </summary>
        private int waitRecordTimeType = 0; //fail low=0, fail high = 1, pass = 2
        /// <summary>
        /// Step saved while a page turn in step -3 has not succeeded yet, so the same step is
        /// restored before every retry.
        /// </summary>
        private int previous_automationState = 0;
        /// <summary>
        /// Word and occurrence of the last automated click; ClickedWordReadableRAR uses it to check
        /// that the word was not bolded.
        /// </summary>
        private WordOccurrence _lastWordOccurrenceClicked;

        /// <summary>
        /// Runs the base activity constructor first, then registers this instance with the
        /// automation object and fills its flow list with the state ids this run expects.
        /// </summary>
        public Test_DecodableBooks__Record(ActivityDependencies dependencies, IAutomation auto,
                                           IDateTime dateTime, IPreviousActivityData previousActivityData)
            : base(dependencies, dateTime, previousActivityData)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _dateTime = dateTime;
            // Replaces the field-initialiser time with the injected clock, so timing follows the
            // IDateTime used everywhere else.
            _started = _dateTime.Now;
            // Hands this activity to the automation object before any flow keys are added.
            _automation.SetupAutomation(this, true);

            // Flow keys are the state id plus ".0"; "1.0" matches InitializationState's
            // StateAttribute(1).
            _automation.Flow.Add("1.0", false);
            

            // DataSet picks the key set. At 62 or below the decodable ids 1201 to 1212 are
            // expected, without 1209. Above 62 the readable ids 2301 to 2314 are expected, without
            // 2309, 2310 and 2313, plus the glossary state 908.
            if (DataSet <= 62)
            {
                _automation.Flow.Add("1201.0", false);
                _automation.Flow.Add("1202.0", false);
                _automation.Flow.Add("1203.0", false);
                _automation.Flow.Add("1204.0", false);
                _automation.Flow.Add("1205.0", false);
                _automation.Flow.Add("1206.0", false);
                _automation.Flow.Add("1207.0", false);
                _automation.Flow.Add("1208.0", false);
                _automation.Flow.Add("1210.0", false);
                _automation.Flow.Add("1211.0", false);
                _automation.Flow.Add("1212.0", false);
            }
            else
            {
                _automation.Flow.Add("2301.0", false);
                _automation.Flow.Add("2302.0", false);
                _automation.Flow.Add("2303.0", false);
                _automation.Flow.Add("2304.0", false);
                _automation.Flow.Add("2305.0", false);
                _automation.Flow.Add("2306.0", false);
                _automation.Flow.Add("2307.0", false);
                _automation.Flow.Add("2308.0", false);
                _automation.Flow.Add("2311.0", false);
                _automation.Flow.Add("2312.0", false);
                _automation.Flow.Add("2314.0", false);
                _automation.Flow.Add("908.0", false);
            }
        }

        /// <summary>
        /// Always reports printing as enabled in this subclass, whatever the base would return.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get
            {
                return true;
            }
        }

        #region Automation
        #region TutorialDecodable
        /// <summary>
        /// States that need no scripted input go through EmptyAutomationState with the base method
        /// and the current state and interaction.
        /// </summary>
        [StateAttribute(1)]
        public void InitializationState()
        {
            _automation.EmptyAutomationState(base.InitializationState, base.StateManager.State, base.StateManager.Interaction);
        }

        [StateAttribute(1201)]
        public void IntroDecodableRAR()
        {
            _automation.EmptyAutomationState(base.IntroDecodableRAR, base.StateManager.State, base.StateManager.Interaction);
        }

        [StateAttribute(1202)]
        public void DisplayCoverDecodableRAR()
        {
            _automation.EmptyAutomationState(base.DisplayCoverDecodableRAR, base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Shows the pattern most scripted handlers use: check for early end, snapshot the
        /// interaction, run the base step, then switch on the snapshot.
        /// </summary>
        [StateAttribute(1203)]
        public void ModelThoughtsDecodableRAR()
        {
            // When the automation asks to end, LetsGo runs and neither the base step nor the
            // scripted input runs on this tick.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Snapshotted before the base call, so the switch acts on the interaction this
                // tick started with even if the base step changes it.
                _currentInteraction = StateManager.Interaction;

                // The inner catch logs base-step failures as activity errors and lets the scripted
                // switch still run; the outer catch logs failures of the automation code itself.
                try { base.ModelThoughtsDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    // Resets the step counter so interaction 8 starts from its first step.
                    case 7: _automation.State = 0; break;
                    // Interaction 8 advances the step counter from 0 to 1 on one tick and turns
                    // the page on the next. State -2 also triggers the page turn.
                    case 8:
                        switch (_automation.State)
                        {
                            case -2: _automation.Controller.PageTurn(PageSprite, this, _automation, -2, 0); break;
                            case 0: _automation.State += 1; break;
                            case 1: _automation.Controller.PageTurn(PageSprite, this, _automation, -2, 0); break;
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }


        [StateAttribute(1204)]
        public void ReadPageDecodableRAR()
        {
            _automation.EmptyAutomationState(base.ReadPageDecodableRAR, base.StateManager.State, base.StateManager.Interaction);
        }


        /// <summary>
        /// Decodable record instructions: at interaction 4 the word list and click handler are
        /// prepared, and from interaction 5 the step machine drives the recording.
        /// </summary>
        [StateAttribute(1205)]
        public void RecordInstructionDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordInstructionDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 4: _automation.State = 0; //This will be the last instruction screen before record us continue to be pressed.  We're ready to move on
                        // Loads this page's words grouped by text box; the step machine indexes
                        // into this list by groupIndex and wordIndex.
                        wordList = (Page as Page).GetWordsGroupedByTextBox();
                        (Page as Page).WordMouseLeftButtonClick -= Page_WordMouseLeftButtonClick;
                        (Page as Page).WordMouseLeftButtonClick += Page_WordMouseLeftButtonClick; 
                        break;

                    // Starts the step machine from the State 0 set at interaction 4: steps 0 and 1
                    // pass through, then step 2 counts the first group.
                    case 5: //Now we're clicking on words for recording process
                        ProcessWordClicksRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// The base reports a short recording here; this is only correct for the first recording,
        /// which step 6 stopped after the minimum length.
        /// </summary>
        [StateAttribute(1206)]
        public void RecordingTooShortDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingTooShortDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1: _logger.Info("**** DEBUG **** -- In TOO SHORT code!", false);
                        // The expected value is 0. On a mismatch the failure is logged and the
                        // step counter is left as it is.
                        if (waitRecordTimeType != 0)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In TOO SHORT when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            if (waitRecordTimeType < 2)
                            {
                                // Moves to the too-long case, so the next recording waits the
                                // maximum length and Stop is not pressed.
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            _automation.State = 4;//Back to the instruction screen
                        }
                        break;

                        
                    // Continues the step machine from step 4, which leads back through Record.
                    case 7: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// The base reports a long recording; only the second recording, with waitRecordTimeType 1,
        /// may arrive here.
        /// </summary>
        [StateAttribute(1207)]
        public void RecordingTooLongDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingTooLongDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1: _logger.Info("**** DEBUG **** -- In TOO LONG code!", false);
                        if (waitRecordTimeType != 1)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In TOO LONG when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            if (waitRecordTimeType < 2)
                            {
                                // Moves to the just-right case, so the next recording stops
                                // halfway between the minimum and maximum lengths.
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            _automation.State = 4;//Back to the instruction screen
                        }
                        break;

                    // Both interactions run the step machine, one step per tick.
                    case 7:
                    case 8: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// The base reports a good recording; only the third attempt, with waitRecordTimeType 2,
        /// may arrive here.
        /// </summary>
        [StateAttribute(1208)]
        public void RecordingJustRightDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingJustRightDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 1: _logger.Info("**** DEBUG **** -- In JUST RIGHT code!", false);
                        if (waitRecordTimeType != 2)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In JUST RIGHT when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            // The value already equals 2 in this branch, so it stays 2 and later
                            // pages also use the middle delay.
                            if (waitRecordTimeType < 2)
                            {
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            // Step -3 makes the step machine turn to the next page instead of
                            // recording again.
                            _automation.State = -3;
                        }
                        break;
                    // Interaction 10 is where the decodable flow runs the page-turn step.
                    case 10: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [StateAttribute(1210)]
        public void ReplayPagesDecodableRAR()
        {
            _automation.EmptyAutomationState(base.ReplayPagesDecodableRAR, base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Final decodable state: once interaction 3 is reached, the result is verified, logged and
        /// posted over four ticks, after which each tick calls AutomationLetsGo.
        /// </summary>
        [StateAttribute(1211)]
        public void LetsGoDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.LetsGoDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the step counter so interaction 3 begins at its first step.
                        _automation.State = 0;
                        break;


                    case 3:
                        if (!posted)
                        {
                            // One action per tick: State 0 verifies the flow, 1 logs, 2 posts, and
                            // 3 sets posted, so AutomationLetsGo is first called on the fifth
                            // tick.
                            switch (_automation.State)
                            {
                                case 0:
                                    // VerifyFlowAtEnd receives the running result and its return
                                    // value replaces it.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State += 1;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                                    _automation.State += 1;
                                    break;
                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State += 1;
                                    break;
                                case 3:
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
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// A word clicked by ClickOnWord lands here; the word's audio is hooked so its end counts
        /// down audioLeftToPlay.
        /// </summary>
        [StateAttribute(1212)]
        public void ClickedWordDecodableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.ClickedWordDecodableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: 
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;

                    case 2:
                        // Step -2 means ClickOnWord has just clicked a word, so the audio now
                        // loaded under "word" belongs to that click.
                        if (_automation.State == -2)
                        {
                            if (AudioList.ContainsKey("word"))
                            {
                                // Value_Stopped removes itself when the audio stops, so each
                                // subscription fires once.
                                AudioList["word"].Stopped += Value_Stopped;
                                _logger.Info("Added: " + AudioList["word"].AudioName, false);
                            }
                        }
                        break;

                    // Continues the step machine, which waits in step -2 until the click is
                    // released and the audio count reaches zero.
                    case 3: ProcessWordClicksRecordingAndPageTurns(); break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        #region Tutorial Readable
        /// <summary>
        /// Readable intro: on entry the flow is checked and the utility bar is disabled if it is
        /// showing.
        /// </summary>
        [StateAttribute(2301)]
        public void IntroReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.IntroReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }
                        break;

                    default: break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        [StateAttribute(2302)]
        public void DisplayCoverReadableRAR()
        {
            _automation.EmptyAutomationState(base.DisplayCoverReadableRAR, base.StateManager.State, base.StateManager.Interaction);
        }

        [StateAttribute(2303)]
        public void ModelThoughtsReadableRAR()
        {
            _automation.EmptyAutomationState(base.ModelThoughtsReadableRAR, base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// State 2304 runs the base DisplayPageReadableRAR step and, on entry, hides the utility
        /// bar the same way as the intro.
        /// </summary>
        [StateAttribute(2304)]
        public void ReadPageReadableRAR()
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
                    _removeBold = true;//fix for automation failing when no 'glossary' pages are in a book
                    base.DisplayPageReadableRAR(); 
                }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }
                        break;

                    default: break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Readable counterpart of the decodable record instructions: the same preparation happens
        /// at interaction 3 and the word steps start at interaction 4.
        /// </summary>
        [StateAttribute(2305)]
        public void RecordInstructionReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordInstructionReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 3: _automation.State = 0; //This will be the last instruction screen before record us continue to be pressed.  We're ready to move on
                        // Same grouping and single-subscription handling as the decodable state.
                        wordList = (Page as Page).GetWordsGroupedByTextBox();
                        (Page as Page).WordMouseLeftButtonClick -= Page_WordMouseLeftButtonClick;
                        (Page as Page).WordMouseLeftButtonClick += Page_WordMouseLeftButtonClick; 
                        break;

                    // Starts the step machine from State 0, which reaches step 2 after two ticks.
                    case 4: //Now we're clicking on words for recording process
                        ProcessWordClicksRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Readable too-short result; the same rule applies: waitRecordTimeType must be 0 and then
        /// becomes 1.
        /// </summary>
        [StateAttribute(2306)]
        public void RecordingTooShortReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingTooShortReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1: _logger.Info("**** DEBUG **** -- In TOO SHORT code!", false);
                        if (waitRecordTimeType != 0)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In TOO SHORT when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            if (waitRecordTimeType < 2)
                            {
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            _automation.State = 4;//Back to the instruction screen
                        }
                        break;

                        
                    // Continues the step machine after State 4 was set above.
                    case 7: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Readable too-long result; waitRecordTimeType must be 1 and then becomes 2.
        /// </summary>
        [StateAttribute(2307)]
        public void RecordingTooLongReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingTooLongReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1: _logger.Info("**** DEBUG **** -- In TOO LONG code!", false);
                        if (waitRecordTimeType != 1)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In TOO LONG when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            if (waitRecordTimeType < 2)
                            {
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            _automation.State = 4;//Back to the instruction screen
                        }
                        break;

                    // Both interactions run one step of the step machine per tick.
                    case 7:
                    case 8: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Readable just-right result; waitRecordTimeType must be 2, and State -3 sends the step
        /// machine to the page turn.
        /// </summary>
        [StateAttribute(2308)]
        public void RecordingJustRightReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordingJustRightReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;
                    case 1: _logger.Info("**** DEBUG **** -- In JUST RIGHT code!", false);
                        if (waitRecordTimeType != 2)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In JUST RIGHT when waitRecordTimeType is (" + waitRecordTimeType + ")");
                            _passed = false;
                        }
                        else
                        {
                            if (waitRecordTimeType < 2)
                            {
                                waitRecordTimeType = waitRecordTimeType + 1;
                            }
                            _automation.State = -3;
                        }
                        break;
                    // The readable flow runs the page-turn step at interaction 13.
                    case 13: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        #region ReadablesRAR
        /// <summary>
        /// Final readable state: the result is verified and posted on the first tick at interaction
        /// 3, and each later tick calls AutomationLetsGo.
        /// </summary>
        [StateAttribute(2311)]
        public void LetsGoReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.LetsGoReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }


                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;

                    case 3:
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            // posted is set before the post call, so later ticks take the
                            // AutomationLetsGo branch even if PostFinalResult throws.
                            posted = true;
                            _logger.Info("Automation LetsGo", false);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }


        /// <summary>
        /// Audio-stopped handler that lets ClickOnWord proceed on the last page by setting
        /// letsGoAudioPlayed.
        /// </summary>
        private void Test_ReadableBooks__Record_Stopped(object sender, AudioEventArgs e)
        {
            letsGoAudioPlayed = true;
        }

        /// <summary>
        /// A word click that the base treated as ordinary lands here, so the clicked word must not
        /// be bolded; from interaction 1 on, the audio is hooked and the step machine continues.
        /// </summary>
        [StateAttribute(2312)]
        public void ClickedWordReadableRAR()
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
                    base.ClickedWordReadableRAR(); 
                }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //*** CHECK THAT IT IS NOT BOLD
                        if ((Page as Page).IsTextBolded(_lastWordOccurrenceClicked.Word, _lastWordOccurrenceClicked.Occurrence))
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + _lastWordOccurrenceClicked.Word + "), was bolded (it is a glossary word)  but " + 
                                "didn't take us to the Glossary Word State.");
                            _passed = false;
                        }
                        break;

                    case 1:
                        // As in the decodable version, the "word" audio is hooked only right after
                        // ClickOnWord set step -2.
                        if (_automation.State == -2)
                        {
                            if (AudioList.ContainsKey("word"))
                            {
                                AudioList["word"].Stopped += Value_Stopped;
                                _logger.Info("Added: " + AudioList["word"].AudioName, false);
                            }
                        }
                        break;

                    // Continues the step machine for the next word.
                    case 2: ProcessWordClicksRecordingAndPageTurns(); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }

        /// <summary>
        /// Readable printout state: only the flow check and the utility-bar hiding are scripted.
        /// </summary>
        [StateAttribute(2314)]
        public void PrintoutReadableRAR()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.PrintoutReadableRAR(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }
                        break;

                    default: break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        #region Glossary
        /// <summary>
        /// Glossary tutorial states only pass through EmptyAutomationState; they are not among the
        /// flow keys added in the constructor.
        /// </summary>
        [StateAttribute(906)]
        public void GlossaryWordTutorialReadable()
        {
            _automation.EmptyAutomationState(base.GlossaryWordTutorialReadable, base.StateManager.State, base.StateManager.Interaction);
        }

        [StateAttribute(907)]
        public void GlossaryBoxTutorialReadable()
        {
            _automation.EmptyAutomationState(base.GlossaryBoxTutorialReadable, base.StateManager.State, base.StateManager.Interaction);
        }

        /// <summary>
        /// Glossary box: interaction 6 resets the close handshake, and interaction 7 presses and
        /// releases the close button over successive ticks before returning to the word step
        /// machine.
        /// </summary>
        [StateAttribute(908)]
        public void ReadGlossaryBoxReadables()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.ReadGlossaryBoxReadables(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 0: _automation.VerifyFlow(StateManager.State, _currentInteraction); break;

                    // Re-arms the handshake each time the glossary box opens, so every glossary
                    // word gets its own close.
                    case 6: 
                        glossaryDone = false;
                        mouseReleased = true;
                        break;

                    case 7:
                        // After the close is complete, every tick runs the step machine from step
                        // 3.
                        if (glossaryDone)
                        {
                            ProcessWordClicksRecordingAndPageTurns();
                        }
                        else if (UserInput.IsEnabled && mouseReleased)
                        {
                            _automation.Controller.ClickOnSprite(test_glossaryBox.CloseButton, true);
                            mouseReleased = false;
                        }
                        else if (!mouseReleased)
                        {
                            // Tick after the press: releases the mouse, marks the box done and
                            // returns to step 3 to pick the next word.
                            mouseReleased = true;
                            glossaryDone = true;
                            _automation.State = 3;
                            // Counts the glossary word as handled, because step 3 waits for
                            // audioLeftToPlay to reach zero before finishing the group.
                            audioLeftToPlay--;
                            _automation.Controller.ReleaseMouseButton(0, false);
                        }
                        break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); }
        }
        #endregion

        /// <summary>
        /// Reward screen: at interaction 43 the run is handed to AutomationLetsGo.
        /// </summary>
        [StateAttribute(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = base.StateManager.Interaction;

                try { base.RewardScreenState(); }
                catch (Exception ex) { _automation.LogActivityError(ex, base.StateManager.State, base.StateManager.Interaction); }

                switch (_currentInteraction)
                {
                    case 43: _automation.AutomationLetsGo(this); break;
                }
            }
            catch (Exception ex) { _automation.LogAutomationError(ex, base.StateManager.State, base.StateManager.Interaction); }

        }
        #endregion

        #region MiscHelperMethods
        /// <summary>
        /// Step machine driven one step per call by the state handlers. Steps 0 to 2 count the
        /// current group, 3 clicks the next word, -2 waits for the click and its audio, 4 moves to
        /// the next group or presses Record, 5 to 8 time the recording and press Stop, -3 turns the
        /// page, and -1 does nothing.
        /// </summary>
        public void ProcessWordClicksRecordingAndPageTurns()
        {
            switch (_automation.State)
            {
                case -1: break;
                // Outside the just-right states the page turn is called directly with -3. Inside
                // them, the saved step is restored, a turn is tried with -1 and 150; on success
                // the page state resets and step -2 follows, otherwise the step is saved again and
                // -3 is retried next tick.
                case -3:
                    if (StateManager.State != 1208 && StateManager.State != 2308)
                    {
                        _automation.Controller.PageTurn(PageSprite, this, _automation, -3, 0);
                    }

                    if (StateManager.State == 1208 || StateManager.State == 2308)
                    {
                        _automation.State = previous_automationState;
                        bool pageTurned = _automation.Controller.PageTurn(PageSprite, this, _automation, -1, 150);
                        if (pageTurned)
                        {
                            // A new page starts at its first group and word;
                            // previous_automationState is cleared so later retries start from step
                            // 0.
                            _automation.State = -2;
                            previous_automationState = 0;
                            groupIndex = 0;
                            wordIndex = 0;
                        }
                        else
                        {
                            previous_automationState = _automation.State;
                            _automation.State = -3;
                        }
                    }
                    break;

                case -2:
                    // A click still held is released first, so the audio check happens on a later
                    // tick.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton(0, true); 
                    }
                    else if (audioLeftToPlay == 0)
                    {
                        // Once every counted word has been clicked, step 3 is chosen; otherwise
                        // PreviousState steps the counter back.
                        if (wordIndex >= wordCount)
                        {
                            _automation.State = 3; //goes to checking play list
                        }
                        else
                        {
                            _automation.PreviousState();
                        }
                    }
                    break;

                // Pass-through steps: from State 1, set by step 4 for a new group, one tick
                // reaches step 2.
                case 0:
                case 1:
                    _automation.State += 1;
                    break;
                case 2:
                    // Recounts for the group at groupIndex; playedWordList is cleared so
                    // occurrence numbers restart for each group.
                    audioLeftToPlay = 0;
                    wordCount = 0;
                    playedWordList.Clear();

                    foreach(string w in wordList[groupIndex])
                    {
                        if (!playedWordList.ContainsKey(w.ToLower()))
                        {
                            playedWordList.Add(w.ToLower(), 0);
                        }

                        //Dont' count the word if a single punctuation symbol char
                        if (w.Length > 1)
                        {
                            wordCount += 1;
                            audioLeftToPlay += 1;
                        }
                        else if (!Char.IsPunctuation(w[0]))
                        {
                            wordCount += 1;
                            audioLeftToPlay += 1;
                        }
                    }
                    _automation.State += 1; //State will be 3
                    break;
                case 3:
                    _logger.Info("Audios left: " + audioLeftToPlay, false);

                    // With no audio left, the group is finished when wordIndex reaches wordCount:
                    // after three clicks and three stopped audios, 3 >= 3 leads to step 4.
                    if (audioLeftToPlay == 0)
                    {
                        if (wordIndex >= wordCount)
                        {
                            _automation.State = 4;
                        }
                        else
                        {
                            _automation.PreviousState();
                        }
                    }
                    else if ((audioLeftToPlay != 0)
                        && (groupIndex < wordList.Count))
                    {
                        ClickOnWord(-2);
                    }
                    else
                    {
                        _automation.State += 1; //State will be 4
                    }
                    break;

                // Example with two groups: at groupIndex 0, the second branch moves to group 1 and
                // State 1 + 1 = 2 recounts it. At groupIndex 1, 1 + 1 equals the count, so Record
                // is pressed and State goes from 4 to 5.
                case 4:
                    //Takes us to the next group of words to play
                    if (!lastPage && groupIndex + 1 == wordList.Count)
                    {
                        _automation.Controller.ClickOnSprite(ButtonPanel.Record.Button, true);
                    }
                    else if (!lastPage && groupIndex < wordList.Count)
                    {
                        groupIndex += 1;
                        _automation.State = 1;
                    }
                    else //finished with this test
                    {
                        // With lastPage set, the result is posted and State still becomes 5.
                        _automation.PostFinalResult(_passed);
                    }

                    _automation.State += 1;
                    // Every branch starts the next group or recording from its first word.
                    wordIndex = 0;
                    break;

                case 5:
                    // Releases the click held from the Record press before timing starts.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                    }

                    _automation.State += 1; //State will be 6;
                    // Recording time is measured from this tick, not from the Record press.
                    _startTime = _dateTime.Now;
                    break;

                case 6:
                    if (!firstPage)
                    {
                        // State stays 6 on every tick while firstPage is false.
                        break;
                    }

                    // Integer milliseconds from the page's word count. With 14 words: min 14000 /
                    // 7 = 2000, max 14000 + 7000 = 21000, middle 2000 + 19000 / 2 = 11500.
                    var minLength = (PageModel.WordCount * 1000) / 7;
                    var maxLength = (PageModel.WordCount * 1000) + 7000;
                    var betweenLength = minLength + ((maxLength - minLength) / 2);
                    var elapsedTime = 0;

                    // 0 waits the minimum, 1 the maximum and 2 the middle; any other value leaves
                    // 0, so the wait ends on the first tick that sees any elapsed time.
                    if (waitRecordTimeType == 0)
                    {
                        elapsedTime = minLength;
                    }
                    else if (waitRecordTimeType == 1)
                    {
                        elapsedTime = maxLength;
                    }
                    else if (waitRecordTimeType == 2)
                    {
                        elapsedTime = betweenLength;
                    }

                    // The comparison is strictly greater, so the wait always exceeds the chosen
                    // length.
                    if ((_dateTime.Now - _startTime).TotalMilliseconds > elapsedTime)
                    {
                        // In the too-long case Stop is not pressed; the step still advances, and
                        // the recording is left running.
                        if (waitRecordTimeType != 1)
                        {
                            _automation.Controller.ClickOnSprite(ButtonPanel.Stop.Button, true);
                        }
                        _automation.State += 1; //State will be 7
                    }
                    break;

                case 7:
                    // Only a Stop press leaves a click to release.
                    if (waitRecordTimeType != 1)
                    {
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                    }

                    _automation.State += 1; //State is 8
                    break;
                case 8:
                    //Needs to be cutoff at the end not in the middle of the playback!
                    if (NavBar.IsButtonEnabled(NavBarButton.Forward))
                    {
                        _automation.AutomationLetsGo(this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks at the list of words in the group, and processes a mouse click either on the next one, or if
        /// on the end of the page, it will skip to the done button.
        /// </summary>
        /// <param name="processState"></param>
        private void ClickOnWord(int processState)
        {
            // Trim only removes these characters from the ends, so "\"Stop!\"" becomes Stop while
            // inner apostrophes and tags remain.
            char[] trimChars = { ' ', '[', ':', ';', '!', '?', ',', '.', '"', ']' };

            // The group advances once wordIndex reaches the count, so the indexer below is not
            // given an index past the group's last word.
            if (wordIndex >= wordList[groupIndex].Count && groupIndex < wordList.Count)
            {
                groupIndex++;
                wordIndex = 0;
            }

            // Trimming happens before tag removal: "<b>moon</b>." loses the period, then stops at
            // '>', and the tag removal below leaves "moon".
            workingWord = wordList[groupIndex][wordIndex].Trim(trimChars);

            if (workingWord.Contains("<b>"))
            {
                // These patterns contain no regex metacharacters, so each replace removes the
                // literal tag wherever it appears.
                workingWord = Regex.Replace(workingWord, "<b>", string.Empty);
                workingWord = Regex.Replace(workingWord, "</b>", string.Empty);
            }

            if (workingWord.Contains("<u>"))
            {
                workingWord = Regex.Replace(workingWord, "<u>", string.Empty);
                workingWord = Regex.Replace(workingWord, "</u>", string.Empty);
            }

            if (workingWord.Contains("<i>"))
            {
                workingWord = Regex.Replace(workingWord, "<i>", string.Empty);
                workingWord = Regex.Replace(workingWord, "</i>", string.Empty);
            }

            // Returns without clicking or changing State, so step 3 calls again on the next tick
            // until the audio flag is set.
            if (lastPage && letsGoAudioPlayed == false)
            {
                return;
            }

            if (!String.IsNullOrEmpty(workingWord))
            {
                var instanceInSentence = 0;
                // Repeats are numbered from 1: in "the cat saw the dog" the first "the" is clicked
                // as occurrence 1 and the second as occurrence 2, while words without a key use 0.
                if (playedWordList.ContainsKey(workingWord.ToLower()))
                {
                    playedWordList[workingWord.ToLower()] = playedWordList[workingWord.ToLower()] + 1;
                    instanceInSentence = playedWordList[workingWord.ToLower()];
                }

                _logger.Info("Getting word: (" + workingWord + ") Index: " + wordIndex + " Instance in sentence: " + instanceInSentence, false);
                // Only the first rectangle returned is used, and its centre is the click point.
                var wordRect = (Page as Page).GetWordRects(workingWord, instanceInSentence);
                var posX = wordRect[0].Center.X;
                var posY = wordRect[0].Center.Y;
                var loc = new Point(posX, posY);

                if (_automation.Verbose)
                {
                    _logger.Info("Trying to click on: " + workingWord + " Beginning: " +
                        wordRect[0].TopLeft + " Ending: " + wordRect[0].TopRight + " Clicking at: " + loc.ToString());
                }

                _automation.Controller.ClickOnPoint(loc);

                // For step 3 this is -2, so the step machine waits for the click release and the
                // audio count.
                _automation.State = processState;

                // Stored after the click so ClickedWordReadableRAR can check whether this exact
                // occurrence is bolded.
                _lastWordOccurrenceClicked = new WordOccurrence(workingWord, instanceInSentence);
            }
            else //we don't want this word, so proceed to the next one for considation.
            {
                // A token such as "..." is counted in step 2 because it is longer than one
                // character, but it trims to empty here; advancing wordIndex without a click keeps
                // it in step with wordCount.
                wordIndex += 1;
            }
        }

        /// <summary>
        /// Page event for each word click: it checks the click against workingWord and advances
        /// wordIndex, which is how the step machine learns that a word was handled.
        /// </summary>
        private void Page_WordMouseLeftButtonClick(object sender, Imagine.Activities.Book.Events.TextBoxWordEventArgs args)
        {
            _logger.Info("Word Clicked by automation " + args.Word);
            // The comparison ignores case, so "The" matches "the".
            if (workingWord.ToLower() != args.Word.ToLower())
            {
                //if it contains '  ok - testing plurals
                if (!args.Word.Contains("'"))
                {
                    _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + args.Word + "), was NOT intended word to click (" + workingWord.ToLower() + ").");
                    _passed = false;
                }
                else
                {
                    // When the clicked word has an apostrophe, only the part before the first one
                    // is compared: a click on "dog's" intended as "dog" passes.
                    string[] s = args.Word.Split('\'');
                    if (s[0].ToLower() != workingWord.ToLower())
                    {
                        _logger.Error("**AUTOMATION TEST FAILED** - Word clicked (" + s[0].ToLower() + "), was NOT intended word to click (" + workingWord.ToLower() + ").");
                        _passed = false;
                    }
                }
            }
            // Advances on every reported click, matched or not, so a mismatch is recorded but does
            // not stall the group.
            wordIndex++;
        }

        /// <summary>
        /// Runs when a hooked word audio stops: it unhooks itself, steps the counter back with
        /// PreviousState and lowers audioLeftToPlay, which steps -2 and 3 wait on.
        /// </summary>
        private void Value_Stopped(object sender, AudioEventArgs e)
        {
            _logger.Info("Played " + e.Audio.AudioName + " automation tag", false);
            e.Audio.Stopped -= Value_Stopped;
            //Matches the load audio state before so we want to go into the state before that
            _automation.PreviousState();
            audioLeftToPlay--;
        }
        #endregion //Extra methods
    }
}
