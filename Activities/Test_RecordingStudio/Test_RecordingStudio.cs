/*
 * Runs the recording-studio activity automatically by subclassing it. Each numbered state method
 * first runs the matching base state, then scripts input for the current interaction number.
 * Instruction audio is hooked so that its Stopped event clears _audioPlaying, and the click steps
 * in the same state wait for that flag. On the first visit to state 7, the speed slider is dragged
 * and the record button is clicked again. Each pass through state 4 is timed so the second
 * recording's length can be compared with the first. Failures clear _passed, which is combined
 * with the flow check and posted once in state 7.
 */
#region Using Directives

using System;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Automation.Interface;
using QuaviTix;

#endregion

// ReSharper disable once CheckNamespace
namespace Imagine.Activities.Test_RecordingStudio
{
    [AutomationActivityTest]
    public class Test_RecordingStudio : RecordingStudio.RecordingStudio
    {
        // Variable declarations for all scripting variables
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes sure PostFinalResult in state 7 runs only once, even though that interaction keeps
        /// being revisited.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set true when instruction audio is hooked and cleared by a_Stopped; the click steps do
        /// nothing while it is true.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Keeps AudioSetup from attaching the Stopped handler twice; each instruction step resets
        /// it to false first.
        /// </summary>
        private bool _audioSetup;
        /// <summary>
        /// _mousePressed and _mouseWalkDone split the slider drag in ChangeSpeed into press, walk
        /// and release across calls; neither is reset, so the drag happens once per run.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        private DateTime _startTime;
        private DateTime _endTime;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        
        private int _currentInteraction = -1;
        private bool _passed = true;
        /// <summary>
        /// Counts click attempts for the current step; it is reset with each instruction and capped
        /// at two.
        /// </summary>
        private int _timesThrough;
        /// <summary>
        /// Drag path for the slider; sliderStart is moved by WalkToPoint through its ref argument
        /// on each call.
        /// </summary>
        private Point sliderStart;
        private Point sliderEnd;
        /// <summary>
        /// Recording lengths measured in state 4 on the first and second pass, compared on the
        /// second.
        /// </summary>
        private TimeSpan _normVidDuration;
        private TimeSpan _slowVidDuration;
        /// <summary>
        /// Set once the record button has been clicked twice in state 7; it selects which duration
        /// state 4 fills and whether state 7 drags or finishes.
        /// </summary>
        private bool _throughActivityOnce;

        public Test_RecordingStudio(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IAutomationDetector automationDetector) : base(dependencies)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;
            // Registers this activity with the automation before SetFlow adds the expected state
            // keys.
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        #region States

