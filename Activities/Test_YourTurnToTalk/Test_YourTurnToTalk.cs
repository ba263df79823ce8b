/*
 * Drives the YourTurnToTalk activity through one scripted run. Each numbered state method calls
 * the base step, then simulates input on chosen interaction indices. Every step method saves
 * StateManager.Interaction into _currentInteraction before the base step runs, and its switch acts
 * on that saved value. Faults from the activity and faults from the test's own code are logged
 * separately, so a failing base step does not stop the simulated input. A click spans two calls:
 * one presses a sprite, and a later call sees IsProcessingClick and releases the button. The run
 * ends in Outro, which checks the flow, posts the result once, then keeps calling
 * AutomationLetsGo.
 */
using System;

using Imagine.Automation;
using Imagine.Automation.Interface;

using QuaviTix;

using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_YourTurnToTalk
{
	/** Automated test file is for Your Turn To Talk Robot
	 * 
	 * This is a single run through automated test for Your Turn to Talk.  
	 * There is not a lot of room for variance in this activity, so it is very simple.
	 */
	[AutomationActivityTest]
	public class Test_YourTurnToTalk : YourTurnToTalk.YourTurnToTalk
	{
		#region Private Properties

		/** The automation object. */
		private readonly IAutomation _automation;

		/** The logger. */
		private readonly ILogger _logger;

		/** The current interaction. */
		private int _currentInteraction = -1;

		/// <summary>
		/// Counts presses on the recorder sprite across Introduction and Outro, and is used only in
		/// the log messages.
		/// </summary>
		private int _recordCount = 0;

		/** The pass flag */
		private bool _passed = true;

		/** The loop setting. */
		private bool posted;

		#endregion

		#region Public Methods
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="Imagine.Activities.Test_YourTurnToTalk.Test_YourTurnToTalk"/>
		/// class.
		/// </summary>
		/// <param name="dependencies">Dependencies.</param>
		/// <param name="auto">Auto.</param>
		public Test_YourTurnToTalk(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
		{
			_automation = auto;
			_logger = dependencies.Logger;

			// Starts the automation State counter at zero before SetupAutomation is called.
			_automation.State = 0;
			_automation.SetupAutomation(this, true);


			// Labels 1.0 through 6.0 match the six [State] methods in this class, one each, added
			// in state-number order.
			_automation.Flow.Add("1.0");
			_automation.Flow.Add("2.0");
			_automation.Flow.Add("3.0");
			_automation.Flow.Add("4.0");
			_automation.Flow.Add("5.0");
			_automation.Flow.Add("6.0");


		}

		#region Game Flow Vetting Methods
		/// <summary>
		/// 1.0 - Intro
		/// </summary>
		[State(1)]
		public void Introduction()
		{
			// When the automation asks to end the activity, LetsGo is called and the base step is
			// skipped for this call.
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
					// Faults from the activity's own step are logged as activity errors here, so
					// the switch below still runs afterwards.
					base.Introduction();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Verify Flow
						// Interaction 0 is where each state reports itself to the flow check.
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 7: // Click Recorder
						// Press and release are split over interactions 7 and 8, and the release
						// at 8 happens only if the press is still being processed.
						_automation.Controller.ClickOnSprite(test_recorder);
						_recordCount++;
						_logger.Info("@@@@@ DEBUG @@@@@ - 1.5: Pressing the Recorder IGraphic (" + _recordCount + ") times.");
						break;
					case 8: // Release Mouse button
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, false);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 2.0 - SetupRecorder
		/// </summary>
		[State(2)]
		public void SetupRecorder()
		{
			_automation.EmptyAutomationState(base.SetupRecorder, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// 3.0 - WaitForRecord
		/// </summary>
		[State(3)]
		public void WaitForRecord()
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
					base.WaitForRecord();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Verify Flow
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// This one branch both releases and presses. If an earlier call left a click
					// in progress it is released, otherwise the record button is pressed, so a
					// full click takes at least two calls at interaction 3.
					case 3: // Click Record Button
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, false);
						}
						else
						{
							_logger.Info("@@@@@ DEBUG @@@@@ - Pressing the Record Button");
							_automation.Controller.ClickOnSprite(test_recordButton);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 4.0 - Record
		/// </summary>
		[State(4)]
		public void Record()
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
					base.Record();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Verify Flow
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Same two-call press and release as in WaitForRecord, here on the stop
					// button.
					case 6: // Click Stop Button
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, false);
						}
						else
						{
							_logger.Info("@@@@@ DEBUG @@@@@ - Clicking on Stop button.");
							_automation.Controller.ClickOnSprite(test_stopButton);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}

		/// <summary>
		/// 5.0 - Playback
		/// </summary>
		[State(5)]
		public void Playback()
		{
			// Playback needs no simulated input, so only the base step runs, through
			// EmptyAutomationState.
			_automation.EmptyAutomationState(base.Playback, StateManager.State, StateManager.Interaction);
		}

		/// <summary>
		/// 6.0 - Outro
		/// </summary>
		[State(6)]
		public void Outro()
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
					base.Outro();
				}
				catch (Exception exception)
				{
					_automation.LogActivityError(exception, StateManager.State, StateManager.Interaction);
				}

				switch (_currentInteraction)
				{
					case 0: // Verify Flow
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					// Checks run in priority order: finish a pending click, then press the
					// recorder again while it is enabled, then move on if that button is enabled,
					// and finish the test only when LetsGo is the enabled option.
					case 5: // New "Move-On-To:" Message sends a 3.0 message & Play Buttons don't send any
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton(0, false);
						}
						else if (test_recorder.IsEnabled)
						{
							_automation.Controller.ClickOnSprite(test_recorder);
							_recordCount++;
							_logger.Info("@@@@@ DEBUG @@@@@ - 6.4: Pressing the Recorder IGraphic again (" + _recordCount + ") times.");
						}
						else if (!test_recorder.IsEnabled && NavBar.IsButtonEnabled(NavBarButton.MoveOn))
						{
							_logger.Info("@@@@@ DEBUG @@@@@ - 6.4: OnMoveOnButton");
							OnMoveOnButton();
						}
						else if (!test_recorder.IsEnabled && NavBar.IsButtonEnabled(NavBarButton.LetsGo))
						{
							// The posted flag makes the flow check and the result post happen
							// once, and every later call here hands off through AutomationLetsGo.
							if (!posted)
							{
								// VerifyFlowAtEnd takes the running pass flag, and its return
								// value replaces that flag before it is posted.
								_passed = _automation.VerifyFlowAtEnd(_passed);
								posted = true;
								_logger.Info("Automation PostFinalResult - _passed = (" + _passed + ")");
								_automation.PostFinalResult(_passed);
							}
							else
							{
								_automation.AutomationLetsGo(this);
							}
						}
						break;
				}
			}
			catch (Exception exception)
			{
				// Faults raised by the test's own input code are logged as automation errors,
				// apart from activity faults.
				_automation.LogAutomationError(exception, StateManager.State, StateManager.Interaction);
			}
		}
		#endregion
		#endregion
	}
}
