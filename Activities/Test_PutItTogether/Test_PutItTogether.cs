/*
 * Runs a PutItTogether activity under test automation, checking that each dataset visits its
 * states in the expected order and tapping puzzle pieces along the way. Each state method lets the
 * automation end the activity early, runs the base state in its own try, then branches on the
 * current StateManager.Interaction value. On a state's marker interaction it writes the state
 * number to _automation.State, advances _stateIndex and compares it with StateArrays[DataSet]; on
 * a following interaction it clicks a piece and then releases the button. States 5, 6 and 7 finish
 * the run through EndActivity, which posts _passed once.
 */
using System;
using Imagine.Activities.PutItTogether;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PutItTogether
{
    [AutomationActivityTest]
    public class Test_PutItTogether : PutItTogether.PutItTogether
    {
        private readonly IAutomationDetector _automationDetector;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Copy of StateManager.Interaction taken before the base state runs, so the switch acts on
        /// the interaction the call began with.
        /// </summary>
        private int _currentInteraction;
        /// <summary>
        /// Set true in the constructor and only ever set false afterwards.
        /// </summary>
        private bool _passed;
        private bool _posted;

        /// <summary>
        /// One generator is kept for the whole run, so GUI-mode piece choices draw from a single
        /// sequence.
        /// </summary>
        private readonly System.Random _randomInt;
        /// <summary>
        /// Counts calls of a click interaction, reset to 0 at the marker interaction; the first
        /// call presses a piece, the second releases, and later calls do nothing.
        /// </summary>
        private int _twiceThrough;
        /// <summary>
        /// Word-piece index for State4: 4 for dataset 2, otherwise 1.
        /// </summary>
        private int _puzzleIndex;
        /// <summary>
        /// Position in StateArrays[DataSet]; it starts at 0 and is incremented before each lookup,
        /// so the first check reads index 1.
        /// </summary>
        private int _stateIndex;

        /// <summary>
        /// Expected state sequence per dataset, indexed by DataSet; entry 0 is empty. Example for
        /// dataset 2: states 1, 4, 6 are checked against indices 1, 2 and 3 in turn.
        /// </summary>
        private System.Collections.Generic.List<int[]> StateArrays = new System.Collections.Generic.List<int[]>() { new int[] { }, new int[] { 0, 1, 2, 3, 5 }, new int[] { 0, 1, 4, 6 }, new int[] { 0, 1, 4, 7 } };

        public Test_PutItTogether(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _currentInteraction = -1;
            _passed = true;
            _randomInt = new System.Random();
            _automation = auto;
            _logger = dependencies.Logger;
            _automationDetector = automationDetector;
            _automation.SetupAutomation(this, true);
            // SetFlow reads DataSet, so it uses whatever value DataSet holds once the base
            // constructor has run.
            SetFlow();
        }

        [State(1)]
        public new void State1_Intro()
        {
            // When the automation reports the activity should end, the base state is skipped and
            // LetsGo is called instead.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try logs base-state failures with LogActivityError, so the checks
                // below still run; the outer catch logs the test's own failures with
                // LogAutomationError.
                try
                {
                    base.Intro_State();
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
                        _automation.State = 1;
                        _stateIndex++;
                        // Every dataset's sequence begins with 1 at index 1, so any dataset except
                        // 0 passes this check on its first visit.
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public new void State2_ScrambledPuzzle()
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
                    base.ScrambledPuzzle_State();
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

                    case 3:
                        _automation.State = 2;
                        _stateIndex++;
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        // Starts the press-then-release cycle for interaction 4.
                        _twiceThrough = 0;
                        break;

                    case 4:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            // First call presses the piece; the next call finds the press still
                            // being processed and releases button 0.
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                // Piece 4 is used outside GUI mode, so non-GUI runs always press
                                // the same piece.
                                var puzzlePieceNumber = 4;
                                if (_automationDetector.IsGUIMode)
                                {
                                    // In GUI mode the piece is drawn from 0 to 4 by
                                    // randomPuzzlePiece.
                                    puzzlePieceNumber = randomPuzzlePiece();
                                }
                                ClickOnSprite(TestDinoPuzzlePieces[puzzlePieceNumber]);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0);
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

        [State(3)]
        public new void State3_TeachStrategy()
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
                    base.TeachStrategy_State();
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

                    case 11:
                        _automation.State = 3;
                        _stateIndex++;
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        _twiceThrough = 0;
                        break;

                    case 12:
                        if (_twiceThrough < 2)
                        {
                            _twiceThrough++;
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                // Word piece 2 is the only piece pressed in this state.
                                ClickOnSprite(TestWordPuzzlePieces[2]);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0);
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

        [State(4)]
        public new void State4_StrategyReminder()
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
                    base.StrategyReminder_State();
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

                    case 9:
                        _automation.State = 4;
                        _stateIndex++;
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        _twiceThrough = 0;
                        break;

                    case 10:
                        if (_twiceThrough < 2)
                        {
                            // Dataset 2 presses word piece 4; every other dataset presses word
                            // piece 1.
                            if (DataSet == 2)
                            {
                                _puzzleIndex = 4;
                            }
                            else
                            {
                                _puzzleIndex = 1;
                            }
                            _twiceThrough++;
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                ClickOnSprite(TestWordPuzzlePieces[_puzzleIndex]);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0);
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

        // Important Piece (nouns)
        [State(5)]
        public new void State5_ImportantPiecesNouns()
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
                    base.ImportantPiecesNouns_State();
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

                    case 6:
                        _automation.State = 5;
                        _stateIndex++;
                        // Each Important Pieces state belongs to one dataset; reaching it under
                        // another fails the test, in addition to the order check.
                        if (DataSet != 1)
                        {
                            _logger.Error("State 5 should only ever be accessed by Dataset 1. It is currently being accessed by Dataset " + DataSet);
                            _passed = false;
                        }
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        break;

                    case 7:
                        // Interaction 7 ends the run; EndActivity posts once and calls
                        // AutomationLetsGo on later visits.
                        EndActivity();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Important Piece (verbs)
        [State(6)]
        public new void State6_ImportantPiecesVerbs()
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
                    base.ImportantPiecesVerbs_State();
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

                    case 6:
                        _automation.State = 6;
                        _stateIndex++;
                        // Only dataset 2 lists state 6 in StateArrays.
                        if (DataSet != 2)
                        {
                            _logger.Error("State 6 should only ever be accessed by Dataset 2. It is currently being accessed by Dataset " + DataSet);
                            _passed = false;
                        }
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        break;

                    case 7:
                        EndActivity();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Important Piece (adjectives)
        [State(7)]
        public new void State7_ImportantPiecesAdjectives()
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
                    base.ImportantPiecesAdjectives_State();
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

                    case 6:
                        _automation.State = 7;
                        _stateIndex++;
                        // Only dataset 3 lists state 7 in StateArrays.
                        if (DataSet != 3)
                        {
                            _logger.Error("State 7 should only ever be accessed by Dataset 3. It is currently being accessed by Dataset " + DataSet);
                            _passed = false;
                        }
                        if (StateArrays[DataSet][_stateIndex] != _automation.State)
                        {
                            _logger.Error("Dataset executed in the wrong order. Shouldn't be in State " + _automation.State + " right now. Should be in State " + StateArrays[DataSet][_stateIndex]);
                            _passed = false;
                        }
                        break;

                    case 7:
                        EndActivity();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        private void ClickOnSprite(ISprite sprite, bool center = false)
        {
            // Both handlers remove themselves when they fire, so each subscription logs at most
            // once.
            sprite.PressBegan += sprite_PressBegan;
            sprite.PressEnded += sprite_PressEnded;
            _automation.Controller.ClickOnSprite(sprite, center);
        }

        private void sprite_PressEnded(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Ended");
            }
            // The sender is the sprite the handler was attached to, which is how it unsubscribes
            // without a stored reference.
            var sprite = (ISprite)sender;
            sprite.PressEnded -= sprite_PressEnded;
        }

        private void sprite_PressBegan(object sender, PressEventArgs e)
        {
            if (_automation.Verbose)
            {
                _logger.Debug("Click Began");
            }
            var sprite = (ISprite)sender;
            sprite.PressBegan -= sprite_PressBegan;
        }

        private int randomPuzzlePiece()
        {
            return RandomHelper(_randomInt);
        }

        private int RandomHelper(System.Random rng)
        {
            // Next(5) returns 0 to 4, the same range as the fixed index 4 used outside GUI mode.
            return rng.Next(5);
        }

        private void EndActivity()
        {
            // The first call settles the result through VerifyFlowAtEnd and posts it; _posted
            // routes later calls to AutomationLetsGo.
            if (!_posted)
            {
                _passed = _automation.VerifyFlowAtEnd(_passed);
                _logger.Info("Final result: " + _passed + " Dataset: " + DataSet);
                _posted = true;
                _automation.PostFinalResult(_passed);
            }
            else
            {
                _automation.AutomationLetsGo(this);
            }
        }

        #region Flow

        /// <summary>
        /// Flows expected to be followed for each dataset.
        /// </summary>
        private void SetFlow()
        {
            // The keys match each dataset's sequence in StateArrays: dataset 1 visits states 1, 2,
            // 3, 5; dataset 2 visits 1, 4, 6; dataset 3 visits 1, 4, 7.
            switch (DataSet)
            {
                case 1:
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("2.0", false);
                    _automation.Flow.Add("3.0", false);
                    _automation.Flow.Add("5.0", false);
                    break;

                case 2:
                    _automation.Flow.Add("1.0", false);
                    _automation.Flow.Add("4.0", false);
                    _automation.Flow.Add("6.0", false);
                    break;

                default:
                    // Datasets 3 and above share dataset 3's keys, while a DataSet of 0 or below
                    // adds none.
                    if (DataSet >= 3)
                    {
                        _automation.Flow.Add("1.0", false);
                        _automation.Flow.Add("4.0", false);
                        _automation.Flow.Add("7.0", false);
                    }
                    break;
            }
        }

        #endregion Flow
    }
}
