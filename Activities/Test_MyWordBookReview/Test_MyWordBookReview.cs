namespace Imagine.Activities.Test_MyWordBookReview
{
    using System;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.UI;
    using UnityEngine;
    using FallingObject = Imagine.Activities.MyWordBookReview.FallingObject;
    using Object = System.Object;

    /// <summary>
    /// <para>Automation class for MyWordBookReview, hooks the controller into the activity.</para>
    /// <para>Purpose: Plays the game by first finding the correct answer and then clicking on the correct FallingObject.</para> 
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Default)]
    [AutomationMode(TestModes.Random)]
    public sealed partial class Test_MyWordBookReview : MyWordBookReview.MyWordBookReview
    {
        /// <summary>
        /// Incremented by clickObject_Pressed for each correct object that is pressed. It is only
        /// logged and is not used to decide pass or fail.
        /// </summary>
        private int _automationCorrectCount;
        private int _expectedCorrectCount;
        private bool _posted;
        private int _clickCount;

        private readonly IDateTime _dateTime;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        private bool _passed = true;
        private bool _answerCorrect = true;
        /// <summary>
        /// This value is replaced in the constructor with the injected clock's time, so the pacing
        /// uses the same clock as the checks.
        /// </summary>
        private DateTime _startTime = DateTime.Now;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependencies">Required parameter for all Activities.</param>
        /// <param name="auto">Instantiates the controller force.</param>
        /// <param name="dateTime">Time and date.</param>
        public Test_MyWordBookReview(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _startTime = _dateTime.Now;

            _automation.SetupAutomation(this);
            SetFlow();
        }

        /// <summary>
        /// Wraps the Activity's Intro_State method, adding structured exception handeling.  
        /// Performs actions that are relevant to automation execution.  
        /// Allows the  activity to execute pre stage total and game button activated to leave the activity.
        /// </summary>
        [State(1)]
        public void Intro_State()
        {
            // If a user requests to leave the activity
            // Allows the activity to load fully then leave the activity.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // storing current interaction for exception handling
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Runs the default automation structure for Activities.cs to Intro_State method.
                    base.Intro_State();
                }
                catch (Exception ex)
                {
                    // Activity exception - log it but don't end the activity
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Creates and stores automation hooks with correct states and interactions such 
                // that steps can be taken if an exception occurs
                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Disable the button
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        // Setup the answer, and activity solution for AUTOMATION TEST
                        if (_automation.TestMode == TestModes.Default)
                        {
                            // Default mode aims at 20 correct answers. Random mode leaves the
                            // target at 0 and clicks only wrong answers.
                            _expectedCorrectCount = 20;// Correct answers to get...total is 25
                            _answerCorrect = true;
                        }
                        else if (_automation.TestMode == TestModes.Random)
                        {
                            _answerCorrect = false;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wraps the Activity's Game_State method, adding structured exception handeling.  
        /// Performs actions that are relevant to automation execution.  
        /// Allows the  activity to execute pre stage total and game button activated to leave the activity.
        /// </summary>
        [State(2)]
        public void Game_State()
        {
            // If a user requests to leave the activity
            // Allows the activity to load fully then leave the activity.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // storing current interaction for exception handling
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Runs the default automation structure for Activities.cs to Game_State method.
                    base.Game_State();
                }
                catch (Exception ex)
                {
                    // Activity exception - log it but don't end the activity
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Creates and stores automation hooks with correct states and interactions such 
                // that steps can be taken if an exception occurs
                // Game execution.
                switch (_currentInteraction)
                {
                    // Must Verify before Interactions are advanced
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    //States up, no interaction
                    case 4:
                        // Interaction 4 resets the timer so the first click waits 250 ms after the
                        // game starts.
                        _startTime = _dateTime.Now;

                        break;

                    //Game state up, interaction to check
                    case 5:
                        // Time wait between FallingObjects if touchscreen and mouse are turning
                        // Wait argument will assist in making the checks about 1-2 frames apart
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 250)
                        {
                            // Is Controller/user already clicking
                            if (_automation.Controller.IsProcessingClick)
                            {
                                _automation.Controller.ReleaseMouseButton(0);
                                // _clickCount counts release calls, not presses. It is used only
                                // in the failure log.
                                _clickCount++;
                                _startTime = _dateTime.Now;
                            }
                            else
                            {
                                // Checks for the FallingObject on the screen and the _answerCorrect value and if the 
                                // FallingObject is clickable.  Once the conditions are met it takes that FallingObject
                                // as the one to click.
                                FallingObject _currentAnswer = null;
                                for (int i = 0; i < test_fallingObjects.Count; i++)
                                {
                                    if (IsOnScreen(test_fallingObjects[i]) == true)
                                    {
                                        // Both branches reduce to choosing an object on screen and
                                        // clickable whose Correct value equals _answerCorrect.
                                        if (((test_fallingObjects[i].Correct == _answerCorrect) && (_answerCorrect == true) && (test_fallingObjects[i].IsClickable == true))
                                            || ((test_fallingObjects[i].Correct == _answerCorrect) && (_answerCorrect == false) && (test_fallingObjects[i].IsClickable == true)))
                                        {
                                            _currentAnswer = test_fallingObjects[i];
                                            break;
                                        }
                                    }
                                }

                                // Null check.  Only click when a FallingObject was found.
                                if (_currentAnswer != null)
                                {
                                    // The handler unsubscribes itself when the object is pressed.
                                    // An object that is picked again before being pressed gets a
                                    // second subscription.
                                    _currentAnswer.Pressed += this.clickObject_Pressed;

                                    // Determine where to click the object
                                    Point stylus = _currentAnswer.CenterPoint;
                                    // Clicks at the bottom row of the bubble instead of its
                                    // center. For example, with a bubble at Y 100 and height 40,
                                    // the click lands at Y 139.
                                    stylus.Y = _currentAnswer.Bubble.Location.Y + _currentAnswer.Bubble.Height - 1;

                                    // Info logger to see the attributes of the targeted FallingObject
                                    _logger.Info(string.Format("####### CLICK OBJECT _currentAnswer = ({0}:{1}) ####### {2}", _currentAnswer.Correct, _currentAnswer.MediaName, stylus));
                                    _automation.Controller.ClickOnPoint(stylus);
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wraps the Activity's EndGame_State method, adding structured exception handeling.  
        /// Performs actions that are relevant to automation execution.  
        /// Allows the  activity to execute pre stage total and game button activated to leave the activity.
        /// </summary>
        [State(3)]
        public void EndGame_State()
        {
            // If a user requests to leave the activity
            // Allows the activity to load fully then leave the activity.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // storing current interaction for exception handling
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Runs the default automation structure for Activities.cs to EndGame_State method.
                    base.EndGame_State();
                }
                catch (Exception ex)
                {
                    // Activity exception - log it but don't end the activity
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
            
                // Creates and stores automation hooks with correct states and interactions such 
                // that steps can be taken if an exception occurs
                // Confirmation that the activity ran as expected.  This should be the last state meaning
                // that the activity has finished executing with valid/expected results.
                switch (_currentInteraction)
                {
                    // Must Verify before Interactions are advanced
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // General Test:  if the activity has posted it's results and accomplished it's execution steps
                    // then advance or end activity.
                    // AUTOMATION TEST: Activity leaves the activity and advances the controller.
                    case 2:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            // assure that the test has achieved it's goal
                            if (_expectedCorrectCount != test_points)
                            {
                                // With a target of 0, the test fails only if the game awarded more
                                // than 2 points, which allows a few accidental correct answers.
                                if(_expectedCorrectCount == 0 && test_points > 2)
                                {
                                    _passed = false;
                                } else
                                {
                                    _logger.Info(string.Format("**AUTOMATION TEST VERIFICATION PASSED WITHIN RANGE** - game correct count is ({0}) _automationCorrectCount is ({1}) _expectedCorrectCount is ({2}).  They should be equal.", test_points, _automationCorrectCount, _expectedCorrectCount));
                                }

                                // Any target other than 0 must match the score exactly, so this
                                // mismatch fails even after the within-range message above.
                                if (_expectedCorrectCount != 0)
                                {
                                    _passed = false;
                                }

                                if (_passed == false)
                                {
                                    _logger.Error(string.Format("**AUTOMATION TEST FAILED** - game correct count is ({0}) _automationCorrectCount is ({1}) _expectedCorrectCount is ({2}).  They should be equal.  Number of click: {3}", test_points, _automationCorrectCount, _expectedCorrectCount, _clickCount));
                                }
                            }
                            else
                            {
                                _logger.Info(string.Format("**AUTOMATION TEST VERIFICATION PASSED** - game correct count is ({0}) _automationCorrectCount is ({1}) _expectedCorrectCount is ({2}).  They should be equal.", test_points, _automationCorrectCount, _expectedCorrectCount));
                            }

                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Once results have been confirmed, the activity is finished and switch the controller
                            // will resume to evaluating the state of the activity
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Method checking to see if a fallingobject is within the bounds of the screen.
        /// </summary>
        /// <param name="obj">The falling object to check.</param>
        /// <returns>True if the object's center point is within the screen bounds.</returns>
        private bool IsOnScreen(MyWordBookReview.FallingObject obj)
        {
            // grab the FallingObjects current CenterPoint
            QuaviTix.Point point = obj.CenterPoint;

            // check the x coordinate against the screen size and that it is inbetween the values on the screen.
            if (point.IsXBetween(10, 795))
            {
                // check the y coordinate against the screen size and that it is inbetween the values on the screen.
                return obj.CenterPoint.IsYBetween(30, 595);
            }

            return false;
        }

        private void clickObject_Pressed(object sender, PressEventArgs e)
        {
            FallingObject item = sender as FallingObject;

            if (item != null)
            {
                if (item.Correct)
                {
                    _automationCorrectCount++;
                }

                // Removes the handler after a press so each subscription counts the object at most
                // once.
                item.Pressed -= this.clickObject_Pressed;
            }
        }

        /// <summary>
        /// Monitors the activity flow and reports to the Automation server
        /// </summary>
        private void SetFlow()
        {
            // Default and Random modes expect the same three states, each at interaction 0.
            _automation.Flow.Add(string.Format("{0}.{1}", State.Intro_State, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", State.Game_State, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", State.EndGame_State, 0), false);
        }
    }
}
