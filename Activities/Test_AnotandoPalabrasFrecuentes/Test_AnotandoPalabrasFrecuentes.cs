/*
 * Runs an automated play-through of a letter-placing and word-choosing activity by overriding each
 * of its eighteen numbered states. Every override runs the timeout check, calls the base state,
 * and then uses the current interaction number to feed simulated mouse presses, moves and releases
 * through the automation controller. A drag is spread over repeated calls, and the automation's
 * State counter records which step (press, move, release) comes next; it is reset to 0 when the
 * drag ends. Flags written in one state are checked in a later one, so the script can give a
 * deliberately wrong answer first and then expect the activity to reach the matching wrong-answer
 * state. Any mismatch clears the pass flag, and any exception posts a failed result and stops
 * further scripting. The last state posts the combined result, guarded by a flag.
 */
namespace Imagine.Activities.Test_AnotandoPalabrasFrecuentes
{
    using System;
    using System.Linq;
    using Imagine.Activities.AnotandoPalabrasFrecuentes;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Animations.Movements;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Components;
    using Imagine.Interface.DataTypes;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;
    using Imagine.Interface.UI;

    /// <summary>
    /// Three automation modes are declared for this test; their arguments are read by the
    /// automation framework and nothing else in this class refers to them.
    /// </summary>
    [AutomationMode(TestModes.PreAlpha_CanReachEndOfActivity, Language.ENG, true)]
    [AutomationMode(TestModes.Final_Certified, false)]
    [AutomationMode(TestModes.ArtReady_QaPassed, 1, true)]
    [AutomationActivityTest]
    public class Test_AnotandoPalabrasFrecuentes : Imagine.Activities.AnotandoPalabrasFrecuentes.AnotandoPalabrasFrecuentes
    {
        //refer to Automation
        private readonly IAutomation _automation;
        /// <summary>
        /// Taken from the activity dependencies in the constructor; it receives the start-up line,
        /// every expectation failure and every caught exception with its stack trace.
        /// </summary>
        private readonly ILogger _logger;

        //Timeout
        private bool _letsGo;

        //RepeatInteraction
        private int _currentInteraction = -1;

        /// <summary>
        /// Set when the target word is released over the blank in State11 interaction 6, and
        /// cleared in State11 interaction 2. It stops interaction 6 from starting a second drag.
        /// State12 reads it to confirm that a real drop came before the drop-fail state.
        /// </summary>
        private bool spriteAlreadyDropped = false;
        /// <summary>
        /// Passed as the last argument when pressing on a sticker in State16. It starts at 0 and
        /// drops by 2 after each release, so successive sticker presses pass 0, -2, -4 and so on.
        /// </summary>
        private int xOffSet = 0;
        /// <summary>
        /// Running verdict, starting true. Before State18 it is only changed by the expectation
        /// checks in States 4, 5, 12, 14 and 15, and only to false. State18 replaces it with the
        /// return of VerifyFlowAtEnd before posting it.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Guards the final post in State18 interaction 3. The first call of that interaction posts
        /// the result, and later calls hand control back through AutomationLetsGo instead.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Minimum time State10 interaction 0 holds the activity, measured from the reset of
        /// _started in State9 interaction 3.
        /// </summary>
        private int waitTime = 1250; // 1.25 seconds

        /// <summary>
        /// One timestamp serves two purposes. CheckLetsGo measures the activity timeout from it,
        /// and States 10 and 17 measure their short waits from it. So each reset in State9 or
        /// State17 also restarts the timeout window.
        /// </summary>
        private DateTime _started; //Started used for repeatInteraction and Stopwatch.
        /// <summary>
        /// Injected clock read when setting _started and when timing the waits in States 10 and 17.
        /// </summary>
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Index of the sticky note to drag next; it also selects, before the offset is added, the
        /// dotted box it is dropped on. State4 advances it after each accepted letter, and State8
        /// interaction 5 sets it back to 0 when a new word starts.
        /// </summary>
        private int stickyNoteIndex = 0;
        /// <summary>
        /// Added to stickyNoteIndex to choose the target box: 1 sends the note one box past its own
        /// on purpose, and 0 sends it to its own box.
        /// </summary>
        private int stickyNoteOffset = 0;
        /// <summary>
        /// Records whether the last drag was aimed at the note's own box. State4 fails the run if
        /// it is false, and State5 fails the run if it is true, so it must be set at drag time
        /// before either state is reached.
        /// </summary>
        private bool spellWordCorrect = true;
        /// <summary>
        /// Index into test_myWords of the word dragged to the notebook in States 13 and 15; it is
        /// chosen at step 0 of each drag.
        /// </summary>
        private int currentWordSelection = 0;

