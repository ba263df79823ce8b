/*
 * Runs the alien rescue letter activity under automation, clicking aliens showing the correct
 * letter until a dataset-dependent count is reached and a wrong letter after that, then checks the
 * product's Tally against its own count. Each state handler first calls CheckLetsGo and returns if
 * a failure has set _automationLetsGo; a failure posts a false result and sets that flag. Correct
 * presses reach _automationTally through AlienOnPressed, which state 1 subscribes on every door's
 * alien, so counting depends on nextClickCorrect being set just before each click. State 3
 * compares the two counts and posts the final result once.
 */
using Imagine.Activities.FreeTheAliens;
using Imagine.Activities.RescatandoLetrasYMarcianos;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.Test_RescatandoLetrasYMarcianos
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.Product, Language.Spanish3D, true)]
    [AutomationMode(TestModes.Automation_Quick, false)]
    [AutomationMode(TestModes.Automation_Full, 1, true)]
    public class Test_RescatandoLetrasYMarcianos : RescatandoLetrasYMarcianos.RescatandoLetrasYMarcianos
    {
        /// <summary>
        /// Makes State3_End jump back to interaction 0 only on its first tick.
        /// </summary>
        bool _endPlayed;
        readonly IAutomation _automation;
        readonly ILogger _logger;
        bool _automationLetsGo;
        /// <summary>
        /// Presses the script meant as correct, compared with the product's Tally in state 3.
        /// </summary>
        int _automationTally;
        bool posted;
        /// <summary>
        /// Maps DataSet to the tally limit for correct clicks used in the game loop.
        /// </summary>
        Dictionary<int, int> _datasetCorrect = new Dictionary<int, int>();
        bool _passed = true;
        int _currentInteraction = -1;
        /// <summary>
        /// Set just before each scripted click so AlienOnPressed knows whether that press should
        /// count.
        /// </summary>
        bool nextClickCorrect;
        HashSet<string> _freedAliens = new HashSet<string>();

        public Test_RescatandoLetrasYMarcianos(ActivityDependencies dependencies, IAutomation automation)
            : base(dependencies)
        {
            _logger = dependencies.Logger;
            _automation = automation;
            _automation.SetupAutomation(this);
            _automation.Controller.EnableAutomation();
            // Fills limits for datasets 0 to 56; 0 to 33 map to themselves and 34 upward start
            // again from 0, so dataset 40 maps to 6. A DataSet outside 0 to 56 has no key, and the
            // lookup in state 2 throws, which ends the run as a script error.
            for (int i = 0; i < 57; ++i)
            {
                if (i < 34)
                {
                    _datasetCorrect.Add(i, i);
                }
                else
                {
                    _datasetCorrect.Add(i, i - 34);
                }
            }
            // Expected flow entries for states 1, 2 and 3 at interaction 0, each starting false.
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        }

        [State(1)]
        public new void State1_Introduction()
        {
            CheckLetsGo();
            if (_automationLetsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State1_Introduction();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error("StackTrace: " + ex1.StackTrace);
                    _automation.PostFinalResult(false);
                    // Setting the flag makes every later tick go through CheckLetsGo to LetsGo and
                    // return early.
                    _automationLetsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        break;
                    case 5:
                        // At interaction 5 AlienOnPressed is subscribed on every door's alien;
                        // presses are counted only from then on.
                        Doors.ForEach(d => d.Alien.Pressed += AlienOnPressed);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex2)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                    StateManager.State, StateManager.Interaction, ex2.Message, _automation.State));
                _logger.Error(ex2.StackTrace);
                _automation.PostFinalResult(false);
                _automationLetsGo = true;
            }
        }


        private void AlienOnPressed(object sender, Interface.Manager.PressEventArgs pressEventArgs)
        {
            // A press counts only when the script meant to click the correct letter; the pressed
            // sprite's media name is also kept in _freedAliens.
            if (nextClickCorrect)
            {
                _automationTally++;
                _freedAliens.Add(((ISprite)sender).MediaName);
            }
        }


        [State(2)]
        public new void State2_GameLoop()
        {
            CheckLetsGo();
            if (_automationLetsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State2_GameLoop();
                }
                catch (Exception ex1)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                    _logger.Error("StackTrace: " + ex1.StackTrace);
                    _automation.PostFinalResult(false);
                    _automationLetsGo = true;
                }

                int index;
                string letter;
                // Unlike the other states, flow is recorded on every tick here, with whatever
                // interaction was current.
                _automation.VerifyFlow(StateManager.State, _currentInteraction);
                // If a click is still held from the last tick, this tick only releases it, so each
                // scripted click spans two ticks.
                if (!_automation.Controller.IsMouseButtonPressed(0))
                {
                    
                    if(_automation.Verbose)
                        _logger.Debug("Searching for : " + base.CorrectLetter);
                    foreach (DoorWithAlien door in base.Doors)
                    {
                        if (door.Alien.IsClickable)
                        {
                            index = door.Index;
                            letter = base.Doors[index].GetText();
                            // While _automationTally is at or below the limit, only a clickable
                            // door showing CorrectLetter is clicked; past it, only a door with
                            // another letter. Example: DataSet 3 allows counted correct clicks at
                            // tallies 0 to 3, so after the fourth counted press the script clicks
                            // wrong letters. If no clickable door fits, nothing is clicked this
                            // tick.
                            if (_automationTally <= _datasetCorrect[DataSet])
                            {
                                if (letter == base.CorrectLetter)
                                {
                                    _logger.Info("Click on correct alien, door: " + door.Index);

                                    nextClickCorrect = true;
                                    _automation.Controller.ClickOnSprite(door.Alien, true);
                                    break;
                                }
                            }
                            else if (letter != base.CorrectLetter)
                            {
                                _logger.Info("Click on WRONG alien");
                                nextClickCorrect = false;
                                _automation.Controller.ClickOnSprite(door.Alien, true);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton(0);
                }
            }
            catch (Exception ex2)
            {
                _logger.Error("Script Error in State 2: " + ex2.Message);
                _logger.Error("StackTrace: " + ex2.StackTrace);
                _automation.PostFinalResult(false);
                _automationLetsGo = true;
            }
        }




        [State(3)]
        public new void State3_End()
        {
            CheckLetsGo();
            if (_automationLetsGo)
            {
                return;
            }

            _currentInteraction = StateManager.Interaction;

            try
            {
                // On the first entry the state is sent back to interaction 0 before the base
                // handler runs; _currentInteraction was captured earlier, so the switch below uses
                // the value from before the jump.
                if (!_endPlayed)
                {
                    StateManager.GoToInteraction(0);
                    _endPlayed = true;
                }
                base.State3_End();
            }
            catch (Exception ex1)
            {
                _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex1.Message));
                _logger.Error("StackTrace: " + ex1.StackTrace);
                _automation.PostFinalResult(false);
                _automationLetsGo = true;
            }

            switch (_currentInteraction)
            {
                case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;
                case 9:
                    if (!posted)
                    {
                        posted = true;
                        // The two counts must differ by less than 5 either way: with Tally 20,
                        // script counts 16 to 24 pass, while 15 or 25 fail.
                        if (_automationTally > (Tally - 5) && (_automationTally) < (Tally + 5))
                        {
                            _logger.Info(string.Format("PASS - Number of aliens saved {0} is within a (5 count threshhold) to the number clicked {1}", Tally, _automationTally));
                        }
                        else
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - Number of aliens saved {0} not equal to the number clicked {1}", Tally, _automationTally));
                        }
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        _automation.PostFinalResult(_passed);
                    }
                    else
                    {
                        // Later ticks at interaction 9 hand off through AutomationLetsGo instead
                        // of posting again.
                        _automation.AutomationLetsGo(this);
                    }
                    break;

                default:
                    break;
            }

        }
        /// <summary>
        /// Called at the top of every state: once a failure has set _automationLetsGo, each tick
        /// hands control to base.LetsGo and the caller returns.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_automationLetsGo)
            {
                base.LetsGo();
            }
        }
    }
}
