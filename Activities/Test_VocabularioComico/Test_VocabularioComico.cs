/*
 * Runs the VocabularioComico activity under test automation by hiding its six numbered state
 * handlers. Each wrapper calls the matching base step (FirstPanel, VocabPanels, Surprise,
 * LastPanel, Review, Goodbye) and then scripts input by interaction number. The constructor fills
 * the automation Flow with "1.0" to "6.0", and each wrapper calls VerifyFlow at interaction 0.
 * Each wrapper first checks CheckToEndActivity and hands off to LetsGo if set. Otherwise it runs
 * the base step in an inner try so a product exception is logged apart from a scripting error;
 * both kinds clear Passed and set EndTest. Arrow and panel clicks go through ClickSprite, and
 * State6 posts the final result once before handing off to AutomationLetsGo.
 */
using System;
using Imagine.Activities.VocabularioComico;
using Imagine.Automation;
using Imagine.Interface.Static;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;
using Imagine.Interface.Data;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Activities;

namespace Imagine.Activities.Test_VocabularioComico
{
    // This is the automation version of the VocabularioComico activity
    [AutomationMode(TestModes.RunPanel, 1, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.RunAll, QuaviTix.Language.Español, true)]
    public class Test_VocabularioComico : VocabularioComico.VocabularioComico
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes State6 post the final result only on its first visit at interaction 4.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Interaction captured on entry to each handler, before the base step runs; each switch
        /// keys on this value.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is combined with VerifyFlowAtEnd in State6 to give the posted result.
        /// Failures caught in the handlers set _automation.Passed instead.
        /// </summary>
        private bool _passed = true;

        public Test_VocabularioComico(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            _automation.SetupAutomation(this);

            // Expected flow entries in state.interaction form, one for each StateAttribute number
            // 1–6 at interaction 0, matching the VerifyFlow call in each handler's case 0.
            _automation.Flow.Add(string.Format("{0}.0", 1));
            _automation.Flow.Add(string.Format("{0}.0", 2));
            _automation.Flow.Add(string.Format("{0}.0", 3));
            _automation.Flow.Add(string.Format("{0}.0", 4));
            _automation.Flow.Add(string.Format("{0}.0", 5));
            _automation.Flow.Add(string.Format("{0}.0", 6));

            // Logs the student's L1 language and the automation test mode once at construction, so
            // each run's log shows which configuration it used.
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        }

        #region States
        [StateAttribute(1)]
        new public void State1()
        {
            // When the automation reports the run should end, control passes to LetsGo and both
            // the base step and the scripted input are skipped; every handler below opens with
            // this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner catch reports exceptions from the product's own panel code as product
                // failures and lets the switch below still run. Errors in the switch reach the
                // outer catch instead.
                try 
                { 
                    base.FirstPanel(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        
                        // hide utilbar automatically, otherwise pic has to be in video aspect ratio, but utilbar goes to side, smaller size
                        ((INavBar)UtilBar).LegacyHide(true);
                        break;

                    // Interaction 7 of the first panel clicks the arrow. ClickSprite presses on
                    // one call and releases on the next, so the click completes only on a second
                    // call.
                    case 7:
                        ClickSprite(test_arrow);
                        break;
                }
            }
            catch (Exception e)
            {
                // Script errors end up here. The format puts the automation State ({3}) before the
                // exception message ({2}) in the logged text.
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }

        }
        [StateAttribute(2)]
        new public void State2()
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
                    base.VocabPanels(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // ClickSprite returns true only on the releasing call, so the panel line
                        // is logged once per completed click. It prints test_panelNum minus one;
                        // for example, a test_panelNum of 3 logs panel 2.
                        if (ClickSprite(test_clickHighlightRectangle))
                        {
                            _logger.Info("             ##############  Selected Panel# (" + (test_panelNum-1) + ")  ##################");                            
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }
        }
        [StateAttribute(3)]
        new public void State3()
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
                    base.Surprise(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // The Surprise step uses interaction 5 for its arrow click.
                    case 5:
                        ClickSprite(test_arrow);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }
        }
        [StateAttribute(4)]
        new public void State4()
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
                    base.LastPanel(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }

                // LastPanel only has its flow verified; no input is scripted for it.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }

        }
        [StateAttribute(5)]
        new public void State5()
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
                    base.Review(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // The Review step clicks the arrow at interaction 6.
                    case 6:
                        ClickSprite(test_arrow);
                        break;

                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }

        }
        [StateAttribute(6)]
        new public void State6()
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
                    base.Goodbye(); 
                }
                catch (Exception e) 
                { 
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, e.Message));
                    _logger.Error(e.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true; // will stop from looping
                }
                
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // On the first visit at interaction 4, the result from VerifyFlowAtEnd is
                        // posted and _posted is set; every later visit calls AutomationLetsGo
                        // instead.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result posted");
                            _posted = true;
                            _automation.PostFinalResult(_passed);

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
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true; // will stop from looping
            }
        }

        #endregion

        /// <summary>
        /// Gets its result from the state of mouse button 0. If the button is pressed, the call
        /// releases it and returns true to report a finished click; otherwise it presses on pic and
        /// returns false, so callers see true only on the second of two calls.
        /// </summary>
        bool ClickSprite(ISprite pic) // true when complete
        {
            // this is the sequence to make a click happen in the test environment
            // first call, click mouse, second call, release mouse, click comes out of processing, third call can proceed 
            if (_automation.Controller.IsMouseButtonPressed(0))
            {
                _automation.Controller.ReleaseMouseButton();
                return true;
            }
            else
                _automation.Controller.ClickOnSprite(pic);
            return false;
        }
    }
}
