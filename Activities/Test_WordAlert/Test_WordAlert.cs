/*
 * Runs the WordAlert activity under automation by overriding its five state handlers. Each handler
 * lets the base activity run, then at chosen interactions checks the order of states, checks that
 * videos play, and simulates clicks on word buttons and context videos. The States array holds the
 * expected order of state entries, and _states_index steps through it once per entry check, so a
 * state entered out of that order fails the run. Each click takes two passes of a handler: the
 * first presses a sprite once waitTime has passed since the timer was set, the next releases it
 * and advances _words or _videos. State 5 combines the result with the flow check and posts it
 * once.
 */
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Timing;
using Imagine.Interface.Enum.Automation;


namespace Imagine.Activities.Test_WordAlert
{
    [AutomationActivityTestAttribute]
    public class Test_WordAlert : WordAlert.WordAlert
    {
        /// <summary>
        /// Shared automation object that holds the controller, the flow table and the current
        /// automation state number used in the order checks.
        /// </summary>
        private readonly IAutomation _automation;
        readonly ILogger _logger;

        /// <summary>
        /// Starts true and is cleared by any failed check; VerifyFlowAtEnd in state 5 combines it
        /// with the flow result before it is posted.
        /// </summary>
        bool _passed = true;
        bool _posted = false;
        /// <summary>
        /// Set after a click is released so the same interaction does not click again; it is
        /// cleared when the timer is set in 2.2 or 3.16.
        /// </summary>
        bool _clicked = false;
        /// <summary>
        /// Index into test_wordButtons; it rises by one on each released word click.
        /// </summary>
        int _words = 0;
        /// <summary>
        /// Index into test_contextVids; it is reset to 0 when a word is chosen and rises by one on
        /// each released video click.
        /// </summary>
        int _videos = 0;
        /// <summary>
        /// Index of the last checked entry in States; it starts at 0, on the leading 0, so the
        /// first increment compares state 1 against States[1].
        /// </summary>
        int _states_index = 0;
        /// <summary>
        /// Expected order of state entries: 1 and 2, then three 3-4 pairs for the first word, then
        /// 2 again and three more 3-4 pairs, then 5, giving sixteen checked entries after the
        /// leading 0.
        /// </summary>
        int[] States = new int[] { 0, 1, 2, 3, 4, 3, 4, 3, 4, 2, 3, 4, 3, 4, 3, 4, 5 };

        /// <summary>
        /// Delay in milliseconds, measured from the moment the timer is set, before a word or video
        /// click may start.
        /// </summary>
        int waitTime = 1500;

        /// <summary>
        /// Each flow key is written as "state.0" with false, one for each of states 1 to 5.
        /// </summary>
        public Test_WordAlert(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);

            _automation.Flow.Add(String.Format("{0}.0", 1), false);
            _automation.Flow.Add(String.Format("{0}.0", 2), false);
            _automation.Flow.Add(String.Format("{0}.0", 3), false);
            _automation.Flow.Add(String.Format("{0}.0", 4), false);
            _automation.Flow.Add(String.Format("{0}.0", 5), false);
        }

        private int _currentInteraction = -1;
        DateTime _startTime;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;

