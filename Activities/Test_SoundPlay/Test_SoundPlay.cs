/*
 * Scripts mouse input for the SoundPlay activity so an automated run works through its words and
 * posts pass or fail. Each state method hides the base state of its number and runs an activity
 * method. States 1 and 4 do this through EmptyAutomationState; the others then act on the
 * interaction they entered with and call VerifyFlow at interaction 0. _wordCount indexes base.Data
 * and steers the input. For some words, states 3 and 6 submit after the first sound. Other words,
 * and every word in state 7, play their sounds in turn with one press or release per interaction
 * before SubmitButton is pressed.
 */
using Imagine.Interface.Framework;
using Imagine.Automation;
using System;
using Imagine.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_SoundPlay
{
    [AutomationActivityTest]
    public class Test_SoundPlay : Imagine.Activities.SoundPlay.SoundPlay
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private int _currentInteraction = -1;
        /// <summary>
        /// True after a release and false while a press awaits release. Each round-starting
        /// interaction (11, 8, 101) sets it false when pressing Buttons[0].
        /// </summary>
        private bool _isDone = true;
        private bool posted = false;
        private bool _passed = true;
		/// <summary>
		/// Counts releases within the current round. It picks the next button index and is compared
		/// with the current word's NumberOfSounds.
		/// </summary>
		private int _currentSoundCount = 0;
		/// <summary>
		/// Index into base.Data of the current word. It goes up at interaction 0 of state 5 and at
		/// interaction 8 of state 7, and decides which words take the short path in states 3 and 6.
		/// </summary>
		private int _wordCount = 0;

        public Test_SoundPlay(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            _automation = auto;
			_logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            SetFlow();
        }

        [State(1)]
	    new public void State1()
	    {
            // State 1 runs base.Intro through EmptyAutomationState with no scripted input.
            _automation.EmptyAutomationState(() => base.Intro(), base.StateManager.State, base.StateManager.Interaction);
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
                    // CountSounds is state 3's activity code; its errors go to LogActivityError
                    // and the scripted input below still runs.
                    base.CountSounds();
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

                    case 11:
                        // Interaction 11 starts a round: the count returns to 0 and Buttons[0] is
                        // pressed.
                        _currentSoundCount = 0;
                        _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                        _isDone = false;
                        break;
                    case 12:
                        //Don't click sounds for words that take a lot of clicks to get to due to testing time
                        if (_wordCount == 2 || _wordCount == 3)
                        {
                            // For words 2 and 3, each visit alternates release and SubmitButton
                            // press, so the word is submitted with only Buttons[0] played.
                            // Example: Buttons[0] is pressed at interaction 11, released at 12
                            // (count 1), and SubmitButton is pressed at the next visit to 12,
                            // without checking IsEnabled.
                            if (_isDone)
                            {
                                _automation.Controller.ClickOnSprite(SubmitButton, true);
                                _isDone = false;
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _isDone = true;
                                _currentSoundCount++;
                            }
                        }

                        else if (_isDone)
                        {
                            //because 1st button count starts at 0 instead of 1 like all the other ones.
                            if (_automation.Verbose)
                                _logger.Debug("Current sound count: " + _currentSoundCount);
                            // Logs the whole base.Data entry through its string form, next to the
                            // count above, only when Verbose is set.
                            if (_automation.Verbose)
                                _logger.Debug("Required sound count: " + base.Data[_wordCount]);

                            // Picks the next button from the release count, up to Buttons[4]. With
                            // NumberOfSounds 3, the release of Buttons[0] gives 1 and Buttons[1]
                            // is pressed, and the next release gives 2 and Buttons[2] is pressed.
                            // The release after that gives 3, which is not below 3, so
                            // SubmitButton is pressed. A count of 5 or more also falls to
                            // SubmitButton, so at most five sound buttons are played per word.
                            if (_currentSoundCount == 1 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[1].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 2 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[2].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 3 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[3].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 4 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[4].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else
                            {
                                // If SubmitButton is not enabled, nothing is clicked and _isDone
                                // stays true, so the next visit to interaction 12 tries again.
                                if (SubmitButton.IsEnabled)
                                {
                                    _automation.Controller.ClickOnSprite(SubmitButton, true);
                                    _isDone = false;
                                }
                            }
                        }
                        else
                        {
                            if (_automation.Verbose)
                                _logger.Debug("Increasing Sound Count");
                            // Counting the release here moves the button choice above to the next
                            // index.
                            _automation.Controller.ReleaseMouseButton();
                            _isDone = true;
                            _currentSoundCount++;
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
            // State 4 runs base.ButtonClicked through EmptyAutomationState with no scripted input,
            // and SetFlow lists no key for it.
            _automation.EmptyAutomationState(() => base.ButtonClicked(), base.StateManager.State, base.StateManager.Interaction);
		}

	    [State(5)]
	    new public void State5()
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
                    base.Correct();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }


                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(base.StateManager.State, _currentInteraction);
						// Moves to the next word after a correct answer, so the short-path checks
						// in states 3 and 6 see the new index.
						_wordCount += 1;
                        break;

                }


            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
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
                    base.FirstIncorrect();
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

                    case 8:
                        
                        _currentSoundCount = 0;
                        _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                        _isDone = false;
                        break;
                    case 9:
                        //Don't click sounds for words that take a lot of clicks to get to due to testing time
                        if (_wordCount == 3)
                        {
                            // In state 6 only word 3 takes the short path; word 2 plays its sounds
                            // here through the full button chain.
                            if (_isDone)
                            {
                                _automation.Controller.ClickOnSprite(SubmitButton, true);
                                _isDone = false;
                            }
                            else
                            {
                                _automation.Controller.ReleaseMouseButton();
                                _isDone = true;
                                _currentSoundCount++;
                            }
                        }
                        else if (_isDone)
                        {
                            //because 1st button count starts at 0 instead of 1 like all the other ones.

                            if (_currentSoundCount == 1 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                // Same button chain as state 3, driven by interaction 9, with the
                                // round started at interaction 8 and without the verbose logging.
                                _automation.Controller.ClickOnSprite(Buttons[1].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 2 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[2].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 3 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[3].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 4 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[4].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else
                            {
                                if (SubmitButton.IsEnabled)
                                {
                                    _automation.Controller.ClickOnSprite(SubmitButton, true);
                                    _isDone = false;
                                }
                            }
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _isDone = true;
                            _currentSoundCount++;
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
                    base.SecondIncorrect();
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
                    case 101:
                        _currentSoundCount = 0;
                        _automation.Controller.ClickOnSprite(Buttons[0].CurrentlyShowingButton, true);
                        _isDone = false;
                        break;
                    case 102:
                        // State 7 has no short path: every word plays its sounds through
                        // interactions 101 and 102 before SubmitButton is pressed.
                        if (_isDone)
                        {
                            //because 1st button count starts at 0 instead of 1 like all the other ones.
                            if (_currentSoundCount == 1 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[1].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 2 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[2].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 3 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[3].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else if (_currentSoundCount == 4 && _currentSoundCount < base.Data[_wordCount].NumberOfSounds)
                            {
                                _automation.Controller.ClickOnSprite(Buttons[4].CurrentlyShowingButton, true);
                                _isDone = false;
                            }
                            else
                            {
                                if (SubmitButton.IsEnabled)
                                {

                                    _automation.Controller.ClickOnSprite(SubmitButton, true);

                                    _isDone = false;
                                }
                            }
                        }
                        else
                        {
                            _automation.Controller.ReleaseMouseButton();
                            _isDone = true;
                            _currentSoundCount++;
                        }
                        break;
                    case 8:
                        // Interaction 8 of state 7 moves to the next word, matching the increment
                        // in state 5.
                        _wordCount += 1;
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
                    base.EndingAnimation();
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
                        // posted keeps the result from being posted twice, while AutomationLetsGo
                        // below runs on every visit to interaction 3, including the first.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("Final result: " + _passed + " Dataset: " + base.DataSet);
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        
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
        /// Adds "1.0", "3.0" and "5.0" through "8.0", each false, onto whatever Flow holds; states
        /// 2 and 4 get no key.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
            _automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);

        }
    }
}
