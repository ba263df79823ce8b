/*
 * Drives the recording-artist activity through an automated test run: each state method first runs
 * the matching base activity step, then acts on the current interaction number to click sprites,
 * time playback or post a result. The constructor registers one expected flow entry per state, and
 * interaction 0 of every state reports that state to VerifyFlow. Timing checks share _startTime,
 * which one interaction sets and a later interaction of the same state reads. The run ends in
 * State7, which either starts another recording or posts the final pass flag once and then hands
 * control back through AutomationLetsGo.
 */
using Imagine.Activities.BeARecordingArtist;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Activities.Test_BeARecordingArtist
{
    /// <summary>
    /// Test subclass of the real activity, so every state method can call the base step
    /// (InitializeState, PlaySong, Record and so on) before adding its own checks.
    /// </summary>
    [AutomationActivityTest]
    public class Test_BeARecordingArtist : BeARecordingArtist.BeARecordingArtist
    {
        #region Vars

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted, so State7 posts only once and then falls
        /// through to AutomationLetsGo on later passes.
        /// </summary>
        private bool _posted;
        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }
        /// <summary>
        /// Overwritten from the injected clock in the constructor.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Number of re-recordings already started from the reward screen; read before it is
        /// incremented.
        /// </summary>
        private int _repeatCount;
        /// <summary>
        /// Holds -1 until a state method first copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set false by a failed check or by VerifyFlowAtEnd, so a
        /// single failure carries through to the posted result.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Minimum playback time in milliseconds that Test_VideoLength accepts.
        /// </summary>
        private int waitTime = 1000;
        /// <summary>
        /// Stamped at the start of a playback or recording and read by Test_VideoLength at a later
        /// interaction of the same state.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
        #endregion
        #region Constructor

        public Test_BeARecordingArtist(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _started = _dateTime.Now;
            _automation = auto;
            _logger = dependencies.Logger;
            // Called before any flow entries are added, with this activity as the target.
            _automation.SetupAutomation(this);
            _dateTime = dateTime;
            // Expected flow entries are formatted as "state.0", giving "1.0" through "7.0", one
            // per state method below.
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
            _automation.Flow.Add(string.Format("{0}.0", 5));
            _automation.Flow.Add(string.Format("{0}.0", 6));
            _automation.Flow.Add(string.Format("{0}.0", 7));
        }
        #endregion

        #region States

        /// <summary>
        /// Each state method is called with StateManager.Interaction set; errors from the base step
        /// are logged as activity errors and do not stop the automation switch, while errors in the
        /// automation code are logged separately by the outer catch.
        /// </summary>
        [State(1)]
        public void State1()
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
                    InitializeState();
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
                    // Interaction 7 presses the karaoke screen; ClickPic releases the mouse on the
                    // next call made while a click is still processing.
                    case 7:
                        ClickPic(Test_KaraokeScreen, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2()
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
                    PlaySong();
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
                    // Interaction 2 marks when the song starts so interaction 6 can check it
                    // played long enough.
                    case 2:
                        _startTime = _dateTime.Now;
                        break;
                    case 6:
                        Test_VideoLength();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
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
                    PrepareToRecord();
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
                    // Interaction 3 presses the record button to move on to recording.
                    case 3:
                        ClickPic(Test_RecordButton, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        [State(4)]
        public void State4()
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
                    Record();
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
                    // Recording time runs from interaction 1 to interaction 4.
                    case 1:
                        _startTime = _dateTime.Now;
                        break;
                    case 4:
                        Test_VideoLength();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        [State(5)]
        public void State5()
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
                    EndRecord();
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
                    // Interaction 2 presses the play button so the recording is played back in
                    // State6.
                    case 2:
                        ClickPic(Test_PlayButton, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        [State(6)]
        public void State6()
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
                    RecordingPlays();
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
                    // Playback of the recording is timed from interaction 3 to interaction 4.
                    case 3:
                        _startTime = _dateTime.Now;
                        break;
                    case 4:
                        Test_VideoLength();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        [State(7)]
        public void State7()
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
                    Reward();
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
                    // Interaction 3 initializes every reward sound, since only one is picked at
                    // random.
                    case 3:
                        AccountForRewardAudioFilesThatAreNotAlwaysUsed();
                        break;
                    case 4:
                        // A clickable record button means the activity still offers a re-record:
                        // each one is pressed and counted, e.g. the fifth re-record passes a count
                        // of 4 and fails Test_AmountOfRepeats.
                        if (Test_RecordButton.IsClickable)
                        {
                            ClickPic(Test_RecordButton, true);
                            Test_AmountOfRepeats(_repeatCount);
                            _repeatCount++;
                        }
                            //trigger the end of automation;
                        else if (!_posted)
                        {
                            // The flow check runs before posting so that a flow mismatch also
                            // fails the posted result.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result posted. Results = " + _passed, false);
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
        #endregion
        #region Methods
        /// <summary>
        /// Presses the sprite if no click is in progress and returns false; otherwise releases the
        /// mouse and returns true, so two calls on successive ticks make one full click.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false;
            }
            _automation.Controller.ReleaseMouseButton();
            return true;
        }
        /// <summary>
        /// Only checked in GUI mode; fails the run when less than waitTime has passed since
        /// _startTime, e.g. a start at 0 ms and a check at 800 ms is under 1000 ms and sets _passed
        /// to false.
        /// </summary>
        private void Test_VideoLength()
        {
            if (_automationDetector.IsGUIMode)
            {
                if ((_dateTime.Now - _startTime).TotalMilliseconds < waitTime)
                {
                    _passed = false;
                    _logger.Error("Video did not play properly. Should have lasted longer than 10 seconds minimum.");
                }
            }
        }
        /// <summary>
        /// Fails only when the count passed in exceeds 3; counts 0 through 3 are accepted.
        /// </summary>
        private void Test_AmountOfRepeats(int repeats)
        {
            if (repeats > 3)
            {
                _passed = false;
                _logger.Error("Activity was allowed to re-record more than the allotted 3 times (" + repeats + " times)");
            }
        }
        /*because we randomize the reward sound, we must to account for all of them*/
        private void AccountForRewardAudioFilesThatAreNotAlwaysUsed()
        {
            // Runs only outside GUI mode; each of the ten names is passed to InitializeAudio as a
            // required effect.
            if (!_automationDetector.IsGUIMode)
            {
                List<string> rewardAudioFileNames = new List<string> { "reward1", "reward2", "reward3", "reward4", "reward5", 
                                                                       "reward6", "reward7", "reward8", "reward9", "reward10" };
                for (int i = 0; i < rewardAudioFileNames.Count; i++)
                {
                    InitializeAudio(rewardAudioFileNames[i], Imagine.Interface.Enum.AudioType.Effect, Imagine.Interface.Enum.AudioRequirement.Required, true);
                }
            }
        }
        #endregion
    }
}
