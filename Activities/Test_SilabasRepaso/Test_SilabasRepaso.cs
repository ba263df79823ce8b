/*
 * Drives the SilabasRepaso activity through automated play by wrapping each product state handler:
 * every handler runs the base handler first, then acts on the current interaction. In PullBack,
 * ClickOnAllBoxes presses and releases each icon in turn. Once all icons are clicked,
 * PullBackAndReleaseSlingShot drags the slingshot to the point of a chosen box, correct or
 * incorrect depending on the test mode and on how many shots have already landed. Correct and
 * Incorrect compare the state that was reached with _correctAnswerExpected, and LetsGo posts the
 * pass/fail verdict once. VerifyFlow checks the flow registered in the constructor at the start of
 * each state, and VerifyFlowAtEnd checks it again before the verdict is posted.
 */
using System;
using Imagine.Activities;
using Imagine.Activities.SilabasRepaso;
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
using System.Collections.Generic;

namespace Imagine.Activities.Test_SilabasRepaso
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.Default, Language.ES)]
    [AutomationMode(TestModes.Test1, Language.ES)]
    [AutomationMode(TestModes.Test3, Language.ES)]
    [AutomationMode(TestModes.Test4, Language.ES)]
    [AutomationMode(TestModes.Test5, 1, Language.EN, true)]

    public partial class Test_SilabasRepaso : global::Imagine.Activities.SilabasRepaso.SilabasRepaso
    {
        /// <summary>
        /// Injected services: _automation handles flow checks, mouse control and result posting,
        /// and _logger records both script and product failures.
        /// </summary>
        readonly IAutomation _automation;
        readonly IAutomationDetector _automationDetector;
        readonly ILogger _logger;

        /// <summary>
        /// Set once the final result is posted in LetsGo, so the result is posted only once; later
        /// play-button interactions call AutomationLetsGo instead.
        /// </summary>
        private bool posted;
        /// <summary>
        /// _boxHitCount counts completed slingshot drags in the current round and selects which
        /// incorrect box is shot next; _boxClickCount counts icons already clicked by
        /// ClickOnAllBoxes. Both go back to 0 in Correct_State.
        /// </summary>
        private int _boxHitCount;
        private int _boxClickCount;
        /// <summary>
        /// Time of the last icon release or of the Interact4_timeValueAdd interaction;
        /// ClickOnAllBoxes does not press the next icon until more than 250 ms have passed since
        /// it.
        /// </summary>
        private DateTime _startTime;

        /// <summary>
        /// Holds -1 until the first state handler copies StateManager.Interaction into it.
        /// </summary>
        int _currentInteraction = -1;

        /// <summary>
        /// Whether the shot about to land should hit the correct box. It starts true, is set
        /// whenever a target is chosen, and is checked when Correct or Incorrect begins.
        /// </summary>
        bool _correctAnswerExpected = true;
        /// <summary>
        /// Index of the box chosen in PullBackAndReleaseSlingShot; it picks the drag end point and
        /// appears in the failure messages.
        /// </summary>
        int boxToShoot;

        private readonly IDateTime _dateTime;

        /// <summary>
        /// _beginPoint is where the slingshot was pressed, and WalkToPoint moves it during the
        /// drag; _endPoint is the chosen box's point from _listBoxPoint.
        /// </summary>
        private Point _beginPoint = new Point();
        private Point _endPoint = new Point();

        /// <summary>
        /// Shared Y value for every drag end point in _listBoxPoint.
        /// </summary>
        private int yPullBackValue = 580;
        /// <summary>
        /// Running verdict. Any unexpected Correct or Incorrect state sets it to false, and it
        /// passes through VerifyFlowAtEnd before being posted.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Drag end points indexed by box number; the list holds four points, so any boxToShoot
        /// must be 0 to 3.
        /// </summary>
        private List<Point> _listBoxPoint = new List<Point>();
        /// <summary>
        /// Scratch list of incorrect box indices, rebuilt at the start of each shot.
        /// </summary>
        private List<int> _listIncorrectBoxes = new List<int>();

        /// <summary>
        /// Stores the services, fills the four drag end points and registers the expected state
        /// sequence with the automation flow before any state runs.
        /// </summary>
        public Test_SilabasRepaso(ActivityDependencies dependencies, ICameras cameras, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector,
                                  IDateTime dateTime)
            : base(dependencies, cameras)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // Seeds the click timer, so the first icon press is also held back until 250 ms have
            // passed.
            _startTime = _dateTime.Now;


            // box Y is (580)
            _listBoxPoint.Add(new Point(520, yPullBackValue));                  // box1 found at X = (520, 580)
            _listBoxPoint.Add(new Point(420, yPullBackValue));                  // box2 found at X = (420, 580)
            _listBoxPoint.Add(new Point(380, yPullBackValue));                  // box3 found at X = (380, 580)
            _listBoxPoint.Add(new Point(340, yPullBackValue));                  // box4 found at X = (340, 580)


            // Attaches the automation to this activity and resets its state counter to 0.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;

            _automation.Flow.Add("{0}.{1}".Fmt(State.Intro, Interaction.BeginningOfState), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.PullBack, Interaction.BeginningOfState), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.Fired, Interaction.BeginningOfState), false);
            _automation.Flow.Add("{0}.{1}".Fmt(State.Correct, Interaction.BeginningOfState), false);
            
            // Only these modes shoot at least one incorrect box, so only they expect the Incorrect
            // state; in Default the flow goes from Correct straight to LetsGo.
            if (_automation.TestMode == TestModes.Test1 || _automation.TestMode == TestModes.Test3 || _automation.TestMode == TestModes.Test4 || _automation.TestMode == TestModes.Test5)
            {
                _automation.Flow.Add("{0}.{1}".Fmt(State.Incorrect, Interaction.BeginningOfState), false);
            }

            _automation.Flow.Add("{0}.{1}".Fmt(State.LetsGo, Interaction.BeginningOfState), false);
        }

        /// <summary>
        /// Every state handler follows the same pattern. If the automation says the activity should
        /// end, it jumps to LetsGo. Otherwise it runs the product's base handler, logging any
        /// exception as a failed test and posting false, and then still runs the automation step
        /// for the current interaction. Exceptions from the automation step itself are caught by
        /// the outer block and also post false.
        /// </summary>
        [State(State.Intro)]
        public void Intro_State1()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Read before the base handler runs, so the switch below acts on the interaction
                // value at entry to this call.
                _currentInteraction = StateManager.Interaction;

                //Product Code for this state and interaction
                try
                {
                    base.Intro_State1();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            // Records arrival in this state against the flow registered in the
                            // constructor.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                }
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__Intro__State1

        /// <summary>
        /// ClickOnAllBoxes and PullBackAndReleaseSlingShot each do one press, move or release per
        /// call, so one shot takes several Interact6_aBox calls to complete.
        /// </summary>
        [State(State.PullBack)]
        public void PullBack_State()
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
                    base.PullBack_State();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case Interaction.Interact4_timeValueAdd:
                        {
                            // Restarts the 250 ms wait that ClickOnAllBoxes observes before its
                            // first press.
                            _startTime = _dateTime.Now;
                            break;
                        }
                    case Interaction.Interact6_aBox:
                        {
                            // Shooting starts only after every icon has been clicked; until then
                            // each call just advances the clicking.
                            if (ClickOnAllBoxes())
                            {
                                PullBackAndReleaseSlingShot();
                            }
                            break;
                        }

                    case Interaction.Interact5_shootBox:
                        {
                            break;
                        }
                } // end switch (interaction)
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__PullBack__State2

        [State(State.Fired)]
        public void Fired_State()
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
                    base.Fired_State();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                }

            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__Fired__State3

        /// <summary>
        /// Reaching Correct when an incorrect box was meant to be shot marks the run as failed.
        /// </summary>
        [State(State.Correct)]
        public void Correct_State()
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
                    base.Correct_State();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                           _automation.VerifyFlow(StateManager.State, _currentInteraction);

                          if (!_correctAnswerExpected)
                          {
                              _logger.Error("**AUTOMATION TEST FAILED** - InCorrect answser (" + boxToShoot + ") was expected, but answer (" + test_correctIndex + ") was given!");
                              _passed = false;
                          }

                          // Resets both counters, so the next round clicks all icons again and
                          // shoots from the first incorrect box onward.
                          _boxClickCount = 0;
                          _boxHitCount = 0;
                          break;
                        }
                } // end switch (interaction)
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__Correct__State4

        /// <summary>
        /// Reaching Incorrect when the correct box was meant to be shot marks the run as failed.
        /// The collect-box interaction then answers correctly.
        /// </summary>
        [State(State.Incorrect)]
        public void Incorrect_State()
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
                    base.Incorrect_State();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            if (_correctAnswerExpected)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Correct answser (" + test_correctIndex + ") was expected, but answer (" + boxToShoot + ") was given!");
                                _passed = false;
                            }

                            break;
                        }
                    // Presses the correct icon on one call and releases it on the next. Setting
                    // _correctAnswerExpected first keeps the Correct state that follows from being
                    // reported as a failure.
                    case Interaction.Interact2_collectBox:
                        {
                            if (!_automation.Controller.IsProcessingClick)
                            {
                                _logger.Info("     @@@@@@@@@@  _Clicking on Correct Box ({0}), after all Incorrect answers.  @@@@@@@@@".Fmt(test_correctIndex), false);

                                _correctAnswerExpected = true;
                                _automation.Controller.ClickOnSprite(test_iconRecs[test_correctIndex], true, 0, 0, 0, 10);
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton(0, true);

                            }
                            break;
                        }

                } // end switch (interaction)
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__Incorrect__State5

        /// <summary>
        /// On the play button, the first call posts the verdict and every later call hands control
        /// to AutomationLetsGo.
        /// </summary>
        [State(State.LetsGo)]
        public void LetsGo_State()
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
                    base.LetsGo_State();
                }
                catch (Exception except)
                {
                    _logger.Error("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}".Fmt(except.Message, StateManager.State, StateManager.Interaction));
                    _logger.Error(except.StackTrace);
                    _automation.PostFinalResult(false);
                }

                switch (_currentInteraction)
                {
                    case Interaction.BeginningOfState:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    case Interaction.Interact2_playButton:
                        {
                            if (!posted)
                            {
                                // Folds the end-of-run flow check into the verdict before it is
                                // posted.
                                _passed = _automation.VerifyFlowAtEnd(_passed);

                                _logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *", false);
                                _automation.PostFinalResult(_passed);
                                posted = true;
                            }
                            else
                                _automation.AutomationLetsGo(this);

                            break;
                        }
                } // end switch (interaction)            
            }
            catch (Exception exe)
            {
                _logger.Error("Script error in State: {0} Interaction: {1} Automation State {3} : {2}".Fmt(StateManager.State, StateManager.Interaction, exe.Message, _automation.State));
                _logger.Error(exe.StackTrace);
                _automation.PostFinalResult(false);
            }
        } //End of State MAin__LetsGo__State6

        /// <summary>
        /// Returns true once every icon in test_iconRecs has been clicked. Each icon takes two
        /// calls. With no click in progress, a call presses the icon once the 250 ms wait is over.
        /// On the next call, with the click in progress, it releases the button, counts the icon
        /// and restarts the timer. With 4 icons, true comes on the call after the fourth release;
        /// an empty icon list returns true at once.
        /// </summary>
        public bool ClickOnAllBoxes()
        {
            if (_boxClickCount == test_iconRecs.Count)
            {
                return true;
            }
            else
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    if ((_dateTime.Now - _startTime).TotalMilliseconds > 250)       // Need to wait 250ms before trying to click box
                    {
                        _logger.Info("     @@@@@@@@@@  _Clicking Box = ({0})  @@@@@@@@@".Fmt(_boxClickCount), false);
                        _automation.Controller.ClickOnSprite(test_iconRecs[_boxClickCount], true, 0, 0, 0, 10);
                    }
                }
                else
                {
                    _startTime = _dateTime.Now;

                    _boxClickCount++;
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
            return false;
        }

        /// <summary>
        /// With no click in progress and input enabled, a call chooses the target and presses the
        /// slingshot sprite. Later calls, with the click held, move the pointer toward the target
        /// point; once WalkToPoint returns true, the hit is counted and the button released.
        /// </summary>
        public void PullBackAndReleaseSlingShot()
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                if (UserInput.IsEnabled)
                {
                    for (int i = 0; i < test_iconRecs.Count; i++)
                    {
                        if (i != test_correctIndex)
                        {
                            _listIncorrectBoxes.Add(i);
                        }
                    }

                    // The correct box is shot on every shot in Default and Test0, on the second
                    // shot in Test3 and on the third in Test4; otherwise the incorrect box at
                    // position _boxHitCount is shot. Example: 4 icons with correct index 2 give
                    // the incorrect list [0,1,3], so Test4 shoots box 0, then box 1, then box 2.
                    if (_automation.TestMode == TestModes.Test0 || _automation.TestMode == TestModes.Default ||
                        (_automation.TestMode == TestModes.Test3 && _boxHitCount == 1) ||
                        (_automation.TestMode == TestModes.Test4 && _boxHitCount == 2))
                    {
                        boxToShoot = test_correctIndex;
                        _correctAnswerExpected = true;
                    }
                    else
                    {
                        boxToShoot = _listIncorrectBoxes[_boxHitCount];
                        _correctAnswerExpected = false;
                    }

                    _endPoint = _listBoxPoint[boxToShoot];
                    // Cleared so the next shot rebuilds the list from the current correct index
                    // instead of appending to it.
                    _listIncorrectBoxes.Clear();

                    _logger.Info("     @@@@@@@@@@  Shooting box = ({0})  @@@@@@@@@".Fmt(boxToShoot), false);
                    // ClickOnSprite returns the press point, which becomes the start of the drag.
                    _beginPoint = _automation.Controller.ClickOnSprite(test_rect, true, 0, 0, 0, 10);
                }
            }
            else
            {
                // WalkToPoint updates _beginPoint by reference, so each call continues from where
                // the previous one stopped.
                bool result = _automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 2, true);

                if (result == true)
                {
                    // Counting the hit here moves the next shot's target along the incorrect list.
                    _boxHitCount++;
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
            }
        }
    }
}
