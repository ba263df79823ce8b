/*
 * Runs a PutItThere activity under test automation, dragging artifacts to chosen slots and
 * recording whether the activity reacts as expected. State1 and Finale are passed to
 * EmptyAutomationState. Each other state method first asks the automation whether to end the
 * activity, then runs the matching base state in its own try, and then acts on the current
 * StateManager.Interaction value. State2 drags the current artifact either to slot 0 or to another
 * visible slot, sharing startingPoint, destPoint and _correctPlacement with the feedback states,
 * which check that the outcome fits that choice. _passed starts true, is only ever set false, and
 * is posted once from ActivityComplete.
 */
using System;
using Imagine.Activities.PutItThere;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using QuaviTix.Util;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PutItThere
{
    /// <summary>
    /// The mode attributes list Wrong and Straight; State2 also has a Mix branch, where GetAnswer
    /// picks correct or wrong for each artifact.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Wrong)]
    [AutomationMode(TestModes.Straight)]
    public class Test_PutItThere : PutItThere.PutItThere
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Copy of StateManager.Interaction taken before the base state runs, so each switch acts
        /// on the interaction the call began with even if the base state moves it on; -1 until the
        /// first state call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Drag cursor position, handed by ref to WalkToPoint on each call while a press is held.
        /// </summary>
        private Point startingPoint;
        private Point destPoint;
        /// <summary>
        /// True when the current drag aims at the correct slot. Correct fails the test if it is
        /// false, and FirstIncorrect interaction 2 fails it if it is true.
        /// </summary>
        private bool _correctPlacement;
        /// <summary>
        /// (-1, -1) means no start recorded; otherwise holds the artifact's Location (not its
        /// center) at its first drag, which SecondIncorrect compares to decide when to start the
        /// retry drag.
        /// </summary>
        private Point initalStartingPoint = new Point(-1, -1);
        /// <summary>
        /// Starts true and is only ever set false, so any single failed check fails the whole run.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Set in FirstIncorrect when the helper video counts as played; SecondIncorrect fails the
        /// test if it is still false.
        /// </summary>
        private bool helperMoviePlayed;
        /// <summary>
        /// Guards ActivityComplete so the final result is posted only once.
        /// </summary>
        private bool _posted;

        public Test_PutItThere(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            // The automation is set up with this activity first; SetFlow then seeds
            // _automation.Flow with the keys every mode uses.
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        [State(1)]
        public new void State1()
        {
            _automation.EmptyAutomationState(base.State1, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public new void State2()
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
                // The inner try logs base-state failures with LogActivityError, so the test checks
                // below still run; the outer catch logs the test's own failures with
                // LogAutomationError.
                try
                {
                    base.State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                if (_currentInteraction == 0)
                {
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                }
                else if (_currentInteraction == 1)
                {
                    // Interaction 1 resets the per-artifact fields, so the choice made at
                    // interaction 11 starts from wrong placement and no video seen.
                    _correctPlacement = false;
                    helperMoviePlayed = false;
                    _logger.Info("Use correct placements? " + _correctPlacement);
                    // Resets the sub-step counter that interaction 11 walks through.
                    _automation.State = 0;
                }
                else if (_currentInteraction == 11)
                {
                    // Step 0 checks the icon and returns, step 1 performs the drag, and any other
                    // value does nothing.
                    switch (_automation.State)
                    {
                        case 0:
                            // The correct-answer icon for this artifact must not be visible yet;
                            // if it is, the test fails and a screenshot is uploaded.
                            if (CorrectArtifacts[CurrentArtifactIndex].Visible)
                            {
                                _logger.Error("An Icon that should be grayed is NOT");
                                _passed = false;
                                _automation.TakeAndUploadFailureScreenshot();
                            }
                            // Advancing and returning means the drag begins on a later call of
                            // this interaction.
                            _automation.State++;
                            return;
                        case 1:
                            break;
                        default:
                            return;
                    }
                    // While a press is held, each call passes startingPoint by ref to WalkToPoint
                    // with destPoint and 10f; when it returns true, button 0 is released.
                    // Returning here keeps a second click from starting mid-drag.
                    if (_automation.Controller.IsProcessingClick)
                    {
                        if (_automation.Controller.WalkToPoint(ref startingPoint, destPoint, 10f))
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }
                        return;
                    }
                    if (_automation.TestMode == TestModes.Straight)
                    {
                        // Only the first drag of an artifact records its start; Correct and
                        // SecondIncorrect reset the sentinel.
                        if (initalStartingPoint == new Point(-1, -1))
                        {
                            initalStartingPoint = Artifacts[CurrentArtifactIndex].Location;
                        }
                        startingPoint = _automation.Controller.GetCenterPoint(Artifacts[CurrentArtifactIndex]);
                        _correctPlacement = true;
                        // Slot 0 is the target counted as correct by this test.
                        destPoint = GetLocation();
                        _logger.Info("Moving to correct point" + destPoint);
                        // The ContainsKey guard keeps the key from being added a second time when
                        // later artifacts pass through here.
                        if (!_automation.Flow.ContainsKey("3.0"))
                        {
                            _automation.Flow.Add("3.0", false);
                        }
                        // Pressing the artifact starts the drag that later calls carry on through
                        // the IsProcessingClick branch.
                        _automation.Controller.ClickOnSprite(Artifacts[CurrentArtifactIndex]);
                    }
                    else if (_automation.TestMode == TestModes.Wrong)
                    {
                        if (initalStartingPoint == new Point(-1, -1))
                        {
                            initalStartingPoint = Artifacts[CurrentArtifactIndex].Location;
                        }
                        startingPoint = _automation.Controller.GetCenterPoint(Artifacts[CurrentArtifactIndex]);
                        // _correctPlacement stays false from interaction 1, so a drop that lands
                        // in Correct fails the test.
                        destPoint = GetWrongLocation();
                        _logger.Info("Moving to wrong point" + destPoint);
                        // Wrong mode registers keys 4.0, 5.0 and 3.0, matching the State numbers
                        // of FirstIncorrect, SecondIncorrect and Correct; SecondIncorrect later
                        // drags the artifact to slot 0.
                        if (!_automation.Flow.ContainsKey("4.0"))
                        {
                            _automation.Flow.Add("4.0", false);
                        }
                        if (!_automation.Flow.ContainsKey("5.0"))
                        {
                            _automation.Flow.Add("5.0", false);
                        }
                        if (!_automation.Flow.ContainsKey("3.0"))
                        {
                            _automation.Flow.Add("3.0", false);
                        }
                        _automation.Controller.ClickOnSprite(Artifacts[CurrentArtifactIndex]);
                    }
                    else if (_automation.TestMode == TestModes.Mix)
                    {
                        if (initalStartingPoint == new Point(-1, -1))
                        {
                            initalStartingPoint = Artifacts[CurrentArtifactIndex].Location;
                        }
                        startingPoint = _automation.Controller.GetCenterPoint(Artifacts[CurrentArtifactIndex]);
                        // GetAnswer is keyed by the artifact index as a string, for example "2"
                        // for the third artifact.
                        if (_automation.GetAnswer(CurrentArtifactIndex.ToString()))
                        {
                            _correctPlacement = true;
                            destPoint = GetLocation();
                            _logger.Info("Moving to correct point" + destPoint);
                            if (!_automation.Flow.ContainsKey("3.0"))
                            {
                                _automation.Flow.Add("3.0", false);
                            }
                        }
                        else
                        {
                            destPoint = GetWrongLocation();
                            _logger.Info("Moving to wrong point" + destPoint);
                            if (!_automation.Flow.ContainsKey("4.0"))
                            {
                                _automation.Flow.Add("4.0", false);
                            }
                            if (!_automation.Flow.ContainsKey("5.0"))
                            {
                                _automation.Flow.Add("5.0", false);
                            }
                            if (!_automation.Flow.ContainsKey("3.0"))
                            {
                                _automation.Flow.Add("3.0", false);
                            }
                        }
                        _automation.Controller.ClickOnSprite(Artifacts[CurrentArtifactIndex]);
                    }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public new void Correct()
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
                    base.Correct();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A drop reaching this state while _correctPlacement is false means the
                        // artifact landed on the correct slot when aimed elsewhere.
                        if (!_correctPlacement)
                        {
                            _logger.Error("Object placed on correct spot when trying to be placed on the incorrect spot");
                            _passed = false;
                        }
                        // Clears the recorded start so the next artifact records its own.
                        initalStartingPoint = new Point(-1, -1);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public new void FirstIncorrect()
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
                    base.FirstIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        return;

                    case 2:
                        // Reaching FirstIncorrect after aiming at the correct slot fails the test.
                        if (_correctPlacement)
                        {
                            _logger.Error("Object placed on wrong spot when trying to be placed on the correct spot");
                            _passed = false;
                            return;
                        }
                        return;

                    case -1:
                        // The video counts as played when it is playing and not yet recorded, or
                        // whenever it exists outside GUI mode. Example: IsGUIMode false and
                        // HelperVideo set gives true even when IsPlaying is false.
                        if (HelperVideo != null &&
                            ((HelperVideo.IsPlaying && !helperMoviePlayed) || !_automationDetector.IsGUIMode))
                        {
                            helperMoviePlayed = true;
                            _logger.Info("Playing Video");
                        }
                        return;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public new void SecondIncorrect()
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
                    base.SecondIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        return;

                    case 2:
                        // Resets the sub-step counter used by interactions 3 and 7.
                        _automation.State = 0;
                        return;

                    case 1:
                        return;

                    case 3:
                    case 7:
                        switch (_automation.State)
                        {
                            case 0:
                                if (CorrectArtifacts[CurrentArtifactIndex].Visible)
                                {
                                    _logger.Error("An Icon that should be grayed is NOT");
                                    _passed = false;
                                    _automation.TakeAndUploadFailureScreenshot();
                                }
                                // A wrong drop must have led through FirstIncorrect's video check
                                // before this point.
                                if (!helperMoviePlayed)
                                {
                                    _logger.Error("The \"Incorrect answer\" movie never played");
                                    _passed = false;
                                }
                                // Set before the retry drag to slot 0, so Correct does not count
                                // the retry as a failure.
                                _correctPlacement = true;
                                _automation.State++;
                                return;

                            default:
                                if (_automation.Controller.IsProcessingClick)
                                {
                                    if (_automation.Controller.WalkToPoint(ref startingPoint, destPoint, 10f))
                                    {
                                        _automation.Controller.ReleaseMouseButton(0);
                                        // Resetting the sentinel makes the Location comparison
                                        // below fail for any artifact not at (-1, -1), so no
                                        // further drag starts after the drop.
                                        initalStartingPoint = new Point(-1, -1);
                                    }
                                    return;
                                }
                                // A retry drag starts only while the artifact sits at the Location
                                // recorded before its first drag.
                                if (initalStartingPoint == Artifacts[CurrentArtifactIndex].Location)
                                {
                                    startingPoint = _automation.Controller.GetCenterPoint(Artifacts[CurrentArtifactIndex]);
                                    destPoint = GetLocation();
                                    _automation.Controller.ClickOnSprite(Artifacts[CurrentArtifactIndex]);
                                }
                                return;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public new void Finale()
        {
            _automation.EmptyAutomationState(base.Finale, StateManager.State, StateManager.Interaction);
        }

        [State(7)]
        public new void ActivityComplete()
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
                    base.ActivityComplete();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        return;

                    case 2:
                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the running result and its return value
                            // becomes the posted result.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Later arrivals at interaction 2 after posting call AutomationLetsGo.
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

        [State(-9999)]
        public new void RewardScreenState()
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
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                if (_currentInteraction == 43)
                {
                    // Interaction 43 of the reward screen calls AutomationLetsGo.
                    _automation.AutomationLetsGo(this);
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        private Point GetLocation()
        {
            // The center of Slots[0] is the destination for every correct drag.
            return _automation.Controller.GetCenterPoint(Slots[0]);
        }

        private Point GetWrongLocation()
        {
            // Returns the center of the first visible slot after slot 0. Example: slot 1 hidden
            // and slot 2 visible gives slot 2's center; with one slot or no visible slot the
            // result is (0, 0).
            for (var i = 1; i < Slots.Count; i++)
            {
                if (Slots[i].Visible)
                {
                    return _automation.Controller.GetCenterPoint(Slots[i]);
                }
            }
            return new Point(0, 0);
        }

        #region Flow

        /// <summary>
        /// Keys 1.0, 2.0, 6.0 and 7.0 are shared by every mode; 3.0, 4.0 and 5.0 are added in
        /// State2 depending on the drag chosen.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("6.0", false);
            _automation.Flow.Add("7.0", false);
        }

        #endregion Flow
    }
}
