/*
 * Plays the points-and-reasons activity under automation in two modes. Normal drags the cat
 * picture onto the speech bubble. PassEachPhoneme first drags the dog picture and then the cat.
 * SetFlow records the states each mode is expected to visit; VerifyFlow checks each visit at
 * interaction 0 of states 1 and 2, and VerifyFlowAtEnd gives the result posted at interaction 7 of
 * state 1. DragCatOrDogImage spreads a drag over several frames, keeping its phase and mouse flags
 * in fields between calls.
 */
namespace Imagine.Activities.Test_IntroductionToPointsAndReasons
{
    using Imagine;
    using Imagine.Activities.IntroductionToPointsAndReasons;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Enum.Automation;
    using Imagine.Interface.Events.Args;
    using Imagine.Activities.IntroductionToRhyme;


    /// <summary>
    /// Each AutomationMode attribute names a mode this test can run in. _automation.TestMode
    /// chooses between them in SetFlow and in state 2.
    /// </summary>
    [AutomationMode(TestModes.Normal)]
    [AutomationMode(TestModes.PassEachPhoneme)]
    [AutomationActivityTest]
    public class Test_IntroductionToPointsAndReasons : Imagine.Activities.IntroductionToPointsAndReasons.IntroductionToPointsAndReasons
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        private int _currentInteraction = -1;
        /// <summary>
        /// Overall result; only VerifyFlowAtEnd replaces it, just before it is posted.
        /// </summary>
        private Boolean _passed = true;
        private Boolean _debug = false;
        /// <summary>
        /// Set once the final result is posted, so later frames at interaction 7 only release the
        /// mouse or leave.
        /// </summary>
        private Boolean _posted = false;
        /// <summary>
        /// Where the drag starts, taken from the click and passed by reference to WalkToPoint on
        /// each frame.
        /// </summary>
        private Point _beginPoint;
        private Point _endPoint;
        private Boolean _mousePressed = false;
        private bool _walkComplete = false;
        /// <summary>
        /// Drag phase: 0 looks up the target point, 1 presses on the picture and walks the pointer.
        /// </summary>
        private int _switchDragCatDog = 0;
        /// <summary>
        /// Set after the first finished drag in PassEachPhoneme, which switches the dragged picture
        /// from dog to cat.
        /// </summary>
        private bool _incorrectCatDogPictureDone = false;
        /// <summary>
        /// The script, kept only for runs that are not sequences.
        /// </summary>
        Dictionary<string, object> listScriptString;

        public Test_IntroductionToPointsAndReasons(ActivityDependencies dependencies, IAutomation automation) : base(dependencies)
        {
            _automation = automation;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automation.Verbose = false;
            // SetFlow reads TestMode, so the mode has to be set before this constructor runs.
            SetFlow();
        }

        [State(1)]
        public void IntroductionState1()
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
                    base.Introduction_State1();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // This only validates the flow of the product if the product is correct (Product or Sequencer)
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script is kept only when the Sequence flag is clear and a script
                        // exists; otherwise the else branch only logs.
                        if (_automation.Script != null && 0 == (_automation.TestType & TestTypes.Sequence))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                    case 7:
                        // The first frame at interaction 7 posts the result. Later frames release
                        // a mouse button that is still held before calling AutomationLetsGo, so
                        // the activity is not left in the middle of a click.
                        if (!_posted)
                        {

                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            if (_automation.Controller.IsProcessingClick) _automation.Controller.ReleaseMouseButton(0, true);
                            else _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void NonGuidePlayState2()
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
                    base.NonGuidedPlay_State2();
                }
                catch (Exception exception)
                {
                    _automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // This only validates the flow of the product if the product is correct (Product or Sequencer)
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // set state
                        _mousePressed = false;
                        _walkComplete = false;
                        _switchDragCatDog = 0;
                        break;
                    case 2:

                        switch (_automation.TestMode)
                        {

                            case TestModes.Normal:
                                DragCatOrDogImage(test_catPicGraphic);
                                break;
                            case TestModes.PassEachPhoneme:
                                // Dog first, as the wrong answer, then cat; this matches 4.0
                                // coming before 3.0 in SetFlow.
                                DragCatOrDogImage((_incorrectCatDogPictureDone == false) ? test_dogPicGraphic : test_catPicGraphic);
                                break;
                        }
                        break;

                }
            }
            catch (Exception exception)
            {
                _automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
            }

        }

        [State(3)]
        public void CorrectAnswerState2()
        {
            _automation.EmptyAutomationState(() => { base.Correct_State3(); }, StateManager.State, StateManager.Interaction);
        }


        [State(4)]
        public void IncorrectAnswerState4()
        {
            _automation.EmptyAutomationState(() => { base.Incorrect_State4(); }, StateManager.State, StateManager.Interaction);
        }

        private void SetFlow()
        {
            switch (_automation.TestMode)
            {
                case TestModes.Normal:
                    // Each entry is state.interaction, e.g. 1.0 for state 1 at interaction 0,
                    // which matches the VerifyFlow calls made at interaction 0.
                    _automation.Flow.Add(String.Format("{0}.0", 1));
                    _automation.Flow.Add(String.Format("{0}.0", 2));
                    _automation.Flow.Add(String.Format("{0}.0", 3));
                    break;

                // PassEachPhoneme expects the incorrect state 4 before the correct state 3.
                case TestModes.PassEachPhoneme:
                    _automation.Flow.Add(String.Format("{0}.0", 1));
                    _automation.Flow.Add(String.Format("{0}.0", 2));
                    _automation.Flow.Add(String.Format("{0}.0", 4));
                    _automation.Flow.Add(String.Format("{0}.0", 3));
                    break;

            }
        }

        /// <summary>
        /// Called on every frame of interaction 2. Example: the first frame stores the bubble's
        /// centre and moves to phase 1; the next frame presses on the picture; each later frame
        /// calls WalkToPoint, passing 25, until it returns true, and then the button is released
        /// and the phase returns to 0.
        /// </summary>
        private void DragCatOrDogImage(ISprite catDogSprite)
        {
            switch (_switchDragCatDog)
            {
                case 0:
                    _endPoint = _automation.Controller.GetCenterPoint(test_speechBubbleGraphic);
                    _switchDragCatDog = 1;
                    break;

                case 1:
                    {
                        if ((_mousePressed == false) && (_walkComplete == false))
                        {
                            _beginPoint = _automation.Controller.ClickOnSprite(catDogSprite, true, 0, 0, 0, 10, null);
                            _mousePressed = true;
                            _walkComplete = false;
                        }
                        else if ((_mousePressed == true) && (_walkComplete == false))
                        {
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 25, true))
                            {
                                _walkComplete = false;
                                _mousePressed = false;
                                _automation.Controller.ReleaseMouseButton(0, true);
                                _switchDragCatDog = 0;

                                // if already set - Incorrect picture has been set
                                if (_incorrectCatDogPictureDone == false && _automation.TestMode == TestModes.PassEachPhoneme)
                                {
                                    _incorrectCatDogPictureDone = true;
                                }
                            }
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Logs a product exception with the current state and interaction, then marks the run as
        /// failed and ends the test.
        /// </summary>
        private void LogActivityError(Exception e)
        {
            _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true;
        }

        /// <summary>
        /// Same for script errors; the format string places the automation step as {3} after the
        /// message in {2}.
        /// </summary>
        private void LogAutomationError(Exception e)
        {
            _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, this._automation.State));
            _logger.Error(e.StackTrace);
            _automation.Passed = false;
            _automation.EndTest = true;
        }
    }
}
