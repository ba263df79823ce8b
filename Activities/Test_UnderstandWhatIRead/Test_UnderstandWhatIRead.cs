/*
 * Drives a book-and-question activity automatically for testing. The class derives from the
 * activity, and each state method does the same things in order: it leaves through LetsGo if the
 * automation asks the activity to end, notes the current interaction, runs the base state, and
 * then, for chosen interactions, verifies the flow or sends simulated mouse presses and releases.
 * OperationsControl sequences each question through book view, page turning, glossary clicks,
 * audio hints and answer selection. It advances at most one press, release or wait per call, so it
 * only makes progress when it is called again. Switch fields, counters and _startTime are shared
 * by the click helpers, and ResetTestVariables resets them per question. The pass flag is
 * collected across states and posted in several steps by StateLetsGo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Imagine.Activities.Activities.UnderstandWhatIRead;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Completion;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Test_UnderstandWhatIRead;
using Imagine.Interface.Attributes;

using Imagine.Automation;



namespace Imagine.Activities.Test_UnderstandWhatIRead
{
    // Each AutomationMode attribute pairs a TestModes value with a list of numbers of the same
    // kind that DataSet is compared against further down, such as 1025 or 2066.
    [AutomationMode(TestModes.Mode15, new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2005, 2006, 2010, 2013, 2015, 2017, 2022, 2023, 2024, 2030, 2034, 2036, 2041, 2044, 2045, 2046, 2047, 2048, 2049, 2050, 2051, 2052, 2053, 2054, 2055, 2056, 2057, 2058, 2059, 2060, 2061, 2062, 2063, 2064, 2065, 2066, 2067, 2068, 2069, 2070, 2071, 2072, 2073, 2074, 3001, 3002, 3003, 3004, 3005, 3006, 3007, 3008, 3009, 3010, 3011, 3012, 3013, 3014, 3015, 3016 }, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.Mode18, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    [AutomationMode(TestModes.Mode16, new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2005, 2006, 2010, 2013, 2015, 2017, 2022, 2023, 2024, 2030, 2034, 2036, 2041, 2044, 2045, 2046, 2047, 2048, 2049, 2050, 2051, 2052, 2053, 2054, 2055, 2056, 2057, 2058, 2059, 2060, 2061, 2062, 2063, 2064, 2065, 2066, 2067, 2068, 2069, 2070, 2071, 2072, 2073, 2074, 3001, 3002, 3003, 3004, 3005, 3006, 3007, 3008, 3009, 3010, 3011, 3012, 3013, 3014, 3015, 3016 }, true)]
    [AutomationMode(TestModes.Mode17, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    [AutomationMode(TestModes.Mode20, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    [AutomationMode(TestModes.Mode22, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    [AutomationMode(TestModes.Mode19, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    [AutomationMode(TestModes.Mode21, new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010, 1011, 1012, 1013, 1014, 1015, 1016, 1017, 1018, 1019, 1020, 1021, 1022, 1023, 1024, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2012, 2013, 2014, 2015, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025, 2026, 2027, 2028, 2029, 2030, 2031, 2032, 2033, 2034, 2035, 2036, 2037, 2038, 2039, 2040, 2041, 2042, 2043, 2044 }, true)]
    public class Test_UnderstandWhatIRead : UnderstandWhatIRead.UnderstandWhatIRead
    {
        // Automation service used for all simulated input, flow verification and result posting;
        // the constructor calls SetupAutomation on it before any other call.
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        // Set only when the four-step posting sequence in StateLetsGo interaction 3 reaches its
        // last step; from then on that interaction calls AutomationLetsGo instead.
        private bool _posted = false;

        /// <summary>                                                                                                                                                                                   
        /// Setting Debug to True results in all the Debug statements executing. The Debug results in a lot of 
        /// extra output to the automation log which slows the automation process down. Use it only while debugging.
        /// </summary>
        private bool _debug = false;

        private readonly IAutomationDetector _automationDetector;
        // Copy of StateManager.Interaction taken before the base state runs, so each switch acts
        // on the interaction that was current on entry even if the base call moves it on.
        private int _currentInteraction = -1;
        // Starts true and is only ever set to false by the checks below; in StateLetsGo it is
        // passed to VerifyFlowAtEnd, whose return value replaces it before it is logged and
        // posted.
        private bool _passed = true;
        // Stage of OperationsControl from 1 to 5: slide to the book, turn pages and click glossary
        // words, slide back to the question, play audio hints, answer. Stages 1 to 3 run only in
        // Mode15 and Mode16.
        private int _operationNumber = 1;
        // Index into Test_bookPageButtons of the next forward page button; it starts at 1 because
        // index 0 is the cover button pressed in case 3 of MainBookPageButtonControl, and
        // ResetTestVariables does not reset it.
        private int _pageToClick = 1;
        // Right-arrow presses needed when the book has more pages than buttons; case 0 of
        // MainBookPageButtonControl computes it and case 2 counts it down.
        private int _numberTimesToClickPageArrow = 0;
        // Milliseconds that stage 2 waits after the last _startTime before each page-turn or
        // glossary step, and before CurrentPage is compared with _expectedPageNumber.
        private int _waitTime = 3000;
        // Counts of finished forward and backward corner turns; ClickCornerPageTurn changes
        // direction, and later stops, when each of them reaches Test_numBookPages.
        private int _numberTimesClickedRightCornerPageTurn = 0;
        private int _numberTimesClickedLeftCornerPageTurn = 0;
        private bool _showDebugOnce = true;
        // Makes the answer step alternate between pressing an answer (true) and pressing Submit
        // (false); ClickAnswer clears it on release and ClickSubmit sets it again on release.
        private bool _pickAnswer = true;
        // Index of the next answer speaker button in stage 4; answers 0, 1 and 2 are clicked, and
        // then stage 5 begins.
        private int _questionAudioToClick = 0;
        // Page the book should show after the turns made so far, with 0 as the cover; each forward
        // release adds 1, each backward corner release subtracts 1, and the cover button sets it
        // to 0.
        private int _expectedPageNumber = 0;
        // Nothing in this class sets this back to true, so at most one page mismatch is logged per
        // run, although _passed still records the failure.
        private bool _showPageTurnFailureOnce = true;
        // This field and the two below hold the current case of the three click state machines;
        // each call runs one case, and that case may select another for the next call.
        private int _switchMainBookPageButtonControl = 0;
        private int _switchClickCornerPageTurn = 0;
        private int _switchClickGlossaryWords = 0;
        // Set when the walk has brought the book back to the cover; stage 2 then hands over to
        // stage 3 after its next wait.
        private bool _doneTurningPages = false;
        // Set in StateSecondIncorrectReturn before answer 0 is picked, so that StateCorrect can
        // tell an expected correct answer from an unexpected one in the wrong-answer modes.
        private bool _forceCorrectAnswer = false;
        private bool _playedQuestionAudio=false;
        // Time of the last release or stage change; the waits in OperationsControl and
        // ClickGlossaryWord measure from it. Before its first assignment it holds the default
        // DateTime, so the first wait passes at once.
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        private Point _tabletView;
        private Point _pageTurnRightCorner = new Point();
        private Point _questionView;
        private String _pageText;
        // Lowercased glossary entries of the book, rebuilt in ResetTestVariables; StateLetsGo
        // requires them to match _glossaryWordsUsed after sorting.
        private List<string> _glossaryWords = new List<string>();
        // Every word that was clicked, skipped on purpose or found repeated is added here; it is
        // never cleared, so it grows across the whole run.
        private List<string> _glossaryWordsUsed = new List<string>();
        // Glossary words found in the text box being scanned, each mapped to an occurrence count
        // that is always set to 1; case 2 of ClickGlossaryWord takes words from it and
        // NextGlossaryWordOrOccurrence removes them.
        private Dictionary<string, int> _glossaryWordsAndOccurrences = new Dictionary<string, int>();
        private string _wordToUseFirstWordFirstLetterUpper;
        private string _wordToUseCamelCase;
        private string _wordToUseUpperCase;
        private Point _glossaryWordPoint = new Point();
        // Set after each forward page turn in Mode15 and Mode16, so that the next stage-2 step
        // scans the new page before another turn; cleared once the page has no words left to
        // click.
        private bool _checkForGlossaryWords = false;
        private int _numberOccurrencesForGlossaryWord = 1; //Fixed at 1 per glossary word. No page has more than one glossary word.
        private string _glossaryWordToClick;
        private int _glossaryWordOccurrenceToClick = 1;  //Fixed at 1 per glossary word. No page has more than one glossary word.
        // Index of the text box being scanned; it starts at the page's TextBoxes.Count and counts
        // down, and scanning stops after index 1.
        private int _textBoxToUse = 1;
        // The casing or substring of the current word that FindGlossaryWordInTextObject found in
        // bold; this form, not the glossary entry, is located on screen.
        private string _glossaryWordToClickAdjusted;
        // The word as it is matched against the lowercased page text; it can differ from the
        // glossary entry it stands for.
        private string _glossaryWordSearch;
        // Text object of the current text box, used both for the bold check and for the screen
        // positions of words.
        private IText _pageTextObject;

        // Registers this activity with the automation service, adds debug overlays when _debug is
        // on, and sets _automation.State to 0, the posting step counter used in StateLetsGo. It
        // then fills the expected flow keys and, in non-GUI mode, fixes the layout sizes that the
        // click points depend on.
        public Test_UnderstandWhatIRead(ActivityDependencies dependencies, IAutomation auto
            , IAutomationDetector automationDetector, IDateTime dateTime, IBookFactory bookFactory, IProgressDotsFactory progressDotsFactory)
            : base(dependencies, bookFactory, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            _automationDetector = automationDetector;
            _dateTime = dateTime;

            // _debug is false as declared, so this block runs only if that initializer is changed.
            if (_debug)
            {
                //Add grid system to the screen
                _automation.Controller.CreateGrid(this);

                //Add an indicator to show the location of the virtual mouse
                _automation.Controller.CreateMouseIndicator(this);

                //Verbose logging
                _automation.Verbose = true;
            }

            //Set the state that we are in:
            _automation.State = 0;

            //The Game Flow we should be going through
            SetFlow();

            //Switching the layout to the rightplace:
            if (!_automationDetector.IsGUIMode)
            {
                // Runs here so the fixed sizes are in place before ClickToTabletView and
                // ClickToQuestionView compute points from Test_tablet and
                // Test_questionPageBackground.
                Setlayout();
            }
        }


        // Splash state. Interaction 0 verifies the flow and initializes extra audio; interaction 3
        // attaches the glossary display handler in non-GUI mode. The later state methods follow
        // the same enter, base call, switch pattern.
        [State(1)]
        public void StateSplashScreen()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                // Returning straight after LetsGo keeps both the base state and the test steps
                // from running once an exit has been requested.
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent. This is because the logic in the Let's Go state shuffles the
                //interaction after the call but before we get a chance to use it. 
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // The inner try keeps an exception in the activity's own state code from
                    // skipping the test actions below; it is logged as an activity error,
                    // separately from automation errors.
                    base.StateSplashScreen();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ForceMediaDownload();
                        break;
                    case 3:
                        //subscribe to the display completed event so that we replay the glossary sound once the box is moved
                        if (!_automationDetector.IsGUIMode)
                        {
                            if ((Test_glossaryComponent != null))
                            {
                                // Paired with the removal in StateLetsGo interaction 0; each run
                                // of this case attaches one more handler, so the two must stay
                                // balanced.
                                Test_glossaryComponent.DisplayCompleted += GlossaryOnDisplayCompleted;
                            }
                        }
                        break;
                }

            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // Question state. Interaction 0 verifies the flow and, when the question plays audio, adds
        // the key for state 3 so the end check also expects that state; interaction 2 resets the
        // per-question fields and interaction 5 runs the operation sequence.
        [State(2)]
        public void StateQuestion()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateQuestion();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARN @@@@ QuestionState -- Dataset ({0}) -- Number of Pages including cover page ({1})", DataSet, Test_book.PageCount));
                        }
                        if (Test_curQuestion.PlaysQaAudio)
                        {
                            // This runs for every question, while Flow is filled once in SetFlow,
                            // so the key is checked first and added only on the first question
                            // that plays audio.
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 3, 0)))
                            {
                                _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
                            }
                        }
                        break;
                    case 1:
                        break;
                    case 2:
                        ResetTestVariables();
                        break;
                    case 5:
                        OperationsControl();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 3. Interaction 1 resets the test fields and interaction 3 runs OperationsControl,
        // the same pair StateQuestion uses at interactions 2 and 5, so the per-question reset
        // comes before the operations on either path.
        [State(3)]
        public void StateQuestionAnswerAudio()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateQuestionAnswerAudio();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        ResetTestVariables();
                        break;
                    case 3:
                        OperationsControl();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 4. Interaction 0 verifies the flow and resets the per-question fields; interaction
        // 1 runs OperationsControl.
        [State(4)]
        public void StateAnswer()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateAnswer();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        ResetTestVariables();
                        break;
                    case 1:
                        OperationsControl();
                        break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 5. In Mode16, Mode20 and Mode22 the test answers wrong on purpose, so reaching
        // this state passes only after StateSecondIncorrectReturn has set _forceCorrectAnswer;
        // otherwise the run is marked failed.
        [State(5)]
        public void StateCorrect()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateCorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if ((_automation.TestMode == TestModes.Mode16) || (_automation.TestMode == TestModes.Mode20) || (_automation.TestMode == TestModes.Mode22))
                        {
                            if (!_forceCorrectAnswer)
                            {
                                _logger.Error(string.Format("@@@@ FAILURE @@@@ CorrectState -- FAILED -- TestMode: {0} -- An incorrect answer was picked and should not have been -- quesiton {1}", _automation.TestMode, Test_curQuestionIndex));
                                _passed = false;
                            }
                        }
                        break;
                    // Interaction 1 checks for the last question. With 5 entries in
                    // Test_rawQuestionData the last index is 4, 4 >= 5 - 1 holds, and the state
                    // machine is sent to state 11, StateLetsGo.
                    case 1:

                        // --Check if is last question
                        if (Test_curQuestionIndex >= Test_rawQuestionData.Count - 1)
                        {
                        //Skip the second incorrect and proceed to Lets Go
                            if ((_automation.TestMode != TestModes.Mode15 || _automation.TestMode != TestModes.Mode16))
                            {
                                StateManager.GoToState(11);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 6. In the right-answer modes (15, 17, 19, 21) answer 0 was picked, so reaching
        // this state marks the run failed; in every mode, interaction 7 then clicks back to the
        // question view.
        [State(6)]
        public void StateFirstIncorrect()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateFirstIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode17) || (_automation.TestMode == TestModes.Mode19) || (_automation.TestMode == TestModes.Mode21))
                        {
                            _logger.Error(string.Format("@@@@ FAILURE @@@@ FirstIncorrectState -- FAILED -- TestMode: {0} -- A correct answer was picked and should not have been -- question {1}", _automation.TestMode, Test_curQuestionIndex));
                            _passed = false;
                        }

                        // ClickToQuestionView presses on one call and releases on the next, so the
                        // release depends on this interaction being run again.
                        ClickToQuestionView();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 7, the second attempt in the wrong-answer modes: it presses answer 2 and then
        // Submit, using the same _pickAnswer alternation as stage 5.
        [State(7)]
        public void StateFirstIncorrectReturn()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateFirstIncorrectReturn();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        if ((_automation.TestMode == TestModes.Mode16) || (_automation.TestMode == TestModes.Mode18) || (_automation.TestMode == TestModes.Mode20) || (_automation.TestMode == TestModes.Mode22))
                        {
                            // Answer 2 differs from answer 1, picked in stage 5, and from answer
                            // 0, picked by the right-answer modes; _pickAnswer is true again here
                            // because the earlier Submit release set it.
                            if (_pickAnswer == true)
                            {
                                ClickAnswer(2);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 8 only verifies the flow on interaction 0; SetFlow expects it in Mode16, Mode20
        // and Mode22.
        [State(8)]
        public void StateSecondIncorrectIntro()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateSecondIncorrectIntro();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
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
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 9, which also only verifies the flow on interaction 0.
        [State(9)]
        public void StateSecondIncorrectPages()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateSecondIncorrectPages();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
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
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 10. Interaction 3 sets _forceCorrectAnswer before answer 0 is pressed and
        // submitted, so the StateCorrect check that follows accepts the correct answer.
        [State(10)]
        public void StateSecondIncorrectReturn()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateSecondIncorrectReturn();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        //The game requires us to pick the correct answer here. 
                        //If we don't we'll be asked another set of questions which complicates things. 
                        _forceCorrectAnswer = true;

                        if ((_automation.TestMode == TestModes.Mode16) || (_automation.TestMode == TestModes.Mode18) || (_automation.TestMode == TestModes.Mode20) || (_automation.TestMode == TestModes.Mode22))
                        { 
                            if (_pickAnswer == true)
                            {
                                ClickAnswer(0);
                            }
                            else
                            {
                                ClickSubmit();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // State 11. Interaction 0 checks, in Mode15 and Mode16, that every glossary word was used
        // and then detaches the glossary handler; interaction 3 posts the result over four calls
        // and afterwards hands control back through AutomationLetsGo.
        [State(11)]
        public void StateLetsGo()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.StateLetsGo();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode16))
                        {
                            // Both lists are sorted in place because SequenceEqual compares
                            // position by position; the lists must also agree on duplicates, so a
                            // word present twice in one list and once in the other fails the
                            // check.
                            _glossaryWords.Sort();
                            _glossaryWordsUsed.Sort();
                            if (!_glossaryWordsUsed.SequenceEqual(_glossaryWords))
                            {
                                _logger.Error(string.Format("@@@@ ERROR @@@@ LetsGoState -- FAILED -- Glossary word list and glossary words used do not match -- TestMode: {0} -- Dataset {1}", _automation.TestMode, DataSet));
                                // This count difference can be zero or negative when the lists
                                // differ in content, so the loop below names each missing word as
                                // well.
                                _logger.Error(string.Format("@@@@ ERROR @@@@ LetsGo Validation - Number of glossary words not clicked on -- {0}", _glossaryWords.Count - _glossaryWordsUsed.Count));
                                _passed = false;

                                for (int i = 0; i < _glossaryWords.Count; i = i + 1)
                                {
                                    if (!_glossaryWordsUsed.Contains(_glossaryWords[i]))
                                    {
                                        _logger.Error(string.Format("@@@@ ERROR @@@@ LetsGo Validation - Glossary word not clicked on -- {0}", _glossaryWords[i]));
                                    }
                                }

                                if (_debug)
                                {
                                    for (int i = 0; i < _glossaryWords.Count; i = i + 1)
                                    {
                                        _logger.Warning(string.Format("@@@@ WARNING @@@@ Glossary word {0} is {1}", i, _glossaryWords[i]));
                                    }

                                    for (int i = 0; i < _glossaryWordsUsed.Count; i = i + 1)
                                    {
                                        _logger.Warning(string.Format("@@@@ WARNING @@@@ Glossary word used {0} is {1}", i, _glossaryWordsUsed[i]));
                                    }
                                }
                            }
                            else
                            {
                                _logger.Info(string.Format("@@@@ INFO @@@@ Glossary word list and glossary words used match"));
                            }
                        }

                        //unsubscribe from the display completed event now that the glossary is no longer used
                        if (!_automationDetector.IsGUIMode)
                        {
                            if ((Test_glossaryComponent != null))
                            {
                                Test_glossaryComponent.DisplayCompleted -= GlossaryOnDisplayCompleted;
                            }
                        }
                        break;
                    case 3:
                        if (_debug)
                        {
                            _logger.Warning("@@@@ WARNING @@@@ TURN OFF DEBUG");
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ LetsGoState - Test_numBookPages {0} - Dataset {1}", Test_numBookPages, DataSet));

                        }
                        if (!_posted)
                        {
                            // Starting from the 0 set in the constructor, _automation.State
                            // advances one step per call: verify the flow, log the result, post
                            // it, then set _posted. The fifth call into this interaction is
                            // therefore the first to reach AutomationLetsGo.
                            switch (_automation.State)
                            {
                                // VerifyFlowAtEnd receives the current pass flag, and its return
                                // value replaces _passed before the result is logged and posted.
                                case 0:
                                    //Verify that all datapoints have been accounted for and none missed.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    _automation.State++;
                                    break;
                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;
                                case 3:
                                    _posted = true;
                                    break;
                                default:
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
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }


        // Reward screen, registered as state -9999. Only interaction 43 is acted on, and it hands
        // control back through AutomationLetsGo.
        [State(-9999)]
        public void RewardScreenState()
        {
            //Check whether root is calling the activity to exit
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                //Fix the interactions before calling the StateComponent
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                { 
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        // Runs one step of the per-question sequence named by _operationNumber. Each stage block
        // is a separate if that sees the value the block before it just set, so several stages can
        // run in one call. For example, in Mode17 the else sets 4; if the question plays no audio,
        // stage 4 sets 5, and stage 5 presses answer 0 in that same call.
        private void OperationsControl()
        {
            // Stages 1 to 3, the book walk, exist only for Mode15 and Mode16. ResetTestVariables
            // starts the first question at stage 1 and every later question at stage 4.
            if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode16))
            {
                if (_operationNumber == 1)
                {
                    if ((_debug) && (_showDebugOnce))
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 2 - Slide to Book View - Current Book State View {0}", Test_curBookState));
                        _showDebugOnce = false;
                    }

                    // The book state is compared by its string name. While it is still Question,
                    // the tablet is pressed and released; once it has changed, the stage waits
                    // 2000 ms after that release before moving on.
                    if (Test_curBookState.ToString() == "Question")
                    {
                        ClickToTabletView();
                    }
                    else
                    {
                        TimeSpan time1 = _dateTime.Now - _startTime;
                        if (time1.TotalMilliseconds > 2000)
                        {
                            _operationNumber = 2;
                            _showDebugOnce = true;
                        }
                    }
                }

                if (_operationNumber == 2)
                {
                    if ((_debug) && (_showDebugOnce))
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 3 - Click through book pages - Current Book State View {0}", Test_curBookState));
                        _showDebugOnce = false;
                    }

                    // Each page-turn and glossary step waits _waitTime, 3000 ms, after the last
                    // _startTime, which every helper release refreshes; a release at 10.0 s allows
                    // the next step only after 13.0 s.
                    TimeSpan time1 = _dateTime.Now - _startTime;
                    if (time1.TotalMilliseconds > _waitTime)
                    {
                        if (_doneTurningPages == false)
                        {
                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 2 - Current Page {0}", Test_book.CurrentPage));
                                _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 2 - expected page is ({0}),current page is ({1})", _expectedPageNumber, Test_book.CurrentPage));
                            }
                            // Compares the page the turns should have reached with the book's
                            // actual CurrentPage, where 0 is the cover.
                            if ((_expectedPageNumber != Test_book.CurrentPage) && (_showPageTurnFailureOnce == true))
                            {
                                if (_expectedPageNumber == 0)
                                {
                                    _logger.Error(string.Format("@@@@ FALIURE @@@@ OperationsControl - Operation 2 - Page did not turn - expected page is (Cover Page), but the current page is ({0})", Test_book.CurrentPage));
                                }
                                else if (Test_book.CurrentPage == 0)
                                {
                                    _logger.Error(string.Format("@@@@ FALIURE @@@@ OperationsControl - Operation 2 - Page did not turn - expected page is ({0}), but the current page is (Cover Page)", _expectedPageNumber));
                                }
                                else
                                {
                                    _logger.Error(string.Format("@@@@ FALIURE @@@@ OperationsControl - Operation 2 - Page did not turn - expected page is ({0}), but the current page is ({1})", _expectedPageNumber, Test_book.CurrentPage));
                                }
                                _passed = false;
                                _showPageTurnFailureOnce = false;

                            }

                            // Glossary scanning takes priority: after a forward turn in Mode15 or
                            // Mode16, the new page is scanned and its words clicked before the
                            // next turn, except on the cover.
                            if ((Test_book.CurrentPage != 0) && (_checkForGlossaryWords == true))
                            {
                                ClickGlossaryWord();
                            }
                            else
                            {
                                // In non-GUI mode the turning method depends on the page count; in
                                // GUI mode it depends on TestMode instead, with Mode15 using
                                // corner turns and Mode16 the page buttons.
                                if (!_automationDetector.IsGUIMode)
                                {
                                    //Determine whether to use the page buttons or a corner page turn (only 10 pages can use buttons)
                                    if (Test_book.Pages.Count > 11) //Use >11 because there will be pages count +1 for the cover page.
                                    {
                                        ClickCornerPageTurn();
                                    }
                                    else
                                    {
                                        MainBookPageButtonControl();
                                    }
                                }
                                else
                                {
                                    if (_automation.TestMode == TestModes.Mode15)
                                    {
                                        ClickCornerPageTurn();
                                    }
                                    else
                                    {
                                        MainBookPageButtonControl();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // _doneTurningPages is set by the last backward corner release or by
                            // the release of the cover button.
                            _operationNumber = 3;
                            _showDebugOnce = true;
                        }
                    }
                }
                if (_operationNumber == 3)
                {
                    if ((_debug) && (_showDebugOnce))
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 4 - Slide to Question View - Current Book State View {0}", Test_curBookState));
                        _showDebugOnce = false;
                    }
                    // Either book-state name means the book is still showing, so the question view
                    // is requested; otherwise, 2000 ms after the release, stage 4 begins.
                    if ((Test_curBookState.ToString() == "Book") || (Test_curBookState.ToString() == "BookOnFirstFeedback"))
                    {
                        ClickToQuestionView();
                    }
                    else
                    {
                        TimeSpan time1 = _dateTime.Now - _startTime;
                        if (time1.TotalMilliseconds > 2000)
                        {
                            _operationNumber = 4;
                            _showDebugOnce = true;
                        }
                    }
                }
            }
            else
            {
                //Since the only thing changing between the modes is the extra book time code above, jump ahead to operations 4 for them.
                _operationNumber = 4;
            }

            // Audio hints are played only when the question has them: first the question speaker,
            // then the speakers of answers 0, 1 and 2, each at least 2000 ms after the previous
            // release.
            if (_operationNumber == 4)
            {
                if ((_debug) && (_showDebugOnce))
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 1 - Click on Audio Hints"));
                    _showDebugOnce = false;
                }
                if (Test_curQuestion.PlaysQaAudio)
                {
                    TimeSpan time1 = _dateTime.Now - _startTime;
                    if (time1.TotalMilliseconds > 2000)
                    {
                        //Click on hint button for question.

                        if (_playedQuestionAudio == false)
                        {
                            ClickAudioHintQuestion();
                        }
                        else
                        {
                            // _questionAudioToClick rises only on a release, so the value 3 means
                            // all three answer speakers have been clicked.
                            if (_questionAudioToClick < 3)
                            {
                                ClickAudioHintAnwers(_questionAudioToClick);
                            }
                            else
                            {
                                _operationNumber = 5;
                                _showDebugOnce = true;
                            }
                        }

                    }
                }
                else
                {
                    _operationNumber = 5;
                    _showDebugOnce = true;
                }
            }

            if (_operationNumber == 5)
            {
                if ((_debug) && (_showDebugOnce))
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ OperationsControl - Operation 5 - Answer Questions - Current Book State View {0}", Test_curBookState));
                    _showDebugOnce = false;
                }

                // Right-answer modes pick answer 0 and wrong-answer modes pick answer 1. Each call
                // either presses or releases, so a full answer takes four calls: press the answer,
                // release it, press Submit, release it.
                if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode17) || (_automation.TestMode == TestModes.Mode19) || (_automation.TestMode == TestModes.Mode21)) //Right answer
                {
                    if (_pickAnswer == true)
                    {
                        ClickAnswer(0);
                    }
                    else
                    {
                        ClickSubmit();
                    }
                }







                if ((_automation.TestMode == TestModes.Mode16) || (_automation.TestMode == TestModes.Mode18) || (_automation.TestMode == TestModes.Mode20) || (_automation.TestMode == TestModes.Mode22)) //Wrong answer
                {
                    if (_pickAnswer == true)
                    {
                        ClickAnswer(1);
                    }
                    else
                    {
                        ClickSubmit();
                    }
                }
            }
        }







        // Turns pages with the numbered page buttons, one press or release per call. Case 0
        // presses each page button in turn, case 1 presses the right arrow once while _pageToClick
        // is within the arrow count, case 2 presses the left arrow back that many times, and case
        // 3 presses the cover button, which ends the walk.
        private void MainBookPageButtonControl()
        {
            switch (_switchMainBookPageButtonControl)
            {
                case 0: //Click on page buttons the designated amount of times
                    // With more than 9 pages, the arrow count is the number of pages beyond
                    // Test_pageButtonsLimit; for example, 12 pages with a limit of 10 gives 2. It
                    // is recomputed on every call in this case, while case 2 counts the stored
                    // value down.
                    if (Test_numBookPages > 9)
                    {
                        _numberTimesToClickPageArrow = Test_numBookPages - Test_pageButtonsLimit;
                    }

                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 0 -- _pageToClick {0}", _pageToClick));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 0 -- Test_numBookPages {0}", Test_numBookPages));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 0 -- _numberTimesToClickPageArrow {0}", _numberTimesToClickPageArrow));                        
                    }

                    // _pageToClick runs from 1 to Test_numBookPages inclusive; once it passes the
                    // last page, the machine moves to the arrow-back step or the cover step.
                    if (_pageToClick <= Test_numBookPages)
                    {

                        // A pending press means the previous call pressed a page button, so this
                        // call releases it and records the turn.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 0 Release Mouse from page button {0}", _pageToClick));
                            }
                            _automation.Controller.ReleaseMouseButton();
                            // Each button release counts as one forward turn for the page
                            // comparison in stage 2.
                            _expectedPageNumber = _expectedPageNumber + 1;
                            if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode16))
                            {
                                _checkForGlossaryWords = true;
                            }
                            // Checked before _pageToClick advances. With an arrow count of 2, the
                            // releases for pages 1 and 2 each send the next call to case 1 for one
                            // right-arrow press and release.
                            if (_pageToClick <= _numberTimesToClickPageArrow)
                            {
                                _switchMainBookPageButtonControl = 1;
                            }
                            _startTime = _dateTime.Now;
                            // _pageToClick advances only when the book state is Book; otherwise
                            // the same page button is pressed again on a later call.
                            if (Test_curBookState.ToString() == "Book")
                            {
                                _pageToClick = _pageToClick + 1;
                            break;
                           }
                        }
                        else
                        {
                            _logger.Info(string.Format("@@@@ INFO @@@@ MainBookPageButtonControl - Case 0 Clicking forward to page {0}", _pageToClick));

                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ WARN @@@@ MainBookPageButtonControl - Case 0 Clicking forward to page {0}", _pageToClick));
                            }
                            // Presses the button for _pageToClick; index 0 is left for the cover
                            // button in case 3.
                            _automation.Controller.ClickOnSprite(Test_bookPageButtons[_pageToClick]);
                            break;

                        }

                    }
                    else
                    {
                        // With no arrow presses to undo, case 2 is skipped and the cover button is
                        // pressed next.
                        if (_numberTimesToClickPageArrow > 0)
                        {
                            _switchMainBookPageButtonControl = 2;
                        }
                        else
                        {
                            _switchMainBookPageButtonControl = 3;
                        }
                        break;
                    }

                    break;

                // Right arrow: pressed on one call, released on the next, and the release returns
                // the machine to case 0.
                case 1: //Click on page arrow the designated amount of times     
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 1 Releasing mouse from clicking right arrow"));
                        }
                        _automation.Controller.ReleaseMouseButton();
                        _switchMainBookPageButtonControl = 0;
                        break;
                    }
                    else
                    {
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 1 Clicking right arrow"));
                        }

                        _automation.Controller.ClickOnSprite(Test_rightBookPageArrow);
                        break;
                    }
                   
                // Left arrow: each release lowers the arrow count by one, and at 0 the machine
                // moves to case 3. A count of 2 means two press-and-release pairs.
                case 2: //Click on left page button the designated amount of times

                    if (_numberTimesToClickPageArrow > 0)
                    {
                        if (_automation.Controller.IsProcessingClick)
                        {

                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 2 Releasing mouse from clicking left arrow"));

                            }
                            _automation.Controller.ReleaseMouseButton();
                            _numberTimesToClickPageArrow = _numberTimesToClickPageArrow - 1;

                            break;
                        }
                        else
                        {
                            if (_debug)
                            {
                                _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 2 Clicking left arrow"));
                            }
                            _automation.Controller.ClickOnSprite(Test_leftBookPageArrow);

                            break;
                        }
                    }
                    else
                    {
                      _switchMainBookPageButtonControl = 3;
                        break;
                    }

                // Cover button: its release sets the expected page to 0, restarts the wait and
                // marks the walk finished, so stage 2 moves on to stage 3 after its next wait.
                case 3: //Click cover page button
                   if (_automation.Controller.IsProcessingClick)
                    {
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 2 Releasing mouse from cover page button"));
                        }
                        _logger.Info("@@@@ INFO @@@@ MainBookPageButtonControl - Case 2 Releasing mouse from cover page button");
                        _automation.Controller.ReleaseMouseButton();
                        _expectedPageNumber = 0;
                        _startTime = _dateTime.Now;
                       _doneTurningPages = true;
                        break;
                    }
                    else
                    {
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ MainBookPageButtonControl - Case 3 Clicking cover page button"));
                        }

                        _logger.Info(string.Format("@@@@ INFO @@@@ MainBookPageButtonControl - Case 3 Clicking on cover page button"));
                        _automation.Controller.ClickOnSprite(Test_bookPageButtons[0]);
                        break;
                    }

            }
        }

        // Turns pages by clicking the page-turn indicators, one step per call. Cases 0 and 1 press
        // and release the forward corner until Test_numBookPages forward turns are done; cases 2
        // and 3 then press and release the back indicator the same number of times and finally set
        // _doneTurningPages. Unlike the button path, the case number sequences press and release,
        // not IsProcessingClick.
        private void ClickCornerPageTurn()
        {

            switch (_switchClickCornerPageTurn)
            {
                case 0:
                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickCornerPageTurn - Case 0 Clicking forward to page {0}", _pageToClick));
                    // The point lies 5 pixels in from the right edge and 1 pixel below the top of
                    // the forward indicator; an indicator at screen X 900 and width 40 gives X
                    // 935.
                    _pageTurnRightCorner.X = Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.X + (Test_book.ForwardPageTurnIndicator.Item.Width - 5);
                    _pageTurnRightCorner.Y = Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.Y + 1;

                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARN @@@@ ClickCornerPageTurn - Case 0 Clicking forward to page {0}", _pageToClick));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickCornerPageTurn - Case 0 Right Page Turn Indicator X,Y ({0}, {1})", Test_book.ForwardPageTurnIndicator.Item.X, Test_book.ForwardPageTurnIndicator.Item.Y));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickCornerPageTurn - Case 0 Right Page Turn Indicator Screen Location X,Y ({0}, {1})", Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.X, Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.Y));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickCornerPageTurn - Case 0 Book Location Upper Left Corner Screen Location ({0}, {1})", Test_book.BookSprite.ScreenLocation.X, Test_book.BookSprite.ScreenLocation.Y));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ Book Width, Height ({0}, {1})", Test_book.BookSprite.Width, Test_book.BookSprite.Height));
                        _automation.Controller.WhatsUnderPoint(_pageTurnRightCorner);
                    }
                    _automation.Controller.ClickOnPoint(_pageTurnRightCorner);
                    _switchClickCornerPageTurn = 1;
                    break;

                case 1: //Release mouse from forward page turn
                   if (_debug)
                    {
                       _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickCornerPageTurn - Case 1 Releasing mouse from right corner page turn graphic item {0}", _numberTimesClickedRightCornerPageTurn + 1));
                    }
                    _automation.Controller.ReleaseMouseButton(0, false);
                    // Only forward turns set _checkForGlossaryWords, so pages are scanned on the
                    // way forward and not again on the way back.
                    _expectedPageNumber = _expectedPageNumber + 1;
                    if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode16))
                    {
                        _checkForGlossaryWords = true;
                    }
                    _numberTimesClickedRightCornerPageTurn = _numberTimesClickedRightCornerPageTurn + 1;
                    _startTime = _dateTime.Now;
                    // With 4 book pages, the fourth forward release makes the count 4, which is
                    // not below 4, so the next call starts turning back.
                    if (_numberTimesClickedRightCornerPageTurn < Test_numBookPages)
                    {
                        _switchClickCornerPageTurn = 0;
                    }
                    else
                    {
                        _switchClickCornerPageTurn = 2;
                    }

                    break;

                case 2: //Click on back page turn
                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickCornerPageTurn - Case 2 Clicking backward to page {0}", _pageToClick));
                    
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARN @@@@ ClickCornerPageTurn - Case 2 Clicking backward to page {0}", _pageToClick));
                    }
                    // The back turn clicks the indicator sprite itself instead of a computed
                    // corner point.
                    _automation.Controller.ClickOnSprite(Test_book.BackPageTurnIndicator.Item, false);
                    _switchClickCornerPageTurn = 3;
                    break;

                case 3: //Release mouse from back page turn
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickCornerPageTurn - Case 3 Releasing mouse from left corner page turn"));
                    }
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _expectedPageNumber = _expectedPageNumber - 1;
                    _numberTimesClickedLeftCornerPageTurn = _numberTimesClickedLeftCornerPageTurn + 1;
                    _startTime = _dateTime.Now;
                    // After Test_numBookPages back turns, _expectedPageNumber has returned to 0,
                    // matching the number of forward turns.
                    if (_numberTimesClickedLeftCornerPageTurn < Test_numBookPages)
                    {
                        _switchClickCornerPageTurn = 2;
                    }
                    else
                    {
                        _doneTurningPages = true;
                    }

                    break;

            }

        }


        // Presses the answer container at the given index of Test_curQuestion.QuestionAnswers on
        // one call and releases it on the next; the release clears _pickAnswer, so the next answer
        // step goes to ClickSubmit.
        private void ClickAnswer(int indexNumToClick)
        {

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAnswer - Releasing mouse -- answer index {0}", indexNumToClick));
                }
                _automation.Controller.ReleaseMouseButton();
                _pickAnswer = false;
            }
            else
            {
                // The index must be within QuestionAnswers; the callers pass 0, 1 or 2.
                var answer = Test_curQuestion.QuestionAnswers[indexNumToClick];
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAnswer - Clicking answer {0} -- answer index {1}", answer, indexNumToClick));
                }
                _automation.Controller.ClickOnSprite(answer.AnswerContainer);
            }
        }

        // Same press-then-release pattern for the Submit button. Its release sets _pickAnswer
        // again, so the next answer step presses an answer; StateFirstIncorrectReturn and
        // StateSecondIncorrectReturn rely on this.
        private void ClickSubmit()
        {

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickSubmit - Releasing mouse"));
                }
                _automation.Controller.ReleaseMouseButton();
                _pickAnswer = true;
            }
            else
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickSubmit - Clicking Submit"));
                }
                _automation.Controller.ClickOnSprite(Test_submitQuestionButton);
            }
                       
        }

        // Presses the question speaker. The release records the time and marks the question audio
        // as played, so stage 4 moves on to the answer speakers 2000 ms later.
        private void ClickAudioHintQuestion()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAudioHintQuestion - Release mouse for question hint button"));
                }
                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
                _playedQuestionAudio = true;
            }
            else
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAudioHintQuestion - Clicking question hint button"));
                }
                _automation.Controller.ClickOnSprite(Test_curQuestion.QuestionSpeakerButton);
            }
        }

        // Same pattern for an answer's speaker button; each release moves _questionAudioToClick on
        // to the next answer.
        private void ClickAudioHintAnwers(int indexNumToClick)
        {
            // The answer is looked up on every call, so the index must be valid on the release
            // call too.
            var answer = Test_curQuestion.QuestionAnswers[indexNumToClick];

            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAudioHintAnwers - Release mouse for answer {0} hint button", indexNumToClick));
                }
                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
                _questionAudioToClick = _questionAudioToClick + 1;
            }
            else
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickAudioHintAnwers - Clicking answer {0} hint button", indexNumToClick));

                }
                _automation.Controller.ClickOnSprite(answer.SpeakerButton);
            }
        }

        // Presses a point near the tablet's right edge and releases it on the next call; the
        // release refreshes _startTime, which stage 1 uses to time its 2000 ms wait.
        private void ClickToTabletView()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToBookView - Releasing mouse from tablet to switch to book view"));
                }
                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
            }
            else
            {
                // 20 pixels in from the tablet's right edge and halfway down; with the non-GUI
                // size of 675 by 528, that is 655 to the right of and 264 below the tablet's
                // screen location.
                _tabletView = new Point(Test_tablet.ScreenLocation.X + (Test_tablet.Width - 20), Test_tablet.ScreenLocation.Y + (Test_tablet.Height / 2));
                // WhatsUnderPoint is called on every press, not only when _debug is on.
                _automation.Controller.WhatsUnderPoint(_tabletView);
                if (_debug)
                {
                   _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToBookView - Clicking tablet to switch to book view"));
                   _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToBookView - Point to click on book page - ({0}, {1})", _tabletView.X, _tabletView.Y));
                   _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToBookView - Tablet upper left corner - ({0}, {1})", Test_tablet.ScreenLocation.X, Test_tablet.ScreenLocation.Y));
                }
                _automation.Controller.ClickOnPoint(_tabletView);
            }
        }

        // Returns from the book to the question view with a press and a later release. The target
        // depends on whether DataSet is even or odd, and each release refreshes _startTime for the
        // stage-3 wait.
        private void ClickToQuestionView()
        {

            if (DataSet % 2 == 0) //Even dataset
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToQuestionView - Releasing mouse from question page to return to question page view"));
                    }
                    _automation.Controller.ReleaseMouseButton();
                    _startTime = _dateTime.Now;
                }
                else
                {
                    // 10 pixels in from the left edge of the question page background and halfway
                    // down; for the non-GUI height of 541 that is about 270 below its top.
                    _questionView = new Point(Test_questionPageBackground.ScreenLocation.X + 10, Test_questionPageBackground.ScreenLocation.Y + (Test_questionPageBackground.Height / 2));
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToQuestionView - Clicking question page to return to question page view"));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToBookView - Point to click on book page - ({0}, {1})", _questionView.X, _questionView.Y));
                    }
                    _automation.Controller.ClickOnPoint(_questionView);
                }
 

            }
            else //Odd dataset
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToQuestionView - Releasing mouse from clicking question ribbon in book page view to return to question view"));
                    }
                    _automation.Controller.ReleaseMouseButton();
                    _startTime = _dateTime.Now;
                }
                else
                {
                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickToQuestionView - Clicking question ribbon in book page view to return to question view"));
                    }
                    // Odd data sets press the question ribbon sprite instead of a computed point.
                    _automation.Controller.ClickOnSprite(Test_questionRibbon);
                }

 
            }

        }

        // Sets fixed widths and heights on the tablet, the question page background and the
        // background; the constructor calls it only in non-GUI mode.
        private void Setlayout()
        {
           
            Test_tablet.Width = 675;
            Test_tablet.Height = 528;

            Test_questionPageBackground.Width = 531;
            Test_questionPageBackground.Height = 541;


            Test_background.Width = 1231;
            Test_background.Height = 600;

        }

        // Finds and clicks the glossary words on the current page, one step per call. Case 0
        // selects the highest text box index, case 1 searches that box's text, case 2 locates the
        // next found word in bold and presses it, case 3 releases it, and case 4 waits, then
        // presses and releases the glossary close button. NextGlossaryWordOrOccurrence chooses
        // between the next word, the next lower text box and finishing the page.
        private void ClickGlossaryWord()
        {

            switch(_switchClickGlossaryWords)
            { 
                case 0: //Get list of glossary words

                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWords Case 0 - Get list of glossary words."));

                    // Cleared for each page so that words found on an earlier page do not carry
                    // over.
                    _glossaryWordsAndOccurrences.Clear();


                    // Scanning starts at index Count and counts down; index 0 is never scanned.
                    _textBoxToUse = Test_book.Pages[Test_book.CurrentPage].TextBoxes.Count;

                    if (_debug)
                    {
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords --Number of text boxes on page {0} is {1}", Test_book.CurrentPage, _textBoxToUse));

                        for (int i = 0; i < _glossaryWords.Count; i = i + 1)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords -- Glossary word {0} is {1}", i, _glossaryWords[i]));
                        }
                    }

                    _switchClickGlossaryWords = 1;
                    break;

                case 1: //Find any occurrence of glossary words

                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWords Case 1 - Find any occurence of glossary words on current page ({0}) ", Test_book.CurrentPage));


                        // The text is lowercased to match the lowercased entries built in
                        // ResetTestVariables, so the search ignores case.
                        _pageText = Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].GetText().MediaName.ToLower();

                        for (int i = 0; i < _glossaryWords.Count; i = i + 1)
                        {
                            _numberOccurrencesForGlossaryWord = 0;

                            _glossaryWordSearch = _glossaryWords[i];
                            // \b needs a word character on one side, so a pattern ending in an
                            // apostrophe cannot match before a space or the end of the text. The
                            // apostrophe is dropped for the search, while the original entry stays
                            // the key.
                            if (_glossaryWordSearch == "competitors'")
                            {
                                _glossaryWordSearch = "competitors";
                            }


                        // Whole-word match with the word escaped for regex use: "grin" matches "a
                        // grin." but not "grinning", and a phrase must appear with its words in
                        // order.
                        if (System.Text.RegularExpressions.Regex.IsMatch(_pageText, string.Format(@"\b{0}\b", Regex.Escape(_glossaryWordSearch))))
                                {

                                    // A second match for the same key can come only from a
                                    // repeated entry in _glossaryWords, and that repeat is added
                                    // straight to _glossaryWordsUsed.
                                    if (!_glossaryWordsAndOccurrences.ContainsKey(_glossaryWords[i]))
                                    {
                                        _numberOccurrencesForGlossaryWord = 1;  //Fixed value per No page has more than one occurrence of glossary words.
                                        _glossaryWordsAndOccurrences.Add(_glossaryWords[i], _numberOccurrencesForGlossaryWord);
                                    }
                                    else
                                    {
                                        _glossaryWordsUsed.Add(_glossaryWords[i]);
                                    }


                                }

                        }

                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords -- Page {0} -- Textbox {1} -- text is: {2}", Test_book.CurrentPage, _textBoxToUse, Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].GetText().MediaName));
                        }

                        // Found words go to case 2. With none found, the next lower text box is
                        // scanned on the next call; after box 1, the page is done and page turning
                        // resumes.
                        if (_glossaryWordsAndOccurrences.Count != 0)
                        {
                            _switchClickGlossaryWords = 2;
                            break;
                        }
                        else
                        {
                            if (_textBoxToUse > 1)
                            {
                                _textBoxToUse = _textBoxToUse - 1;
                                break;
                            }
                            else
                            {
                                _logger.Info(string.Format("@@@@ INFO @@@@ No glossary words found -- Dataset {0}, Page {1}", DataSet, Test_book.CurrentPage));
                                _switchClickGlossaryWords = 0;
                                _checkForGlossaryWords = false;
                                break;
                            }
                        }
                  
                case 2://Get coordinates of glossary words and click on it.

                    _pageTextObject = Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].GetText();
                    // Takes whichever key the dictionary yields first;
                    // NextGlossaryWordOrOccurrence removes it afterwards, so each found word is
                    // handled once.
                    _glossaryWordToClick = _glossaryWordsAndOccurrences.First().Key;
                    _glossaryWordOccurrenceToClick = _glossaryWordsAndOccurrences[_glossaryWordToClick];

                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWords Case 2 -- Get coordinates of glossary words and click on it. Page ({0}) - Word ({1})", Test_book.CurrentPage, _glossaryWordToClick));


                    // These values are overwritten by FindGlossaryWordInTextObject, which
                    // recomputes all three casing variants.
                    _wordToUseCamelCase = UppercaseFirst(_glossaryWordToClick);
                    _wordToUseUpperCase = _glossaryWordToClick.ToUpper();

  
                    // A word not found in bold is not clicked, and the machine goes straight on to
                    // the next word or text box.
                    if (!FindGlossaryWordInTextObject())
                    {
                        NextGlossaryWordOrOccurrence();
                        break;
                    }


                    // The word center is relative to the text object, so the object's screen
                    // location is added to give a screen point.
                    _glossaryWordPoint = _automation.GetCenterOfFirstWordWithin(_pageTextObject, _glossaryWordToClickAdjusted, _glossaryWordOccurrenceToClick) + _pageTextObject.ScreenLocation;

                    // Per-data-set pixel shifts to the left for particular words on particular
                    // pages.
                    if ((DataSet == 1025) && (Test_book.CurrentPage == 1))
                    {

                        if (_glossaryWordToClick == "gross")
                        {
                            _glossaryWordPoint.X = _glossaryWordPoint.X - 10;
                        }
                        if (_glossaryWordToClick == "squirmed")
                        {
                            _glossaryWordPoint.X = _glossaryWordPoint.X - 10;

                        }
                    }

                    if ((DataSet == 2066) && (Test_book.CurrentPage == 4) && (_glossaryWordToClick == "gal"))
                    {
                        _glossaryWordPoint.X = _glossaryWordPoint.X - 7;

                    }

                    if ((DataSet == 2066) && (Test_book.CurrentPage == 6) && (_glossaryWordToClick == "sore"))
                    {
                        _glossaryWordPoint.X = _glossaryWordPoint.X - 7;

                    }

                    // For these data sets the back page-turn indicator is shrunk to 25 by 25 while
                    // "scene" is clicked; case 4 restores it to 31 by 31 after the glossary box is
                    // closed.
                    if (((DataSet == 1020) || (DataSet == 2020) || (DataSet == 2058)) && (_glossaryWordToClick == "scene"))
                    {
                        Test_book.BackPageTurnIndicator.Item.Height = 25;
                        Test_book.BackPageTurnIndicator.Item.Width = 25;
                    }

                    // For this phrase the point is taken from the word "record" instead: the
                    // second match on page 1 and the first match on other pages.
                    if (_glossaryWordToClick == "record to break")
                    {
                        if (Test_book.CurrentPage == 1)
                        {

                            _glossaryWordPoint = _automation.GetCenterOfLastWordWithin(_pageTextObject, "record", 2) + _pageTextObject.ScreenLocation;
                        }
                        else
                        {
                            _glossaryWordPoint = _automation.GetCenterOfLastWordWithin(_pageTextObject, "record", 1) + _pageTextObject.ScreenLocation;
                        }
                    }

                    // On page 5, "forest floor" is located by the word "forest".
                    if ((Test_book.CurrentPage == 5) && (_glossaryWordToClick == "forest floor"))                    
                    {
                        _glossaryWordPoint = _automation.GetCenterOfLastWordWithin(_pageTextObject, "forest", _glossaryWordOccurrenceToClick) + _pageTextObject.ScreenLocation;
                    }

                    if (_debug)
                    {

                        // Only the debug block computes these corner values here; the click itself
                        // uses _glossaryWordPoint.
                        _pageTurnRightCorner.X = Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.X + (Test_book.ForwardPageTurnIndicator.Item.Width - 5);
                        _pageTurnRightCorner.Y = Test_book.ForwardPageTurnIndicator.Item.ScreenLocation.Y + 1;

                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWord - Glossary Word Point ({0}, {1})", _glossaryWordPoint.X, _glossaryWordPoint.Y));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWord - Glossary Word Text Box Location ({0}, {1})", (Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].X + _pageTextObject.ScreenLocation.X), (Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].Y + _pageTextObject.ScreenLocation.Y)));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWord - Glossary Word Text Box Width, Height ({0}, {1})", Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].Width, Test_book.Pages[Test_book.CurrentPage].TextBoxes[_textBoxToUse].Height));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWord - Backward Page Turn Point ({0}, {1})", (Test_book.BackPageTurnIndicator.Item.X + _pageTextObject.ScreenLocation.X), (Test_book.BackPageTurnIndicator.Item.Y + _pageTextObject.ScreenLocation.Y)));
                        _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWord - Backward Page Turn Size ({0}, {1})", Test_book.BackPageTurnIndicator.Item.Width, Test_book.BackPageTurnIndicator.Item.Height));
                    }
                    if (!_automationDetector.IsGUIMode)
                    {
                        // && binds tighter than ||, so this reads as two alternatives, data set
                        // 2038 or data set 2070, each on page 4 with "amazing"; those are marked
                        // used and skipped without a click.
                        if ((DataSet == 2038) && (Test_book.CurrentPage == 4) && (_glossaryWordToClickAdjusted == "amazing") || (DataSet == 2070) && (Test_book.CurrentPage == 4) && (_glossaryWordToClickAdjusted == "amazing"))
                        {
                            if (!_glossaryWordsUsed.Contains(_glossaryWordToClick))
                            {
                                _glossaryWordsUsed.Add(_glossaryWordToClick);
                            }
                            NextGlossaryWordOrOccurrence();
                        }
                        else
                        {
                            _automation.Controller.ClickOnPoint(_glossaryWordPoint);
                            _switchClickGlossaryWords = 3;
                        }
                    }
                    else
                    {
                        _automation.Controller.ClickOnPoint(_glossaryWordPoint);
                        _switchClickGlossaryWords = 3;
                    }
                    break;

                case 3: //Release mouse from glossary word
                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWords Case 3 -- Relesase mouse from glossary word."));
                    // Case 3 expects the press from case 2 to be pending. If none is, the error is
                    // logged and the machine stays in case 3, so it is logged again on the next
                    // call.
                    if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _startTime = _dateTime.Now;
                            _switchClickGlossaryWords = 4;

                        }
                        else
                        {
                            _logger.Error(string.Format("@@@@ ERROR @@@@ Mouse not pressed"));
                        }

                    break;
                
                case 4: //Close Glossary box after 3 second delay
                    _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWords Case 4 -- Close Glossary box after 5 second delay"));
                
                        TimeSpan time1 = _dateTime.Now - _startTime;
                        // The wait runs from the release in case 3, which gives the glossary box
                        // 3000 ms before the close button is tried.
                        if (time1.TotalMilliseconds > 3000)
                        {
                            // A pending press here is the close-button press from the previous
                            // call. _startTime is not refreshed after that press, so the release
                            // comes on the very next call.
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton();
                                // Restores the back indicator size that case 2 may have reduced
                                // for "scene".
                                Test_book.BackPageTurnIndicator.Item.Height = 31;
                                Test_book.BackPageTurnIndicator.Item.Width = 31;

                                NextGlossaryWordOrOccurrence();
                                _startTime = _dateTime.Now;


                            }
                            else
                            {


                                if (_debug)
                                {
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Close Button X,Y ({0}, {1})", Test_book.GlossaryComponent.CloseButton.ScreenLocation.X, Test_book.GlossaryComponent.CloseButton.ScreenLocation.Y));
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Close Button Height ({0})", Test_book.GlossaryComponent.CloseButton.Height));
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Close Button Width ({0})", Test_book.GlossaryComponent.CloseButton.Width));
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Box X,Y ({0}, {1})", Test_book.GlossaryComponent.GlossaryContainer.ScreenLocation.X, Test_book.GlossaryComponent.GlossaryContainer.ScreenLocation.Y));
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Box Height ({0})", Test_book.GlossaryComponent.GlossaryContainer.Height));
                                    _logger.Warning(string.Format("@@@@ WARNING @@@@ ClickGlossaryWords Case 4 -- Glossary Box Width ({0})", Test_book.GlossaryComponent.GlossaryContainer.Width));



                                }

                                // A visible close button counts as proof that the glossary box
                                // opened, so the word is recorded as used before the box is
                                // closed.
                                if (Test_book.GlossaryComponent.CloseButton.Visible)
                                {
                                    if (!_glossaryWordsUsed.Contains(_glossaryWordToClick))
                                    {
                                        _glossaryWordsUsed.Add(_glossaryWordToClick);
                                    }

                                    _automation.Controller.ClickOnSprite(Test_book.GlossaryComponent.CloseButton);

                                }
                                else
                                {
                                    if ((DataSet == 1025) && (Test_book.CurrentPage == 1) && (_glossaryWordToClick == "gross")) //This is a known issue where the click works when done manually but does not open the box through automation.
                                    {
                                        _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWord -- Known Issue -- Works manually -- Glossary box did not open. Glossary word: ({0}) -- Page: ({1}) --  Dataset: ({2}) -- TestMode: ({3}) ", _glossaryWordToClick, Test_book.CurrentPage, DataSet, _automation.TestMode));

                                        if (!_glossaryWordsUsed.Contains(_glossaryWordToClick))
                                        {
                                            _glossaryWordsUsed.Add(_glossaryWordToClick);
                                        }
                                    }
                                    else if ((DataSet == 2044) && (Test_book.CurrentPage == 4) && (_glossaryWordToClick == "orbit")) //This is a known issue where the click works when done manually but does not open the box through automation.
                                    {
                                        _logger.Info(string.Format("@@@@ INFO @@@@ ClickGlossaryWord -- Known Issue -- Works manually -- Glossary box did not open. Glossary word: ({0}) -- Page: ({1}) --  Dataset: ({2}) -- TestMode: ({3}) ", _glossaryWordToClick, Test_book.CurrentPage, DataSet, _automation.TestMode));

                                        if (!_glossaryWordsUsed.Contains(_glossaryWordToClick))
                                        {
                                            _glossaryWordsUsed.Add(_glossaryWordToClick);
                                        }

                                    }
                                    else
                                    {
                                        // Any other word whose box did not open fails the run.
                                        _logger.Error(string.Format("@@@@ ERROR @@@@ ClickGlossaryWord -- FAILED -- Glossary box did not open. Glossary word: ({0}) -- Page: ({1}) --  Dataset: ({2}) -- TestMode: ({3}) ", _glossaryWordToClick, Test_book.CurrentPage, DataSet, _automation.TestMode));
                                        _passed = false;

                                    }
                                }


                                // With no close press to release, the machine moves on directly
                                // and restarts the wait.
                                NextGlossaryWordOrOccurrence();

                                _startTime = _dateTime.Now;
                            }

                        }
                    break;
            }
        }





        // Drops the current word, or lowers its count when more than one occurrence is recorded,
        // then picks the next step: another found word (case 2), the next lower text box (case 1),
        // or, after box 1, case 0 with _checkForGlossaryWords cleared so that stage 2 turns the
        // page. All counts are set to 1, so the word is always removed.
        private void NextGlossaryWordOrOccurrence()
        {
            if (_glossaryWordOccurrenceToClick > 1)
            {
                _glossaryWordsAndOccurrences[_glossaryWordToClick] = _glossaryWordsAndOccurrences[_glossaryWordToClick] - 1;

            }
            else
            {
                _glossaryWordsAndOccurrences.Remove(_glossaryWordToClick);
            }


            if (_glossaryWordsAndOccurrences.Count != 0)
            {
                _switchClickGlossaryWords = 2;
             }
            else
            {
                // With 3 text boxes: after box 3's words, the index becomes 2 and case 1 scans box
                // 2; after box 1 it becomes 0, and the page is finished.
                _textBoxToUse = _textBoxToUse - 1;
                if (_textBoxToUse != 0)
                {
                    _switchClickGlossaryWords = 1;
                }
                else
                {
                    _switchClickGlossaryWords = 0;
                    _checkForGlossaryWords = false;
                }
            }

        }

        // Looks for the current word in bold in _pageTextObject under several casings and stores
        // the form found in _glossaryWordToClickAdjusted. It tries plain lowercase first, then
        // first letter upper, then every word capitalized with the rest lowered, then all upper,
        // and finally a few phrases that no variant produces. For two listed page-word pairs it
        // returns false without failing; in any other miss it returns false and clears _passed.
        private bool FindGlossaryWordInTextObject()
        {
            bool wordFound = false;
            _wordToUseFirstWordFirstLetterUpper = UppercaseFirst(_glossaryWordToClick);
            _wordToUseCamelCase = UppercaseFirstOfEachWord(_glossaryWordToClick); // CamelCase
            _wordToUseUpperCase = _glossaryWordToClick.ToUpper();

            if (_pageTextObject.IsBolded(_glossaryWordToClick, _glossaryWordOccurrenceToClick))
            {
                // If the text also has "ear-to-ear grin" in bold, the form to locate becomes
                // "grin", whatever the current entry is.
                if (_pageTextObject.IsBolded("ear-to-ear grin", _glossaryWordOccurrenceToClick))
                {
                    _glossaryWordToClickAdjusted = "grin";
                }
                else
                {
                     _glossaryWordToClickAdjusted = _glossaryWordToClick;
                }
                wordFound = true;
            }
            else if (_pageTextObject.IsBolded(_wordToUseFirstWordFirstLetterUpper, _glossaryWordOccurrenceToClick))
            {
                // "forest floor" here would become "Forest floor".
                _glossaryWordToClickAdjusted = _wordToUseFirstWordFirstLetterUpper;
                wordFound = true;
            }
            else if (_pageTextObject.IsBolded(_wordToUseCamelCase, _glossaryWordOccurrenceToClick))
            {
                // "forest floor" here would become "Forest Floor".
                _glossaryWordToClickAdjusted = _wordToUseCamelCase;
                wordFound = true;
            }
            else if (_pageTextObject.IsBolded(_wordToUseUpperCase, _glossaryWordOccurrenceToClick))
            {
                // "forest floor" here would become "FOREST FLOOR".
                _glossaryWordToClickAdjusted = _wordToUseUpperCase;
                wordFound = true;
            }
            else if (_glossaryWordToClick == "just what i needed")
            {
                if (_pageTextObject.IsBolded("Just what I needed", _glossaryWordOccurrenceToClick))
                {
                    _glossaryWordToClickAdjusted = "Just what I needed";
                    wordFound = true;
                }
            }
            else if (_glossaryWordToClick == "just what i need")
            {
                if (_pageTextObject.IsBolded("Just what I need", _glossaryWordOccurrenceToClick))
                {
                    _glossaryWordToClickAdjusted = "Just what I need";
                    wordFound = true;
                }
            }
            else if (_glossaryWordToClick == "nobel prize for literature")
            {
                // UppercaseFirstOfEachWord would give "Nobel Prize For Literature" with a capital
                // F, so the exact bold form is tried here.
                if (_pageTextObject.IsBolded("Nobel Prize for Literature", _glossaryWordOccurrenceToClick))
                {
                    _glossaryWordToClickAdjusted = "Nobel Prize for Literature";
                    wordFound = true;
                }
            }
            else if (_glossaryWordToClick == "taking forever")
            {
                // None of the generated variants mixes cases this way, so "taking FOREVER" is
                // tried literally.
                if (_pageTextObject.IsBolded("taking FOREVER", _glossaryWordOccurrenceToClick))
                {
                    _glossaryWordToClickAdjusted = "taking FOREVER";
                    wordFound = true;
                }
            }
            else if ((DataSet == 1004) && (Test_book.CurrentPage == 4) && (_glossaryWordToClick == "enemy"))
            {
                // For these two listed page-word pairs a miss does not count as a failure, but
                // false is still returned, so the word is not clicked.
                _logger.Info(string.Format("@@@@ INFO @@@@ FindGlossaryWordInTextObject -- Validation skipped -- Dataset ({0}) - Page ({1}), Word ({2})", DataSet, Test_book.CurrentPage, _glossaryWordToClick));
            }
            else if ((DataSet == 2070) && (Test_book.CurrentPage == 1) && (_glossaryWordToClick == "magician"))
            {
                _logger.Info(string.Format("@@@@ INFO @@@@ FindGlossaryWordInTextObject -- Validation skipped -- Dataset ({0}) - Page ({1}), Word ({2})", DataSet, Test_book.CurrentPage, _glossaryWordToClick));
            }
            else
            {
                _logger.Error(string.Format("@@@@ ERROR @@@@ FindGlossaryWordInTextObject -- FAILED -- Glossary word in text but either (case mismatch) or (not in bold). Glossary word: ({0}) -- Page: ({1}) --  Dataset: ({2}) -- TestMode: ({3}) ", _glossaryWordToClick, Test_book.CurrentPage, DataSet, _automation.TestMode));
                _logger.Error(string.Format("@@@@ ERROR @@@@ FindGlossaryWordInTextObject -- FAILED -- Page text is ({0})", _pageText));
                _passed = false;

            }




            return wordFound;
        }



        // Upper-cases only the first character, so "gal" becomes "Gal"; null or empty input gives
        // an empty string.
        private string UppercaseFirst(string s)
        {
            // Check for empty string.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.
            return char.ToUpper(s[0]) + s.Substring(1);
        }

        // Capitalizes the first letter and each letter that follows whitespace, and lowers every
        // other letter, so "taking FOREVER" becomes "Taking Forever". It reads position 0 without
        // a check, so the input must be non-empty.
        private string UppercaseFirstOfEachWord(string s)
        {
           //Make first letter upper
            var sb = new StringBuilder(s);
            sb[0] = char.ToUpper(sb[0]);

            //Make first character of each word upper if following character is space.
           for (int i = 1; i < sb.Length; i++)
            {
                if (char.IsWhiteSpace(sb[i - 1])) //If previous character is white space
                {
                    sb[i] = char.ToUpper(sb[i]);
                }
                else //Set all character to lower case
                {
                    sb[i] = char.ToLower(sb[i]);
                }
            }

            return sb.ToString();

        }



        // Counts case-insensitive, non-overlapping occurrences of pattern in text by restarting
        // each search just after the previous match: "aa" in "aaaa" counts 2, and "ORBIT" matches
        // "orbit". The pattern must be non-empty, since an empty match would not move the index
        // forward.
        private int GlossaryOccurence(string text, string pattern)
        {
            int count = 0;
            int i = 0;
            while ((i = text.IndexOf(pattern, i, StringComparison.OrdinalIgnoreCase)) != -1)
            {
                i += pattern.Length;
                count++;
            }
            return count;
        }





        // Attached in StateSplashScreen interaction 3 and detached in StateLetsGo interaction 0;
        // in non-GUI mode it moves the glossary component to a fixed location each time a display
        // completes.
        private void GlossaryOnDisplayCompleted(object sender, EventArgs eventArgs)
        {
            //we have new display completion event. We just need to move the box to the normal position for automation 
            // when the movement is complete just proceed to the replay so the speaker is in the new place and then when 
            //the movement is complete and we press the speaker, it will play the full audio.
            if (!_automationDetector.IsGUIMode)
            {
                Test_glossaryComponent.Location = new QuaviTix.Point(55, 59);
            }
        }

        // Prepares for a new question. In Mode15 and Mode16 it rebuilds the glossary list from the
        // book data; in every mode it clears the click machines, counters and answer flags and
        // picks the starting stage. _pageToClick, _expectedPageNumber, _glossaryWordsUsed and
        // _checkForGlossaryWords are not reset, and later questions, which start at stage 4, never
        // use them.
        private void ResetTestVariables()
        {
            if (_debug)
            {
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables"));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Question Number {0}", Test_curQuestionIndex));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Test_numBookPages {0}", Test_numBookPages));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Test_pageButtonsLimit {0}", Test_pageButtonsLimit));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Test_bookPageLimit {0}", Test_bookPageLimit));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Test_bookNumber {0}", Test_bookNumber));
                _logger.Warning(string.Format("@@@@ WARNING @@@@ ResetTestVariables - Test_bookPageButtons {0}", Test_bookPageButtons.Count));
            }

            if ((_automation.TestMode == TestModes.Mode15) || (_automation.TestMode == TestModes.Mode16))
            {
                _glossaryWords.Clear();
                for (int glossaryIndex = 0; glossaryIndex < Test_book.BookData.Glossary.Count; glossaryIndex++)
                {
                    // Lowercased so that the search in ClickGlossaryWord, which lowers the page
                    // text, ignores case.
                    _glossaryWords.Add(Test_book.BookData.Glossary[glossaryIndex].Word.ToLower());
                }
            }

            _switchMainBookPageButtonControl = 0;
            _switchClickCornerPageTurn = 0;
            _numberTimesToClickPageArrow = 0;
            _numberTimesClickedRightCornerPageTurn = 0;
            _numberTimesClickedLeftCornerPageTurn = 0;
            _questionAudioToClick = 0;
            _doneTurningPages = false;
            _pickAnswer = true;
            _forceCorrectAnswer = false;
            _playedQuestionAudio = false;

            // Only question index 0 walks the book; every later question starts at stage 4, the
            // audio hints.
            if (Test_curQuestionIndex == 0)
            {
                _operationNumber = 1;
            }
            else
            {
                _operationNumber = 4;
            }

        }
        // Called from splash interaction 0. In non-GUI mode it initializes a fixed set of optional
        // audio effects up front, plus one more in Mode17 and Mode18.
        private void ForceMediaDownload()
        {

         
           if (!_automationDetector.IsGUIMode)
           {
              InitializeAudio("reward3", AudioType.Effect, AudioRequirement.Optional, true);
              InitializeAudio("reward4", AudioType.Effect, AudioRequirement.Optional, true);
              InitializeAudio("reward5", AudioType.Effect, AudioRequirement.Optional, true);
              InitializeAudio("reward6", AudioType.Effect, AudioRequirement.Optional, true);
              InitializeAudio("reward7", AudioType.Effect, AudioRequirement.Optional, true);
              InitializeAudio("reward8", AudioType.Effect, AudioRequirement.Optional, true);
           
              if ((_automation.TestMode == TestModes.Mode17) || (_automation.TestMode == TestModes.Mode18))
              {
                  InitializeAudio("summary.PRE.3", AudioType.Effect, AudioRequirement.Optional, true);
              }
           }
        }

        // Registers the keys, formatted as state.interaction and each mapped to false, that
        // VerifyFlow and VerifyFlowAtEnd work with. Splash, question, answer, correct and LetsGo
        // are registered for every mode, and states 6 to 10 are added for Mode16, Mode20 and
        // Mode22. StateQuestion adds key "3.0" later when a question plays audio.
        private void SetFlow()
        {
            //verifies up to which state needs validation and which interactions 
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false); 
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);  
            _automation.Flow.Add(string.Format("{0}.{1}", 11, 0), false);

            if ((_automation.TestMode == TestModes.Mode16) || (_automation.TestMode == TestModes.Mode20) || (_automation.TestMode == TestModes.Mode22))
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 9, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 10, 0), false);
             }
        }
    }
}