        [State(1)]
        public void State1()
        {
            // When automation asks to end, the activity exits through LetsGo without running the
            // base state.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base state runs in its own try so its errors are logged as activity errors
                // and the scripted steps below still run; the outer catch logs failures of the
                // scripting itself.
                try
                {
                    base.Introduction_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _automation.State = 0;
                        break;
                    case 1: // first instruction     
                        // Flags are reset before hooking so the click step waits for this
                        // instruction's audio to stop.
                        _audioSetup = false;
                        _audioPlaying = true;
                        _timesThrough = 0;
                        AudioSetup(Test_Instruct1);
                        break;
                    case 3: // click play
                        // After the audio stops, the first call (count 1) starts a click. A second
                        // call (count 2) releases the button if a click is still in progress;
                        // otherwise ClickObject reports a click failure.
                        if (!_audioPlaying && _timesThrough < 2)
                        {
                            _timesThrough++;
                            ClickObject(Test_PlayButton, _timesThrough);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2()
        {
            // Nothing is scripted here; the base state method and current position are handed to
            // EmptyAutomationState.
            _automation.EmptyAutomationState(PlayChant_State, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.PrepareToRecord_State();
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
                    case 52:
                        _audioSetup = false;
                        _audioPlaying = true;
                        _timesThrough = 0;
                        AudioSetup(Test_Instruct10);
                        break;
                    case 54: // record button
                        if (!_audioPlaying && _timesThrough < 2)
                        {
                            _timesThrough++;
                            ClickObject(Test_RecordButton, _timesThrough);
                        }
                        break;
                    case 53:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Record_State();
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
                    // Interactions 2 and 3 bracket the recording playback and are used to time it.
                    case 2: //start timing
                        _startTime = _dateTime.Now;
                        break;
                    case 3: //stop timing
                        _endTime = DateTime.Now;
                        // On the first pass the time is stored as the normal length; on the second
                        // pass it is stored as the slow length and compared.
                        if (!_throughActivityOnce)
                        {
                            _normVidDuration = _endTime - _startTime;
                        }
                        else
                        {
                            _slowVidDuration = _endTime - _startTime;
                            _logger.Info($"***DEBUG*** - normVidDuration: {_normVidDuration}");
                            _logger.Info($"***DEBUG*** - slowVidDuration: {_slowVidDuration}");
                            // Only checked in GUI mode. Outside dataset 6 the slow pass must be
                            // longer: for example, a normal length of 10 s and a slow length of 8
                            // s fails the test. Dataset 6 expects the reverse.
                            if (_slowVidDuration <= _normVidDuration && _automationDetector.IsGUIMode && DataSet != 6)
                            {
                                _passed = false;
                                _logger.Error("Expecting to play slow version of video the second time through, but the duration was not longer than the first.");
                            }
                            else if (_slowVidDuration >= _normVidDuration && _automationDetector.IsGUIMode && DataSet == 6)
                            {
                                _passed = false;
                                _logger.Error("Dataset 6 has a shorter video for the slow version. This time, the fast version was slower, which is not correct.");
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

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.EndRecording_State();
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
                        _audioSetup = false;
                        _audioPlaying = true;
                        _timesThrough = 0;
                        AudioSetup(Test_Instruct12);
                        break;
                    case 3:
                        if (!_audioPlaying && _timesThrough < 2)
                        {
                            _timesThrough++;
                            // Same two-attempt click pattern as state 1, applied to the Listen
                            // Again button.
                            ClickObject(Test_ListenAgainButton, _timesThrough);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
        {
            _automation.EmptyAutomationState(RecordingPlays_State, StateManager.State, StateManager.Interaction);
        }

        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Finished_State();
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
                    case 10: // last instruction
                        _audioSetup = false;
                        _audioPlaying = true;
                        _timesThrough = 0;
                        AudioSetup(Test_Instruct14);
                        break;
                    case 12: // click record again
                        // First visit: after the last instruction stops, ChangeSpeed is called on
                        // each tick until the slider drag finishes. Then record is clicked with
                        // the two-attempt pattern, and the second attempt marks the first pass
                        // done.
                        if (!_throughActivityOnce)
                        {
                            if (!_audioPlaying)
                            {
                                if (!_mouseWalkDone)
                                {
                                    ChangeSpeed();
                                }
                                else if (_timesThrough < 2)
                                {
                                    _timesThrough++;
                                    ClickObject(Test_RecordButton, _timesThrough);
                                    if (_timesThrough == 2) { _throughActivityOnce = true; }
                                }
                            }
                        }
                        else
                        {
                            // Second visit: the flow check is combined with _passed and posted
                            // only once, but AutomationLetsGo is called on every tick that reaches
                            // this point.
                            if (!_posted)
                            {
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                                _posted = true;
                                _automation.PostFinalResult(_passed);
                            }
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                    case 11:
                        break;
                }                
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region Activity Methods
        
        /// <summary>
        /// Attaches press handlers that log and then remove themselves, so each click adds at most
        /// one pending handler per event, then delegates the click to the controller.
        /// </summary>
        private void ClickOnSprite(ISprite s, bool center = false, int buttonid = 0, float xoffset = 0, float yoffset = 0, int maxFindSteps = 10)
        {
            s.PressBegan += new EventHandler<PressEventArgs>(button_PressBegan);
            s.PressEnded += new EventHandler<PressEventArgs>(button_PressEnded);
            _automation.Controller.ClickOnSprite(s, center, buttonid, xoffset, yoffset, maxFindSteps);
        }

        private void button_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose) _logger.Debug("Click Ended");
            var s = (ISprite)sender;
            s.PressEnded -= new EventHandler<PressEventArgs>(button_PressEnded);
        }

        private void button_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose) _logger.Debug("Click Began");
            var s = (ISprite)sender;
            s.PressBegan -= new EventHandler<PressEventArgs>(button_PressBegan);
        }

        private void a_Stopped(object sender, AudioEventArgs e)
        {
            _audioPlaying = false;
        } 
        
        /// <summary>
        /// The Stopped handler is attached and never removed; _audioSetup only prevents attaching
        /// it twice within one instruction step.
        /// </summary>
        private void AudioSetup(IAudio _audioType)
        {
            if (_audioSetup) return;
            _audioType.Stopped += a_Stopped;
            _audioSetup = true;
        }

        /// <summary>
        /// When no click is in progress, a click is started. On the second attempt the failure is
        /// reported before the click is still issued. When a click is in progress, the button is
        /// released instead, which finishes the earlier click.
        /// </summary>
        private void ClickObject(ISprite sprite, int timesThrough)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                if (timesThrough >= 2) { ThrowClickingError(sprite); }
                ClickOnSprite(sprite, true, 0, 0, 0, 10);
            }
            else _automation.Controller.ReleaseMouseButton(0, true);
        }
        
        private void ChangeSpeed()
        {
            // First call: presses at the slider's centre, using integer division. For example,
            // ScreenX 100, Width 40, ScreenY 500 and Height 20 give (120, 510). The end point
            // keeps the slider's left ScreenX at y 600.
            if (!_mousePressed && !_mouseWalkDone)
            {
                sliderStart = new Point(Test_Slider.ScreenX + Test_Slider.Width/2,
                        Test_Slider.ScreenY + Test_Slider.Height/2);
                sliderEnd = new Point(Test_Slider.ScreenX, 600);
                _logger.Info("***DEBUG*** - Changing to slow video speed");
                _automation.Controller.ClickOnSprite(Test_Slider, true, 0, 0, 0, 10);
                _mousePressed = true;
            }

            else if (_mousePressed && !_mouseWalkDone)
            {
                // Later calls move the held mouse toward sliderEnd in steps of 5. When WalkToPoint
                // reports arrival, the walk is marked done and the button is released.
                if (_automation.Controller.WalkToPoint(ref sliderStart, sliderEnd, 5, true))
                {
                    _mouseWalkDone = true;
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }

        /// <summary>
        /// Despite its name, nothing is thrown: the test is marked failed, the result is posted and
        /// the activity exits.
        /// </summary>
        private void ThrowClickingError(ISprite sprite)
        {
            _logger.Error("Wasn't able to find a valid click spot for " + sprite.MediaName + ". Exiting activity...");
            _passed = false;
            _automation.PostFinalResult(_passed);
            LetsGo();
        }
        #endregion

        #region Scripting Methods

        /// <summary>
        /// Construct the flow for the activity.
        /// </summary>
        private void SetFlow()
        {
            // Keys take the form "state.interaction", so these are "1.0" through "7.0", each added
            // with false; every state from 1 to 7 has an entry.
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
        }

        #endregion
    }
}
