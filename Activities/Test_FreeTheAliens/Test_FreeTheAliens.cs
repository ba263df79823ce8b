/*
 * Drives the alien-freeing activity automatically by subclassing it and wrapping each state
 * handler so the base game runs first, then the test reacts to the interaction that was current on
 * entry. The constructor builds a dataset-to-limit table and registers the expected state flow.
 * State 1 hooks a press handler onto every alien; state 2 clicks matching aliens until the tally
 * passes the dataset's limit, then clicks non-matching ones; state 3 compares the counted presses
 * with the game's Tally and posts the result. Once any failure sets _automationLetsGo, each later
 * state call goes straight to LetsGo and skips all test logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.FreeTheAliens;
using Imagine.Automation;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using UnityEngine;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_FreeTheAliens
{
    [AutomationActivityTest]
    public class Test_FreeTheAliens : FreeTheAliens.FreeTheAliens
    {
        /// <summary>
        /// Automation is set up on this instance before the controller is enabled, and the logger
        /// comes from the same dependencies passed to the base.
        /// </summary>
        public Test_FreeTheAliens(ActivityDependencies dependencies, IAutomation automation) : base(dependencies)
        {
            _automation = automation;
            _automation.SetupAutomation(this, true);
            _automation.Controller.EnableAutomation();
            _logger = dependencies.Logger;

            // Fills keys 0 to 52: keys below 34 map to themselves, and the rest wrap back from
            // zero, so dataset 40 gives a limit of 6 and dataset 52 gives 18.
            for (int i = 0; i < 53; i++)
            {
                if (i < 34)
                    _datasetCorrect.Add(i, i);
                else
                    _datasetCorrect.Add(i, i - 34);
            }

            //verify the flow through the states and interactions
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            // Each key has the form "state.interaction", matching the VerifyFlow calls made at
            // interaction 0 of states 1, 2 and 3.
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
        }

        [State(1)]
        public void State1_Introduction()
        {
            CheckLetsGo();
            if (_automationLetsGo)
                return;

            try
            {
                // The interaction is captured before the base handler runs, so the switch below
                // acts on the interaction at entry even if the base moves to another one.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State1_Introduction();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message));
                    _logger.Error("StackTrace: " + e.StackTrace);

                    // A product exception posts a failing result but does not return, so the
                    // switch below still runs for this call.
                    _automation.PostFinalResult(false);

                    _automationLetsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        //verify transitions correct
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:
                        // The handlers are detached before being attached on every pass through
                        // interaction 5, so a repeat visit still counts each press once.
                        Doors.ForEach(d => ((ISprite) d.Alien).Pressed -= AlienOnPressed);
                        Doors.ForEach(d => ((ISprite) d.Alien).Pressed += AlienOnPressed);
                        break;
                }
            }
            catch(Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                _automationLetsGo = true;
            }
        }

        /// <summary>
        /// Counts a press only when the test itself just chose a correct alien, so wrong presses it
        /// makes on purpose never raise the tally.
        /// </summary>
        private void AlienOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            if (nextClickCorrect)
            {
                _automationTally++;
                _freedAliens.Add(((ISprite) sender).MediaName);
            }
        }

        [State(2)]
        public void State2_GameLoop()
        {
            //In State 2
            CheckLetsGo();
            if (_automationLetsGo)
                return;

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.State2_GameLoop();
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message));
                    _logger.Error("StackTrace: " + e.StackTrace);

                    _automation.PostFinalResult(false);

                    _automationLetsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        //verify transitions correct
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // When the button reads as held, this call only releases it, so searching
                        // and releasing happen on alternate calls.
                        if (!_automation.Controller.IsMouseButtonPressed(0))
                        {
                            if (_automation.Verbose) _logger.Debug(@"Searching for : " + CorrectLetter);
                            foreach (DoorWithAlien d in Doors)
                            {
                                if (((ISprite) d.Alien).IsClickable)
                                {
                                    var idx = d.Index;
                                    var txt = Doors[idx].GetText();

                                    //check each alien - if it's the correct letter, press, else ignore
                                    if (_automationTally <= _datasetCorrect[DataSet])
                                    {
                                        if (txt == CorrectLetter)
                                        {
                                            _logger.Info("Click on correct alien, door: " + d.Index);
                                            nextClickCorrect = true;
                                            _automation.Controller.ClickOnSprite(d.Alien);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Past the limit, the first clickable alien whose text
                                        // differs is pressed with nextClickCorrect false, so
                                        // AlienOnPressed leaves the tally unchanged.
                                        if (txt != CorrectLetter)
                                        {
                                            _logger.Info("Click on WRONG alien");
                                            nextClickCorrect = false;
                                            _automation.Controller.ClickOnSprite(d.Alien);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton(0);
                        }

                        break;

                    // Sends the game back to interaction 0 so the search-and-click cycle repeats.
                    case 1:
                        StateManager.GoToInteraction(0);
                        break;
                }

            }
            catch(Exception e)
            {
                _logger.Error("Script Error in State 2: " + e.Message);
                _logger.Error("StackTrace: " + e.StackTrace);
                _automation.PostFinalResult(false);
                _automationLetsGo = true;
                return;
            }
        }

        [State(3)]
        public void State3_End()
        {
            //In State 3
            CheckLetsGo();
            if (_automationLetsGo)
                return;

            _currentInteraction = StateManager.Interaction;

            try
            {
                // On the first call only, the end state is reset to interaction 0, so the flow
                // check below can record it.
                if (!_endPlayed)
                {
                    StateManager.GoToInteraction(0);
                    _endPlayed = true;
                }

                // Unlike states 1 and 2, a product exception here returns, so neither the flow
                // check nor the final tally comparison runs.
                base.State3_End();
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}",
                    StateManager.State,
                    StateManager.Interaction,
                    e.Message));
                _logger.Error("StackTrace: " + e.StackTrace);

                _automation.PostFinalResult(false);

                _automationLetsGo = true;
                return;
            }


            switch (_currentInteraction)
            {
                case 0:
                    //verify transitions correct
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;


                case 9:
                    // The result is posted once; every later call at interaction 9 hands control
                    // back through AutomationLetsGo instead.
                    if (!posted)
                    {
                        posted = true;
                        // Both bounds are strict, so the counts may differ by at most 4: with
                        // Tally 20, an automation tally of 16 to 24 passes, while 15 or 25 fails.
                        if (_automationTally > Tally - 5 && _automationTally < Tally + 5)
                        {
                            _logger.Info(string.Format("PASS - Number of aliens saved {0} is within a (5 count threshhold) to the number clicked {1}", Tally, _automationTally));
                        }
                        else
                        {
                            _passed = false;
                            _logger.Error(string.Format("FAIL - Number of aliens saved {0} not equal to the number clicked {1}", Tally, _automationTally));
                        }

                        // The tally verdict is passed into the end-of-flow check, and the value it
                        // returns is the one that gets posted.
                        _passed = _automation.VerifyFlowAtEnd(_passed);

                        _automation.PostFinalResult(_passed);
                    }
                    else
                        _automation.AutomationLetsGo(this);
                    break;
            }

        }

        /// <summary>
        /// Called at the top of each state handler so that, after any failure, the base LetsGo runs
        /// in place of the test logic.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_automationLetsGo)
                LetsGo();
        }

        #region variables

        private bool _passed = true;
        /// <summary>
        /// Maps a DataSet value to the highest tally that still gets correct clicks, and is filled
        /// once in the constructor.
        /// </summary>
        private Dictionary<int, int> _datasetCorrect = new Dictionary<int, int>();
        private bool _endPlayed;
        private int _currentInteraction = -1;
        private readonly IAutomation _automation;
        private HashSet<string> _freedAliens = new HashSet<string>();
        private readonly ILogger _logger;
        private bool _automationLetsGo;

        #endregion
        /// <summary>
        /// Raised only by AlienOnPressed; it sets the correct-or-wrong switch in state 2 and is
        /// compared with Tally in state 3.
        /// </summary>
        private int _automationTally;
        private bool posted;
        /// <summary>
        /// Set just before each automated click so the press handler knows whether the alien it
        /// receives was chosen as correct.
        /// </summary>
        private bool nextClickCorrect;
    }
}
