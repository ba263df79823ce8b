/*
 * Plays the Spanish mazel reading activity on its own during automated test runs. Each [State]
 * method runs the base activity's logic for that state, then acts on certain interactions: it taps
 * or drags mazel sprites, picks a right or wrong choice by test mode, and checks where the
 * activity went. The constructor builds the expected flow of "state.0" keys through setFlow, later
 * states add keys as the run branches, and State13 checks the flow at the end and posts the
 * result. Shared fields carry the chosen index, the try count and the drag phase from one state to
 * the next. Result_Test and Passthrough_Test only ever set _passed to false.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;
using Random = System.Random;

namespace Imagine.Activities.Test_PreparacionParaLeerPractica
{
	[AutomationActivityTest]
    [AutomationMode(TestModes.CorrectPassThrough, QuaviTix.Language.Espanol, true)]
	[AutomationMode(TestModes.CorrectPassThrough_ES, 2, false)]
	[AutomationMode(TestModes.SecondTryPassThrough, QuaviTix.Language.Espanol, true)]
	[AutomationMode(TestModes.SecondTryPassThrough_ES, 1, false)]


    public class Test_PreparacionParaLeerPractica : PreparacionParaLeerPractica.PreparacionParaLeerPractica
    {
        #region Private variables

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IAutomationDetector _automationDetector;
		private DateTime _startTime;
		private readonly Random _randomInt = new Random ();
		
		private readonly IDateTime _dateTime;
		/// <summary>
		/// Starts at -1 so that no interaction case matches until a state copies
		/// StateManager.Interaction into it.
		/// </summary>
		private int _currentInteraction = -1;
		private bool _posted;
		/// <summary>
		/// Starts true. State13 replaces it with the value VerifyFlowAtEnd returns before the
		/// result is posted.
		/// </summary>
		private bool _passed = true;

        /// <summary>
        /// Assigned only in State1, and only when a script exists and the NoScriptUsed flag is
        /// clear; otherwise it stays null.
        /// </summary>
        private Dictionary<string, object> listScriptString;

        /// <summary>
        /// Drag phase flags for WalkMazel: both false means the next call presses; pressed but not
        /// done means the walk is under way; done stays true until SetupForNextWalk clears both.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// WalkToPoint moves fromPoint by ref on each call, while toPoint holds the drop zone
        /// centre for the whole walk.
        /// </summary>
        private Point fromPoint;
        private Point toPoint;

        /// <summary>
        /// Counts how many of the first three Test_MazelChoices have been tapped. TapMazel advances
        /// it after each release, and State4 resets it to 0 for the next word.
        /// </summary>
        private int _clickMazelsIndex;

        /// <summary>
        /// Set by a_Started and a_Stopped; TapMazel does nothing while this is true.
        /// </summary>
        private bool _audioPlaying;

        #endregion

        public Test_PreparacionParaLeerPractica(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory, IAutomation auto, IAutomationDetector automationDetector, IDateTime dateTime)
            : base(dependencies, progressDotsFactory)
		{
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;

            _automation.SetupAutomation (this, true);

            _automationDetector = automationDetector;

			// Runs after _automation and _logger are assigned, because setFlow uses both.
			setFlow ();
		}

		#region States

		[State(1)]
		public void State1()
        {
            // Each active state first asks automation whether the run should end; if so, it hands
            // off to LetsGo and skips the rest.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // The interaction is captured before the base state runs, so the switch acts on
                // the interaction this tick began with even if the base logic moves StateManager
                // on.
                _currentInteraction = StateManager.Interaction;

                // The inner try logs failures in the activity's own state logic with
                // LogActivityError and still lets the automation switch run. The outer try logs
                // failures in the automation code itself.
                try
                {
                    State1_Introduction();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The bitwise AND tests only the NoScriptUsed bit, so other TestType flags
                        // set alongside it don't change the result.
                        if (_automation.Script != null && (_automation.TestType & Imagine.Automation.TestTypes.NoScriptUsed) != Imagine.Automation.TestTypes.NoScriptUsed )
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                            listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                        }

                        if (listScriptString != null)
                        {
                            if (listScriptString.Count > 1)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + listScriptString.Count + ")");
                            }
                        }
                        else
                        {
                            _logger.Info("**** DEBUG **** listScriptString = null");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
		}

		[State(2)]
		public void State2 ()
		{
            // This state needs no input from the automation. The base state method is passed to
            // EmptyAutomationState together with the current state and interaction.
            _automation.EmptyAutomationState(State2_SpanishBlending, StateManager.State, StateManager.Interaction);
		}

        [State(3)]
        public void State3()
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
                    State3_ChooseTheMazel();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Starts a round: clears answerSet so SetResult may choose again,
                            // resets both drag flags, and starts the timer that case 1 waits on.
                            ResetAnswerSet();
                            SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                            _startTime = _dateTime.Now;
                            break;
                        }
                    case 1:
                        {
                            // Acts only once 850 ms have passed since _startTime. TapMazel resets
                            // _startTime after each release, so taps come at least 850 ms apart.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 850)
                            {
                                // Taps choices 0, 1 and 2 in turn, then switches to dragging the
                                // chosen answer.
                                if (_clickMazelsIndex < 3)
                                {
                                    TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex);
                                }
                                else
                                {
                                    // WalkMazel sets _timesThrough_setResult back to 0 after each
                                    // drop, but answerSet stays true until ResetAnswerSet, so the
                                    // index is not re-chosen within the same round.
                                    if (_timesThrough_setResult < 1)
                                    {
                                        _timesThrough_setResult++;
                                        SetResult(ref _resultIndex);
                                    }
                                    // In ScriptedAnswers mode the script's answer for the target
                                    // word overrides SetResult: true gives choice 0, false gives
                                    // choice 1.
                                    if (_automation.TestMode == TestModes.ScriptedAnswers)
                                    {
                                        if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                                        {
                                            _resultIndex = 0;
                                        }
                                        else
                                        {
                                            _resultIndex = 1;
                                        }
                                    }
                                    // Called on every tick after the taps; each call moves
                                    // WalkMazel one phase on (press, walk, drop).
                                    WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(30)]
        public void State30()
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
                    State30_SpanishFullTutorialState();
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
                        // Unlike State3, this tutorial interaction taps without the 850 ms gate;
                        // only the audio flag and the controller's click processing pace it.
                        if (_clickMazelsIndex < 3)
                        {
                            TapMazel(Test_MazelChoices[_clickMazelsIndex], ref _clickMazelsIndex);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(31)]
        public void State31()
        {
            _automation.EmptyAutomationState(State31_SpanishPartialTutorialState, StateManager.State, StateManager.Interaction);
        }

        [State(4)]
		public void State4 ()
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
                    State4_Correct();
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
                    case 1:
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");
                        // Example for SecondTryPassThrough: drops in State3, State6 and State7
                        // raise _numberOfTries to 3, and State7 leaves _resultIndex at 0, so both
                        // checks leave _passed true here. A correct drop on the first try would
                        // give 1 and fail.
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);

                        // The try count and tap index are reset only after the checks have read
                        // them, ready for the next word.
                        _numberOfTries = 0;

                        _clickMazelsIndex = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

		[State(5)]
		public void State5_WrapUpQuestion ()
        {
            _automation.EmptyAutomationState(base.State5_WrapUpQuestion, StateManager.State, StateManager.Interaction);
        }

        [State(6)]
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
                    State6_Spanish1stIncorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");
                        // Checks the first wrong drop (CorrectPassThrough reaching state 6 fails
                        // here), then prepares a second attempt by clearing answerSet, the
                        // SetResult gate and the drag flags.
                        ResetAnswerSet();
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);

                        _timesThrough_setResult = 0;

                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;
                    case 4:
                        {
                            // In SecondTryPassThrough, SetResult turns index 1 from State3 into 2,
                            // so the second attempt drags a different wrong choice.
                            if (_timesThrough_setResult < 1)
                            {
                                _timesThrough_setResult++;
                                SetResult(ref _resultIndex);
                            }
                            if (_automation.TestMode == TestModes.ScriptedAnswers)
                            {
                                if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                                {
                                    _resultIndex = 0;
                                }
                                else
                                {
                                    // A false scripted answer drags choice 2 here, not the choice
                                    // 1 used in State3.
                                    _resultIndex = 2;
                                }
                            }
                            WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(7)]
        public void State7()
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
                    State7_SpanishSecondIncorrect();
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
                        _logger.Info("@@@@ DEBUG @@@@ - (" + StateManager.State + "," + _resultIndex + "," + _passed + ").");
                        // Result_Test and Passthrough_Test have no rule for state 7, so these
                        // calls leave _passed as it was. The reset and SetupForNextWalk prepare
                        // the third attempt.
                        ResetAnswerSet();
                        Result_Test(StateManager.State, _resultIndex, ref _passed);
                        Passthrough_Test(StateManager.State, _automation.TestMode, ref _passed, _numberOfTries);
                        SetupForNextWalk(ref _mousePressed, ref _mouseWalkDone);
                        break;
                    case 4:
                        {
                            if (_automation.TestMode == TestModes.ScriptedAnswers)
                            {
                                if (_automation.GetAnswer(Test_CurrentWordData.TargetWord))
                                {
                                    _resultIndex = 0;
                                }
                                else
                                {
                                    _resultIndex = 1;
                                }
                            }
							// This assignment comes after the scripted branch, so the third
							// attempt always drags Test_MazelChoices[0], which State4's
							// Result_Test expects.
							_resultIndex = 0;
							
                            WalkMazel(Test_MazelChoices[_resultIndex], Test_Target, ref _resultIndex, ref _numberOfTries, ref _mousePressed, ref _mouseWalkDone);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(8)]
		public void State8 ()
		{
            _automation.EmptyAutomationState(State8_ReviewWords, StateManager.State, StateManager.Interaction);
        }

		[State(9)]
		public void State9 ()
		{
            _automation.EmptyAutomationState(State9_Translation, StateManager.State, StateManager.Interaction);
        }

        [State(10)]
        public void State10()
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
                    State10_MazelShelf();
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
                        {
                            // In OneIncorrect mode with fewer than two incorrect answers overall,
                            // state 11 is added to the expected flow; ContainsKey keeps the key
                            // from being added twice.
                            if (Test_overallIncorrectCount < 2 && _automation.TestMode == TestModes.OneIncorrect && !_automation.Flow.ContainsKey(string.Format("{0}.0", 11 /*State11 = State11_SpanishAnimateNewMazels*/)))
                            {
                                _automation.Flow.Add(string.Format("{0}.0", 11 /*State11 = State11_SpanishAnimateNewMazels*/), false);

                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

		[State(11)]
		public void State11 ()
		{
            _automation.EmptyAutomationState(State11_SpanishAnimateNewMazels, StateManager.State, StateManager.Interaction);
        }

		[State(12)]
		public void State12 ()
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
                    State12_LevelUp();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        {
                            // State 12 is expected only when Test_mazelsEared is at least 22 and
                            // Test_megaMazelsEarned is below 7, and VerifyFlow runs only in that
                            // case.
                            if (Test_mazelsEared >= 22 && Test_megaMazelsEarned < 7)
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.0", /*State12 = MazelDash*/ 12)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.0", 12 /*State12 = MazelDash*/), false);
                                }
                                _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

		[State(13)]
		public void State13 ()
        {
			if (_automation.CheckToEndActivity()) {
				LetsGo ();
				return;
			}

			try { 
				_currentInteraction = StateManager.Interaction;

				try {
					State13_SpanishLetsGo ();
				} catch (Exception ex) {
					_automation.LogActivityError (ex, StateManager.State, StateManager.Interaction);
				}
				switch (_currentInteraction) {
				case 0: 					
					_automation.VerifyFlow (StateManager.State, _currentInteraction);

					// Outside GUI mode, the two translate button graphics are initialised here
					// through AccountForSpecialAudioFilesThatAreNotUsedYet.
					if (!_automationDetector.IsGUIMode)
					{
						AccountForSpecialAudioFilesThatAreNotUsedYet ();
					}
					break;
				case 3:
					// Posting is spread over ticks with _automation.State: 0 checks the flow and
					// updates _passed, 1 logs, 2 posts, 3 sets _posted. The inner break leaves the
					// switch, so AutomationLetsGo runs only on ticks after _posted is true.
					if (!_posted) {
						switch (_automation.State) {
						case 0:
							_passed= _automation.VerifyFlowAtEnd (_passed);
							_automation.State++;
							break;
                        case 1:
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.State++;
                            break;
                        case 2:
							_automation.PostFinalResult (_passed);
							_automation.State++;
							break;
						case 3:
							_posted = true;
							break;
						}
						break;
					}
					_automation.AutomationLetsGo (this);
					break;
				}
			} catch (Exception ex) {
				_automation.LogAutomationError (ex, StateManager.State, StateManager.Interaction);
			}
		}

        [State(-9999)]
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
                    // Only interaction 43 of the reward screen hands control to AutomationLetsGo.
                    case 43:
                        _automation.AutomationLetsGo (this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region private methods

		/// <summary>
		/// Once true, SetResult leaves the index unchanged until ResetAnswerSet clears it in
		/// State3, State6 or State7.
		/// </summary>
		private bool answerSet;

		private int _timesThrough_setResult = 0;

		private int _resultIndex;
		private int _numberOfTries;

		/// <summary>
		/// Chooses the index to drag by test mode, once per round. Correct passthrough always picks
		/// 0. Second-try passthrough cycles wrong choices: 0→1, 1→2, 2→1. Starting from the default
		/// 0, State3 picks 1 and State6 picks 2. OneIncorrect picks 0 half the time and otherwise
		/// applies the same cycle. Other modes leave the index as it is.
		/// </summary>
		private void SetResult (ref int index)
		{
			if (!answerSet) {
				answerSet = true;

				switch (_automation.TestMode) {
				case TestModes.CorrectPassThrough:
				case TestModes.CorrectPassThrough_ES:
					index = 0;
					break;
				case TestModes.SecondTryPassThrough:
				case TestModes.SecondTryPassThrough_ES:
					switch (index) {
					case 0:
						index = 1;
						break;
					case 1:
						index = 2;
						break;
					case 2:
						index = 1;
						break;
					}
					break;
				case TestModes.OneIncorrect:
					// RandomHelper with max 2 returns 0 or 1, so this branch picks the correct
					// choice with probability one half.
					if (RandomHelper(_randomInt,2) == 0) { 
						index = 0;
					} else {
						switch (index) {
						case 0:
							index = 1;
							break;
						case 1:
							index = 2;
							break;
						case 2:
							index = 1;
							break;
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Random.Next excludes max, so the result lies in [min, max - 1].
		/// </summary>
		private int RandomHelper(Random range, int max, int min = 0) { 
			return range.Next (min, max);
		}
		
		private void setFlow ()
		{	
            _logger.Info (">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
            // Keys have the form "state.0", for example "13.0" for state 13, and each is added
            // with the value false.
            _automation.Flow.Add(string.Format("{0}.0", 1 /*State1 = Introduction*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 2 /*State2 = Spanish blending(2)*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 3 /*State3 = Choose the mazel*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 4 /*State4 = Correct*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 5 /*State5_WrapUpQuestion*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 8 /*State8 = Review Words*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 10 /*State10 = MazelShelf*/), false);
            _automation.Flow.Add(string.Format("{0}.0", 13 /*State13 = LetsGo*/), false);

			// State 11 is expected up front only in the correct passthrough modes; OneIncorrect
			// runs add it later from State10.
			if (_automation.TestMode == TestModes.CorrectPassThrough || _automation.TestMode == TestModes.CorrectPassThrough_ES) {
				_automation.Flow.Add (string.Format ("{0}.0", 11 /*State11 = State11_SpanishAnimateNewMazels*/), false);
			}
			
			// RequiresTutorial is DataSet > 1, so DataSet 1 always adds state 31, and any other
			// DataSet, such as 2, adds state 30.
			if (DataSet == 1) {
				if (!RequiresTutorial) {
					_logger.Info("               ##########   Adding State 31 to Flow Test   #########");
					_automation.Flow.Add (string.Format ("{0}.0", 31 /*State31 = State31_SpanishPartialTutorialState*/), false);
				}
			} else {
				_automation.Flow.Add (string.Format ("{0}.0", 30 /*State30 = State30_SpanishFullTutorialState*/), false);
			}
			// Second-try and scripted runs expect both incorrect states from the start;
			// OneIncorrect runs add them only when WalkMazel drags a wrong choice.
			if (_automation.TestMode == TestModes.SecondTryPassThrough || _automation.TestMode == TestModes.SecondTryPassThrough_ES) {
				_automation.Flow.Add (string.Format ("{0}.0", 6 /*State6 = Spanish1stIncorrect*/), false);
				_automation.Flow.Add (string.Format ("{0}.0", 7 /*State7 = Spanish2ndIncorrect*/), false);
			}
			if (_automation.TestMode == TestModes.ScriptedAnswers) {
				_automation.Flow.Add (string.Format ("{0}.0", 6 /*State6 = Spanish1stIncorrect*/), false);
				_automation.Flow.Add (string.Format ("{0}.0", 7 /*State7 = Spanish2ndIncorrect*/), false);
			}
		}

        private void a_Stopped(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
        {
            _audioPlaying = false;
        }

        private void a_Started(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
        {
            _audioPlaying = true;
        }       

        private void TapMazel(Imagine.Activities.MegaMazels.Mazel mazel, ref int index)
        {
            // a_Started and a_Stopped keep _audioPlaying in step with this mazel's audio, so a new
            // tap waits while it plays.
            mazel.Audio.Stopped += a_Stopped;
            mazel.Audio.Started += a_Started;

            if (_audioPlaying == false)
            {
                // Each tap takes two calls: the first clicks the button sprite; a later call, made
                // while the click is still processing, releases the button, advances index and
                // restarts the timer.
                if (_automation.Controller.IsProcessingClick == false)
                {
                    var fromPoint = new Point(mazel.X + mazel.Width / 2, mazel.Y + mazel.Height / 2);
                    _automation.Controller.ClickOnSprite(mazel.ButtonSprite ,true);
                }
                else
                {
                    index = index + 1;
                    _startTime = _dateTime.Now; 
                    _automation.Controller.ReleaseMouseButton(0, true);
                }
                
            }

        }

        private void WalkMazel(Imagine.Activities.MegaMazels.Mazel mazel, ISprite dropZone, ref int index, ref int numberOfTries, ref bool mousePressed, ref bool mouseWalkDone)
        {
			// In OneIncorrect mode, dragging choice 1 or 2 adds state 6 or state 7 to the expected
			// flow, since a wrong drop leads there.
			if (index == 1 && _automation.TestMode == TestModes.OneIncorrect && !_automation.Flow.ContainsKey (string.Format ("{0}.0", 6 /*State6 = Spanish1stIncorrect*/))) {
				_automation.Flow.Add (string.Format ("{0}.0", 6 /*State6 = Spanish1stIncorrect*/), false);
			}
			if (index == 2 && _automation.TestMode == TestModes.OneIncorrect && !_automation.Flow.ContainsKey (string.Format ("{0}.0", 7 /*State7 = Spanish2ndIncorrect*/))) {
				_automation.Flow.Add (string.Format ("{0}.0", 7 /*State7 = Spanish2ndIncorrect*/), false);
			}

            // Press phase: any click still held is released first, then the walk's start and end
            // points are recorded and the mazel is pressed.
            if (mousePressed == false && mouseWalkDone == false)
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton(0, false);
                }

                // Both points are sprite centres; for example, X = 100 and Width = 60 give 130.
                fromPoint = new Point(mazel.X + mazel.Width / 2, mazel.Y + mazel.Height / 2);
                toPoint = new Point(dropZone.X + dropZone.Width / 2, dropZone.Y + dropZone.Height / 2);

                _automation.Controller.ClickOnSprite(mazel, true);
                mousePressed = true;
            }
            else if (mousePressed && mouseWalkDone == false)
            {
                // WalkToPoint moves fromPoint towards toPoint with a step of 10 and returns true
                // on arrival; only then is the mazel dropped.
                if (_automation.Controller.WalkToPoint(ref fromPoint, toPoint, 10f, true))
                {
                    mouseWalkDone = true;
                    _startTime = _dateTime.Now;
                    _automation.Controller.ReleaseMouseButton(0, true);
                    // numberOfTries counts completed drops, which Passthrough_Test compares with
                    // 3. Clearing _timesThrough_setResult lets the next state's gate call
                    // SetResult again.
                    numberOfTries = numberOfTries + 1;
                    _timesThrough_setResult = 0;
                }                
            }
        }

        private void SetupForNextWalk(ref bool mousePressed, ref bool mouseWalkDone)
        {
            mousePressed = false;
            mouseWalkDone = false;
        }

        private void ResetAnswerSet()
        {
            answerSet = false;
        }

        /// <summary>
        /// Correct passthrough fails on reaching state 5 or 6. Second-try passthrough fails on
        /// reaching state 4 unless attemptNumber is exactly 3. Other modes and states are not
        /// checked.
        /// </summary>
        private void Passthrough_Test(int currentState, TestModes mode, ref Boolean passed, int attemptNumber) 
        {
            if (mode == TestModes.CorrectPassThrough || mode == TestModes.CorrectPassThrough_ES)
            {
                if (currentState == 5 || currentState == 6) //State5 = WrapUpQuestion or State6 = Spanish1stIncorrect
                {
                    _logger.Error("Chose an incorrect answer on an \"all correct\" passthrough.");
                    passed = false;
                }
            }
            else if (mode == TestModes.SecondTryPassThrough || mode == TestModes.SecondTryPassThrough_ES)
            {
                if ((attemptNumber != 3) && (currentState == 4))  //State4 = Correct
                {
					_logger.Error("Should only get correct answer on third try, but instead got it on attempt #" + attemptNumber);
                    passed = false;
                }
            }
        }

        /// <summary>
        /// In state 4 the dragged index must be 0; in state 5 or 6 it must not be 0. Other states
        /// are not checked.
        /// </summary>
        private void Result_Test(int currentState, int index, ref Boolean passed)
        {
            if (currentState == 4) //State4 = Correct
            {				
                if (index != 0)
                {
                    _logger.Error("Intended to click on incorrect answer, but went to correct state");
                    passed = false;
                }
            }
            else if (currentState == 5 || currentState == 6) //State5 = WrapUpQuestion or State6 = Spanish1stIncorrect
            {
                if (index == 0)
                {
                    _logger.Error("Intended to click on correct answer, but went to incorrect state");
                    passed = false;
                }
            }
        }

        private void AccountForSpecialAudioFilesThatAreNotUsedYet()
        {
            // Each name is passed to InitializeGraphic in turn with the same fixed arguments.
            List<string> list = new List<string>()
            {
                "translate_button",
				"translate_button_clicked"
            };

            for (int i = 0; i < list.Count; i++)
            {
                InitializeGraphic(list[i], null, false, true);
            }
        }

        #endregion     
        /// <summary>
        /// True for DataSet 2 and above; setFlow uses it to decide whether state 31 is expected for
        /// DataSet 1.
        /// </summary>
        protected override bool RequiresTutorial { get { return DataSet > 1; } }
    }
}