        /************ S T A T E  1 *************/
        [State(1)]
        public new void State1()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.State1();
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
                    case 1:
                        {
                            _automation.State = 1;
                            _states_index ++;
                            // Entering state 1 checks States[1], which holds 1.
                            if (States[_states_index] != _automation.State)
                            {
                                _logger.Error("Shouldn't be in State " + _automation.State + " right now. Should be in State " + States[_states_index]);
                                _passed = false;
                            }
                            // The intro video must be playing on this pass, but only in GUI mode.
                            if (!test_introVid.IsPlaying && _automationDetector.IsGUIMode)
                            {
                                _logger.Error("Introduction video did not play!");
                                _passed = false;
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /************ S T A T E  2 *************/
        [State(2)]
        public new void State2()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.State2();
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
                    case 1:
                        {
                            _automation.State = 2;
                            _states_index++;
                            // The second word sends the run through state 2 again, where States[9]
                            // holds 2.
                            if (States[_states_index] != _automation.State)
                            {
                                _logger.Error("Shouldn't be in State " + _automation.State + " right now. Should be in State " + States[_states_index]);
                                _passed = false;
                            }
                            break;
                        }
                    case 2:
                        // Interaction 2.2 sets the timer that 2.3 waits on and allows a new click.
                        _clicked = false;
                        _startTime = _dateTime.Now;
                        break;
                    case 3:
                        if (!_clicked)
                        {
                             // Worked case: 2.3 is reached 1600 ms after 2.2, so a click on
                             // test_wordButtons[_words] begins; on the next pass the click is
                             // still in progress, so it is released, _words goes from 0 to 1 and
                             // _videos returns to 0.
                             if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                             {
                                 if (!_automation.Controller.IsProcessingClick)
                                 {
                                     _logger.Info("***DEBUG*** - Starting Click", false);
                                     ClickOnSprite(test_wordButtons[_words]);
                                 }
                                 else
                                 {
                                     _logger.Info("***DEBUG*** - Releasing Click", false);
                                     _clicked = true;
                                     _videos = 0;
                                     _words++;
                                     _automation.Controller.ReleaseMouseButton(MouseButton.Left, false);
                                 }
                             }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /************ S T A T E  3 *************/
        [State(3)]
        public new void State3()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.State3(); 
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
                    // Interaction 13 is where each state 3 entry is checked against States.
                    case 13:
                        {
                            _automation.State = 3;
                            _states_index++;
                            if (States[_states_index] != _automation.State)
                            {
                                _logger.Error("Shouldn't be in State " + _automation.State + " right now. Should be in State " + States[_states_index]);
                                _passed = false;
                            }
                            break;
                        }
                    // Interaction 16 sets the timer and allows the next context video click in
                    // 3.17.
                    case 16:
                        _startTime = _dateTime.Now;
                        _clicked = false;
                        break;
                    case 17:
                        if (!_clicked)
                        {
                            // As in state 2 the press and release span two passes; the release
                            // advances _videos, so three passes through 3.17 with a click cover
                            // videos 0, 1 and 2.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                            {
                                if (!_automation.Controller.IsProcessingClick)
                                {
                                    _logger.Info("***DEBUG*** - Starting Click", false);
                                    ClickOnSprite(test_contextVids[_videos]);
                                }
                                else
                                {
                                    _logger.Info("***DEBUG*** - Releasing Click", false);
                                    _videos++;
                                    _clicked = true;
                                    _automation.Controller.ReleaseMouseButton(MouseButton.Left, false);
                                }
                            }
                        }
                        break;
                    case 14:
                        break;
                    case 15:
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /************ S T A T E  4 *************/
        [State(4)]
        public new void State4()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.State4();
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
                    case 1:
                        {
                            _automation.State = 4;
                            _states_index++;
                            // The context video's media name must contain the current word; the
                            // wrong video, an out-of-order entry or, in GUI mode, a video that is
                            // not playing each fail the run.
                            var mediaName = test_currentData.Word;
                            if (mediaName.Contains(" ")) 
                            {
                                // The current word is matched without spaces against the
                                // context video's media name below.
                                mediaName = mediaName.Replace(" ", "");
                            }
                            if (!test_contextVid.MediaName.Contains(mediaName))
                            {
                                _logger.Error("Video #" + _videos + " (of 3) is the wrong context video for the current word *" + test_currentData.Word + "*");
                                _passed = false;
                            }
                            if (States[_states_index] != _automation.State)
                            {
                                _logger.Error("Shouldn't be in State " + _automation.State + " right now. Should be in State " + States[_states_index]);
                                _passed = false;
                            }
                            if (!test_contextVid.IsPlaying && _automationDetector.IsGUIMode)
                            {
                                _logger.Error("Video #" + _videos + " for the word *" + test_currentData.Word + "* didn't play.");
                                _passed = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /************ S T A T E  5 *************/
        [State(5)]
        public new void State5()
        {
            /************************************
             *         Caution Notice           *
             * Do Not modify the beginning of   *
             * this method unless you know      *
             * what you are doing!              *
             * This is for automation test flow *
             ***********************************/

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
                    base.State5();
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
                    case 1:
                        {
                            _automation.State = 5;
                            _states_index++;
                            if (States[_states_index] != _automation.State)
                            {
                                _logger.Error("Shouldn't be in State " + _automation.State + " right now. Should be in State " + States[_states_index]);
                                _passed = false;
                            }
                            // The flow check runs here, before the result is posted in interaction
                            // 3.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            break;
                        }
                    case 3:
                        // The result is posted only on the first pass of 5.3; later passes call
                        // AutomationLetsGo.
                        if (!_posted)
                        {
                            _posted = true;
                            _automation.PostFinalResult(_passed);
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
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Attaches press-began and press-ended handlers to the sprite before asking the controller
        /// to click it, so the debug log can show when the sprite actually registered the press.
        /// </summary>
        void ClickOnSprite(ISprite s, bool center = true)
        {
            s.PressBegan += new EventHandler<PressEventArgs>(button_PressBegan);
            s.PressEnded += new EventHandler<PressEventArgs>(button_PressEnded);
            _automation.Controller.ClickOnSprite(s, center);
        }

        void button_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Ended");
            }
            var s = (ISprite)sender;
            // The handler removes itself after firing; removal of a newly built delegate works
            // because delegates with the same target and method compare equal.
            s.PressEnded -= new EventHandler<PressEventArgs>(button_PressEnded);
        }

        void button_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Began");
            }
            var s = (ISprite)sender;
            // Detaches itself the same way, so each subscription made in ClickOnSprite logs at
            // most one press start.
            s.PressBegan -= new EventHandler<PressEventArgs>(button_PressBegan);
        }

    }
}
