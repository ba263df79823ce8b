/*
 * Scripts mouse input for the SoundCheck activity so an automated run plays its sounds and posts
 * pass or fail. States 1 and 3 run their base state through EmptyAutomationState. States 2 and 4
 * run the base state, then act on the interaction they entered with, calling VerifyFlow at
 * interaction 0 against the keys SetFlow adds for states 1 to 4. State 2 alternates press and
 * release on the current sound's button at interaction 5. State 4 posts the result at interaction
 * 3 and hands back control at 4.
 */
using Imagine.Activities.SoundCheck;
using Imagine.Interface.Framework;
using Imagine.Automation;
using System;
using Imagine.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_SoundCheck
{
    [AutomationActivityTest]
    public class Test_SoundCheck : Imagine.Activities.SoundCheck.SoundCheck
    {
        private int _currentInteraction = -1;
        /// <summary>
        /// True here means a press from interaction 5 awaits release. It starts false, so the first
        /// visit presses.
        /// </summary>
        private bool _isDone;
        /// <summary>
        /// Keeps interaction 3 of state 4 from posting the result more than once.
        /// </summary>
        private bool posted;
        private bool _passed = true;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        public Test_SoundCheck(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            SetFlow();
        }

        [State(1)]
        new public void Intro()
        {

            _automation.EmptyAutomationState(() => base.Intro(), base.StateManager.State, base.StateManager.Interaction);
 
        }

        [State(2)]
        new public void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                base.LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State2();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    case 5:
                        // Each visit to interaction 5 makes one action: it releases when a press
                        // is pending, or else presses Buttons[CurrentSound]. Each sound therefore
                        // takes two visits.
                        if (_isDone)
                        {
                            base.LoggingManager.Debug("inside releasing button");
                            _automation.Controller.ReleaseMouseButton();
                            _isDone = false;

                        }
                        else
                        {
                            _automation.Controller.ClickOnSprite(Buttons[base.CurrentSound], true);
                            _isDone = true;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(3)]
        new public void State3()
        {
			_automation.EmptyAutomationState(() => base.State3(), base.StateManager.State, base.StateManager.Interaction);
		}

        [State(4)]
        new public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                base.LetsGo();
                return;
            }
            try
            {
                _currentInteraction = base.StateManager.Interaction;
                try
                {
                    base.State4();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + base.DataSet);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        break;
                    case 4:
                        // Interaction 4 hands control back through AutomationLetsGo, separate from
                        // the posting at interaction 3.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }


        }


        /// <summary>
        /// Adds keys "1.0" to "4.0", one per state, each false, onto whatever Flow already holds.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
        }
    }
}
