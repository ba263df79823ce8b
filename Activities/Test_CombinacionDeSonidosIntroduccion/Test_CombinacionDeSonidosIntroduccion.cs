/*
 * Drives the sound-combination introduction activity as an automated test by subclassing it and
 * wrapping each numbered state method. Each wrapper first lets the automation end the activity
 * early. It then runs the base state, logs and fails the test on any exception, and on interaction
 * 0 checks the state against the flow entries that SetFlow registers in the constructor. In the
 * introduction and practice states the script moves cars through DragCars, a click-and-walk
 * sequence spread over several calls that keeps its step in the shared automation State, so only
 * one drag can be in progress at a time. At the last state the flow is checked once and the final
 * result is posted.
 */
using System;
using System.Linq;
using Imagine.Activities.CombinacionDeSonidosIntroduccion;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Activities.Test_CombinacionDeSonidosIntroduccion
{
	/// <summary>
	/// The test is enabled for interactive runs and for visual runs in Spanish.
	/// </summary>
	[AutomationModeAttribute(TestModes.Interactive)]
    [AutomationModeAttribute(TestModes.Visual, Language.Espanol)]
    [AutomationActivityTestAttribute]
    public class Test_CombinacionDeSonidosIntroduccion : CombinacionDeSonidosIntroduccion.CombinacionDeSonidosIntroduccion
    {
        /// <summary>
        /// Index into test_engageCars of the blue-phase car being moved; starts at 0 and rises by
        /// one per correct drop, so the blue phase moves cars 0 and 1.
        /// </summary>
        private int currentBlueCar = 0;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted = false;
        /// <summary>
        /// Set after the one deliberate drop of a blue-phase car beside the red engine; never
        /// reset, so only the first blue car gets a wrong drop.
        /// </summary>
        private bool placedWrongBlue = false;
        /// <summary>
        /// Red counterpart of placedWrongBlue: set once, after the first red-phase car is dropped
        /// beside the blue engine.
        /// </summary>
        private bool placedWrongRed = false;
        /// <summary>
        /// Holds the automation script captured in the introduction's first interaction; left unset
        /// in interactive mode.
        /// </summary>
        Dictionary<string, object> listScriptString;
        /// <summary>
        /// Read from StateManager before the base state runs, so each switch acts on the
        /// interaction value taken on entry.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Red-phase cars start at index 3 of test_engageCars, so the two correct red drops move
        /// cars 3 and 4.
        /// </summary>
        private int currentRedCar = (4 - 1);
        /// <summary>
        /// Counts correct drops starting from 1: values 1 and 2 select the blue phase, 3 and 4 the
        /// red phase, and from 5 on interaction 10 does nothing.
        /// </summary>
        private int trainCarsPlaced = 1;
        /// <summary>
        /// Starts as a pass and is replaced only by VerifyFlowAtEnd's result at the end of the
        /// activity.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Updated by reference on each WalkToPoint step, so it follows the pointer's position
        /// during a drag.
        /// </summary>
        private Point _startingPoint;
        private Point _endingPoint;
        private readonly IAutomationDetector _automationDetector;

        public Test_CombinacionDeSonidosIntroduccion(ActivityDependencies dependencies, IAutomation auto, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registers this activity with the automation before SetFlow adds the flow entries.
            _automation.SetupAutomation(this, true);
            _automationDetector = automationDetector;
            SetFlow();
        }

        #region Start activity states

        [StateAttribute(1)]
        public void SplashScreen_State()
        {

            // When the automation asks to end the activity, LetsGo is called and the base state is
            // skipped for this call; every state method starts with this same check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;


                // The inner try catches failures in the product's own state code and reports them
                // apart from script errors. Execution then continues, so the script switch below
                // still runs.
                try
                {
                    base.SplashScreen_State();

                }
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    // Marks the run failed and asks the automation to stop the test.
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						// Interaction 0 of each state checks that state against its flow entry
						// registered in SetFlow.
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;
                }
            }

            catch (Exception ex)
            {
                // Errors thrown by the test script itself, such as an out-of-range sprite index,
                // land here and also fail the test.
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Introduction State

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:

						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						// The script is kept only for non-interactive runs.
						if (_automation.Script != null && _automation.TestMode != TestModes.Interactive)
						{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
							listScriptString = _automation.Script;
						}
						else
						{
							_logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
						}

						break;

					// Interaction 10 runs on each call until four correct drops are counted. Each
					// call advances at most one step of the current drag, and the counters change
					// only when a drag completes.
					case 10:
						if (trainCarsPlaced < 3)
						{
							// The correct drop point is the centre of the blue target indexed by
							// test_blueEngageCarsInRightLocation; for example, a target at (100,
							// 50) sized 40 by 20 gives (120, 60).
							Point endPoint = test_engageBlueTargets[test_blueEngageCarsInRightLocation].Location;
							endPoint.X += test_engageBlueTargets[test_blueEngageCarsInRightLocation].Width*0.5;
							endPoint.Y += test_engageBlueTargets[test_blueEngageCarsInRightLocation].Height*0.5;

							// Until the wrong blue drop has completed, the point is replaced by
							// the slot just right of the cars already on the red engine,
							// vertically centred on it. With the engine at (0, 0), 80 wide and 40
							// high, cars 30 wide and one red car in place, the point is (110, 20).
							if (!placedWrongBlue)
							{
								endPoint = test_redEngine.Location;
								endPoint.X += test_redEngine.Width + test_engageCars[currentRedCar].Width*test_redEngageCarsInRightLocation;
								endPoint.Y += test_redEngine.Height/2;
							}

							// DragCars returns true only on the call that releases the mouse, so
							// the bookkeeping below runs once per drop.
							if (DragCars(test_engageCars[currentBlueCar], endPoint))
							{
								_logger.Info($"########## currentBlueCar  ({currentBlueCar}), NumBlueEngageCars ({3})  ##########");
								_logger.Info($"########## DropLocation - ({endPoint}), test_engageCars[currentBlueCar].Location - ({test_engageCars[currentBlueCar].Location})  ##########");

								// The first completed drop only records the wrong placement; the
								// same currentBlueCar is then dragged to its correct target, and
								// only that drop is counted.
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
							// The red phase mirrors the blue one for trainCarsPlaced 3 and 4,
							// aiming at the centre of the red target indexed by
							// test_redEngageCarsInRightLocation.
							Point endPoint = test_engageRedTargets[test_redEngageCarsInRightLocation].Location;
							endPoint.X += test_engageRedTargets[test_redEngageCarsInRightLocation].Width*0.5;
							endPoint.Y += test_engageRedTargets[test_redEngageCarsInRightLocation].Height*0.5;

							// The wrong red drop goes beside the blue engine's cars, spaced by the
							// width of test_engageCars[currentBlueCar]; currentBlueCar is 2 once
							// the blue phase is done.
							if (!placedWrongRed)
							{
								endPoint = test_blueEngine.Location;
								endPoint.X += test_blueEngine.Width + test_engageCars[currentBlueCar].Width*test_blueEngageCarsInRightLocation;
								endPoint.Y += test_blueEngine.Height/2;
							}

							if (DragCars(test_engageCars[currentRedCar], endPoint))
							{
								_logger.Info($"########## currentRedCar  ({currentRedCar}), NumRedEngageCars ({2})  ##########");
								_logger.Info($"########## DropLocation - ({endPoint}), test_engageCars[currentRedCar].Location - ({test_engageCars[currentRedCar].Location})  ##########");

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
            catch (Exception ex)
            {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Transition State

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;
                }
            }

            catch (Exception ex)
            {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region PracticeTutorial State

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;
                }
            }

            catch (Exception ex)
            {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Practice State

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;

					case 6:
						// Drags the practice car whose index equals test_numPracticeCarsPlaced.
						// This script never advances that value, so it moves to the next car only
						// when the value changes elsewhere, and it stops once the value reaches
						// the number of practice cars.
						if(test_numPracticeCarsPlaced < test_practiceCars.Count)
						{
							// The drop point is 20 units right of and below the target's location,
							// not its centre.
							Point endPoint = new Point(test_practiceTargets[test_numPracticeCarsPlaced].Location.X + 20, test_practiceTargets[test_numPracticeCarsPlaced].Location.Y + 20);

							if(DragCars(test_practiceCars[test_numPracticeCarsPlaced], endPoint ))
							{
								_logger.Info($"########## test_numPracticeCarsPlaced  ({test_numPracticeCarsPlaced})  ##########");
							}
						}
						
						break;

                }
            }

            catch (Exception ex)
            {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region PracticeTransition State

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;
                }
            }

            catch (Exception ex)
            {
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region End Activity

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
                catch (Exception ex)
                {
                    // Log any product exceptions
                    _logger.Error($"Test FAILED in State:Interaction {StateManager.State}:{StateManager.Interaction} due to Product exception : {ex.Message}");
                    _logger.Error(ex.StackTrace);

                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

						break;

					// The result is posted on the first call only; later calls hand control to
					// AutomationLetsGo.
					case 4:
					
						if (!_posted)
						{
							// The flow check receives the current pass flag, and its return value
							// becomes the final result.
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_posted = true;

							_logger.Info($"Final result: {_passed} TestMode: {_automation.TestMode.ToString()} Dataset: {DataSet}");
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
                _logger.Error($"Script error in State: {StateManager.State} Interaction: {StateManager.Interaction} Automation State {_automation.State} : {ex.Message}");
                _logger.Error(ex.StackTrace);

                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion

        #region Custom Actions

        /// <summary>
        /// Performs one step of a drag per call, keeping the step in _automation.State. Step 0
        /// clicks the sprite and records the start and end points; step 1 walks the pointer toward
        /// the end point while the click is held. Returns true only when the pointer is within the
        /// 5-unit threshold and the button is released, which also resets the step to 0 for the
        /// next drag. Because the step lives on the shared automation object, a caller must keep
        /// passing the same car until it returns true.
        /// </summary>
        private bool DragCars(IButtonSprite carToDrag, Point EndPoint)
        {
            switch (_automation.State)
            {
                case 0:
                    _endingPoint = EndPoint;
                    // The point returned by ClickOnSprite becomes the start of the walk.
                    _startingPoint = _automation.Controller.ClickOnSprite(carToDrag);
                    _automation.State++;
                    break;

                case 1:
                    var threshold = 5.0f;
                    // Both a held click and arrival are required; until both hold, the drag stays
                    // at step 1 and false is returned.
                    if (_automation.Controller.IsProcessingClick 
                        && _automation.Controller.WalkToPoint(ref _startingPoint, _endingPoint, threshold))
                    {
                        _automation.Controller.ReleaseMouseButton();
                        _automation.State = 0;
                        return true;
                    }
                    break;

            }
            return false;
        }

        #endregion

        #region SetFlow

        /// <summary>
        /// Registers one flow entry per state, keyed from "1.0" to "7.0" and each initially false.
        /// Each key matches the interaction-0 VerifyFlow call in one of the seven state methods.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
        }
        #endregion
    }
}
