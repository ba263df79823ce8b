/*
 * Runs the vowel-presentation activity under automation by subclassing it. Each numbered state
 * first runs the activity's own step for that state, then, at set interaction numbers, clicks
 * sprites or releases the mouse as a learner would. The constructor registers the states the run
 * is expected to pass through, and interaction 0 of each state checks against that list. A shared
 * counter carries the answer-box order from state 30 into state 40, and the last state checks the
 * whole flow and posts a pass or fail once.
 */
using System;
using Imagine.Activities.PresentingVowels;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Rectangles;
using Imagine.Interface.Static;
using Imagine.Interface.Symbols;
using Imagine.Interface.Transition;

namespace Imagine.Activities.Test_PresentingVowels
{
    /// <summary>
    /// Only Normal mode is declared, so the run follows the single scripted answer path in the
    /// states below.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Normal)]
    public class Test_PresentingVowels : PresentingVowels.PresentingVowels
    {
        #region Fields

        /// <summary>
        /// Shared automation object from the constructor; it supplies the controller for simulated
        /// clicks, the expected flow list and the end-of-test flag.
        /// </summary>
        private Imagine.Automation.IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Captured when the object is built, from the system clock rather than the injected
        /// IDateTime.
        /// </summary>
        DateTime _started = DateTime.Now;

        /// <summary>
        /// Set from StateManager.Interaction at the start of each state call, and -1 until the
        /// first state call that sets it.
        /// </summary>
        int _currentInteraction = -1;
        string _imageBeingCompared = string.Empty;
        /// <summary>
        /// Starts as passed and changes only through VerifyFlowAtEnd in state 60.
        /// </summary>
        bool _passed = true;

        private IDateTime _dateTime;
        /// <summary>
        /// Guards state 60 so the final result is posted once.
        /// </summary>
        private bool _posted = false;
        /// <summary>
        /// Tracks which answer box comes next across states 30 and 40: state 30 clicks box 1 and
        /// sets it to 1, state 40 clicks box 2 and sets it to 2, and on a later pass state 40
        /// clicks box 3 and resets it to 0. While it is 0, interaction 4 of state 40 clicks
        /// nothing.
        /// </summary>
        int _answerCount = 0;

        /// <summary>
        /// Reads and writes the end-of-test flag held by the shared automation object, not a local
        /// field.
        /// </summary>
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// SetupAutomation runs before the flow entries are added. Each entry is a "state.0" key
        /// added with false, and VerifyFlow at interaction 0 of each state checks against these
        /// keys.
        /// </summary>
        public Test_PresentingVowels(ActivityDependencies dependencies, Automation.IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automation.State = 0;
            _automationDetector = automationDetector;

            // Level 1 has 3 less states   
            if (DataSet == 3) //Level 1
            {
                // Level 1 leaves out states 30, 40 and 50, so only the intro, the vowel display
                // and the ending are expected.
                _automation.Flow.Add(String.Format("{0}.0", 10), false); //this is always the first thing
                _automation.Flow.Add(String.Format("{0}.0", 20), false);
                _automation.Flow.Add(String.Format("{0}.0", 60), false);
            }
            else //all other levels
            {
                // Every other data set expects all six states, 10 through 60.
                _automation.Flow.Add(String.Format("{0}.0", 10), false); //this is always the first thing
                _automation.Flow.Add(String.Format("{0}.0", 20), false);
                _automation.Flow.Add(String.Format("{0}.0", 30), false);
                _automation.Flow.Add(String.Format("{0}.0", 40), false);
                _automation.Flow.Add(String.Format("{0}.0", 50), false);
                _automation.Flow.Add(String.Format("{0}.0", 60), false);
            }

            _dateTime = dateTime;

        }

        #endregion

        #region States


        /// <summary>
        /// Method names do not match state numbers: State1 handles state 10, State2 state 20 and so
        /// on, and the flow keys use the attribute numbers.
        /// </summary>
        [State(10)]
        public void State1()
        {
            // The intro needs no input, so this state only runs it and lets the automation record
            // and verify it.
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        [State(20)]
        public void State2()
        {
            // When the automation signals an end, LetsGo is called and neither the activity step
            // nor any simulated input runs for this interaction.
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            // The outer try logs faults in the simulated input as automation errors.
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try logs faults in the activity's own step as activity errors, so the
                // switch below still runs after such a fault.
                try
                {
                    ShowVowels();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Only the interactions listed get input; any other interaction just lets the
                // activity step run.
                switch (_currentInteraction)
                {
                    case 0: // CHECK THE FLOW
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // Always picks the first letter in the list; the release follows in
                        // interaction 6.
                        _automation.Controller.ClickOnSprite(test_lettersToSelect[0]);
                        break;

                    case 6:
                        // Releases only while a click is still being processed, so repeating this
                        // interaction after the release does nothing.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handles state 30, where the first of the three answer boxes is clicked.
        /// </summary>
        [State(30)]
        public void State3()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    MeetLetter();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // CHECK THE FLOW
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 4:
                        // Any click still held from the previous interaction is released before
                        // the next box is clicked.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }

                        // The first answer box is clicked only while the counter is 0, so a repeat
                        // of this interaction does not click it twice.
                        if (_answerCount == 0)
                        {
                            _automation.Controller.ClickOnSprite(Test_answerBox1);
                            _answerCount++;
                        }
                        break;

                    // Releases the click made on the answer box in interaction 4.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handles state 40, which clicks the second and third answer boxes on successive passes,
        /// using the counter left by state 30.
        /// </summary>
        [State(40)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    OptionSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // CHECK THE FLOW
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //State 4, Interaction 4 - Click Answer Box
                    case 4:
                        // Counter 1 means box 1 was clicked in state 30, so box 2 is next and the
                        // counter moves to 2.
                        if (_answerCount == 1)
                        {
                            _automation.Controller.ClickOnSprite(Test_answerBox2);
                            _answerCount++;
                        }
                        else if (_answerCount == 2)
                        {
                            _automation.Controller.ClickOnSprite(Test_answerBox3);
                            _answerCount = 0;
                        }
                        break;

                    //State 4, Interaction 5 - Release Mouse
                    case 5:
                        // Releases the answer-box click from interaction 4 so the next pass can
                        // click again.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handles state 50, which selects the first letter at interaction 3 and releases it at
        /// interaction 4.
        /// </summary>
        [State(50)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    FinishQuestion();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // CHECK FLOW
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:
                        // Index 0 is used, so the letter list must hold at least one sprite by
                        // interaction 3; an empty list throws and is logged as an automation
                        // error.
                        _automation.Controller.ClickOnSprite(test_lettersToSelect[0]);
                        break;

                    case 4:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Handles state 60, which ends the run: it verifies the flow, posts the result and then
        /// hands control back.
        /// </summary>
        [State(60)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    MyLetsGo();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Results are posted once; a later pass with _posted set hands control back
                    // through AutomationLetsGo instead of posting again.
                    case 2:
                        if (!_posted)
                        {
                            // this fails the final results these are not valid at the moment and don't test when they turn off the game from the menu, or the auto script should not be 0 length
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            // The flag is set before posting, so an exception thrown by
                            // PostFinalResult still prevents a second post on a later pass.
                            _posted = true;

                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // On a pass after posting, control goes back to the automation rather
                            // than to the activity's own ending.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion
    }
}
