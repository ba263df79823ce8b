/*
 * Runs an automated test of the compound-word plank activity by subclassing it and wrapping each
 * of its states. Each state handler first asks the automation whether to end the activity.
 * Otherwise it records the current interaction, runs the base state inside its own try/catch, and
 * then acts on chosen interaction numbers. Interaction 0 checks the flow against the list
 * registered in the constructor, and later interactions call DragPlank or DragIcon to simulate
 * mouse drags. These two helpers share the drag points, the drag indices and the wrong-answer
 * flags. The Correct and Incorrect states compare _correctAnswerExpected with the state the
 * activity actually entered, and End_State posts the final result.
 */
using Imagine.Activities.PalabrasCompuestasIntroduccion;
using Imagine.Interface.Framework;
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix;
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
namespace Imagine.Activities.Test_PalabrasCompuestasPrueba
{
	[AutomationModeAttribute(TestModes.EXTENDED, 1, false)]
	[AutomationModeAttribute(TestModes.POSITIVE, Language.English, true)]
	[AutomationModeAttribute(TestModes.NEGATIVE, Language.English, true)]
	[AutomationActivityTestAttribute]
	public class Test_PalabrasCompuestasPrueba : Imagine.Activities.PalabrasCompuestasPrueba.PalabrasCompuestasPrueba
	{
		/// <summary>
		/// Stays -1 until a state handler copies the state manager's interaction into it.
		/// </summary>
		private int _currentInteraction = -1;

		/// <summary>
		/// Cleared by any mismatch between the expected answer and the state reached; End_State
		/// passes it through VerifyFlowAtEnd before posting.
		/// </summary>
		private bool _passed = true;

		/// <summary>
		/// Set by DragPlank and DragIcon when they choose a target. The Correct, Incorrect and
		/// SetIntoPlace states read it to judge whether the state the activity entered is a
		/// failure.
		/// </summary>
		private bool _correctAnswerExpected = true;

		private readonly IAutomation _automation;

		private readonly IAutomationDetector _automationDetector;

		private readonly Imagine.Interface.Framework.ILogger _logger;

		/// <summary>
		/// Makes End_State post the final result only once; later passes through interaction 5 call
		/// AutomationLetsGo instead.
		/// </summary>
		private bool posted = false;

		/// <summary>
		/// Position in _leftSidePlanks of the plank to drag next, not a direct index into the
		/// broken-plank list.
		/// </summary>
		private int _currentPlankToDrag = 0;

		/// <summary>
		/// Index into both test_iconPlanks and test_largePlankTexts for the icon currently being
		/// placed.
		/// </summary>
		private int _currentIconToDrag = 0;

		/// <summary>
		/// Counts wrong plank drags in NEGATIVE or EXTENDED mode; DragPlank stops giving plain
		/// wrong drags once it reaches half the broken-plank count.
		/// </summary>
		private int _wrongPlanksDraggedCount = 0;

		/// <summary>
		/// Kept in fields because one drag spans several calls: the first call presses on the
		/// source and sets both points, and later calls move beginPoint toward endPoint.
		/// </summary>
		private Point beginPoint;

		private Point endPoint;

		/// <summary>
		/// When true in NEGATIVE or EXTENDED mode, the next target search takes the matching item,
		/// and that choice clears the flag again.
		/// </summary>
		private bool _itemDroppedWrongOnce = false;

		/// <summary>
		/// Indices into base.test_brokenPlanks, split by their LeftSide flag in
		/// KarateKidAnim1_State interaction 2; DragPlank reads _leftSidePlanks, so that split must
		/// happen before the first plank drag.
		/// </summary>
		private List<int> _rightSidePlanks;

		private List<int> _leftSidePlanks;

		/// <summary>
		/// Hooks the automation to this activity and registers the expected flow as
		/// "state.interaction" keys, all at interaction 0.
		/// </summary>
		public Test_PalabrasCompuestasPrueba(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector)
			: base(dependencies)
		{
			_automation = auto;
			_automationDetector = automationDetector;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			_automation.State = 0;
			_automation.Flow.Add("1" + ".0", enforce: false);
			_automation.Flow.Add("2" + ".0", enforce: false);
			_automation.Flow.Add("3" + ".0", enforce: false);
			_automation.Flow.Add("4" + ".0", enforce: false);
			_automation.Flow.Add("7" + ".0", enforce: false);
			_automation.Flow.Add("8" + ".0", enforce: false);
			_automation.Flow.Add("10" + ".0", enforce: false);
			_automation.Flow.Add("100" + ".0", enforce: false);
			_automation.Flow.Add("101" + ".0", enforce: false);
			// States 5 and 9 are the incorrect-answer states, and only these two modes make wrong
			// drags, so only they expect them in the flow.
			if (_automation.TestMode == TestModes.NEGATIVE || _automation.TestMode == TestModes.EXTENDED)
			{
				_automation.Flow.Add("5" + ".0", enforce: false);
				_automation.Flow.Add("9" + ".0", enforce: false);
			}
		}

