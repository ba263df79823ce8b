/*
 * Drives the ALeer activity as an automated test. Each state handler runs the product's base
 * handler, then acts on chosen interaction numbers by clicking sprites through the automation
 * controller. The constructor lists the expected flow of state entries, and VerifyFlow checks that
 * flow as each state is entered at interaction 0. A click takes two calls: when no click is being
 * processed the call presses on a sprite, and when one is being processed it releases the button
 * and updates a counter. The puzzle and recording counters carry across states, and the LetsGo
 * state checks the recording count before posting one pass/fail result.
 */
using System;
using Imagine.Activities;
using Imagine.Activities.ALeer;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Objects;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_ALeer {
    [AutomationActivityTest]
    [AutomationMode(TestModes.Random)]
    [AutomationMode(TestModes.All, Language.Korean)]
    public class Test_ALeer : ALeer.ALeer {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted at LetsGo interaction 3, so later entries at
        /// that interaction call AutomationLetsGo instead of posting again.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Index into test_puzzles for the next press. It only advances when a puzzle click is
        /// released, so pressing and releasing one piece moves the next press to the following
        /// piece.
        /// </summary>
        private int _currentPuzzlePiece;
        /// <summary>
        /// Counts releases of the record button, re-recordings included, and is compared with
        /// _expectedRecordingsCount at LetsGo interaction 0.
        /// </summary>
        private int _recordingCount;
        /// <summary>
        /// Holds -1 until a state handler runs. Each handler reads it from StateManager before
        /// calling the base handler, so its switch acts on the interaction at entry even if the
        /// base handler moves StateManager on.
        /// </summary>
        private int _currentInteraction = -1;
        private int _expectedRecordingsCount=8;
        /// <summary>
        /// Starts true, is cleared by a recording-count mismatch, and is then replaced by the
        /// result of VerifyFlowAtEnd before it is posted.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Calls SetupAutomation(this) before the flow is filled and resets the automation state to
        /// 0. Each flow entry is "state.interaction", for example "{Intro}.0", and entries are
        /// added in the order the states are expected to be entered.
        /// </summary>
        public Test_ALeer(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
            : base(dependencies) {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            _automation.State = 0;
            _automation.Flow.Add($"{Intro}.0");
            _automation.Flow.Add($"{PuzzleChosenState}.0");
            _automation.Flow.Add($"{PuzzleRecordingState}.0");
            _automation.Flow.Add($"{SentenceStartState}.0");
            _automation.Flow.Add($"{SentenceRecordingState}.0");
            _automation.Flow.Add($"{LetsGoState}.0");
        }


        [State(Intro)]
        public void Intro_State()
        {
            // When the automation asks to end the activity, the handler goes straight to LetsGo,
            // skipping the base handler and every scripted click.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The outer catch handles failures in the script's own clicks and checks. The inner
            // catch marks product exceptions, posts a failing result, and still lets the switch
            // below run.
            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.Intro_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
            
                // Interaction 0 checks this state entry against the expected flow; at interaction
                // 8 a puzzle piece is pressed or released.
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        break;
                    case 8:
                        ClickOnPuzzlePiece();
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// Same pattern as Intro_State; at interaction 2 the record button is pressed or released.
        /// </summary>
        [State(PuzzleChosenState)]
        public void PuzzleChosen_State()  {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }

            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.PuzzleChosen_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        break;
                    case 2:
                        ClickRecordButton();
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }
   

        /// <summary>
        /// Same guarded pattern; interaction 4 presses or releases the next puzzle piece, using the
        /// index left by the Intro click.
        /// </summary>
        [State(PuzzleRecordingState)]
        public void PuzzleRecording_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.PuzzleRecording_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        break;
                    case 4:
                        ClickOnPuzzlePiece();
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// Same guarded pattern; interaction 3 works the record button.
        /// </summary>
        [State(SentenceStartState)]
        public void SentenceStart_State() {
            if (_automation.CheckToEndActivity()) {
                LetsGo();
                return;
            }
            
            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.SentenceStart_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        break;
                    case 3:
                        ClickRecordButton();
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        /// <summary>
        /// Same guarded pattern; interaction 13 works the record button.
        /// </summary>
        [State(SentenceRecordingState)]
        public void SentenceRecording_State() {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.SentenceRecording_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
                switch (_currentInteraction) {
                    case 0:
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        break;
                    case 13:
                        ClickRecordButton();
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }


        [State(LetsGoState)]
        public void LetsGo_State() {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try {
                _currentInteraction = StateManager.Interaction;
                try {
                    base.LetsGo_State();
                }
                catch (Exception ex) {
                    _logger.Error($"Test FAILED due to Product exception - State: {StateManager.State} Interaction: {StateManager.Interaction} Message: {ex.Message}");
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
                // Interaction 0 checks the last flow entry and then the recording total. For
                // example, one extra re-recording gives 9 releases against the expected 8, which
                // logs an error and clears _passed.
                switch (_currentInteraction) {
                    case 0:
                        // Ensure we did all our interactions 
                        _automation.VerifyFlow(StateManager.State,_currentInteraction);
                        // Ensure we had the correct number of recordings
                        if(_expectedRecordingsCount != _recordingCount) {
                            _logger.Error(string.Format("**AUTOMATION TEST FAILED** - Expected Recording Count -({0}) is NOT equal to actual recording count, ({1})",_expectedRecordingsCount,_recordingCount));
                            _passed = false;
                        }
                        break;
                    // The first entry at interaction 3 posts the final result. Any later entry at
                    // interaction 3 calls AutomationLetsGo, because the result has already been
                    // posted.
                    case 3:
                        if(!posted){
                            // The result from VerifyFlowAtEnd replaces _passed, so a
                            // recording-count failure reaches the posted result only through what
                            // this call returns.
                            _passed = _automation.VerifyFlowAtEnd(_passed); 
                            _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
                            _automation.PostFinalResult(_passed);
                            posted = true;
                        }
                        else {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex) {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
            }
        }

        /// <summary>
        /// Presses the current puzzle piece when no click is in progress. Otherwise it releases the
        /// button and advances the index. For example, with the index at 0, the first call presses
        /// test_puzzles[0] and the next call releases it, logs piece 0 and sets the index to 1.
        /// </summary>
        public void ClickOnPuzzlePiece()
        {
            if (_automation.Controller.IsProcessingClick)
            {
				_automation.Controller.ReleaseMouseButton();
                _logger.Info(string.Format("        @@@@@@  Clicked Puzzle Piece ({0})  @@@@@@", _currentPuzzlePiece));
                _currentPuzzlePiece++;
            }
            else
            {
                // The press is only started here. The piece counter waits for the release on a
                // later call, so it counts only completed clicks.
                _automation.Controller.ClickOnSprite(test_puzzles[_currentPuzzlePiece]);
            }
        }

        /// <summary>
        /// Works like ClickOnPuzzlePiece but targets test_recordButton. Its counter is
        /// _recordingCount, which goes from 0 to 1 on the first release.
        /// </summary>
        public void ClickRecordButton() {
            if (_automation.Controller.IsProcessingClick)
            {
				_automation.Controller.ReleaseMouseButton();
                _recordingCount++; // this actually happen on mouse release not on click because of Anyway button. This keeps track of the rerecording
                _logger.Info(string.Format("        @@@@@@  Recording Count = ({0})  @@@@@@", _recordingCount));
            }
            else
            {
                // Only the press happens here, so a press that is never released adds nothing to
                // the recording count.
                _automation.Controller.ClickOnSprite(test_recordButton);
            }
        }

    }
}
