/*
 * Runs the SilabasMusicales activity as an automated regression test by subclassing it. Each
 * state-1 call first runs the product's own logic, then checks the current interaction against
 * four flow entries registered in the constructor. Product exceptions and errors in the test
 * script are caught separately, and both mark the automation failed and end the test. Interaction
 * 1 stamps a start time that interaction 2 uses to judge video play time. Interaction 4 posts the
 * final result the first time it is reached and afterwards hands control back.
 */
using System;
using Imagine.Automation;
using QuaviTix;
using Imagine.Activities.SilabasMusicales;
using Imagine.Interface.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using UnityEngine;
using Imagine.Automation.Interface;

namespace Imagine.Activities.Test_SilabasMusicales
{
	[AutomationActivityTest]
    [AutomationMode(TestModes.Automation_REGRESSION, Language.Spanish)]
    [AutomationMode(TestModes.GUI_REGRESSION, Language.Spanish)]
    public class Test_SilabasMusicales : SilabasMusicales.SilabasMusicales
	{
		//Delcaring acceptable buffer range for automation.
        private const Double BUFFER = 15000;

		private readonly IAutomation _automation;
		private readonly ILogger _logger;
		private bool _passed = true;
		private bool _posted;
		private DateTime _startTime;
		/// <summary>
		/// Starts at -1 so that no switch case matches until an interaction has been recorded.
		/// </summary>
		private int _currentInteraction = -1;
		private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;

		public Test_SilabasMusicales(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector) : base(dependencies)
		{
	            _automation = auto;
	            _logger = dependencies.Logger;
	            _automation.SetupAutomation(this);
	            _dateTime = dateTime;
	            // Only a fallback, because interaction 1 resets this, so play time is measured
	            // from interaction 1.
	            _startTime = _dateTime.Now;
	            _automationDetector = automationDetector;

				_automation.Flow.Add("1.0");
				_automation.Flow.Add("1.1");
				_automation.Flow.Add("1.2");
				_automation.Flow.Add("1.3");

			_logger.Info("             @@@@@@@@@@@@@@@  Language = (" + Student.L1 + "), TestMode = (" + _automation.TestMode + ")  @@@@@@@@@@@@@@");
		}

        /// <summary>
		///     State: 1
		/// </summary>
		[State(1)]
		public void Activity_State()
		{
		    // When the automation asks to end, the activity is advanced and neither the product
		    // logic nor the checks run.
		    if(_automation.CheckToEndActivity())
		    {
		        LetsGo();
		        return;
		    }
           
            try
			{
		        // Captured before the base call, so the switch checks the interaction that was
		        // current on entry even if the base call moves it on.
		        _currentInteraction = StateManager.Interaction;
                // This inner try separates product failures from script errors; after a product
                // exception the checks below still run.
                try
                {
                    base.Activity_State();
                }
                catch (Exception e)
                {
                    _logger.Error("Test FAILED in State:Interaction " + StateManager.State + ":" + StateManager.Interaction + " due to Product exception : " + e.Message);
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
     		    switch (_currentInteraction)
				{
					case 0:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if(UtilBar.IsShowing == true)
					    {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
					        UtilBar.Disable();
					    }
						break;

					case 1:
						_startTime = _dateTime.Now;
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

					case 2:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);

					    double actPlayTime = (_dateTime.Now - _startTime).TotalMilliseconds;
					    double expPlayTime = test_video.Duration.TotalMilliseconds;

					    if(!_automationDetector.IsGUIMode)
                        {
                            // Outside GUI mode, the elapsed time must equal exactly 100 ms, so 99
                            // or 101 also fails.
                            double expectedWait = 100;
                            if (actPlayTime != expectedWait)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + actPlayTime + ") was either too Short or too long then expected play time of (" + expectedWait + ").");
                                _passed = false;
                            }
					    }
                        else if(actPlayTime < expPlayTime-BUFFER || actPlayTime > expPlayTime+BUFFER)
						{
							_logger.Error("**AUTOMATION TEST FAILED** - Video Play Time (" + actPlayTime + ") was either too Short or too long then expected play time of (" + expPlayTime + ").");
							_passed = false;
						}
						break;

					case 3:
						_automation.VerifyFlow(StateManager.State, _currentInteraction);
						break;

					case 4:
						if(!_posted)
						{
							// The accumulated result passes through the end-of-flow check, and its
							// return value is what gets posted.
							_passed = _automation.VerifyFlowAtEnd(_passed);
							_logger.Info("Final result posted");
							_posted = true;
							_automation.PostFinalResult(_passed);
						}
						else
						{
							// Later entries into interaction 4 find the result already posted and
							// only hand control to the automation.
							_automation.AutomationLetsGo(this);
						}
						break;
				}
			}
			catch (Exception e)
			{
			    _logger.Error("Script error in State: " + StateManager.State + " Interaction: " + StateManager.Interaction + " Automation State " + _automation.State + " : " + e.Message);
                _logger.Error(e.StackTrace);
			    _automation.Passed = false;
			    _automation.EndTest = true;
			}
		}

        /// <summary>
        /// Works in two phases: if button 0 is held, it is released and true is returned; otherwise
        /// the sprite is clicked and false is returned. A caller repeating the call gets true only
        /// on the release.
        /// </summary>
        private bool ClickSprite(ISprite pic)
		{
			if (_automation.Controller.IsMouseButtonPressed(0))
			{
				_automation.Controller.ReleaseMouseButton(0);
				return true;
			}
			_automation.Controller.ClickOnSprite(pic);

			return false;
		}
	}
}
