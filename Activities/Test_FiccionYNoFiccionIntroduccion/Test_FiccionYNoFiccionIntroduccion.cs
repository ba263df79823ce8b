/*
 * Runs an automated test of the fiction and nonfiction introduction, whose single state plays a
 * video. Each of interactions 0 to 4 is checked against the expected flow. Interaction 3 records
 * the start time and the video length, and interaction 4 compares the elapsed time with that
 * length, within 15 seconds either way, but only in GUI mode. Interaction 5 finishes the test over
 * several calls, stepping _automation.State through verify, log, post and done before handing
 * control back.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Static = Imagine.Interface.Static;

namespace Imagine.Activities.Test_FiccionYNoFiccionIntroduccion
{
    [AutomationMode(TestModes.AllCorrect, Language.Spanish)]
    [AutomationMode(TestModes.AutoForwardCorrect)]
    [AutomationActivityTest]
    public class Test_FiccionYNoFiccionIntroduccion : FiccionYNoFiccionIntroduccion.FiccionYNoFiccionIntroduccion
    {
        private int _currentInteraction = -1;
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        private bool _posted;
        private DateTime _startTime;
        /// <summary>
        /// Tolerance in milliseconds: 15000 allows 15 seconds either side of the video duration.
        /// </summary>
        private const double BUFFER = 15000;
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Replaced in the constructor with the time from the injected clock.
        /// </summary>
        private DateTime _started = DateTime.Now;
        private double _expectedVideoTime;
        /// <summary>
        /// Enables the extra timing log lines at interaction 4.
        /// </summary>
        private bool _debug;

        public Test_FiccionYNoFiccionIntroduccion(ActivityDependencies dependencies, IAutomation auto,
            IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            _dateTime = dateTime;
            // The timing checks read the injected clock, not DateTime.Now.
            _started = _dateTime.Now;
            SetFlow();
            _logger.Info(String.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Static.Student.L1, _automation.TestMode));
        }

        [State(1)]
        public void State_PlayVideo()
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
                    base.State_PlayVideo();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Start time and expected duration are taken at interaction 3, so
                        // interaction 4 measures only the time between these two interactions.
                        _startTime = _dateTime.Now;
                        _expectedVideoTime = test_vid.Duration.TotalMilliseconds;
                        break;
                    case 4:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _logger.Info("@@@@ DEBUG @@@@ - Automation State 2.1 ");
                        var elapsedTime = (_dateTime.Now - _startTime).TotalMilliseconds;
                        //Only test time for Video when in Headed or Batch Mode
                        if (_automationDetector.IsGUIMode)
                        {
                            if(_debug)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Actual video play time = " + elapsedTime / 1000 + " seconds.");
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Excpected video play time = " + _expectedVideoTime / 1000 + " seconds.");
                                _logger.Info("@@@@ DEBUG @@@@ Dataset(" + DataSet + ") -- Buffer time plus or minus " + BUFFER / 1000 + " seconds.");
                            }

                            // Worked example: a 60000 ms video accepts elapsed times from 45 to 75
                            // seconds, so 80 seconds fails the test, and exactly 45 or 75 passes.
                            if (elapsedTime / 1000.0 < (_expectedVideoTime / 1000.0) - (BUFFER / 1000.0) || elapsedTime / 1000.0 > (_expectedVideoTime / 1000.0) + (BUFFER / 1000.0))
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + elapsedTime / 1000 + ") was not within the buffer of " + BUFFER / 1000 + " seconds. Either too Short or too long then expected play time of (" + _expectedVideoTime / 1000 + ").");
                                _passed = false;
                            }
                        }
                        break;
                    case 5:
                        if (!_posted)
                        {
                            // One step per call, advancing _automation.State by one from 0: verify
                            // the flow, log the result, post it, then mark it posted so later
                            // entries call AutomationLetsGo.
                            switch (_automation.State)
                            {
                                case 0:
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    ++_automation.State;
                                    break;
                                case 1:
                                    _logger.Info("Final result: " + _passed + ", TestMode: " + _automation.TestMode + ", Dataset: " + DataSet);
                                    ++_automation.State;
                                    break;
                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    ++_automation.State;
                                    break;
                                case 3:
                                    _posted = true;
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
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        /// <summary>
        /// Registers interactions 0 to 4 of state 1, the ones that call VerifyFlow; interaction 5
        /// is not registered.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.1", 1), false);
            _automation.Flow.Add(string.Format("{0}.2", 1), false);
            _automation.Flow.Add(string.Format("{0}.3", 1), false);
            _automation.Flow.Add(string.Format("{0}.4", 1), false);
        }
    }
}
