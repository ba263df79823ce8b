/*
 * Drives the BuildAMonster activity as an automated test. Each State method hides the base handler
 * with `new` and works in the same order. It first lets the automation end the activity, then runs
 * the base state inside its own try so activity exceptions are logged apart from automation
 * errors. Last, it acts on the interaction it started in. Inside an interaction, _automation.State
 * counts steps over repeated calls: 0 clicks a sprite and advances, and 1 releases the mouse.
 * _questionNumber, advanced only by the State5 drag, picks the right or wrong letter, _passed
 * collects every failed check, and State8 posts the result.
 */
using System;
using Imagine.Activities.BuildAMonster;
using Imagine.Automation;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.Test_BuildAMonster
{
	/// <summary>
	/// Marked for the automation runner; it replaces states 1 to 5 and 8 of the activity it extends
	/// and leaves the rest to the base class.
	/// </summary>
	[AutomationActivityTest]
    public class Test_BuildAMonster : BuildAMonster.BuildAMonster
	{
        readonly IAutomation _automation;
        private readonly ILogger _logger;       
        /// <summary>
        /// Passed to WalkToPoint as the drag speed for the State5 body part drag.
        /// </summary>
        private const float Speed = 8;
        /// <summary>
        /// Starts at -1 until the first state call stores StateManager.Interaction here.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts at 1 and is raised only after a body part drop in State5. Questions 1 and 4 get
        /// the right letter in State2, question 2 gets it in State3, and every other question gets
        /// a distractor in both.
        /// </summary>
        private int _questionNumber = 1;
	    /// <summary>
	    /// Set to the clicked part's Location and passed by ref to WalkToPoint as the walking
	    /// origin.
	    /// </summary>
	    private Point _startingIconPoint;
	    private Point _dropPoint = new Point(0, 0);
	    /// <summary>
	    /// Starts true and is only ever set to false by a failed check; State8 hands it to
	    /// VerifyFlowAtEnd and PostFinalResult.
	    /// </summary>
	    private bool _passed = true;
	    /// <summary>
	    /// The two wrong letter holders. State2 picks them and picks again if either has been
	    /// disposed; State2 clicks the first and State3 clicks the second.
	    /// </summary>
	    private IText _distractor1;
	    private IText _distractor2;
        private bool _distractorSet;


        public Test_BuildAMonster(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);

            // Adds keys "1.0" to "5.0" and "8.0", one for each replaced state at interaction 0,
            // which is where each handler calls VerifyFlow.
            _automation.Flow.Add(1 + ".0", false);
            _automation.Flow.Add(2 + ".0", false);
            _automation.Flow.Add(3 + ".0", false);
            _automation.Flow.Add(4 + ".0", false);
            _automation.Flow.Add(5 + ".0", false);
            _automation.Flow.Add(8 + ".0", false);
        }

        [State(1)]
		public new void State1()
		{
            // When the automation says the activity should end, LetsGo runs and the base state is
            // skipped for this call.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
			{
			    // Read before the base call, so the switch acts on the interaction this call began
			    // in even if the base handler moves StateManager on.
			    _currentInteraction = StateManager.Interaction;

                // An exception in the activity's own handler is logged as an activity error, and
                // the automation step below still runs.
                try
			    {
			        base.State1();
			    }
			    catch (Exception e)
			    {
			        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
			    }
						
				switch (_currentInteraction)
				{
					case 0:
				        _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;
						
					case 6:
						switch (_automation.State)
						{
							case 0:
							    // An even DataSet picks Monster and an odd one picks Robot;
							    // DataSet 7 gives Robot.
							    var icon = (DataSet%2 == 0) ? Monster : Robot;
								_automation.Controller.ClickOnSprite(icon);

							    // The next call takes step 1, which releases the mouse. Step 1
							    // does not advance, so the release repeats on each call until the
							    // interaction changes.
							    _automation.State++;	
								break;

							case 1:
								_automation.Controller.ReleaseMouseButton();

							    break;
						}
		
						break;
				}
			}
			catch (Exception e)
			{
			    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
			}
		}

	    [Imagine.Interface.Attributes.State(2)]
		public new void State2()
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
                    base.State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

                    case 4:
                        // Resets the step counter so that interaction 5 starts with a click.
                        _automation.State = 0; 
						break;

                    case 5:
                        // The && and || short-circuit, so a null _distractor1 is never read while
                        // _distractorSet is false.
                        if (!_distractorSet || _distractor1.IsDisposed || _distractor2.IsDisposed)
                        {
                            // _distractor1 takes the first holder that is not the correct letter
                            // and is not _distractor2. _distractor2 is overwritten by each later
                            // wrong holder other than _distractor1, so it ends as the last one.
                            // With holders A B C D and correct B: A goes to _distractor1, C then D
                            // go to _distractor2, and the result is A and D.
                            for (var i = 0; i < LetterHolders.Length; i++)
                            {
                                var text = LetterHolders[i];
                                if (_distractor1 == null || _distractor1.IsDisposed)
                                {
                                    if (text.GetText() != CorrectLetter && text != _distractor2)
                                    {
                                        _distractor1 = text;
                                    }
                                }
                                if (text.GetText() != CorrectLetter && text != _distractor1)
                                {
                                    _distractor2 = text;
                                }
                            }

                            _distractorSet = true;
                        }

                        // The click only happens on the loop pass that finds the holder showing
                        // CorrectLetter. On questions other than 1 and 4 that pass clicks
                        // _distractor1 instead of the correct holder.
                        for (var i = 0; i < LetterHolders.Length; i++)
                        {
                            var text = LetterHolders[i];
                            if (text.GetText() == CorrectLetter)
                            {
                                if (_questionNumber == 1 || _questionNumber == 4)
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                        _automation.Controller.ClickOnSprite(text);
                                        _automation.State += 1;
                                        break;

                                        case 1:
                                        _automation.Controller.ReleaseMouseButton();
                                        break;
                                    }
                                }
                                else
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                        _automation.Controller.ClickOnSprite(_distractor1);
                                        _automation.State += 1;
                                        break;

                                        case 1:
                                        _automation.Controller.ReleaseMouseButton();
                                        break;
                                    }
                                }
                            }
                        }
                		
                		break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
		}

	    [State(3)]
		public new void State3()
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
                    base.State3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                
                switch(_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
		                break;

                    case 2:
                        // Waits on Delay(4000, true) through StateManager and then resets the step
                        // counter for interaction 3.
                        StateManager.WaitFor(Delay(4000, true));
                        _automation.State = 0;                 
                        break;

                    case 3:
                        // _distractor1 was the wrong answer given in State2, so it is expected to
                        // be grayed by now.
                        if (!_distractor1.IsGrayed)
                        {
                            _logger.Error("Distractor letter " + _distractor1.GetText() + " is not grayed out");
                            _passed = false;
                        }

					    for (var i = 0; i < LetterHolders.Length; i++)
						{
							var text = LetterHolders[i];
							if (text.GetText() == CorrectLetter)
							{
                                // Question 2 now gets the correct letter. Any other question that
                                // reached this point gets the second wrong answer, _distractor2.
                                if (_questionNumber == 2)
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                        _automation.Controller.ClickOnSprite(text);
                                        _automation.State += 1;
                                        break;

                                        case 1:
                                        _automation.Controller.ReleaseMouseButton();
                                        break;
                                    }
								}
								else
								{
                                    switch (_automation.State)
                                    {
                                        case 0:
                                        _automation.Controller.ClickOnSprite(_distractor2);
                                        _automation.State += 1;
                                        break;

                                        case 1:
                                        _automation.Controller.ReleaseMouseButton();
                                        break;
                                    }
								}
							}
						}
						
						break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
		}

	    [State(4)]
		public new void State4()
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
                    base.State4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

                    case 5:
                        // Resets the step counter for interaction 6.
                        _automation.State = 0; 
						break;
						
					case 6:
						// After wrong answers, every wrong letter must be grayed and the correct
						// one must not be. Each mismatch is logged and fails the run, but the
						// click below still happens.
						for (var i = 0; i < LetterHolders.Length; i++)
						{
							var text = LetterHolders[i];
							if (text.GetText() != CorrectLetter)
							{
							    if (!text.IsGrayed)
							    {
							        _logger.Error("Distractor letter " + text.GetText() + " is not grayed out");
							        _passed = false;
							    }
							}
                            else
						    {
                                if (text.IsGrayed)
                                {
                                    _logger.Error("Target letter " + text.GetText() + " is grayed out");
                                    _passed = false;
                                }
						    }
						}

						// Clicks the holder showing CorrectLetter, so the question always ends
						// with the right answer here.
						for (var i = 0; i < LetterHolders.Length; i++)
						{
							var text = LetterHolders[i];
							if (text.GetText() == CorrectLetter)
							{
                                switch (_automation.State)
                                {
                                    case 0:
                                    _automation.Controller.ClickOnSprite(text);
                                    _automation.State += 1;
                                    break;

                                    case 1:
                                    _automation.Controller.ReleaseMouseButton();
                                    break;
                                }
							}
						}
						
						break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
		}

	    [State(5)]
		public new void State5()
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
                    base.State5();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
		                break;

                    case 2:
                        // Waits on Delay(6000, true) through StateManager and then resets the step
                        // counter for the drag in interaction 3.
                        StateManager.WaitFor(Delay(6000, true));
                        _automation.State = 0; 
                	    break;

					case 3:
						// The last digit of DataSet picks one of five part holders in pairs: 1 or
						// 2 gives 0, 3 or 4 gives 1, 5 or 6 gives 2, 7 or 8 gives 3, and 0 or 9
						// gives 4. DataSet 27 gives digit 7 and index 3. A negative DataSet gives
						// a negative remainder that matches no case, so index stays 0.
						var dataset = DataSet % 10;

						var index = 0;
						
						switch (dataset)
						{
							case 1:
							case 2:
								index = 0;
								break;
							case 3:
							case 4:
								index = 1;
								break;
							case 5:
							case 6:
								index = 2;
								break;
							case 7:
							case 8:
								index = 3;
								break;
							case 0:
							case 9:
								index = 4;
								break;
						}

                        switch (_automation.State)
						{
							case 0:
							_automation.Controller.ClickOnSprite(PartHolders[index]);

							// The drag starts from the part's location at the moment of the click.
							_startingIconPoint = PartHolders[index].Location;

								_automation.State += 1;								
								break;

							case 1:
							// This check runs on every call of step 1 while the drag is under way,
							// so a hidden hotspot is logged on each of those calls.
							if (!PartHolderHotSpots[index].Visible)
							{
							    _logger.Error("Hotspot not visible after clicking body part");
							    _passed = false;
							}

						// The drop target is the hotspot's centre, found with integer division: X
						// 100 and Width 51 give 125.
						_dropPoint.X = PartHolderHotSpots[index].X + (PartHolderHotSpots[index].Width/2);
						_dropPoint.Y = PartHolderHotSpots[index].Y + (PartHolderHotSpots[index].Height/2);

                            // When WalkToPoint returns true, the button is released and
                            // _questionNumber advances, so the next letter question follows the
                            // next rule. The step counter is not advanced here.
                            if (_automation.Controller.WalkToPoint(ref _startingIconPoint, _dropPoint, Speed, true))	
						    {
							    _automation.Controller.ReleaseMouseButton();

                                _questionNumber++;								
                            }
								break;

						}
						
						break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
		}

	    [State(8)]
		public new void State8()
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
                    base.State8();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        // Resets the step counter for the ending sequence in interaction 3.
                        _automation.State = 0;
                        break;

                    case 3:
                        // Step 0 only advances, so the result is posted on the call after, and
                        // step 2 calls AutomationLetsGo on each later call.
                        switch (_automation.State)
                        {
                            case 0:
                        _automation.State += 1;
                                break;

                            case 1:
                                _logger.Info("Automation LetsGo");
                                // VerifyFlowAtEnd takes the running result and its return value
                                // replaces it, which is the value PostFinalResult reports.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _automation.PostFinalResult(_passed);
                        _automation.State += 1;
                                break;

                            case 2:
                                _automation.AutomationLetsGo(this);
                                break;
                        }
						
						break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
		}
	}
}
