/*
 * Drives the MonsterBlend activity through automation by wrapping each base state and simulating
 * taps and drags at chosen interactions. setFlow seeds the expected "state.0" keys, and
 * DragItemState and FirstIncorrectState add more keys at run time depending on the test mode,
 * which sends the run down either the correct path or the incorrect-drag path. Drags go through
 * clickAndRelease, a three-step sequence counted in _automation.State. Several states reset or
 * advance that shared counter, so the order in which states run matters. _passed is set along the
 * way and posted once in EndState.
 */
using System;

using  Imagine.Activities.MonsterBlend;

using  Imagine.Automation;

using  Imagine.Interface.Attributes;
using  Imagine.Interface.Factory;
using  Imagine.Interface.Framework;


namespace  Imagine.Activities.Test_MonsterBlend
{
	[AutomationActivityTest]
	[AutomationModeAttribute(TestModes.NonInteractive, true)]
	[AutomationModeAttribute(TestModes.GUI, 1, true)]
	[AutomationModeAttribute(TestModes.Both, true)]
	public partial class Test_MonsterBlend : Imagine.Activities.MonsterBlend.MonsterBlend
	{
		private readonly IAutomation _automation;
		private readonly ILogger _logger;

		/// <summary>
		/// Guards EndState so the result is posted once. Later passes through interaction 3 leave
		/// the activity.
		/// </summary>
		private bool posted = false;

		/// <summary>
		/// Starts false and becomes true only on these paths: a rock is clicked in
		/// MoveMonsterState, the GUI-mode correct drag after the first wrong one, or reaching
		/// SecondIncorrectState at interaction 0.
		/// </summary>
		private bool _passed = false;

		/// <summary>
		/// Index of the next rock to click. MoveMonsterState and RockState both advance it, and
		/// RockState resets it to 0 after clicking the right-side zone.
		/// </summary>
		private int _currentRockClickedIndex = 0;

		private int _currentInteraction = -1;

		public Test_MonsterBlend(ActivityDependencies dependencies, IAutomation auto, IProgressDotsFactory progressDotsFactory ) : base(dependencies, progressDotsFactory)
		{
			_automation = auto;
			_logger = dependencies.Logger;
			_automation.SetupAutomation(this, true);
			// setFlow reads TestMode and fills Flow, so it has to run after SetupAutomation.
			setFlow();
		}

		[State((int)ActivityStates.CommercialState)]
		public void CommercialState()
		{
			_automation.EmptyAutomationState(base.CommercialState, StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.SetupState)]
		public void SetupState()
		{
			_automation.EmptyAutomationState(base.SetupState, StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.TapMonsterState)]
		public void TapMonsterState()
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
					base.TapMonsterState();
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
						