        /// <summary>
        /// False until a letter of the current word has been accepted in State4. While it is false
        /// and the word has more than one letter, drags are aimed one box too far. State8
        /// interaction 5 clears it for the next word.
        /// </summary>
        private bool FirstLetterDone = false;
        /// <summary>
        /// Starts true so the first word choice in State13 is deliberately wrong. State15
        /// interaction 3 clears it, and nothing in this class sets it back to true, so every later
        /// choice in States 13 and 15 is the correct word.
        /// </summary>
        private bool pickWrongWord = true;

        /// <summary>
        /// Takes the activity dependencies for the base class, plus the automation driver and clock
        /// the script needs. The timeout window is opened here, before any state method can call
        /// CheckLetsGo.
        /// </summary>
        public Test_AnotandoPalabrasFrecuentes(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _dateTime = dateTime;
            // The first timeout window starts at construction; the resets in State9 and State17
            // restart it later.
            _started = _dateTime.Now;

            // Stored before SetupAutomation and SetFlow below, because both go through this field.
            _automation = auto;
            _logger = dependencies.Logger;

            // Registers this activity with the automation driver before SetFlow fills in the
            // expected flow entries.
            _automation.SetupAutomation(this, true);
            SetFlow();

            // Logs the student's language and the active test mode once at construction, so each
            // run's log shows the configuration it ran under.
            _logger.Info(string.Format(@"             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        }

        /// <summary>
        /// Called at the top of every state method. If an earlier call has already raised the stop
        /// flag, it calls the base LetsGo. It then checks whether _started plus the automation's
        /// ActivityTimeout, in minutes, has been reached. Because the flag is raised after the
        /// LetsGo check, a timeout found now makes the calling state return at once, and LetsGo is
        /// called on the next state call.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_letsGo)
            {
                // LetsGo is reached only after an earlier call, here or in an exception handler,
                // has raised the stop flag.
                LetsGo();
            }

            // Example: with an ActivityTimeout of 10, the check fires on the first state call made
            // ten or more minutes after the last reset of _started.
            if (_started.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
            {
                // The cast truncates, so 10.8 minutes elapsed is logged as 10.
                var currentTime = (int)(DateTime.Now - _started).TotalMinutes;

                _logger.Error("Activity has been running for " + currentTime + " minutes.  Timed Out.");
                // The flag is never cleared in this class, so every later state call returns
                // straight after CheckLetsGo.
                _letsGo = true;
            }
        }


        /// <summary>
        /// Automation Flow
        /// </summary>
        private void SetFlow()
        {
            // Registers one expected entry per state, all starting false. Each key is the enum
            // member's integer value followed by ".0", which pairs the state with interaction 0,
            // the interaction at which every state method calls VerifyFlow. State18 later calls
            // VerifyFlowAtEnd with the running verdict to fold these entries into the final
            // result.
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State1), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State2), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State3), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State4), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State5), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State6), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State7), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State8), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State9), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State10), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State11), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State12), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State13), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State14), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State15), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State16), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State17), false);
            _automation.Flow.Add(string.Format("{0}.0", (int)ProductFlow.State18), false);
        }

        #region States

        //Starting State - Using the Strings to determine what State we are in.
        [State(1)]
        public void State1()
        {
            // Every state method has the same shape: timeout check, early return once stopped,
            // base state in its own handler, then scripted input chosen by the interaction number
            // captured before the base call.
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                // The switch below acts on this value, read before the base state runs, not on
                // StateManager.Interaction read afterwards.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Runs the activity's own logic for this state. A failure here is logged as a
                    // product exception, separately from script errors, which the outer handler
                    // catches.
                    base.State1();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    // Posts a failed result and raises the stop flag, but the switch below still
                    // runs for this call; only later calls are cut off by the check at the top.
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        // Interaction 0 of every state marks that state's flow entry as reached.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // If the utility bar is showing when the activity starts, it is turned off
                        // and a debug line is logged.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        break;
                    // Any interaction of State1 other than 0 sets the drag step counter back to 0,
                    // so no step count carries over into the states that follow.
                    default:
                        // Reset the Automation State if the State has switched.
                        _automation.State = 0;
                        break;
                }
            }
            catch (Exception e)
            {
                // Catches errors in the script's own steps, such as a bad index into the sprite
                // lists. The format puts the message in slot 2 and the automation step counter in
                // slot 3.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        /// <summary>
        /// Reveal the Target Word
        /// </summary>
        [State(2)]
        public void State2()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Base logic runs first, so the scripted input below always follows the
                    // activity's own step for this call.
                    base.State2();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                // Here one drag is split across two interactions: the press happens in interaction
                // 10, and the move and release happen in interaction 11.
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    // Step 0 of the sticky-note drag presses on the current note and advances the
                    // counter. The button stays down until interaction 11 releases it.
                    case 10: //Incorrect Answer - Drag mouse over Letters 1 so we show other element
                        if (_automation.State == 0)
                        {
                            _automation.State++;
                            _automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex], true);
                        }
                        break;

                    case 11: //Incorrect Answer - Drag mouse over Letters 2 so we show incorrect element
                        // Step 1 chooses the box. Example: for a three-letter word with no letter
                        // done yet, note 0 is aimed at box 1 and the drag is recorded as wrong.
                        // After State4 has accepted the first letter, note 1 is aimed at box 1
                        // with offset 0 and recorded as right. A one-letter word is always aimed
                        // at its own box.
                        if (_automation.State == 1)
                        {
                            _automation.State++;

                            if (test_currWord.Length > 1 && !FirstLetterDone)
                            {
                                stickyNoteOffset = 1;
                                spellWordCorrect = false;
                            }
                            else
                            {
                                spellWordCorrect = true;
                                stickyNoteOffset = 0;
                            }

                            // The target is the middle of the chosen box: a box at X 100 with
                            // width 40 gives X 120, and Y is found the same way from the box's
                            // height.
                            var targetLocation = new Point();
                            targetLocation.Y = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.Y + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Height / 2;
                            targetLocation.X = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.X + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Width / 2;
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else
                        {
                            // Reached on a later call of interaction 11 after the move, or when
                            // interaction 10 never pressed. Either way the button is released and
                            // the counter is reset for the next drag.
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Hide The Target Words
        [State(3)]
        public void State3()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State3();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 1:  //Incorrect Answer - Drag mouse over Letters 1 so we show other element
                        // The same drag as State2, but all three steps run within interaction 1:
                        // press on the note at step 0, move to the chosen box at step 1, release
                        // at step 2.
                        if (_automation.State == 0)
                        {
                            _automation.State++;
                            _automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex], true);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            // The box choice follows State2's rule: one box too far while the
                            // first letter of a multi-letter word is pending, otherwise the note's
                            // own box.
                            if (test_currWord.Length > 1 && !FirstLetterDone)
                            {
                                stickyNoteOffset = 1;
                                spellWordCorrect = false;
                            }
                            else
                            {
                                spellWordCorrect = true;
                                stickyNoteOffset = 0;
                            }

                            var targetLocation = new Point();
                            targetLocation.Y = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.Y + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Height / 2;
                            targetLocation.X = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.X + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Width / 2;
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            // Releasing drops the note; the counter returns to 0 so the next drag
                            // again begins with a press.
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Show the Correct Word
        [State(4)]
        public void State4()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State4();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        // The activity has accepted a letter. The next drag uses the following
                        // note and box, and marking the first letter done stops any further
                        // deliberate misplacement for this word.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        //Letter 1 State
                        stickyNoteIndex++;
                        FirstLetterDone = true;
                        // Reaching the correct-answer state after a drag aimed at the wrong box
                        // means a wrong placement was accepted. The run is marked failed but keeps
                        // going.
                        if (!spellWordCorrect)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In Correct Answer state spelling the word incorrectly - (" + test_currWord + ")");
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        //Show the Wrong Word
        [State(5)]
        public void State5()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State5();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // This is the opposite check to State4: reaching the wrong-answer state
                        // after a drag aimed at the note's own box marks the run failed.
                        if (spellWordCorrect)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In Wrong Answer state spelling the word correctly - (" + test_currWord + ")");
                            _passed = false;
                        }
                        break; //Playing billboard XX of 16

                    // Retries the letter after a wrong answer, using the same press, move and
                    // release steps spread over repeated calls of interaction 1.
                    case 1:  //Incorrect Answer - Drag mouse over Letters 1 so we show other element
                        if (_automation.State == 0)
                        {
                            _automation.State++;
                            _automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex], true);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            // While the first letter of a multi-letter word is still pending, the
                            // retry is again aimed one box too far.
                            if (test_currWord.Length > 1 && !FirstLetterDone)
                            {
                                stickyNoteOffset = 1;
                                spellWordCorrect = false;
                            }
                            else
                            {
                                stickyNoteOffset = 0;
                            }

                            var targetLocation = new Point();
                            targetLocation.Y = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.Y + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Height / 2;
                            targetLocation.X = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.X + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Width / 2;
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Hide the Wrong Word
        [State(6)]
        public void State6()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State6();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    // Interaction 5 drags the current note straight to its own box and records the
                    // drag as right, so the activity can accept the letter after the wrong
                    // attempts.
                    case 5:  //Incorrect Answer - Drag mouse over Letters 1 so we show other element
                        if (_automation.State == 0)
                        {
                            _automation.State++;
                            _automation.Controller.ClickOnSprite(test_stickyNotes[stickyNoteIndex], true);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            spellWordCorrect = true;
                            stickyNoteOffset = 0;
                            var targetLocation = new Point();
                            targetLocation.Y = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.Y + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Height / 2;
                            targetLocation.X = test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Location.X + test_dottedBoxes[stickyNoteIndex + stickyNoteOffset].Width / 2;
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            // Releasing completes the drop and frees the step counter for the next
                            // drag.
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        // Record
        [State(7)]
        public void State7()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State7();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        // This override only adds the flow check; no input is scripted in this
                        // state.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        // Stop
        [State(8)]
        public void State8()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State8();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16 //Hit the record button use release mouse click Case 2

                    case 5:
                        // Interaction 5 prepares the next word: the note index and first-letter
                        // flag are reset, so the next word again starts with a deliberately
                        // misplaced first letter.
                        stickyNoteIndex = 0;
                        FirstLetterDone = false;
                        // Repeated calls alternate. If the button is up, it presses on the record
                        // sprite; if the button is down, it releases. So two calls make one full
                        // click.
                        if (!_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ClickOnSprite(test_recordNormal, true);
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        //Click Play
        [State(9)]
        public void State9()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State9();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    // Presses on the stop sprite; interaction 3 releases the button.
                    case 1:  //Click the stop button
                        _automation.Controller.ClickOnSprite(test_stopNormal, true);
                        break;

                    case 3:
                        // Resetting _started starts the wait that State10 interaction 0 enforces,
                        // and it also restarts the timeout window.
                        _started = _dateTime.Now;
                        _automation.Controller.ReleaseMouseButton();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        //Click Play
        [State(10)]
        public void State10()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State10();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Example: if State10 begins 400 ms after the reset in State9, the
                        // interaction is repeated for about 850 ms more, until 1250 ms have
                        // passed; waitTime sets this length.
                        if ((_dateTime.Now - _started).TotalMilliseconds < waitTime)
                        {
                            //Wait until waitTime has passed.
                            StateManager.RepeatInteraction();
                            break;
                        }
                        break;

                    case 5:   // from Teacher.cs, takes us fully to the end.
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Drop
        [State(11)]
        public void State11()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State11();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    // Clears the dropped flag before interaction 6, so the target word is dragged
                    // once for this attempt.
                    case 2:
                        spriteAlreadyDropped = false;
                        break;

                    case 5:    // from Teacher.cs
                        // Releases any button still held from an earlier step, so the press in
                        // interaction 6 starts from a released button.
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;

                    case 6:   // Send the Setup Word to the Border if it isn't there already.
                        // The press only happens if the word has not already been dropped. Once
                        // spriteAlreadyDropped is set, later calls of this interaction do nothing
                        // until interaction 2 clears it.
                        if (_automation.State == 0 && !spriteAlreadyDropped)
                        {
                            _automation.State++;
                            _automation.Controller.ClickOnSprite(test_targetWord, true);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            // The drop point's X is the sentence's X plus the blank's X offset
                            // plus 0.5, and its Y is the sentence's vertical middle. For example,
                            // a sentence at X 200 with the blank at 60 gives X 260.5.
                            var dropLocation = new Point();
                            dropLocation.X = test_blankSentence.X + test_blankLoc.X + 0.5;
                            dropLocation.Y = test_blankSentence.Y + test_blankSentence.Height / 2;
                            _automation.Controller.SetMousePosition(dropLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            _automation.State = 0; // End the Interaction.
                            // Marked before the release, so State12 can tell that the drop-fail
                            // state came after a real drop.
                            spriteAlreadyDropped = true;
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Drop Fail
        [State(12)]
        public void State12()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State12();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The drop-fail state is only expected after the word has been dropped;
                        // arriving here without a drop marks the run failed.
                        if (!spriteAlreadyDropped)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Word was not dropped yet, but code is in the dropped state 12 - (" + test_currWord + ")");
                            _passed = false;
                        }

                        break; //Playing billboard XX of 16  //Please drop word in correct spot
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        // Good story, Select the correct Word
        [State(13)]
        public void State13()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State13();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 4:
                        // Step 0 chooses which word to drag. test_wordNum is used as a 1-based
                        // position, so the correct word is at index test_wordNum - 1. While
                        // pickWrongWord is set, a neighbouring word is taken instead: the next one
                        // (index 1) for word 1, otherwise the previous one. For word 3 that is
                        // index 1 instead of 2.
                        if (_automation.State == 0)               // Drag word to notebook
                        {
                            _automation.State++;
                            if (pickWrongWord == true)
                            {
                                if (test_wordNum - 1 == 0)  // If this is our 1st word, we'll use the next word.
                                {
                                    currentWordSelection = test_wordNum;
                                }
                                else  // Otherwise, use the word before it.
                                {
                                    currentWordSelection = test_wordNum - 2;
                                }
                            }
                            else
                            {
                                currentWordSelection = test_wordNum - 1;
                            }
                            // Presses on the chosen word's parent sprite; the release at step 2
                            // drops it on the notebook.
                            _automation.Controller.ClickOnSprite(test_myWords[currentWordSelection].ParentSprite, true, 0, 0, 0);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            var targetLocation = new Point();
                            // The target is the centre of the open notebook, half its width and
                            // half its height from its origin.
                            targetLocation.X = test_notebookOpen2.X + (test_notebookOpen2.Width * .5);
                            targetLocation.Y = test_notebookOpen2.Y + (test_notebookOpen2.Height * .5);
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Good story, no images
        [State(14)]
        public void State14()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State14();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching the correct-word state while a wrong word was dragged means the
                        // activity accepted the wrong choice.
                        if (pickWrongWord == true)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In Correct Word State 14 when wrong word was selected - (" + test_currWord + ")");
                            _passed = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Wrong Word
        [State(15)]
        public void State15()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State15();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 3: // Wrong Word
                        // Checks that the wrong-word state followed a deliberately wrong pick. It
                        // then clears pickWrongWord, so every later pick in States 13 and 15 uses
                        // the correct word.
                        if (pickWrongWord == false)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In Wrong Word State 15 when correct word was selected - (" + test_currWord + ")");
                            _passed = false;
                        }
                        pickWrongWord = false;
                        break;

                    case 4:
                        if (_automation.State == 0)               // Drag word to notebook
                        {
                            _automation.State++;
                            // The retry drags the correct word, index test_wordNum - 1, to the
                            // same notebook centre as State13.
                            currentWordSelection = test_wordNum - 1;
                            _automation.Controller.ClickOnSprite(test_myWords[currentWordSelection].ParentSprite, true, 0, 0, 0);
                        }
                        else if (_automation.State == 1)
                        {
                            _automation.State++;
                            var targetLocation = new Point();
                            targetLocation.X = test_notebookOpen2.X + (test_notebookOpen2.Width * .5);
                            targetLocation.Y = test_notebookOpen2.Y + (test_notebookOpen2.Height * .5);
                            _automation.Controller.SetMousePosition(targetLocation);
                        }
                        else if (_automation.State == 2)
                        {
                            _automation.State = 0; // End the Interaction.
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;

                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Add Sticker
        [State(16)]
        public void State16()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State16();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 4:
                        if (_automation.State == 0)
                        {
                            _automation.State++;
                            var stickerSelect = 0;
                            // Maps DataSet onto one of six stickers in a repeating cycle. Values 1
                            // to 6 give indices 0 to 5, 7 gives 0, and 12 gives 5 through the
                            // multiple-of-six branch. 13 gives 0 again. DataSet is expected to be
                            // 1 or more.
                            if (DataSet <= 6)
                            {
                                stickerSelect = DataSet - 1;
                            }
                            else
                            {
                                if (DataSet % 6 == 0)
                                {
                                    stickerSelect = 5;
                                }
                                else
                                {
                                    stickerSelect = (DataSet % 6) - 1;
                                }
                            }
                            
                            // Because xOffSet drops by 2 after every release below, each sticker
                            // press passes a different last argument.
                            _automation.Controller.ClickOnSprite(test_stickers[stickerSelect], true, 0, xOffSet);
                        }
                        else if (_automation.State == 1)
                        {
                            // Step 1 releases the sticker and resets the counter, so another call
                            // of interaction 4 presses again with the shifted offset.
                            _automation.State = 0;
                            xOffSet = xOffSet - 2;
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Fly Out Sticker
        [State(17)]
        public void State17()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State17();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 1:
                        // Starts the timer for the delayed click in interaction 2, and also
                        // restarts the timeout window.
                        _started = _dateTime.Now;
                        break;

                    case 2:
                        // Acts only between 10000 and 10500 ms after the reset. Within that
                        // window, each call releases if a click is still being processed, and
                        // otherwise clicks the sticker background centre. Before or after the
                        // window, calls do nothing.
                        if ((_dateTime.Now - _started).TotalMilliseconds > 10000)
                        {
                            if ((_dateTime.Now - _started).TotalMilliseconds < 10500)
                            {
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    _automation.Controller.ReleaseMouseButton(0, true);
                                }
                                else
                                {
                                    _automation.Controller.ClickOnPoint(test_StickerBgCenter);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        //Sticker Done
        [State(18)]
        public void State18()
        {
            CheckLetsGo();

            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State18();
                }
                catch (Exception e)
                {
                    // Exceptions in Casette.cs, Sounds.cs etc.
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    // This is simply to Verify that we are checking every state.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //Playing billboard XX of 16

                    case 3:
                        // The first call of interaction 3 turns the running verdict into the final
                        // one, logs it with the data set, and posts it. Setting posted keeps the
                        // result from being posted twice.
                        if (!posted)
                        {
                            // VerifyFlowAtEnd receives the running verdict, and its return value
                            // replaces it.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);

                            posted = true;
                            // This is the only call in the class that can post a passing result;
                            // every other PostFinalResult call posts false.
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Later calls of this interaction hand control back through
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
                _letsGo = true;
            }
        }

        #endregion
    }
}
