/*
 * Drives the SilabasYAplausos activity's PlayVideo state through automation: each call runs the
 * product handler first, then checks the current interaction against the registered flow. The time
 * between Video1Start and Video1Play is compared with the video's duration in GUI mode and with a
 * fixed 100 ms otherwise. For data set 1, the first Video1Unpause presses play-again, and a later
 * PlayVideoBars confirms that the replay happened. Any other unpause posts the verdict once and
 * afterward hands control back through AutomationLetsGo.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Extensions;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.Test_SilabasYAplausos
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.Default, Language.ES)]
    [AutomationMode(TestModes.Test3, 1, true)]

    public partial class Test_SilabasYAplausos : global::Imagine.Activities.SilabasYAplausos.SilabasYAplausos
    {
        /// <summary>
        /// _automation handles flow checks, mouse control and result posting; _logger records
        /// failures and progress.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        private int _currentInteraction = -1;

        /// <summary>
        /// _posted keeps the final result from being posted twice; _passed is the running verdict
        /// that failed checks set to false.
        /// </summary>
        private bool _posted;
        private bool _passed = true;
        /// <summary>
        /// replayVideoDone is set when the replay is requested; videoReallyPlayedAgain becomes true
        /// only if PlayVideoBars arrives after that, and the final data-set-1 check needs both.
        /// </summary>
        private bool replayVideoDone;
        private bool videoReallyPlayedAgain;

        /// <summary>
        /// Set at Video1Start and read at Video1Play to measure how long the video played.
        /// </summary>
        private DateTime _startTime;

        private readonly IDateTime _dateTime;

        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Video duration in milliseconds, read at Video1Start; in GUI mode the measured play time
        /// must fall within Buffer of it.
        /// </summary>
        private double _expectedVideoTime;
        /// <summary>
        /// Counts PlayVideoBars interactions.
        /// </summary>
        private int Interaction10_Count;


        /// <summary>
        /// Tolerance on either side of the expected duration: a 60000 ms video passes if the
        /// measured time is between 50000 and 70000 ms.
        /// </summary>
        private const double Buffer = 10000; // ms

        /// <summary>
        /// Registers the seven PlayVideo interactions that the flow check expects and logs the
        /// language and test mode.
        /// </summary>
        public Test_SilabasYAplausos(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            _dateTime = dateTime;
            _startTime = _dateTime.Now;

            _automationDetector = automationDetector;

            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.BeginningOfState), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.Interact1Video1), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.PlayVideoBars), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.Video1Start), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.Video1Play), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.Video1Pause), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PlayVideo, Interaction.Video1Unpause), false);

            _logger.Info("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@".Fmt(Student.L1, _automation.TestMode), false);

        }

        /// <summary>
        /// On a product exception, the failure is recorded by setting Passed to false and EndTest
        /// to true instead of posting a result, and the automation step below still runs.
        /// </summary>
        [State(State.PlayVideo)]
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

                //Product Code for this state and interaction
                try
                {
                    base.State_PlayVideo();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}".Fmt(StateManager.State, StateManager.Interaction, except.Message));
                    _logger.Error(except.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            if (UtilBar.IsShowing == true)
                            {
                                _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                                UtilBar.Disable();
                            }
                            break;
                        }
                    case Interaction.Interact1Video1:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case Interaction.PlayVideoBars:
                        {
                            // A PlayVideoBars interaction after the replay request is taken as
                            // proof that the video played again.
                            if (replayVideoDone)
                                videoReallyPlayedAgain = true;

                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            Interaction10_Count++;
                            break;
                        }

                    case Interaction.Video1Start:
                        {
                            _startTime = _dateTime.Now;
                            _expectedVideoTime = test_video.Duration.TotalMilliseconds;

                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }

                    case Interaction.Video1Play:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);


                            // Elapsed milliseconds since Video1Start.
                            var diffTime = (_dateTime.Now - _startTime).TotalMilliseconds;

                            // Outside GUI mode the measured time must equal exactly 100 ms; in GUI
                            // mode it must lie within Buffer of the video duration.
                            if (!_automationDetector.IsGUIMode)
                            {
                                var delayForPausePressing = 100; // ms
                                if (diffTime != delayForPausePressing)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + diffTime + ") was either too Short or too long then expected play time of (" + delayForPausePressing + ").");
                                    _passed = false;
                                }
                            }
                            else
                            {
                                if (diffTime < _expectedVideoTime - Buffer || diffTime > _expectedVideoTime + Buffer)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + diffTime + ") was either too Short or too long then expected play time of (" + _expectedVideoTime + ").");
                                    _passed = false;
                                }
                                else
                                {
                                    _logger.Info("**AUTOMATION TEST Passed** - Actual Play Time (" + diffTime + ") - Expected Play Time (" + _expectedVideoTime + ")", false);
                                }
                            }

                            break;
                        }

                    case Interaction.Video1Pause:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }

                    case Interaction.Video1Unpause:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // The first unpause in data set 1 requests a replay instead of
                            // finishing the run; the play-again button is pressed only when the
                            // NavBar is showing.
                            if (DataSet == 1 && !replayVideoDone)
                            {
                                replayVideoDone = true;

                                if (NavBar.IsShowing == true)
                                {
                                    OnPlayAgainButton();
                                }
                            }
                            else
                            {
                                // Fails the run if a replay was requested for data set 1 but no
                                // PlayVideoBars followed it.
                                if (DataSet == 1 && replayVideoDone && !videoReallyPlayedAgain)
                                {
                                    _logger.Error("**AUTOMATION TEST FAILED** - RePlaying Video did not happen for some reason for Dataset 1.");
                                    _passed = false;
                                }

                                if (!_posted)
                                {
                                    _passed = _automation.VerifyFlowAtEnd(_passed);

                                    _logger.Info("Final result posted", false);
                                    _posted = true;
                                    _automation.PostFinalResult(_passed);
                                }
                                else
                                    _automation.AutomationLetsGo(this);
                            }

                            break;
                        }
                }
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        } // end state function

        /// <summary>
        /// Clicks a sprite over two calls. When the left button is up, it presses the sprite and
        /// returns false; on the next call, with the button held, it releases the button and
        /// returns true.
        /// </summary>
        bool ClickSprite(ISprite pic)
        {
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                return true;
            }
            else
            {
                _automation.Controller.ClickOnSprite(pic, true, 0, 0, 0, 10);
            }

            return false;
        }


    } // end class
} // namespace