		                  // Resets the shared step counter so that the later clickAndRelease drag
		                  // starts at its click step. Successive calls then alternate between
		                  // releasing a held button and clicking the monster.
		                  _automation.State = 0;
				if (_automation.Controller.IsMouseButtonPressed())
				{
					_automation.Controller.ReleaseMouseButton();
				}
				else
				{
					_automation.Controller.ClickOnSprite(test_Monster.ParentRect);
				}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.DragItemState)]
		public void DragItemState()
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
					base.DragItemState();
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
					case 5:
						// Both mode takes the correct path. Every other mode drags the first
						// distractor and expects the incorrect-drag state.
						if(_automation.TestMode == TestModes.Both)
						{
						    // The ContainsKey check adds the path's entries only once if this
						    // interaction is handled again.
						    if(!_automation.Flow.ContainsKey($"{(int) ActivityStates.MoveMonsterState}.0"))
						    {
						        _automation.Flow.Add($"{(int) ActivityStates.MoveMonsterState}.0");
						        _automation.Flow.Add($"{(int) ActivityStates.JumpState}.0");
						        _automation.Flow.Add($"{(int) ActivityStates.RockState}.0");
						        _automation.Flow.Add($"{(int) ActivityStates.ConfirmPlateState}.0");
						        _automation.Flow.Add($"{(int) ActivityStates.PraiseDragState}.0");
						    }	
						    
						    // Each call advances the drag by one step, so the item is dragged over
						    // several calls.
						    clickAndRelease(test_CurrentStage.TargetIcon, test_CurrentStage.Plate);
						}
						else
						{
						    if(!_automation.Flow.ContainsKey($"{(int) ActivityStates.IncorrectDragState}.0"))
						    {
						        _automation.Flow.Add($"{(int) ActivityStates.IncorrectDragState}.0");
						    }
						    
						    clickAndRelease(test_CurrentStage.DistractorIcon1, test_CurrentStage.Plate);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.MoveMonsterState)]
		public void MoveMonsterState()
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
					base.MoveMonsterState();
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
						
					case 2:
					// Successive calls alternate between releasing a click still in progress and
					// clicking the next rock.
					if (_automation.Controller.IsProcessingClick)
					{
						_automation.Controller.ReleaseMouseButton();
					}
					else
					{
						_automation.Controller.ClickOnSprite(test_CurrentStage.Rocks[_currentRockClickedIndex++]);
						_passed = true;
					}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.JumpState)]
		public void JumpState()
		{
			_automation.EmptyAutomationState(base.JumpState , StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.RockState)]
		public void RockState()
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
					base.RockState();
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
						if (_automation.Controller.IsProcessingClick)
						{
							_automation.Controller.ReleaseMouseButton();
						}
						else
						{
							// After every rock has been clicked, the counter has been moved on
							// once. For example, it goes from 3, which clickAndRelease leaves
							// after a full drag, to 4. The next free call then clicks the
							// right-side zone and restarts the rock index.
							if(_automation.State == 4)
							{
								_automation.Controller.ClickOnSprite(test_CurrentStage.RightSideClickZone);
								_currentRockClickedIndex = 0;
							}
							else
							{
								// Post-increment: the rock at the current index is clicked and the
								// index then points at the next rock.
								_automation.Controller.ClickOnSprite(test_CurrentStage.Rocks[_currentRockClickedIndex++]);
								if(_currentRockClickedIndex == test_CurrentStage.Rocks.Length)
									_automation.State++;
							}
							
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.ConfirmPlateState)]
		public void PlateState()
		{
			_automation.EmptyAutomationState(base.PlateState, StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.PraiseDragState)]
		public void CorrectDragState()
		{
			_automation.EmptyAutomationState(base.CorrectDragState, StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.IncorrectDragState)]
		public void FirstIncorrectState()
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
					base.FirstIncorrectState();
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
						case 2:
							// Resets the step counter so the drag at interactions 3 and 4 starts
							// with the click.
							_automation.State = 0;
						break;		
					case 3:
					    case 4:
						// GUI mode now drags the target icon and counts the run as passed. Other
						// modes drag the second distractor and expect the second-incorrect and
						// force-monster states.
						if (_automation.TestMode == TestModes.GUI)
						{
							clickAndRelease(test_CurrentStage.TargetIcon, test_CurrentStage.Plate);
							_passed = true;
						}
						else
						{
						    if(!_automation.Flow.ContainsKey($"{(int) ActivityStates.SecondIncorrectState}.0"))
						    {
						        _automation.Flow.Add($"{(int) ActivityStates.SecondIncorrectState}.0");
						        _automation.Flow.Add($"{(int) ActivityStates.ForceMonsterState}.0");
						    }
						    clickAndRelease(test_CurrentStage.DistractorIcon2, test_CurrentStage.Plate);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.SecondIncorrectState)]
		public void SecondIncorrectState()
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
					base.SecondIncorrectState();
				}
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						// Reaching the second incorrect state counts as a pass for the non-GUI
						// incorrect path.
						_passed = true;
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.ForceMonsterState)]
		public void ForceMoveMonsterState()
		{
			_automation.EmptyAutomationState(base.ForceMoveMonsterState , StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.MoveStageState)]
		public void MoveStageState()
		{
			_automation.EmptyAutomationState(base.MoveStageState , StateManager.State, StateManager.Interaction);
		}

		[State((int)ActivityStates.EndState)]
		public void EndState()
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
					base.EndState();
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
						if (!posted)
						{
							_passed = _automation.VerifyFlowAtEnd(_passed);
							posted = true;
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
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}

		[State((int)ActivityStates.RewardScreenState)]
		public void RewardScreenState()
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
				catch (Exception ex)
				{
					_automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction)
				{
					// Leaves the activity at interaction 43 of the reward screen.
					case 43:
							_automation.AutomationLetsGo(this);
						break;
				}
			}
			catch (Exception ex)
			{
				_automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
			}
		}
    
    /// <summary>
    /// Makes one drag step per call, counted in _automation.State: 0 presses on the item, 1 moves
    /// the mouse to the centre of the destination, and 2 releases. The counter then stays at 3,
    /// where the default case does nothing until a state resets it to 0. Example: a destination at
    /// ScreenX 100 with Width 50 gets an x of 125.
    /// </summary>
    public void clickAndRelease(Imagine.Interface.Sprites.ISprite clickMeItem, Imagine.Interface.Sprites.ISprite clickMeDest)
    {
        switch(_automation.State)
        {
            default:
            return;
            case 0:
                    _automation.Controller.ClickOnSprite(clickMeItem);
                    _automation.State++;
                break;
            case 1:
                    _automation.Controller.SetMousePosition(new QuaviTix.Point(clickMeDest.ScreenX + (clickMeDest.Width/2), clickMeDest.ScreenY + (clickMeDest.Height/2)));
                    _automation.State++;
                break;
            case 2:
                    _automation.State++;
                    _automation.Controller.ReleaseMouseButton();
                break;
        }
    }
	
	private void setFlow()
	{
	    _logger.Info($">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({DataSet}), Mode: ({_automation.TestMode.ToString()}) <<<<<<<<<<<<<<<<<<<<<<<<<<");
	    
	    // Every mode expects these states.
	    _automation.Flow.Add($"{(int)ActivityStates.CommercialState}.0");
	    _automation.Flow.Add($"{(int)ActivityStates.SetupState}.0");
	    _automation.Flow.Add($"{(int)ActivityStates.TapMonsterState}.0");
	    _automation.Flow.Add($"{(int)ActivityStates.DragItemState}.0");
	    _automation.Flow.Add($"{(int)ActivityStates.MoveStageState}.0");
	    _automation.Flow.Add($"{(int)ActivityStates.EndState}.0");
	    
	    // GUI mode also expects the correct-path states, which it reaches through
	    // FirstIncorrectState's target drag. Both mode adds the same keys from DragItemState
	    // instead.
	    if (_automation.TestMode == TestModes.GUI)
	    {
	        _automation.Flow.Add($"{(int)ActivityStates.MoveMonsterState}.0");
	        _automation.Flow.Add($"{(int)ActivityStates.JumpState}.0");
	        _automation.Flow.Add($"{(int)ActivityStates.RockState}.0");
	        _automation.Flow.Add($"{(int)ActivityStates.ConfirmPlateState}.0");
	        _automation.Flow.Add($"{(int)ActivityStates.PraiseDragState}.0");
	    }
	}
}
}
