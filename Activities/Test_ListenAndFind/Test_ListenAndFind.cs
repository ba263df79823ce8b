/*
 * Runs the listen-and-find activity as an automated test that answers every question correctly,
 * incorrectly, or per question from stored answers. Each [State] method handles one state code
 * together with the current StateManager interaction. Most of them pass the matching base step to
 * EmptyAutomationState, while 200 simulates mouse drags and 600 posts the final result. A drag is
 * spread over successive calls: one call clicks a sprite, later calls move the pointer, and a
 * final call releases it. FlowState, run from the constructor, lists the state codes the run is
 * expected to visit, and state 600 checks the run against that list.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities;
using Imagine.Activities.ListenAndFind;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_ListenAndFind
{
    [AutomationMode(TestModes.Correct)]
    [AutomationMode(TestModes.Incorrect)]
    [AutomationActivityTest()]
	public class Test_ListenAndFind : ListenAndFind.ListenAndFind
    {
		private IAutomation					_automation;
		private readonly ILogger 			_logger;

		private Dictionary<string, object> 	listScriptString;

		/// <summary>
		/// Reads and writes EndTest on the automation object, so it holds no value of its own.
		/// </summary>
		private bool							_letsGo
		{
			get { return _automation.EndTest;}
			set { _automation.EndTest = value;}
		}

		/// <summary>
		/// Starts at -1 so no interaction matches until a state method copies
		/// StateManager.Interaction into it.
		/// </summary>
		private int							_currentInteraction = -1;
		private bool 						_passed = true;
		private Point						_walkingPoint;

		/// <summary>
		/// Guards state 600 so VerifyFlowAtEnd and PostFinalResult happen once and every later call
		/// goes to AutomationLetsGo instead.
		/// </summary>
		private bool						posted = false;

		/// <summary>
		/// Index of the next item sprite to click and drop at once in the incorrect path; once it
		/// reaches the sprite count, the wrong-location drags begin.
		/// </summary>
		private int							itemToSelect = 0;
		/// <summary>
		/// -1 means no target has been chosen yet for the current wrong-answer drag sequence.
		/// </summary>
		private int							nextDropLocation = -1;
		/// <summary>
		/// Cursor for GetNextIncorrectDropLocation; -1 makes the next search start at location 0.
		/// </summary>
		private int							previouslySelectedDropLocation = -1;


        public Test_ListenAndFind(ActivityDependencies dependencies, Imagine.Automation.IAutomation auto, IDragAndDropFactory dragAndDropFactory) : base(dependencies, dragAndDropFactory)
        {
			_automation = auto;
			_logger		= dependencies.Logger;
			// FlowState reads TestMode, so the mode the automation holds at this point decides
			// which state codes are registered.
			_automation.SetupAutomation(this);
			_automation.State = 0;
			FlowState();
        }

		[State(100)]
		public void State1()
		{
			_automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);		
		}

		[State(200)]
		public void State2()
		{
			// When the automation reports the end of the activity, this hands control to LetsGo
			// and skips input simulation.
			if (_automation.CheckToEndActivity())
			{
				LetsGo();
				return;
			}
			try 
			{	
				_currentInteraction = StateManager.Interaction;
				// PlayQuestion failures are logged as activity errors in their own catch, so the
				// switch below still runs and drives input.
				try
				{
					PlayQuestion();
				} catch (Exception e) {_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

					// Each mode clicks a sprite on one call while no click is in progress; later
					// calls move the held pointer and release it when WalkToPoint returns true.
					case 4:
						if (_automation.TestMode == TestModes.Correct)
						{
							if (_automation.Controller.IsProcessingClick == false)
							{							
								// The drag starts from the sprite's location, and WalkToPoint
								// updates this copy by ref on each call.
								_walkingPoint = test_ItemSprites[test_CurrentQuestionIndex].Location;
    	           				 	_automation.Controller.ClickOnSprite(test_ItemSprites[test_CurrentQuestionIndex]); 		             
							}
							else
							{            
		                		bool arrived = _automation.Controller.WalkToPoint(ref _walkingPoint, test_DropLocations[test_CurrentQuestionIndex],2); 		             
		           				if (arrived)
		           				{
            	          			_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
								}
							}
	           			}
	           			else if (_automation.TestMode == TestModes.Incorrect)
            			{
			           		// First picks up every item in turn with a click and an immediate
			           		// release, from itemToSelect up to the last sprite.
			           		if (itemToSelect < test_ItemSprites.Count)
   							{
   								if (_automation.Controller.IsProcessingClick == false)
								{							                 		
                        			_automation.Controller.ClickOnSprite(test_ItemSprites[itemToSelect]); 		             
								}
								else
								{            
               						_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
               						itemToSelect ++;
								}
							}
							else
							{
								// Only after all items have been clicked does the current
								// question's item get dragged, first to each wrong drop location
								// and then to the right one.
								if (nextDropLocation == -1)
								{
									nextDropLocation = GetNextIncorrectDropLocation();
								}
								
								if (_automation.Controller.IsProcessingClick == false)
								{							                  
									_walkingPoint = test_ItemSprites[test_CurrentQuestionIndex].Location;
	                				_automation.Controller.ClickOnSprite(test_ItemSprites[test_CurrentQuestionIndex]); 		             
								}
								else
								{
		                			bool arrived = _automation.Controller.WalkToPoint(ref _walkingPoint, test_DropLocations[nextDropLocation],2);
		           					if (arrived)
		           					{
		           						// Reaching the correct index means
		           						// GetNextIncorrectDropLocation has run through every wrong
		           						// location, so the sequence resets. Items before the next
		           						// question index are then skipped.
		           						if (nextDropLocation == test_CurrentQuestionIndex)
		           						{
		           							nextDropLocation = -1;
		           							itemToSelect = test_CurrentQuestionIndex + 1;
		           						}
		           						else
		           						{
		           							nextDropLocation = GetNextIncorrectDropLocation();
		           						}
		           						
            	          				_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
									}
								}
							}
						}
						// Combo mode checks GetAnswer for key "a" plus the question index, for
						// example "a2" for question 2, and runs the correct or incorrect drag
						// sequence from that.
						if (_automation.TestMode == TestModes.CorrectIncorrectCombo)
						{
							if (_automation.GetAnswer("a" + test_CurrentQuestionIndex.ToString()) == true)
							{
								if (_automation.Controller.IsProcessingClick == false)
								{							                 		
									_walkingPoint = test_ItemSprites[test_CurrentQuestionIndex].Location;
	                				_automation.Controller.ClickOnSprite(test_ItemSprites[test_CurrentQuestionIndex]); 		             
								}
								else
								{            
	                				bool arrived = _automation.Controller.WalkToPoint(ref _walkingPoint, test_DropLocations[test_CurrentQuestionIndex],2); 		             
	           						if (arrived)
	           						{
	           							// Resets the wrong-answer cursor fields so a later
	           							// incorrect question in combo mode starts fresh.
	           							nextDropLocation = -1;
	           							itemToSelect = test_CurrentQuestionIndex + 1;
	            	          			_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
									}
								}
							}
							else
							{							
			           			if (itemToSelect < test_ItemSprites.Count)
   								{
   									if (_automation.Controller.IsProcessingClick == false)
									{							                 		
		                        		_automation.Controller.ClickOnSprite(test_ItemSprites[itemToSelect]); 		             
									}
									else
									{            
               							_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
               							itemToSelect ++;
									}
								}
								else
								{
									if (nextDropLocation == -1)
									{
										nextDropLocation = GetNextIncorrectDropLocation();
									}
								
									if (_automation.Controller.IsProcessingClick == false)
									{							                 		  
										_walkingPoint = test_ItemSprites[test_CurrentQuestionIndex].Location;
		               					_automation.Controller.ClickOnSprite(test_ItemSprites[test_CurrentQuestionIndex]); 		             
									}
									else
									{
        		        				bool arrived = _automation.Controller.WalkToPoint(ref _walkingPoint, test_DropLocations[nextDropLocation],2);
		           						if (arrived)
		           						{
		           							if (nextDropLocation == test_CurrentQuestionIndex)
		           							{
		           								nextDropLocation = -1;
		           								itemToSelect = test_CurrentQuestionIndex + 1;
		           							}
		           							else
		           							{
		           								nextDropLocation = GetNextIncorrectDropLocation();
		           							}
		           						
            		      					_automation.Controller.ReleaseMouseButton(); 			// release the mouseclick 
										}
									}
								}
							}
						}
	           			break;
				}
			}
			catch (Exception e) {_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);}
		}

		[State(300)]
		public void State3()
		{
			_automation.EmptyAutomationState(CorrectAnswer, StateManager.State, StateManager.Interaction);	
		}

		[State(400)]
		public void State4()
		{
			_automation.EmptyAutomationState(IncorrectAnswer, StateManager.State, StateManager.Interaction);	
		}

		[State(500)]
		public void State5()
		{
			_automation.EmptyAutomationState(IncorrectItemPickedUp, StateManager.State, StateManager.Interaction);	
		}

		/// <summary>
		/// Finishes the run. Interaction 0 checks the flow, and interaction 2 posts the result once
		/// and then repeatedly calls AutomationLetsGo.
		/// </summary>
		[State(600)]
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
					ActivityComplete();
				} catch (Exception e) {_automation.LogActivityError(e, StateManager.State, StateManager.Interaction);}
				switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
					case 2:
						if (posted == false)
						{
							// _passed is still its initial true here, so the outcome comes from
							// VerifyFlowAtEnd.
							_passed = _automation.VerifyFlowAtEnd(_passed);
							posted = true;
							_logger.Info("Final result: " + _passed + " Dataset: " + DataSet,false);
							_automation.PostFinalResult(_passed);
						}
						else
						{
							_automation.AutomationLetsGo(this);
						}
						break;					
				}
			}
			catch (Exception e) {_automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);}
		}


		[State(700)]
		public void State7()
		{
			_automation.EmptyAutomationState(HilightCorrectItem, StateManager.State, StateManager.Interaction);	
		}

		[State(800)]
		public void State8()
		{
			_automation.EmptyAutomationState(HilightCorrectLocation, StateManager.State, StateManager.Interaction);	
		}


		/// <summary>
		/// Each entry is a state code joined with interaction 0, for example 100 + ".0" gives
		/// "100.0". The intro, input and complete states are always listed, and the other states
		/// depend on TestMode.
		/// </summary>
		public void FlowState()
		{
			_automation.Flow.Add(100 + ".0");		// intro
			_automation.Flow.Add(200 + ".0");		// waiting input
			_automation.Flow.Add(600 + ".0");       // activity complete
			
			if (_automation.TestMode == TestModes.Correct)
			{
				_automation.Flow.Add(300 + ".0");		// correct
			}
			// Incorrect and combo runs register the same five extra states, because both can reach
			// the wrong-answer, wrong-item and highlight steps.
			if (_automation.TestMode == TestModes.Incorrect)
			{
				_automation.Flow.Add(300 + ".0");		// correct
				_automation.Flow.Add(400 + ".0");       // incorrect
				_automation.Flow.Add(500 + ".0");		// incorrect item dragged
				_automation.Flow.Add(700 + ".0");       // hightlight correct item
				_automation.Flow.Add(800 + ".0");       // highlight correct drop location
			}			
			if (_automation.TestMode == TestModes.CorrectIncorrectCombo)
			{
				_automation.Flow.Add(300 + ".0");		// correct
				_automation.Flow.Add(400 + ".0");       // incorrect
				_automation.Flow.Add(500 + ".0");		// incorrect item dragged
				_automation.Flow.Add(700 + ".0");       // hightlight correct item
				_automation.Flow.Add(800 + ".0");       // highlight correct drop location
			}
		}

		/// <summary>
		/// Steps through the drop locations in order, skipping the correct one, and returns the
		/// correct index once past the end. With 3 locations and question 1, successive calls
		/// return 0, 2 and then 1, and the cursor resets to -1.
		/// </summary>
		private int GetNextIncorrectDropLocation()
		{
			int nextLoc = previouslySelectedDropLocation +1;
				// The correct index is skipped only here, once per call, right after the
				// increment.
				if (nextLoc == test_CurrentQuestionIndex)
				{
					nextLoc = nextLoc +1;
				}
			// Running past the end resets the cursor, so the next question's wrong drags start
			// again from location 0.
			if (nextLoc >= test_DropLocations.Count)
			{
				nextLoc = test_CurrentQuestionIndex;	
				previouslySelectedDropLocation = -1;
				return nextLoc;
			}
			previouslySelectedDropLocation = nextLoc;
			return nextLoc;
		}
  
	}
}
