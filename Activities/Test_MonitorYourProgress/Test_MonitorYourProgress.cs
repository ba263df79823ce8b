/*
 * Drives the MonitorYourProgress activity through a scripted automation run that checks which
 * states it passes through. The constructor builds the expected flow as "state.interaction" keys,
 * and the data set decides which graph states and whether the print state are included. Each state
 * method either hands the base state to EmptyAutomationState or runs the base state itself and
 * then acts on chosen interaction numbers: it checks the flow at 0, clicks a graph sprite, presses
 * print, or posts the final result. ClickPic spaces its clicks using _startTime and waitTime, and
 * _posted makes the end state post its result once and then leave the activity.
 */
using System;

using  Imagine.Activities.MonitorYourProgress;

using  Imagine.Automation;
using  Imagine.Automation.Interface;

using  Imagine.Interface.Enum;
using  Imagine.Interface.Attributes;
using  Imagine.Interface.Framework;
using  Imagine.Interface.Sprites;
using  Imagine.Interface.Primitives;

using  QuaviTix;

namespace  Imagine.Activities.Test_MonitorYourProgress
{

	[AutomationModeAttribute(TestModes.Interactive, true)]
	[AutomationModeAttribute(TestModes.GUI, true)]
	[AutomationActivityTest]
	public class Test_MonitorYourProgress : Imagine.Activities.MonitorYourProgress.MonitorYourProgress
	{
		private readonly IAutomation _automation;
		private readonly ILogger _logger;

		/// <summary>
		/// Set after the final result is posted, so that later passes through the end state's
		/// interaction 5 call AutomationLetsGo instead of posting again.
		/// </summary>
		private bool _posted;

		/// <summary>
		/// Time of the last mouse release in ClickPic. It starts as default(DateTime), so the first
		/// elapsed-time check is far above waitTime.
		/// </summary>
		private DateTime _startTime;
		private readonly IDateTime _dateTime;
		private readonly IAutomationDetector _automationDetector;
		
		public override bool IsPrintingEnabled => true;

		/// <summary>
		/// Holds the interaction read before the base state method runs. The switch therefore acts
		/// on the interaction the state was entered with, not on any value the base call sets.
		/// </summary>
		private int _currentInteraction = -1;

		/// <summary>
		/// Milliseconds that ClickPic waits after releasing the mouse before it clicks again.
		/// </summary>
		private int waitTime = 1000;
		
		/// <summary>
		/// Starts true and is handed to VerifyFlowAtEnd, which returns the value that gets posted.
		/// </summary>
		private bool _passed = true;
		
		public Test_MonitorYourProgress(Imagine.Activities.ActivityDependencies  dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector): base(dependencies)
		{
			_dateTime = dateTime;
			_automationDetector = automationDetector;
			_automation = auto;
			_logger = dependencies.Logger;
			// Must run before the Flow entries are added below, because those entries go into the
			// automation's Flow.
			_automation.SetupAutomation(this, true);

			// Every key is "<state number>.0". Every state in this activity is expected at
			// interaction 0, the interaction where VerifyFlow is called.
			_automation.Flow.Add($"{(int) MonitorYourProgressStates.TitleState}.0");
			_automation.Flow.Add($"{(int) MonitorYourProgressStates.FlashGraphTypeOneState}.0");

			_automation.Flow.Add($"{(int) MonitorYourProgressStates.FillGraphTypeOneState}.0");

			_automation.Flow.Add($"{(int) MonitorYourProgressStates.EndState}.0");
			
			// Data sets 1, 2, 3, 4, 7 and 8 also expect the type-three graph states.
			if(DataSet == (int)MonitorYourProgressDataSets.DataSet1 || DataSet == (int) MonitorYourProgressDataSets.DataSet2 || DataSet == (int) MonitorYourProgressDataSets.DataSet3 || DataSet == (int) MonitorYourProgressDataSets.DataSet4 || DataSet == (int) MonitorYourProgressDataSets.DataSet7 || DataSet == (int) MonitorYourProgressDataSets.DataSet8)
			{
				_automation.Flow.Add($"{(int) MonitorYourProgressStates.FlashGraphTypeThreeState}.0");
				_automation.Flow.Add($"{(int) MonitorYourProgressStates.FillGraphTypeThreeState}.0");
			}


			// Data sets 3, 5 and 6 get graph two plus print, and data set 4 gets print only.
			// Traced: DataSet3 adds flash3, fill3, flash2, fill2 and print after the base four;
			// DataSet4 adds flash3, fill3 and print; DataSet5 adds flash2, fill2 and print.
			if (DataSet == (int) MonitorYourProgressDataSets.DataSet3 || DataSet == (int) MonitorYourProgressDataSets.DataSet4 || DataSet == (int) MonitorYourProgressDataSets.DataSet5 || DataSet == (int) MonitorYourProgressDataSets.DataSet6)
			{
				if (DataSet != (int)MonitorYourProgressDataSets.DataSet4)
				{
					_automation.Flow.Add($"{(int)MonitorYourProgressStates.FlashGraphTypeTwoState}.0");
					_automation.Flow.Add($"{(int)MonitorYourProgressStates.FillGraphTypeTwoState}.0");
				}

				_automation.Flow.Add($"{(int) MonitorYourProgressStates.PrintState}.0");
			}
		}

