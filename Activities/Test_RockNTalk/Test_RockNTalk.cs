/*
 * Runs the RockNTalk activity as an automated test. Each state method runs the base state and, at
 * one interaction, calls ProcessPage. ProcessPage steps through a sequence kept in
 * _automation.State: wait a second, click the intro video still, release, wait, click the phrase
 * video still. In state 4 only, it then verifies and posts the final result and hands back
 * control. The constructor's flow list pairs each state with interaction 0 and with the
 * interaction at which that state calls ProcessPage, which also reports to VerifyFlow.
 */
using Imagine.Activities.RockNTalk;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;

namespace Imagine.Activities.Test_RockNTalk
{
    [AutomationActivityTest]
    public class Test_RockNTalk : RockNTalk.RockNTalk
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private IDateTime _dateTime;
        private int _currentInteraction = -1;
        /// <summary>
        /// Start of the current one-second wait, restarted after each video click. Its first value
        /// comes from DateTime.Now rather than the injected clock.
        /// </summary>
        private DateTime _started = DateTime.Now;
        private bool _passed = true;

        private bool _letsGo { get { return _automation.EndTest; } set { _automation.EndTest = value; } }

        /// <summary>
        /// Setting _automation.State to 0 makes ProcessPage start with the intro video click. The
        /// flow entries read as state.interaction: "1.8" matches ProcessPage called from state 1 at
        /// interaction 8, "2.5" from state 2 at 5, "3.7" from state 3 at 7 and "4.6" from state 4
        /// at 6.
        /// </summary>
        public Test_RockNTalk(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            _dateTime = dateTime;
            _automation.Flow.Add("1.0");
            _automation.Flow.Add("1.8");
            _automation.Flow.Add("2.0");
            _automation.Flow.Add("2.5");
            _automation.Flow.Add("3.0");
            _automation.Flow.Add("3.7");
            _automation.Flow.Add("4.0");
            _automation.Flow.Add("4.6");
        }

        /// <summary>
        /// All four states use the same wrapper. They stop through LetsGo when CheckToEndActivity
        /// says so. Otherwise the base state runs in its own try, so its errors are logged as
        /// activity errors and the automation steps still run; errors in those steps are logged as
        /// automation errors.
        /// </summary>
        [State(1)]
        public void InitialState()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    // Captured before the base state runs, so the switch uses the interaction this
                    // call began with.
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.InitialState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        case 8:
                            ProcessPage(this.StateManager.State, _currentInteraction);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(2)]
        public void IntroState()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.IntroState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        case 5:
                            ProcessPage(this.StateManager.State, _currentInteraction);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(3)]
        public void PhrasesState()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.PhrasesState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        case 7:
                            ProcessPage(this.StateManager.State, _currentInteraction);
                            break;
                        default:
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        [State(4)]
        public void FinalState()
        {
            if (_automation.CheckToEndActivity())
                this.LetsGo();
            else
            {
                try
                {
                    _currentInteraction = this.StateManager.Interaction;
                    try
                    {
                        base.FinalState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, this.StateManager.State, this.StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(this.StateManager.State, _currentInteraction);
                            break;
                        case 6:
                            ProcessPage(this.StateManager.State, _currentInteraction);
                            break;
                    } //switch
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, this.StateManager.State, this.StateManager.Interaction);
                }
            }
        }

        //SubMethods

        private void ProcessPage(int state, int interaction)
        {
            // Each call first reports the state and interaction to VerifyFlow, then performs at
            // most one step of the sequence in _automation.State. The caller must keep calling for
            // the sequence to finish.
            _automation.VerifyFlow(state, interaction);

            switch (_automation.State)
            {
                // Step -1 follows each video click. It releases the mouse, calls PreviousState,
                // then adds one to whatever value PreviousState leaves in State.
                case -1:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    _automation.PreviousState();
                    _automation.State = _automation.State + 1; break;
                case 0:
                    {
                        // Example: with _started at 0 ms and the clock at 600 ms, the call returns
                        // without clicking. A call at 1000 ms or later clicks, sets step -1 and
                        // restarts the wait.
                        TimeSpan interval = _dateTime.Now - _started;
                        if (interval.TotalMilliseconds < 1000)
                            return;

                        _logger.Info(string.Format("Clicking on: {0}", IntroVideoStill.MediaName));
                        _automation.Controller.ClickOnSprite(IntroVideoStill, true);
                        // -1 makes the next call release the button before any further step.
                        _automation.State = -1;
                        _started = _dateTime.Now;
                        break;
                    }
                case 1:
                    {
                        TimeSpan interval = _dateTime.Now - _started;
                        if (interval.TotalMilliseconds < 1000)
                            return;

                        _logger.Info(string.Format("Clicking on: {0}", PhaseVidStill.MediaName));
                        _automation.Controller.ClickOnSprite(PhaseVidStill, true);
                        _automation.State = -1;
                        _started = _dateTime.Now;
                        break;
                    }
                case 2:
                    {
                        TimeSpan interval = _dateTime.Now - _started;
                        if (interval.TotalMilliseconds < 1000)
                            return;

                        // After the phrase video, states other than 4 loop back to step 1 and
                        // click the phrase video again a second later. State 4 goes on to the end
                        // steps.
                        if (state != 4)
                            _automation.State = 1;
                        else
                            _automation.State = 100;
                        break;
                    }
                // Steps 100 to 102 run on three separate calls: verify the whole flow, post the
                // result, then hand control back. Step 102 leaves State unchanged, so later calls
                // repeat AutomationLetsGo.
                case 100:
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State = _automation.State + 1;
                    break;
                case 101:
                    _logger.Info("PostFinalResult");
                    _automation.PostFinalResult(_passed);
                    _automation.State = _automation.State + 1;
                    break;
                case 102:
                    _automation.AutomationLetsGo(this);
                    break;
            }
        }
    } //Test_RockNTalk
} //namespace