		[StateAttribute(1)]
		public void SplashScreen_State()
		{
			// When the automation signals the end, LetsGo is called and the base state is skipped
			// for this call; every handler below starts with the same check.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				// Product exceptions are caught apart from script errors so the log says which
				// side failed. Both post a failing result, but after a product exception the
				// switch below still runs.
				try
				{
					base.SplashScreen_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						// Interaction 0 is the entry into the state, so this pair of state number
						// and 0 is checked against the flow registered in the constructor.
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(2)]
		public void Intro_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.PruebaIntro_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(3)]
		public void KarateKidAnim1_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.PruebaKarateKidAnim1_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
					case 2:
					{
						// Rebuilt on each pass through interaction 2, so the lists match the
						// planks the base state has just set up.
						_rightSidePlanks = new List<int>();
						_leftSidePlanks = new List<int>();
						for (int i = 0; i < base.test_brokenPlanks.Count; i++)
						{
							if (!base.test_brokenPlanks[i].LeftSide)
							{
								_rightSidePlanks.Add(i);
							}
							else
							{
								_leftSidePlanks.Add(i);
							}
						}
						break;
					}
					case 11:
						// Each call either picks a target and presses the mouse, or moves the held
						// mouse one step; see DragPlank.
						DragPlank(base.test_brokenPlanks);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(4)]
		public void Correct_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.Correct_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						// A wrong drag that still lands in the correct state marks the run failed
						// but lets it continue.
						if (!_correctAnswerExpected)
						{
							_passed = false;
							_logger.Error("FAIL - In the Correct Plank Answer State when an incorrect answer was given.");
						}
						break;
					case 8:
						DragPlank(base.test_brokenPlanks);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(5)]
		public void Incorrect_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.Incorrect_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						// The mirror of the check in Correct_State: a correct drag that lands here
						// marks the run failed.
						if (_correctAnswerExpected)
						{
							_passed = false;
							_logger.Error("FAIL - In the InCorrect Plank Answer State when a Correct answer was given.");
						}
						break;
					case 3:
						DragPlank(base.test_brokenPlanks);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(6)]
		public void KarateKidAnim2_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.KarateKidAnim2_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						// Resets to the first left-side plank so the planks are dragged again from
						// the start of the list.
						_currentPlankToDrag = 0;
						break;
					case 7:
						DragPlank(base.test_brokenPlanks);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(7)]
		public void AddIcons_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.AddIcons_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
					case 5:
						// Starts or continues an icon drag; see DragIcon.
						DragIcon();
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(8)]
		public void IconCorrect_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.IconCorrect_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						// Same expected-answer check as Correct_State, applied to icon drops.
						if (!_correctAnswerExpected)
						{
							_passed = false;
							_logger.Error("FAIL - In the Correct Icon Answer State when an incorrect answer was given.");
						}
						break;
					case 3:
						DragIcon();
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(9)]
		public void IconIncorrect_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.IconIncorrect_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						// Same expected-answer check as Incorrect_State, applied to icon drops.
						if (_correctAnswerExpected)
						{
							_passed = false;
							_logger.Error("FAIL - In the InCorrect Icon Answer State when a Correct answer was given.");
						}
						break;
					case 3:
						DragIcon();
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(10)]
		public void End_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.End_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
					case 5:
						// The first pass combines the flow check with _passed and posts it. Later
						// passes only advance the activity, so the result is never posted twice.
						if (!posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_logger.Info("* * * * * Pass/Fail state = " + _passed + " * * * * *");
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
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(100)]
		public void SetIntoPlace_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.SetIntoPlace_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
					case 1:
						// test_nothingSelected with a correct answer expected means the correct
						// drop was not taken, so the run fails.
						if (_correctAnswerExpected && base.test_nothingSelected)
						{
							_passed = false;
							_logger.Error("FAIL - In the InCorrect Answer State when a Correct answer was given.");
						}
						break;
					case 2:
						DragPlank(base.test_brokenPlanks);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		[StateAttribute(101)]
		public void SetIconIntoPlace_State()
		{
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = base.StateManager.Interaction;
				try
				{
					base.SetIconIntoPlace_State();
				}
				catch (Exception ex)
				{
					_logger.Error($"Test FAILED due to Product exception - State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Message: {ex.Message}");
					_logger.Error(ex.StackTrace);
					_automation.PostFinalResult(pass: false);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(Convert.ToInt32(base.StateManager.State), _currentInteraction);
						break;
				}
			}
			catch (Exception ex2)
			{
				_logger.Error($"Script error in State: {base.StateManager.State} Interaction: {base.StateManager.Interaction} Automation State {_automation.State} : {ex2.Message}");
				_logger.Error(ex2.StackTrace);
				_automation.PostFinalResult(pass: false);
			}
		}

		/// <summary>
		/// Simulates dragging the current left-side plank onto a right-hand target, spread over
		/// calls. With the mouse up, it picks the target and the expected answer, presses on the
		/// source plank and stores the target point. With the mouse held, it walks the pointer
		/// toward endPoint and releases once WalkToPoint reports arrival.
		/// </summary>
		private void DragPlank(List<BrokenPlank> brokenPlanks)
		{
			int index = 0;
			int index2 = 0;
			// A held mouse means a drag is under way, so no new target is chosen until the button
			// is released.
			if (!_automation.Controller.IsMouseButtonPressed(0))
			{
				// Searches from the last plank down, so the highest-index plank that passes the
				// mode checks becomes the target.
				for (int num = brokenPlanks.Count - 1; num >= 0; num--)
				{
					if (brokenPlanks[_leftSidePlanks[_currentPlankToDrag]].FullWord == brokenPlanks[num].FullWord)
					{
						_logger.Info($"              @@@@@@  Planks Match  = ({brokenPlanks[num].FullWord}), LeftSide.FullWord = ({brokenPlanks[_leftSidePlanks[_currentPlankToDrag]].FullWord})  @@@@@@");
						// A matching plank is skipped unless the mode is POSITIVE, or the mode is
						// NEGATIVE or EXTENDED and a wrong drop has already been made; in those
						// modes a match is taken only to correct that wrong drop.
						if (_automation.TestMode != TestModes.POSITIVE && ((_automation.TestMode != TestModes.NEGATIVE && _automation.TestMode != TestModes.EXTENDED) || !_itemDroppedWrongOnce))
						{
							continue;
						}
						_logger.Info("          @@@@@@@@@@@@@@  CORRECT PLANK DRAG  @@@@@@@@@@@@@");
						_itemDroppedWrongOnce = false;
						_correctAnswerExpected = true;
						index = num;
						index2 = _leftSidePlanks[_currentPlankToDrag];
						break;
					}
					_logger.Info($"              @@@@@@  Planks Don't Match = ({brokenPlanks[num].FullWord}), LeftSide.FullWord = ({brokenPlanks[_leftSidePlanks[_currentPlankToDrag]].FullWord})  @@@@@@");
					// In NEGATIVE or EXTENDED mode, the first non-matching plank met in the
					// descending search becomes a deliberate wrong target, unless a wrong drop is
					// pending correction.
					if ((_automation.TestMode == TestModes.NEGATIVE || _automation.TestMode == TestModes.EXTENDED) && !_itemDroppedWrongOnce)
					{
						_logger.Info("          @@@@@@@@@@@@@@  INCORRECT PLANK DRAG  @@@@@@@@@@@@@");
						_correctAnswerExpected = false;
						index = num;
						index2 = _leftSidePlanks[_currentPlankToDrag];
						break;
					}
				}
				// If neither branch chose a plank, both indices stay 0 and the drag uses plank 0
				// as source and target.
				_logger.Info($"              @@@@@@  FullWord = ({brokenPlanks[index].FullWord}), LeftSide = ({index2}), RightSide = ({index})  @@@@@@");
				// The target point is the left edge of the target's clickable rectangle, halfway
				// down its height.
				endPoint.Y = brokenPlanks[index].ClickableRectangle.Y + (double)((ISprite)brokenPlanks[index].ClickableRectangle).Height * 0.5;
				endPoint.X = brokenPlanks[index].ClickableRectangle.X;
				// Wrong drags advance through the left planks until the count reaches half the
				// plank total. With 6 planks the limit is 3: three wrong drags advance, then the
				// third one resets the position to 0.
				if (_correctAnswerExpected || ((_automation.TestMode == TestModes.NEGATIVE || _automation.TestMode == TestModes.EXTENDED) && _wrongPlanksDraggedCount < brokenPlanks.Count / 2))
				{
					if ((_automation.TestMode == TestModes.NEGATIVE || _automation.TestMode == TestModes.EXTENDED) && !_correctAnswerExpected)
					{
						_wrongPlanksDraggedCount++;
					}
					beginPoint = _automation.Controller.ClickOnSprite(brokenPlanks[index2].ClickableRectangle);
					_currentPlankToDrag++;
					// Once the wrong-drag limit is reached, plank selection restarts from the
					// first left plank.
					if (_wrongPlanksDraggedCount == brokenPlanks.Count / 2 && !_correctAnswerExpected)
					{
						_currentPlankToDrag = 0;
					}
				}
				else
				{
					// A wrong drag past the limit does not advance. Setting the flag makes the
					// next search pick the match for the same plank.
					_itemDroppedWrongOnce = true;
					beginPoint = _automation.Controller.ClickOnSprite(brokenPlanks[index2].ClickableRectangle);
				}
			}
			else if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint))
			{
				// Releasing over endPoint completes the drop, and the activity then moves to its
				// answer state.
				_automation.Controller.ReleaseMouseButton();
			}
		}

		/// <summary>
		/// Icon version of DragPlank. It drags the icon at _currentIconToDrag onto a large plank
		/// and uses the same mouse-up/mouse-held split and wrong-then-correct logic, but it has no
		/// limit on the number of wrong drags.
		/// </summary>
		private void DragIcon()
		{
			int index = 0;
			if (!_automation.Controller.IsMouseButtonPressed(0))
			{
				for (int i = 0; i < base.test_iconPlanks.Count; i++)
				{
					// An icon matches when its FullWord equals the text shown on the large plank
					// at the current icon index.
					if (base.test_iconPlanks[i].FullWord == base.test_largePlankTexts[_currentIconToDrag].GetText())
					{
						// The same mode rule as DragPlank: a match is taken in POSITIVE mode, or
						// in NEGATIVE or EXTENDED mode only after a wrong drop.
						if (_automation.TestMode != TestModes.POSITIVE && ((_automation.TestMode != TestModes.NEGATIVE && _automation.TestMode != TestModes.EXTENDED) || !_itemDroppedWrongOnce))
						{
							continue;
						}
						_logger.Info("          @@@@@@@@@@@@@@  CORRECT ICON DRAG  @@@@@@@@@@@@@");
						_itemDroppedWrongOnce = false;
						_correctAnswerExpected = true;
						index = i;
						break;
					}
					// In NEGATIVE or EXTENDED mode, the first non-matching icon in ascending order
					// sets the drop target for a wrong answer.
					if ((_automation.TestMode == TestModes.NEGATIVE || _automation.TestMode == TestModes.EXTENDED) && !_itemDroppedWrongOnce)
					{
						_logger.Info("          @@@@@@@@@@@@@@  INCORRECT ICON DRAG  @@@@@@@@@@@@@");
						_correctAnswerExpected = false;
						index = i;
						break;
					}
				}
				_logger.Info($"              @@@@@@  FullWord = ({base.test_iconPlanks[index].FullWord}), DropTarget Index = ({index})  @@@@@@");
				// The drop target is the centre of the large plank whose index equals the chosen
				// icon's index, not the plank at the current icon index.
				endPoint.Y = base.test_largePlanks[index].Y + (double)((ISprite)base.test_largePlanks[index]).Height * 0.5;
				endPoint.X = base.test_largePlanks[index].X + (double)((ISprite)base.test_largePlanks[index]).Width * 0.5;
				if (_correctAnswerExpected)
				{
					// The source icon index advances only on a correct drag, after its value has
					// been used for the press.
					beginPoint = _automation.Controller.ClickOnSprite(base.test_iconPlanks[_currentIconToDrag++].ClickableRectangle);
				}
				else
				{
					// Every wrong icon drag sets the flag, so the next attempt on the same icon is
					// always the correct one.
					_itemDroppedWrongOnce = true;
					beginPoint = _automation.Controller.ClickOnSprite(base.test_iconPlanks[_currentIconToDrag].ClickableRectangle);
				}
			}
			else if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint))
			{
				_automation.Controller.ReleaseMouseButton();
			}
		}
	}
}
