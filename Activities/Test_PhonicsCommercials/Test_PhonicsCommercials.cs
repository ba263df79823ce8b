/*
 * Runs the PhonicsCommercials activity under automation by subclassing it and wrapping each
 * numbered state with test checks. The constructor sets up automation and registers three flow
 * keys before any state runs. State2 runs the commercial step and, at interaction 0, restarts the
 * timer and lowers the minimum run time outside GUI mode. State3 runs the replay step, checks the
 * elapsed time once per playback and watches PlayAgain's Stopped event. At interaction 2 it counts
 * passes, presses Play Again while possible, then verifies the flow and pass count and posts the
 * final result once.
 */
using System;
using Imagine.Activities;
using Imagine.Activities.PhonicsCommercials;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PhonicsCommercials
{
    /// <summary>
    /// PhonicsCommercials 
    /// </summary>
    [AutomationActivityTest]
    public class Test_PhonicsCommercials : PhonicsCommercials.PhonicsCommercials
    {
        /// <summary>
        /// Replaces video_time as the minimum elapsed milliseconds when the automation detector
        /// reports non-GUI mode in State2.
        /// </summary>
        private const int CLI_PLAYER_TIME = 399;
        /// <summary>
        /// Exact number of State3 interaction-2 visits required at the end; any other count fails
        /// the run.
        /// </summary>
        private const int TEST_EXPECTED_TIMES_THROUGH = 3;
        private int _currentInteraction;

        /// <summary>
        /// Starts true and is only ever set to false by the checks or by the result of
        /// VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Makes PostFinalResult run at most once; once set, later interaction-2 visits call
        /// AutomationLetsGo instead.
        /// </summary>
        private bool posted;

        /// <summary>
        /// Minimum milliseconds required between State2's interaction 0 and State3's duration
        /// check; stays 10000 in GUI mode.
        /// </summary>
        private int video_time = 10000;

        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// True from the State3 subscription until PlayAgain stops, so the duration check and
        /// subscription happen once per playback.
        /// </summary>
        private bool test_audioPlaying;

        /// <summary>
        /// Incremented on every State3 interaction-2 visit, including the final visit that posts
        /// the result.
        /// </summary>
        private int test_timesThrough;

        /// <summary>
        /// Overwritten from _dateTime in the constructor and reset in State2, so the measured span
        /// starts at the latest commercial start.
        /// </summary>
        private DateTime _started = DateTime.Now;

        /// <summary>
        /// Initializes a new instance of the <see cref="Test_PhonicsCommercials"/> class.
        /// </summary>
        /// <param name="dependencies">The dependencies.</param>
        /// <param name="auto">The automation</param>
        /// <param name="dateTime">The date time</param>
        /// <param name="automationDetector">The automation detector.</param>
        public Test_PhonicsCommercials(ActivityDependencies dependencies,
                                     IAutomation auto,
                                     IDateTime dateTime,
                                     IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        /// <summary>
        /// Automates state 1
        /// Automates the method with the attribute: Intro_State
        /// </summary>
        [State(1)]
        public void State1()
        {
            // State 1 adds no test logic; the intro step is handed to EmptyAutomationState with
            // the current state and interaction.
            _automation.EmptyAutomationState(Intro_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Automates state 2
        /// Automates the method with the attribute: State2
        /// </summary>
        [State(2)]
        public void State2()
        {
            // When automation says the activity should end, LetsGo runs and the rest of the state
            // is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                // The inner try logs activity exceptions separately from automation errors, so the
                // checks below still run after an activity failure.
                try
                {
                    Commercial_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Example: outside GUI mode the threshold drops from 10000 to 399 ms.
                        if (!_automationDetector.IsGUIMode)
                        {
                            _logger.Info("***DEBUG*** - CLIPlayer detected", false);
                            video_time = CLI_PLAYER_TIME;
                        }
                        _started = _dateTime.Now;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Automates state 3
        /// Automates the method with the attribute: State3
        /// </summary>
        [State(3)]
        public void State3()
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
                    Replay_State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (!test_audioPlaying)
                        {
                            // Example: in GUI mode, 9000 ms since State2's interaction 0 is below
                            // 10000, so the run is marked failed but keeps going.
                            TimeSpan ts = _dateTime.Now.Subtract(_started);
                            if (ts.TotalMilliseconds < video_time)
                            {
                                _passed = false;
                                _logger.Error("Activity did not run longer than 10 seconds. Actual run length (" +
                                    ts.TotalMilliseconds + ")");
                            }

                            // a_Stopped clears test_audioPlaying, letting the check run again at
                            // the next interaction 0 after playback ends.
                            PlayAgain.Stopped += a_Stopped;
                            test_audioPlaying = true;
                        }
                        break;
                    case 2:
                        test_timesThrough++;
                        // Play Again is pressed only when the button is enabled and the nav bar is
                        // showing; enabled but hidden does nothing on this visit.
                        if (NavBar.IsButtonEnabled(NavBarButton.PlayAgain))
                        {
                            if (NavBar.IsShowing == true)
                            {
                                OnPlayAgainButton();
                            }
                        }
                        else if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            // Example: two visits that press Play Again, then this visit with the
                            // button disabled, give a count of 3 and pass.
                            if (test_timesThrough != TEST_EXPECTED_TIMES_THROUGH)
                            {
                                _passed = false;
                                _logger.Error("FAILED - Number of times through activity (Expected " +
                                    TEST_EXPECTED_TIMES_THROUGH + " repeats): " + test_timesThrough);
                            }

                            _logger.Info("Final result: " + _passed + " Dataset: " + DataSet, false);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // After the result is posted, later visits leave through
                            // AutomationLetsGo.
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

        private void a_Stopped(object sender, AudioEventArgs e)
        {
            test_audioPlaying = false;
        }

        private void SetFlow()
        {
            // Registers one key per state, each starting at false.
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("3.0", false);
        }
    }
}
