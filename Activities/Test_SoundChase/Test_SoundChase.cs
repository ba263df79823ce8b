/*
 * Scripts mouse input for the SoundChase activity so an automated run answers its questions in a
 * chosen test mode and posts pass or fail. Each state method hides the base state of the same
 * number, runs it, then acts on the interaction number it entered with. States 2, 3, 6, 7 and 8
 * call VerifyFlow at interaction 0, except state 8 in random mode, which calls it at 7. setFlow
 * fills the automation's Flow with the "state.interaction" keys expected for the mode, and
 * simulated mode adds keys as answers are chosen. answerCorrect and answerIncorrect share _isDone
 * and _soundCount to alternate press and release over successive interactions.
 */
using Imagine.Activities.SoundChase;
using Imagine.Interface.Framework;
using Imagine.Automation;
using System;
using Imagine.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_SoundChase
{
    /// <summary>
    /// The attributes name correct, random and incorrect, but State3, State6 and State8 also branch
    /// on TestModes.simulated. That mode's expected keys come from GetAnswer at run time rather
    /// than from setFlow.
    /// </summary>
    [AutomationActivityTest]
	[AutomationModeAttribute(TestModes.correct, true)]
	[AutomationModeAttribute(TestModes.random, true)]
	[AutomationModeAttribute(TestModes.incorrect, true)]
    public class Test_SoundChase : Imagine.Activities.SoundChase.SoundChase
	{
		/// <summary>
		/// Holds StateManager.Interaction as read on entry to a state method, before the base state
		/// runs, so the switch acts on that interaction even if the base call moves StateManager
		/// on. It starts at -1, which matches no case.
		/// </summary>
		private int _currentInteraction = -1;
        /// <summary>
        /// True once the last scripted action released the mouse, and false while a ClickOnSprite
        /// press awaits release. The answer helpers test it to decide whether the next interaction
        /// presses or releases.
        /// </summary>
        private bool _isDone;
        private bool _posted;
        private bool _passed = true;
        /// <summary>
        /// Counts releases since the round's first press of Buttons[0]. answerCorrect uses it as
        /// the index of the next sound button to press.
        /// </summary>
        private int _soundCount = 0;
        /// <summary>
        /// Raised on each visit to interaction 1 of state 3; random mode reads it at interaction 6.
        /// </summary>
        private int _questionCount = 0;
        private readonly IAutomation _automation;
		private readonly ILogger _logger;

        public Test_SoundChase(ActivityDependencies dependencies,IAutomation auto) : base(dependencies)
		{
            _automation = auto;
			_logger = dependencies.Logger;
            // setFlow reads TestMode, so the expected keys follow the mode as it stands after
            // SetupAutomation.
            _automation.SetupAutomation(this);
            setFlow();
        }



        [State(1)]
        new public void State1()
        {
			// The base state runs through EmptyAutomationState with the current state and
			// interaction; this class adds no scripted input here.
			_automation.EmptyAutomationState(() => base.State1(), base.StateManager.State, base.StateManager.Interaction);

		}

        [State(2)]
        new public void State2()
        {
            // When the automation asks to end the activity, base.LetsGo is called and neither the
            // base state nor the script runs.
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
                    // The inner catch logs a failure of the activity's own state code as an
                    // activity error and lets the scripted input below still run. The outer catch
                    // logs failures of the script itself.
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
                    case 7:
                        _automation.Controller.ClickOnSprite(ThrottleCorrectHighlight, true);
                        break;
                    case 8:
                        _automation.Controller.ReleaseMouseButton();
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
                    base.State3();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _logger.Debug("@@@ Scripting @@@ Current Question Word: " + base.CurrentSoundChaseQuestion.Word);
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        _questionCount++;
                        break;
                    case 5:
                        // Starts a round: _soundCount goes back to 0 and Buttons[0] is pressed,
                        // leaving _isDone false so the first answer call at interaction 6 releases
                        // it.
                        _soundCount = 0;
                        _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                        _isDone = false;
                        break;
                    case 6:
                        // Each visit to interaction 6 makes one press or one release, chosen by
                        // mode, so a question takes repeated visits to finish.
                        if (_automation.TestMode == TestModes.incorrect)
                        {
                            answerIncorrect();
                        }
                        else if (_automation.TestMode == TestModes.correct)
                        {
                            answerCorrect();
                        }
                        else if (_automation.TestMode == TestModes.random)
                        {
                            // Random mode answers correctly only while _questionCount is 1,
                            // meaning on the first question, and incorrectly afterwards. This is
                            // why setFlow expects states 6, 7 and "8.7" in that mode.
                            if (_questionCount == 1)
                            {
                                answerCorrect();
                            }
                            else
                            {
                                answerIncorrect();
                            }
                        }
                        else if (_automation.TestMode == TestModes.simulated)
                        {
                            // GetAnswer decides from the word. A true result adds "5.0" and a
                            // false one adds "6.0", each only if Flow lacks it, so later questions
                            // do not add the same key again.
                            if (_automation.GetAnswer(base.CurrentSoundChaseQuestion.Word))
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 5, 0)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
                                }
                                answerCorrect();
                            }
                            else
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 6, 0)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                                }
                                answerIncorrect();
                            }
                        }
                        break;
                }
            }

            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }
        
        [State(4)]
        new public void State4()
        {
            _automation.EmptyAutomationState(() => base.State4(),base.StateManager.State, base.StateManager.Interaction);

		}

        [State(5)]
        new public void State5()
        {
			_automation.EmptyAutomationState(() => base.State5(),base.StateManager.State, base.StateManager.Interaction);

		}

        [State(6)]
        new public void State6()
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
                    base.State6();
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
                    case 7:
                        // When the controller reports a click in progress, interaction 7 releases
                        // it and sets _isDone to true. Otherwise it starts a new round by pressing
                        // Buttons[0] with _soundCount reset.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _isDone = true;
                        }
                        else
                        {
                            _soundCount = 0;
                            _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                            _isDone = false;
                        }
                        break;
                    case 8:
                        // Correct mode has no branch here, so state 6 sends no answer input in
                        // that mode. Incorrect and random modes answer incorrectly again.
                        if (_automation.TestMode == TestModes.incorrect || _automation.TestMode == TestModes.random)
                        {
                            answerIncorrect();
                        }
                        else if (_automation.TestMode == TestModes.simulated)
                        {
                            if (_automation.GetAnswer(base.CurrentSoundChaseQuestion.Word))
                            {
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 5, 0)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
                                }
                                answerCorrect();
                            }
                            else
                            {
                                // A wrong simulated answer from state 6 adds "7.0", where state 3
                                // added "6.0". A right one adds "5.0" in both states.
                                if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", 7, 0)))
                                {
                                    _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                                }
                                answerIncorrect();
                            }
                        }
                        
                        break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
            
        }

        [State(7)]
        new public void State7()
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
                    base.State7();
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
                    case 6:
                        _soundCount = 0;
                        _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                        _isDone = false;
                        break;
                    case 7:
                        // State 7 answers correctly whatever the mode: interaction 6 starts the
                        // round and each visit to interaction 7 makes one press or release.
                        answerCorrect();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(8)]
        new public void State8()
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
                    base.State8();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Random mode skips the check here because its key for state 8 is "8.7",
                        // which is verified at interaction 7 below.
                        if (_automation.TestMode != TestModes.random)
                        {
                            // Simulated mode has no fixed flow, so reaching state 8 is recorded as
                            // expected when it happens, before the flow is checked.
                            if (_automation.TestMode == TestModes.simulated && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", 8, 0)))
                            {
                                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
                            }
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        }
                        break;
                    case 7:
                        if (_automation.TestMode == TestModes.random)
                        {
                            _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
                        }
                        break;

                    case 24:
                        // The first visit to interaction 24 sets _posted and posts the
                        // VerifyFlowAtEnd result. Every later visit hands control back through
                        // AutomationLetsGo instead.
                        if (!_posted)
                        {
                            _posted = true;
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode.ToString() +
                                         " Dataset: " + base.DataSet);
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
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

		[State(-9999)]
		new public void RewardScreenState()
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
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    // On the reward screen, only interaction 43 adds input, handing control to
                    // AutomationLetsGo.
                    case 43:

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
        /// Advances a correct answer by one mouse action per call. Example with SoundCount 3: state
        /// 3 presses Buttons[0], and the calls then release (count 1), press Buttons[1], release
        /// (2), press Buttons[2] and release (3). Because 3 is not below 3, the next call presses
        /// the throttle if it is enabled. If the throttle is not enabled, the call does nothing and
        /// _isDone stays true, so the next call tries again.
        /// </summary>
        private void answerCorrect()
        {
            if (_isDone)
            {
                if (_soundCount < base.CurrentSoundChaseQuestion.SoundCount)
                {
                    _automation.Controller.ClickOnSprite(Buttons[_soundCount].CurrentlyShowingButton, true);
                    _isDone = false;
                }
                else if (ThrottleCorrectHighlight.IsEnabled)
                {
                    _automation.Controller.ClickOnSprite(ThrottleCorrectHighlight, true);
                    _isDone = false;
                }
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
                _isDone = true;
                _soundCount++;
            }

        }

        /// <summary>
        /// Presses the throttle right after the first release, so only Buttons[0] plays, whatever
        /// SoundCount is. With _isDone false, the first call releases (count 1) and the second
        /// presses the throttle, without checking IsEnabled.
        /// </summary>
        private void answerIncorrect()
        {
            if (_isDone)
            {
                _automation.Controller.ClickOnSprite(ThrottleCorrectHighlight, true);
                _isDone = false;
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
                _isDone = true;
                _soundCount++;
            }
        }

        /// <summary>
        /// Clears Flow and adds the expected "state.interaction" keys, each false. "1.0", "2.0",
        /// "3.0" and "5.0" are added for every mode. Correct adds "8.0", incorrect adds "6.0" and
        /// "7.0", and random adds "6.0", "7.0" and "8.7". Simulated gets only the shared four here.
        /// </summary>
        private void setFlow()
        {
            _automation.Flow.Clear();
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);

            if (_automation.TestMode == TestModes.random)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 7), false);
            }
            if (_automation.TestMode == TestModes.correct)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
            }
            else if (_automation.TestMode == TestModes.incorrect)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
                _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
            }

        }
    }

    
}
