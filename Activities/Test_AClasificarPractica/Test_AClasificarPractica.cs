/*
 * Automated test for a sorting practice activity: it wraps each of the base activity's state
 * handlers, runs that handler, and then acts on the interaction that was current on entry. The
 * constructor registers the states the run is expected to pass through, and interaction 0 of every
 * state reports to VerifyFlow. In Play, the test waits until every ball lies inside 800x600, then
 * drags balls one at a time, from the last index down, toward a hoop it picks on purpose. The
 * Correct and Incorrect states check that pick against the outcome, and End posts the overall
 * result once.
 */
using System;
using Imagine.Activities.AClasificarPractica;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_AClasificarPractica
{
    [AutomationModeAttribute(TestModes.PhotoPlay, false)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.OutOfBoxExperience, Language.Spanish, true)]
    [AutomationModeAttribute(TestModes.ReviewPractice, Language.Spanish, true)]
    public class Test_AClasificarPractica : AClasificarPractica.AClasificarPractica
    {
        #region DATA_MEMBERS

        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Registers flow keys "1.0" to "6.0", matching the State attribute numbers below; for
        /// example String.Format("{0}.0", 4) gives "4.0". The Incorrect state key "4.0" is added
        /// only in ReviewPractice or PhotoPlay, the modes in which SelectBalls aims first at the
        /// wrong hoop.
        /// </summary>
        public Test_AClasificarPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);

            _automation.State = 0;
            _automation.Flow.Add(String.Format("{0}.0", 1), false);
            _automation.Flow.Add(String.Format("{0}.0", 2), false);
            _automation.Flow.Add(String.Format("{0}.0", 3), false);
            if(_automation.TestMode == TestModes.ReviewPractice || _automation.TestMode == TestModes.PhotoPlay)
            {
                _automation.Flow.Add(String.Format("{0}.0", 4), false);
            }
            _automation.Flow.Add(String.Format("{0}.0", 5), false);
            _automation.Flow.Add(String.Format("{0}.0", 6), false);
        }
        #endregion

        #region FUNCTIONS

        #region SPLASH_SCREEN_FUNCTIONS

        /// <summary>
        /// Every state handler below has the same shape. If CheckToEndActivity is true, it only
        /// calls LetsGo. Otherwise it runs the base handler and then a switch on the captured
        /// interaction.
        /// </summary>
        [State(1)]
        public new void SplashScreen_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    // Captured before the base handler runs, so the switch acts on the interaction
                    // this call started with, whatever the base handler does to
                    // StateManager.Interaction.
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        // A product exception posts a failed result but is not rethrown, so the
                        // switch below still runs. The outer catch handles errors raised by the
                        // test logic itself.
                        base.SplashScreen_State();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch( _currentInteraction )
                    {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    default:
                        break;
                    }

                }
                catch(Exception ex)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }
        #endregion

        #region INTRO_FUNCTIONS

        [State(2)]
        public new void Intro_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;

                    try
                    {
                        base.Intro_State();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
                        _logger.Error(ex.StackTrace);
                        _automation.PostFinalResult(false);
                    }

                    switch( _currentInteraction )
                    {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 8:
                          // Balls are handled from the last index down to 0. With five balls, the
                          // first ball dragged is index 4. An empty list gives -1.
                          _currentBall = test_allBalls.Count -1;
                        break;
                    default:
                        break;
                    }

                }
                catch(Exception ex)
                {
                    _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                }
            }
        }
        #endregion

        #region PLAY_FUNCTIONS

        [State(3)]
        public new void Play_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
				try
				{
					_currentInteraction = StateManager.Interaction;

					try
					{
						base.Play_State();
					}
					catch (Exception ex)
					{
						_logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
						_logger.Error(ex.StackTrace);
						_automation.PostFinalResult(false);
					}

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Interaction 0 is handled on repeated calls. Calls first poll until
                            // every ball is inside the screen bounds. Once the flag is set, later
                            // calls move on to SelectBalls, so dragging starts one call after the
                            // balls settle.
                            if(!_ballsAreAllOnScreen)
                            {
                                if(AllBallsOnScreen())
                                {
                                    _ballsAreAllOnScreen = true;
                                }
                            }
                            else
                            {
                                SelectBalls();
                            }
                           
                            break;
                        default:
                            break;
                    }

				}
				catch(Exception ex)
				{
					_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(false);
				}
            }
        }
        #endregion

        #region INCORRECT_FUNCTIONS

        [State(4)]
        public new void Incorrect_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
				try
				{
					_currentInteraction = StateManager.Interaction;

					try
					{
						base.Incorrect_State();
					}
					catch (Exception ex)
					{
						_logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
						_logger.Error(ex.StackTrace);
						_automation.PostFinalResult(false);
					}

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // SelectBalls recorded whether this drop should be accepted. Arriving
                            // at the wrong-answer feedback after expecting a correct answer marks
                            // the run as failed, and End reports that failure.
                            if(_correctAnswerExpected)
                            {
                                _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Wrong Answer State when Correct answer was expected for Ball #({0}), ({1})", _currentBall, test_allBalls[_currentBall].Text.GetText()));
                                _passed = false;
                            }
                            break;
                        case 8:
                            // During incorrect feedback StateManager.State is 4, so SelectBalls
                            // now aims at the matching hoop for the same ball.
                            SelectBalls();
                            break;

                        default:
                            break;
                    }

				}
				catch(Exception ex)
				{
					_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(false);
				}
            }
        }
        #endregion

        #region CORRECT_FUNCTIONS

        [State(5)]
        public new void Correct_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
				try
				{
					_currentInteraction = StateManager.Interaction;

					try
					{
						base.Correct_State();
					}
					catch (Exception ex)
					{
						_logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
						_logger.Error(ex.StackTrace);
						_automation.PostFinalResult(false);
					}

					switch (_currentInteraction)
					{
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // Fails the run when a drop meant to be wrong was accepted.
                            if(!_correctAnswerExpected)
                            {
                                _logger.Error(String.Format("**AUTOMATION TEST FAILED** - In Correct Answer State when Incorrect answer was expected for Ball #({0}), ({1})", _currentBall,  test_allBalls[_currentBall].Text.GetText()));
                                _passed = false;
                            }
                            // Only an accepted answer moves on to the next ball. After a wrong
                            // drop the same index is dragged again: ball 2 wrong, then ball 2
                            // retried and accepted, then ball 1.
                            _currentBall--;
                            
						    break;
					    default:
						    break;
					}
				}
				catch(Exception ex)
				{
					_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(false);
				}
            }
        }
        #endregion

        #region END_FUNCTIONS

        [State(6)]
        public new void End_State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
				try
				{
					_currentInteraction = StateManager.Interaction;

					try
					{
						base.End_State();
					}
					catch (Exception ex)
					{
						_logger.Error(String.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, StateManager.State, StateManager.Interaction));
						_logger.Error(ex.StackTrace);
						_automation.PostFinalResult(false);
					}

					switch( _currentInteraction )
					{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 14:
						// Interaction 14 may be handled more than once. The first time, the flow
						// check and the pass/fail result are posted. Every later time, the test
						// only calls AutomationLetsGo, so the result is never posted twice.
						if (!posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *", false);
							_automation.PostFinalResult(_passed);

							posted = true;
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;
					}
				}
				catch(Exception ex)
				{
					_logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(false);
				}
            }
        }
        #endregion

        #endregion
        #region DATA_MEMBERS

        #region GLOBAL_VARIABLES

        /// <summary>
        /// Run state shared by the handlers. posted guards the single final post.
        /// _ballsAreAllOnScreen switches Play from waiting to dragging. _currentBall indexes
        /// test_allBalls and counts down.
        /// </summary>
        bool posted = false;
        bool _ballsAreAllOnScreen = false;
        int _currentBall = 0;

        /// <summary>
        /// _beginPoint holds the pointer position: ClickOnSprite sets it, and WalkToPoint moves it
        /// by ref. _endPoint is the centre of the target hoop.
        /// </summary>
        private Point _beginPoint;
        private Point _endPoint;

        /// <summary>
        /// The outcome SelectBalls expects for the current drop; the Correct and Incorrect states
        /// read it.
        /// </summary>
        bool _correctAnswerExpected = true;

        int _currentInteraction = -1;
        /// <summary>
        /// Cleared by either mismatch check and passed through VerifyFlowAtEnd at the end.
        /// </summary>
        bool _passed = true;

        #endregion
        #endregion

        #region METHODS

        /// <summary>
        /// Returns false at the first ball whose location falls outside 0..800 on X or 0..600 on Y,
        /// bounds included; for example a ball at X = -20 stops the scan. An empty list returns
        /// true.
        /// </summary>
        public bool AllBallsOnScreen()
        {
            foreach(var ball in test_allBalls)
            {
                var point = ball.GetLocation();
                if(point.X < 0 || point.X > 800 || point.Y < 0 || point.Y > 600)
                {
                    return false;
                }
            }
            return true;
        }

        public void SelectBalls()
        {
            
            {
                // Works in two phases across repeated calls. With no click in progress, it picks a
                // target and presses on the ball. While the click is in progress, each call walks
                // the pointer toward the target and releases the button once WalkToPoint returns
                // true.
                if(!_automation.Controller.IsProcessingClick)
                {
                    // A ball whose Category equals the left hoop's label belongs in the left hoop;
                    // any other ball belongs in the right hoop.
                    if(test_allBalls[_currentBall].Category == test_leftHoopText.GetText())
                    {
                        // OutOfBoxExperience, or a retry during incorrect feedback, aims at the
                        // matching hoop and expects acceptance. Otherwise the first attempt aims
                        // at the opposite hoop and expects rejection, which drives the run through
                        // the Incorrect state.
                        if(_automation.TestMode == TestModes.OutOfBoxExperience || StateManager.State == 4) // INCORRECT FEEDBACK
                        {
                            _endPoint = test_leftHoop.Location;
                            _correctAnswerExpected = true;
                        }
                        else
                        {
                             _endPoint = test_rightHoop.Location;
                            _correctAnswerExpected = false;
                        }
                    }
                    else
                    {
                           
                        if(_automation.TestMode == TestModes.OutOfBoxExperience || StateManager.State == 4) // INCORRECT FEEDBACK
                        {
                            _endPoint = test_rightHoop.Location;
                            _correctAnswerExpected = true;
                        }
                        else
                        {
                            _endPoint = test_leftHoop.Location;
                            _correctAnswerExpected = false;
                        }
                    }
                    // Offsets from the hoop's location to its centre, using the left hoop's size
                    // for both hoops. A hoop at (100, 200) of size 80x60 gives a target of (140,
                    // 230).
                    _endPoint.Y = _endPoint.Y + test_leftHoop.Height * .5;
                    _endPoint.X = _endPoint.X + test_leftHoop.Width * .5;
                    // Presses on the ball's colliding rectangle. The point returned becomes the
                    // start of the walk on the following calls.
                    _beginPoint = _automation.Controller.ClickOnSprite(test_allBalls[_currentBall].CollidingRect);
                }
                else
                {
                    // Called on each invocation while the click is processing, with _beginPoint
                    // updated in place. The button is released only when the walk reports
                    // completion.
                    if(_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 12, true))
                    {      
                        _automation.Controller.ReleaseMouseButton(MouseButtons.Left);
                    }
                }
            }
        }
        #endregion

    }
}
