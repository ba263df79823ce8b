/*
 * Runs an automated test of the activity it derives from by overriding each numbered state handler
 * of that activity. Every handler first lets the automation end the activity early, then runs the
 * base state inside its own try/catch, so exceptions from the base activity and exceptions from
 * the test script are logged separately and both fail the test. After the base call, the handler
 * switches on the current interaction. Interaction 0 checks the state against the expected flow
 * built in SetFlow, and a few interactions perform scripted drags through DragCars, which finishes
 * over repeated calls by stepping the automation's State counter. The last state posts the final
 * result once and afterwards hands control back to the automation.
 */
using Imagine.Activities;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using System.Collections.Generic;
using System;


namespace Imagine.Activities.Test_CombinacionDeSilabasIntroduccion
{
    /// <summary>
    /// Automation modes this test registers for; Target and Training modes also change the expected
    /// flow in SetFlow, the splash-screen setup and PlayIntro below.
    /// </summary>
    [AutomationModeAttribute(TestModes.TargetAutomation, 1, Language.SpanishNeutral, false)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.TrainingAutomation, 1, false)]
    [AutomationModeAttribute(TestModes.FunctionalAutomation, Language.SpanishNeutral, true)]
    [AutomationModeAttribute(TestModes.PerformanceAutomation, 1, true)]
    public class Test_CombinacionDeSilabasIntroduccion : Imagine.Activities.CombinacionDeSilabasIntroduccion.CombinacionDeSilabasIntroduccion
    {
        /// <summary>
        /// Interaction number captured at the start of each state handler; -1 until the first
        /// handler runs.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index into test_engageCars of the blue car being dragged; blue cars start at index 0 and
        /// the red ones at index 3.
        /// </summary>
        private int currentBlueCar = 0;
        private int currentRedCar = 3;
        /// <summary>
        /// Counts cars placed in the introduction's scripted drag, starting at 1: values 1 and 2
        /// drive blue cars, 3 and 4 drive red cars, and at 5 nothing more is dragged.
        /// </summary>
        private int trainCarsPlaced = 1;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        private bool _passed = true;
        /// <summary>
        /// Set after the first blue drop onto the red train, so the same blue car is dragged a
        /// second time, this time to its correct target; placedWrongRed does the same for the red
        /// phase.
        /// </summary>
        private bool placedWrongBlue = false;
        private bool placedWrongRed = false;
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Drag start and end points kept between DragCars calls, because one drag spans several
        /// calls.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// SetFlow runs last, after the automation has been set up with this activity, and it reads
        /// the automation's TestMode.
        /// </summary>
        public Test_CombinacionDeSilabasIntroduccion(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            SetFlow();
        }

        [StateAttribute(1)]
        public void SplashScreen_State()
        {
            // When the automation asks to end, the base state is skipped entirely and LetsGo moves
            // the activity on; every handler below opens with this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try separates failures of the base activity ("Product exception") from
                // failures of this script, which the outer catch reports; both set Passed to false
                // and EndTest to true, and after an inner failure the switch below still runs.
                try
                {
                    base.SplashScreen_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    //Checking the current flow.
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // feed the cars
                        if (_automationDetector.IsGUIMode == false)
                        {
                            if (this._automation.TestMode == TestModes.TargetAutomation || this._automation.TestMode == TestModes.TrainingAutomation)
                                this.InitializeGraphic("redCar_3syl", null, false, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(2)]
        public void Introduction_State()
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
                    base.Introduction_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The script dictionary is kept unless the test type has the Performance
                        // bit set; a null script or a performance run only logs.
                        if (_automation.Script != null && (_automation.TestType & DataType.Performance) != DataType.Performance)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }
                        break;
                        
                    // Places two blue and then two red cars, and each car is dropped once on the
                    // wrong train before its correct target. For example, for a blue target at
                    // (100,200) of size 80x40, the correct point is its center (140,220). With the
                    // red engine at (300,50) of size 120x60, a current red car 70 wide and one red
                    // car already in place, the wrong point is (300+120+70*1, 50+30) = (490,80),
                    // just past the last red car.
                    case 12:
                        if (trainCarsPlaced < 3)
                        {
                            Point _nextPoint = test_engageBlueTargets[test_blueEngageCarsInRightLocation].Location;
                            _nextPoint.X += test_engageBlueTargets[test_blueEngageCarsInRightLocation].Width*.5;
                            _nextPoint.Y += test_engageBlueTargets[test_blueEngageCarsInRightLocation].Height*.5;

                            // Until the wrong drop is done, the centre-of-target point computed
                            // above is replaced by the end of the red train.
                            if (!placedWrongBlue)
                            {
                                _nextPoint = test_redEngine.Location;
                                _nextPoint.X += test_redEngine.Width + test_engageCars[currentRedCar].Width*test_redEngageCarsInRightLocation;
                                _nextPoint.Y += test_redEngine.Height / 2;
                            }

                            // DragCars returns false until the drop completes, so the counters
                            // change only on the call that finishes a drag.
                            if (DragCars(test_engageCars[currentBlueCar], _nextPoint))
                            {
                                _logger.Info("########## currentBlueCar  ("+currentBlueCar+"), NumBlueEngageCars ("+3+")  ##########");
                                _logger.Info("########## DropLocation - (" + _nextPoint + "), test_engageCars[currentBlueCar].Location - (" + test_engageCars[currentBlueCar].Location + ")  ##########");
                                // The first completed drop only sets the flag and leaves
                                // currentBlueCar unchanged, so the next drag picks up the same car
                                // and sends it to the correct target.
                                if (!placedWrongBlue)
                                {
                                    placedWrongBlue = true;
                                    
                                    
                                }
                                else
                                {
                                    trainCarsPlaced++;
                                    currentBlueCar++;
                                }
                                
                            }
                        }
                        else if (trainCarsPlaced < 5)
                        {
                            Point _nextPoint = test_engageRedTargets[test_redEngageCarsInRightLocation].Location;
                            _nextPoint.X += test_engageRedTargets[test_redEngageCarsInRightLocation].Width * .5;
                            _nextPoint.Y += test_engageRedTargets[test_redEngageCarsInRightLocation].Height * .5;

                            if (!placedWrongRed)
                            {
                                _nextPoint = test_blueEngine.Location;
                                _nextPoint.X += test_blueEngine.Width + test_engageCars[currentBlueCar].Width * test_blueEngageCarsInRightLocation;
                                _nextPoint.Y += test_blueEngine.Height / 2;
                            }

                            if (DragCars(test_engageCars[currentRedCar], _nextPoint))
                            {
                                _logger.Info("########## currentRedCar  (" + currentRedCar + "), NumRedEngageCars (" + 2 + ")  ##########");
                                _logger.Info("########## DropLocation - (" + _nextPoint + "), test_engageCars[currentRedCar].Location - (" + test_engageCars[currentRedCar].Location + ")  ##########");
                                // As in the blue phase, the first completed drop only marks the
                                // wrong placement; later ones advance the count and the car index.
                                if (!placedWrongRed)
                                {
                                    placedWrongRed = true;
                                    
                                }
                                else
                                {
                                    trainCarsPlaced++;
                                    currentRedCar++;
                                }
                                
                               
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(3)]
        public void Transition_State()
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
                    base.Transition_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(4)]
        public void PracticeTutorial_State()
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
                    base.PracticeTutorial_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(5)]
        public void Practice_State()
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
                    base.Practice_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Drags the practice car at index test_numPracticeCarsPlaced to a point 20
                    // pixels right of and below its target's location. That counter is not changed
                    // here, so the same car and target are used again until
                    // test_numPracticeCarsPlaced changes.
                    case 7:
                        if (test_numPracticeCarsPlaced < test_practiceCars.Count)
                        {
                            Point _nextPoint = new Point(test_practiceTargets[test_numPracticeCarsPlaced].Location.X+20, test_practiceTargets[test_numPracticeCarsPlaced].Location.Y+20);

                            if (DragCars(test_practiceCars[test_numPracticeCarsPlaced], _nextPoint))
                            {
                                _logger.Info("########## test_numPracticeCarsPlaced  (" + test_numPracticeCarsPlaced + ")  ##########");
                                
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(6)]
        public void PracticeTransition_State()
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
                    base.PracticeTransition_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }

        [StateAttribute(7)]
        public void EndOfActivity_State()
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
                    base.EndOfActivity_State();
                }
                catch (Exception e)
                {
                    this._logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    this._logger.Error(e.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        }
                    // The final result is computed and posted only on the first pass through
                    // interaction 4; _passed starts true and is changed here only by
                    // VerifyFlowAtEnd.
                    case 4:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;

                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);

                            this._automation.PostFinalResult(_passed);

                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                this._logger.Error(e.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        
        //---------------------------------
        // Functions called by the state machine.
        //---------------------------------
        private bool DragCars(IButtonSprite carToDrag, Point EndPoint)
        {
            switch (_automation.State)
            {
                case 0:
                    _endingPoint = EndPoint;
                    _startingPoint = _automation.Controller.ClickOnSprite(carToDrag, true);
                    _automation.State++;
                    break;
                case 1:
                    float _distance = 5.0f;
                    // _startingPoint is passed by ref so WalkToPoint can move it forward, and the
                    // next call continues from there rather than from the original press point.
                    if (_automation.Controller.IsProcessingClick && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, _distance, true))
                    {
                        _automation.Controller.ReleaseMouseButton();
                        // Resetting State to 0 lets the next call start a new drag on the next
                        // car.
                        _automation.State = 0;
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Registers the states the run is expected to visit, each keyed as "&lt;state&gt;.0" (for
        /// example state 1 gives "1.0") and starting false; the handlers' interaction-0 VerifyFlow
        /// calls use the same state and interaction. States 2 and 3 are expected only outside
        /// Target and Training modes.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            if (_automation.TestMode != TestModes.TargetAutomation && _automation.TestMode != TestModes.TrainingAutomation)
            {
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
            }

            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
        }

        /// <summary>
        /// Target and Training runs never play the intro. In other modes it plays while
        /// TimesThrough is at most 4: a value of 4 gives true and 5 gives false.
        /// </summary>
        public override bool PlayIntro()
        {
            if (_automation.TestMode == TestModes.TargetAutomation || _automation.TestMode == TestModes.TrainingAutomation)
            {
                return false;
            }
            return TimesThrough <= 4;
        }
    }
}