		[State((int) MonitorYourProgressStates.TitleState)]
		public void State1()
		{
			// No test action is needed here. The base state runs through the automation helper
			// with the current state and interaction.
			_automation.EmptyAutomationState(Introduction_State, StateManager.State, StateManager.Interaction);
		}

		[State((int) MonitorYourProgressStates.FlashGraphTypeOneState)]
		public void State2()
		{
			// When the automation asks to end, LetsGo is called and the base state logic is
			// skipped for this call.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try
			{
				_currentInteraction = StateManager.Interaction;
				// The inner try logs failures of the activity's own state code separately. The
				// switch below still runs after such a failure, and only errors in the test's own
				// steps reach the outer catch.
				try
				{
					GraphTypeOne_State();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// At interaction 5 the test clicks the first bar graph, spaced by ClickPic's
					// wait.
					case 5:
						ClickPic( Test_SBarGraph1);
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int) MonitorYourProgressStates.FillGraphTypeOneState)]
		public void State3()
		{
			_automation.EmptyAutomationState(FillGraphTypeOne_State, StateManager.State, StateManager.Interaction);
		}

		[State((int) MonitorYourProgressStates.FlashGraphTypeTwoState)]
		public void State4()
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
					GraphTypeTwo_State();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// At interaction 4 the test clicks the number frame mask of graph two.
					case 4:
						ClickPic( Test_SNumberFrame2Mask);
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int) MonitorYourProgressStates.FillGraphTypeTwoState)]
		public void State5()
		{
			_automation.EmptyAutomationState(FillGraphTypeTwo_State, StateManager.State, StateManager.Interaction);
		}

		[State((int) MonitorYourProgressStates.FlashGraphTypeThreeState)]
		public void State6()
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
					GraphTypeThree_State();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// At interaction 6 the test clicks the current bar backing of graph three.
					case 6:
						ClickPic( Test_SBarGraph3BarBackingCurrent);
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int) MonitorYourProgressStates.FillGraphTypeThreeState)]
		public void State7()
		{
			_automation.EmptyAutomationState(FillGraphTypeThree_State, StateManager.State, StateManager.Interaction);
		}

		[State((int) MonitorYourProgressStates.PrintState)]
		public void State8()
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
					Print_State();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 6:
						// The test presses print only when the nav bar has the print button
						// enabled. The OnPrinterButton override below then jumps to EndState.
						if (NavBar.IsButtonEnabled(NavBarButton.Print))
						{
							OnPrinterButton();
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int) MonitorYourProgressStates.EndState)]
		public void State9()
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
					Final_State();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 3:
						// Loads rarely used sounds and a graphic at interaction 3 of the end
						// state.
						ForceDownloadRarelyUsedMedia();
						break;
					case 5:
						// On the first pass, the final verdict combines _passed with the
						// end-of-flow check and is posted. In GUI mode, activity-specific data is
						// then set for the run.
						if (!_posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_logger.Info("Final result posted");
							_posted = true;
							_automation.PostFinalResult(_passed);
							if (_automation.TestMode == TestModes.GUI)
							{
								_automation.SetActivitySpecificData("StrandComplete", "2");
								_automation.SetActivitySpecificData("GT2_New", "1");
								_automation.SetActivitySpecificData("GT3_Scores", "list(100, 50)");
							}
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
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// Skips real printing and moves the state manager straight to EndState.
		/// </summary>
		public override void OnPrinterButton()
		{
			StateManager.GoToState((int) MonitorYourProgressStates.EndState);
		}
		
		/// <summary>
		/// Returns true only after a wait has passed, a click is still being processed, the mouse
		/// is released and the timer restarts. It returns false when it starts a click or is still
		/// waiting. Example with waitTime 1000: the first call issues ClickOnSprite and returns
		/// false; the next call, if the click is still processing, releases and returns true; a
		/// call within 1000 ms after that returns false.
		/// </summary>
		private bool ClickPic(ISprite IGraphic, bool centered = true)
		{
			if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
			{
				if (!_automation.Controller.IsProcessingClick)
				{
					_automation.Controller.ClickOnSprite(IGraphic, centered);
					return false;
				}
				else
				{
					_automation.Controller.ReleaseMouseButton();
					_startTime = _dateTime.Now;
				}
			}
			else
			{
				return false;
			}
			return true;
		}
		
		
		private void ForceDownloadRarelyUsedMedia()
		{
			// Runs only outside GUI mode. It initializes each number clip by name so they are
			// loaded before use.
			if (!_automationDetector.IsGUIMode)
			{
				InitializeAudio("num_0", AudioType.Sound);
				InitializeAudio("num_1", AudioType.Sound);
				InitializeAudio("num_10", AudioType.Sound);
				InitializeAudio("num_100", AudioType.Sound);
				InitializeAudio("num_1000", AudioType.Sound);
				InitializeAudio("num_11", AudioType.Sound);
				InitializeAudio("num_12", AudioType.Sound);
				InitializeAudio("num_13", AudioType.Sound);
				InitializeAudio("num_14", AudioType.Sound);
				InitializeAudio("num_15", AudioType.Sound);
				InitializeAudio("num_16", AudioType.Sound);
				InitializeAudio("num_17", AudioType.Sound);
				InitializeAudio("num_18", AudioType.Sound);
				InitializeAudio("num_19", AudioType.Sound);
				InitializeAudio("num_20", AudioType.Sound);
				InitializeAudio("num_2", AudioType.Sound);
				InitializeAudio("num_200", AudioType.Sound);
				InitializeAudio("num_3", AudioType.Sound);
				InitializeAudio("num_30", AudioType.Sound);
				InitializeAudio("num_300", AudioType.Sound);
				InitializeAudio("num_4", AudioType.Sound);
				InitializeAudio("num_40", AudioType.Sound);
				InitializeAudio("num_400", AudioType.Sound);
				InitializeAudio("num_5", AudioType.Sound);
				InitializeAudio("num_50", AudioType.Sound);
				InitializeAudio("num_500", AudioType.Sound);
				InitializeAudio("num_6", AudioType.Sound);
				InitializeAudio("num_60", AudioType.Sound);
				InitializeAudio("num_600", AudioType.Sound);
				InitializeAudio("num_7", AudioType.Sound);
				InitializeAudio("num_70", AudioType.Sound);
				InitializeAudio("num_700", AudioType.Sound);
				InitializeAudio("num_8", AudioType.Sound);
				InitializeAudio("num_80", AudioType.Sound);
				InitializeAudio("num_800", AudioType.Sound);
				InitializeAudio("num_9", AudioType.Sound);
				InitializeAudio("num_90", AudioType.Sound);
				InitializeAudio("num_900", AudioType.Sound);
				
				// Data sets 3, 5 and 6 also need the MYP_9 clip.
				if (DataSet == (int) MonitorYourProgressDataSets.DataSet3 || DataSet == (int)MonitorYourProgressDataSets.DataSet5 || DataSet == (int)MonitorYourProgressDataSets.DataSet6)
				{
					InitializeAudio("MYP_9", AudioType.Sound);
				}
				InitializeGraphic("BarGraph_Bar_3a");
			}
		}
	}
}
