/*
 * Drives the scroll-and-multiple-correct activity automatically in one of two test modes,
 * AllCorrect or AllIncorrect, by overriding each state handler of the activity class. Each
 * override runs the base handler and then, at particular interaction numbers, performs one step of
 * a press-then-release mouse action through the automation controller. The helper methods decide
 * whether to press or release from the controller's IsProcessingClick, and on release they update
 * shared flags and counters. The state overrides read those same fields on later calls to choose
 * the next step. setAnswersLists builds the answer index lists from test_question, and
 * selectAnswer consumes them from the front. The constructor registers the expected flow,
 * interaction 0 of each state checks it, and OutroState verifies the flow and posts the pass/fail
 * result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.UI;

namespace Imagine.Activities.Test_TutorialScrollAndMultipleCorrect
{
    [AutomationActivityTest, AutomationMode(TestModes.AllCorrect, true), AutomationMode(TestModes.AllIncorrect, true)]
    public partial class Test_TutorialScrollAndMultipleCorrect : TutorialScrollAndMultipleCorrect.TutorialScrollAndMultipleCorrect
    {
        #region States

        /// <summary>
        /// Splash and Intro perform no test-specific actions. The base handler is passed, with the
        /// current state and interaction, to the automation's EmptyAutomationState.
        /// </summary>
        [State(States.Splash)]
        public void SplashState()
        {
            _automation.EmptyAutomationState(base.SplashState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Handled the same way as the splash state.
        /// </summary>
        [State(States.Intro)]
        public void IntroState()
        {
            _automation.EmptyAutomationState(base.IntroState, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Every override below follows one pattern. If the automation reports that the activity
        /// should end, LetsGo is called and nothing else runs. Otherwise the base handler runs
        /// inside its own try, so an exception from the activity is logged as an activity error and
        /// the automation step still runs. Exceptions from the automation step itself go to
        /// LogAutomationError.
        /// </summary>
        [State(States.ScrollTutorial1)]
        public void ScrollTutorial1State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ScrollTutorial1State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Interaction 0 reports the state to VerifyFlow with interaction 0, which
                // corresponds to the "<state>.0" entries SetFlow registers. At interaction 7 the
                // pane is scrolled down first, and only then is the bold word pressed and
                // released.
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 7:

                        // moveScrollBar sets _scrollDownInstructionDone only once ScrollPercentage
                        // is exactly 1.0. Until then, each pass through here either presses or
                        // releases the down button.
                        if (!_scrollDownInstructionDone)
                        {
                            moveScrollBar("down");
                        }
                        else
                        {
                            // clickBoldWord sets _clickOnWordDone when it releases the mouse, so
                            // one press and one release make up a full click on _wordOnBottom.
                            if (!_clickOnWordDone)
                            {
                                clickBoldWord(_wordOnBottom);
                            }
                            else
                            {
                                // Clearing the flag after the click lets ScrollTutorial2 reuse
                                // _clickOnWordDone for its own word.
                                _clickOnWordDone = false;
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.ScrollTutorial2)]
        public void ScrollTutorial2State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ScrollTutorial2State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // Mirrors ScrollTutorial1 at interaction 5 instead of 7. It scrolls up until the
                // pane reports exactly 0.0, then clicks _wordOnTop.
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 5:

                        if (!_scrollUpInstructionDone)
                        {
                            moveScrollBar("up");
                        }
                        else
                        {
                            if (!_clickOnWordDone)
                            {
                                clickBoldWord(_wordOnTop);
                            }
                            else
                            {
                                // Resets the shared word-click flag once the click has completed.
                                _clickOnWordDone = false;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.ScrollTutorial3)]
        public void ScrollTutorial3State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ScrollTutorial3State();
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

                    // At interaction 3 the base OnMoveOnButton advances past the scroll tutorial.
                    case 3:

                        OnMoveOnButton();
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.MultipleCorrectTutorial1)]
        public void MultipleCorrectTutorial1State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.MultipleCorrectTutorial1State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // setAnswersLists appends to the three index lists without clearing them.
                        // The practice states therefore clear the lists before calling it again.
                        setAnswersLists();
                        break;

                    case 7:
                       
                        // Both modes take the head of _workingAnswerList, which selectAnswer
                        // removes on release. Both stop after _correctAnswerIndex.Count
                        // selections. Example: four answers with correct indices {1,3}. AllCorrect
                        // works through [1,3], then presses ready once the count reaches 2.
                        // AllIncorrect works through [0,2,1,3], so it selects 0 and 2 before
                        // pressing ready.
                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                            {
                                selectAnswer(_workingAnswerList[0]);
                            }
                            else
                            {
                                // _questionNumPractice is still 0 here, so clickReadyButton resets
                                // _selectAnswerTimesThrough when it releases.
                                clickReadyButton();
                            }
                        }

                        if (_automation.TestMode == TestModes.AllIncorrect)
                        {
                            if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                            {
                                selectAnswer(_workingAnswerList[0]);
                            }
                            else
                            {
                                clickReadyButton();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.MultipleCorrectPractice1)]
        public void MultipleCorrectPractice1State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.MultipleCorrectPractice1State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                // The practice question is answered at interaction 4, after the ready button and
                // the pop-up button have each been pressed and released.
                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Question number 1 tells clickReadyButton and IncorrectState which
                        // counting rules to apply. The flag is cleared so CorrectState judges this
                        // question alone.
                        _questionNumPractice = 1;
                        _passedThroughIncorrectMode = false;
                        break;

                    case 3:

                        // Resets per-question progress and rebuilds the index lists from the
                        // current test_question. _firstTimeIncorrect is set so the first Incorrect
                        // visit for this question resets the counters.
                        _clickedOnReadyButton = false;
                        _firstTimeIncorrect = true;
                        _workingAnswerList.Clear();
                        _correctAnswerIndex.Clear();
                        _inCorrectAnswerIndex.Clear();
                        setAnswersLists();

                        break;

                    case 4:

                        // Until _clickedOnPopUpButton is set, this case runs the preliminary
                        // sequence in the else branch. Answers are chosen only after the pop-up
                        // has been dismissed.
                        if (_clickedOnPopUpButton)
                        {
                            // The correct way for the question
                            if (_automation.TestMode == TestModes.AllCorrect)
                            {
                                if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                                {
                                    // When test_havePlayedNowGet2 is false, the ready button is
                                    // pressed after one answer. For question 1, clickReadyButton
                                    // then leaves _selectAnswerTimesThrough at 1, so later passes
                                    // keep pressing ready. When it is true, all correct answers
                                    // are selected first and the count is reset on release.
                                    if (!test_havePlayedNowGet2 && _selectAnswerTimesThrough == 1)
                                    {
                                        clickReadyButton();
                                    }
                                    else
                                    {
                                        selectAnswer(_workingAnswerList[0]);
                                    }
                                }
                                else
                                {
                                    clickReadyButton();
                                }
                            }

                            // The incorrect way for the question
                            if (_automation.TestMode == TestModes.AllIncorrect)
                            {
                                // In this practice question -- after failing 4 times, the answers change
                                // from incorrect to correct.  So we want to check first, if we've went 
                                // through the list without any.  If so click ready again.
                                if (_workingAnswerList.Count == 0)
                                {
                                    // The emptiness check must come first because indexing an
                                    // empty list throws. An empty list means selectAnswer has
                                    // removed every index, incorrect and correct, so only the
                                    // ready button is pressed from here on.
                                    clickReadyButton();
                                }
                                else
                                {
                                    // The comparison uses the number of correct answers even in
                                    // this mode. With the incorrect indices queued first, the
                                    // first picks are wrong answers whenever at least that many
                                    // incorrect answers exist.
                                    if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                                    {
                                        selectAnswer(_workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        clickReadyButton();
                                    }
                                }

                            }
                        }
                        else
                        {
                            // The ready button comes first: its release sets
                            // _clickedOnReadyButton, which makes the next passes press and release
                            // the pop-up button. That release sets _clickedOnPopUpButton and
                            // clears the ready flag.
                            if (_clickedOnReadyButton)
                            {
                                clickPopUpButton();
                            }
                            else
                            {
                                clickReadyButton();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Bound by its attribute to the MultipleCorrectPractice2 state, and it calls the base
        /// MultipleCorrectPractice2State. It follows the Practice1 sequence one interaction earlier
        /// and without the early ready press. It also clears _clickedOnPopUpButton, so the ready
        /// and pop-up sequence runs again for this question.
        /// </summary>
        [State(States.MultipleCorrectPractice2)]
        public void MultipleCorrectTutorial3State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.MultipleCorrectPractice2State();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _passedThroughIncorrectMode = false;
                        // Question number 2 makes clickReadyButton always reset the selection
                        // count. It also makes IncorrectState select one answer fewer than the
                        // number of correct answers before pressing ready.
                        _questionNumPractice = 2;
                        break;

                    case 2:
                       
                        // Same per-question reset as Practice1, plus the pop-up flag. Without that
                        // flag reset, the answering branch would start before the pop-up appears.
                        _clickedOnReadyButton = false;
                        _clickedOnPopUpButton = false;
                        _firstTimeIncorrect = true;
                        _workingAnswerList.Clear();
                        _correctAnswerIndex.Clear();
                        _inCorrectAnswerIndex.Clear();
                        setAnswersLists();

                        break;

                    case 3:

                        if (_clickedOnPopUpButton)
                        {
                            if (_automation.TestMode == TestModes.AllCorrect)
                            {
                                if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                                {
                                    selectAnswer(_workingAnswerList[0]);
                                }
                                else
                                {
                                    clickReadyButton();
                                }
                            }

                            // Incorrect-mode handling identical to Practice1: press ready once the
                            // working list is empty, otherwise pick from its head up to the
                            // correct-answer count.
                            if ((_automation.TestMode == TestModes.AllIncorrect) && (_automation.TestMode == TestModes.AllIncorrect))
                            {
                                if (_workingAnswerList.Count == 0)
                                {
                                    clickReadyButton();
                                }
                                else
                                {
                                    if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                                    {
                                        selectAnswer(_workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        clickReadyButton();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Ready, then pop-up, as in Practice1. Each button takes a press call
                            // and a release call.
                            if (_clickedOnReadyButton)
                            {
                                clickPopUpButton();
                            }
                            else
                            {
                                clickReadyButton();
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.Correct)]
        public void CorrectState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.CorrectState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // In AllIncorrect mode, reaching Correct counts as a failure unless
                        // IncorrectState set _passedThroughIncorrectMode since the practice state
                        // last cleared it. _passed stays false until OutroState posts it.
                        if (_automation.TestMode == TestModes.AllIncorrect && !_passedThroughIncorrectMode)
                        {
                            _logger.Error(string.Format("@@@@ DEBUG @@@@ CORRECT_STATE -- FAILED -- TestMode: {0} -- An incorrect answer was not picked in quesiton {1} before coming to the correct state.", _automation.TestMode, _questionNumPractice));
                            _passed = false;
                        }

                        break;

                    case 3:

                        // Interaction 3 advances out of the correct feedback.
                        OnMoveOnButton();
                        break; 
               }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.Incorrect)]
        public void IncorrectState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IncorrectState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {

                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        
                        // Only the first Incorrect visit per question resets the counters. Later
                        // visits for the same question keep _clickedReadyButtonTimesThrough, which
                        // drives the switch to correct answers below. Setting
                        // _passedThroughIncorrectMode here is what CorrectState checks in
                        // AllIncorrect mode.
                        if (_firstTimeIncorrect)
                        {
                            _selectAnswerTimesThrough = 0;
                            _selectAnswerTimesThrough = 0;
                            _clickedReadyButtonTimesThrough = 0;
                            _clickedOnReadyButton = false;
                            _firstTimeIncorrect = false;
                            _passedThroughIncorrectMode = true;
                        }
                        
                        // Any visit to Incorrect fails an AllCorrect run.
                        if (_automation.TestMode == TestModes.AllCorrect)
                        {
                            _logger.Error(string.Format("@@@@ DEBUG @@@@ INCORRECT_STATE -- FAILED -- TestMode: {0} -- An incorrect answer was picked in quesiton {1}", _automation.TestMode, _questionNumPractice));
                            _passed = false;
                        }

                        break;

                    case 4:

                        if (_debug)
                        {
                            _logger.Debug("@@@@ DEBUG @@@@ Current Question: " + _questionNumPractice);
                        }
                        
                        // Once the activity enables Next, moving on takes priority over any
                        // further answering.
                        if (NavBar.IsButtonEnabled(NavBarButton.Next))
                        {
                            OnMoveOnButton();
                        }
                        else
                        {
                            // Before the third ready clic we want to change the list from
                            // incorrect to correct answers.
                            if (_clickedReadyButtonTimesThrough == 2 || _clickedReadyButtonTimesThrough == 3)
                            {
                                // The counter increases on both the press call and the release
                                // call, so a full ready click adds 2. Trace: the first click in
                                // the branch below takes it 0→1→2. A second ready click here takes
                                // it 2→3→4 without selecting anything.
                                clickReadyButton();
                                _clickedReadyButtonTimesThrough++;
                            }

                            else if (_clickedOnReadyButton && _clickedReadyButtonTimesThrough == 4)
                            {
                                // Reached at count 4, once the release that made it 4 has set
                                // _clickedOnReadyButton. The working list is rebuilt from correct
                                // indices only, in either mode, so later selections from its head
                                // are correct answers. _clickedOnReadyButton is cleared so that
                                // the following passes fall to the answering branch.
                                _selectAnswerTimesThrough = 0;
                                _clickedOnReadyButton = false;
                                _workingAnswerList.Clear();
                                _correctAnswerIndex.Clear();
                                _inCorrectAnswerIndex.Clear();
                                for (int q = 0; q < test_question.AllAnswers.Count; q++)
                                {
                                    if (test_question.CorrectAnswers.Contains(q))
                                    {
                                        _correctAnswerIndex.Add(q);
                                    }
                                    else
                                    {
                                        _inCorrectAnswerIndex.Add(q);
                                    }
                                }

                                for (int n = 0; n < _correctAnswerIndex.Count; n++)
                                {
                                    _workingAnswerList.Add(_correctAnswerIndex[n]);
                                }
                            }
                            else
                            {
                                // For question 2 one fewer answer is selected before pressing
                                // ready. Example: with 3 correct answers, two are selected and the
                                // third pass presses ready.
                                if (_questionNumPractice == 2)
                                {
                                    if (_selectAnswerTimesThrough < (_correctAnswerIndex.Count - 1))
                                    {
                                        selectAnswer(_workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        clickReadyButton();
                                        _clickedReadyButtonTimesThrough++;
                                    }
                                }
                                else
                                {
                                    // For question 1 as many answers are selected as there are
                                    // correct ones. Each ready press and release below also adds
                                    // to the click counter.
                                    if (_selectAnswerTimesThrough < _correctAnswerIndex.Count)
                                    {
                                        selectAnswer(_workingAnswerList[0]);
                                    }
                                    else
                                    {
                                        clickReadyButton();
                                        _clickedReadyButtonTimesThrough++;
                                    }
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.Outro)]
        public void OutroState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.OutroState();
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
                        // Warns in debug runs that debug output is still switched on.
                        if (_debug)
                        {
                            _logger.Warning(string.Format("@@@@ DEBUG @@@@ TURN OFF DEBUG"));
                        }
                        
                        // _posted makes the result get verified and posted only once.
                        // VerifyFlowAtEnd receives the accumulated _passed and its return value is
                        // what is logged and posted. Any later pass at interaction 3 hands control
                        // to AutomationLetsGo instead.
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(States.RewardScreen)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Set the Current Interaction
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch(_currentInteraction)
                {
                    // The only automated step on the reward screen is AutomationLetsGo at
                    // interaction 43.
                    case 43:

                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion       

        #region Helper Interactions

        /// <summary>
        /// Takes two calls per scroll step: the first presses the down or up button, and the next,
        /// while the controller still reports a click in progress, releases it. Any direction other
        /// than "down" is treated as up.
        /// </summary>
        public void moveScrollBar(string direction)
        {
            if (_debug) { _logger.Info(string.Format("@@@@ DEBUG @@@@ moveScrollBar --> Current Percentage = {0}", test_paragraphScrollPane.ScrollPercentage.ToString())); }

            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
            }
            else
            {
                if (direction == "down")
                {
                    _automation.Controller.ClickOnSprite(test_paragraphScrollPane.DownButton, true, 0, 0f, 0f, 10, null);
                }
                else
                {
                    _automation.Controller.ClickOnSprite(test_paragraphScrollPane.UpButton, true, 0, 0f, 0f, 10, null);
                }
            }
            
            // The end check runs on both press and release calls. It compares for exact equality,
            // so the done flag is set only when the pane reports exactly 1.0 going down or 0.0
            // going up.
            if (direction == "down")
            {
                if (test_paragraphScrollPane.ScrollPercentage == 1.0)
                {
                    _scrollDownInstructionDone = true;
                }
            }
            else
            {
                if (test_paragraphScrollPane.ScrollPercentage == 0.0)
                {
                    _scrollUpInstructionDone = true;
                }
            }

        }

        /// <summary>
        /// Presses on the word's screen position and, on the following call, releases and sets
        /// _clickOnWordDone. The scroll tutorial states read that flag to finish the step.
        /// </summary>
        public void clickBoldWord(string wordToClick)
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug){ _logger.Info(string.Format("@@@@ DEBUG @@@@ clickBoldWord -- Releasing Mouse from word ({0}) -- TestMode ({1})", wordToClick, _automation.TestMode));}
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickOnWordDone = true;
            }
            else
            {
                if (_debug){ _logger.Info(string.Format("@@@@ DEBUG @@@@ clickBoldWord -- Word to click on = ({0}) -- TestMode ({1})", wordToClick, _automation.TestMode));}
                paragraphTxt = test_paragraphText.ToString();
                // The word's character index from the mesh text, plus 2, is converted to a
                // location relative to the text and then offset by the text's screen location. If
                // the word is absent, IndexOf returns -1 and the position passed becomes 1.
                QuaviTix.Point newWordLocation = test_paragraphText.ConvertPositionToLocation(test_paragraphText.GetTextMeshText().IndexOf(wordToClick) + 2) + test_paragraphText.ScreenLocation;
                // The click point is moved 7 units down in Y from the converted location.
                newWordLocation.Y = newWordLocation.Y + 7;

                _automation.Controller.ClickOnPoint(newWordLocation);
            }
        }

        /// <summary>
        /// Presses the ready button, then on the next call releases it and records
        /// _clickedOnReadyButton. The release also decides whether the answer-selection count
        /// restarts.
        /// </summary>
        public void clickReadyButton()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnReadyButton = true;

                // The selection count is reset for question numbers 0 and 2. For question 1 it is
                // reset only when test_havePlayedNowGet2 is true. Otherwise it keeps its value,
                // which the Practice1 early-ready branch relies on.
                if (_questionNumPractice == 0) { _selectAnswerTimesThrough = 0; }

                if (_questionNumPractice == 1)
                {
                    if (test_havePlayedNowGet2) { _selectAnswerTimesThrough = 0; }
                }

                if (_questionNumPractice == 2) { _selectAnswerTimesThrough = 0; }

                if (_debug) 
                { 
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ clickReadyButton -- Release Mouse -- Ready Button for question ({0}) -- TestMode ({1})", _questionNumPractice, _automation.TestMode));
                }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_readyButton, true, 0, 0f, 0f, 10, null);

                if (_debug) 
                { 
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ clickReadyButton -- Click on Sprite -- Ready Button for question ({0}) -- TestMode ({1})", _questionNumPractice, _automation.TestMode));
                }
            }
        }

        /// <summary>
        /// Press then release. The release clears the ready flag and sets _clickedOnPopUpButton,
        /// which switches the practice states from the button sequence to answering.
        /// </summary>
        public void clickPopUpButton()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _clickedOnReadyButton = false;
                _clickedOnPopUpButton = true;
                _clickedOnReadyButton = false;
                if (_debug) { _logger.Info(string.Format("@@@@ DEBUG @@@@ clickPopUpButton -- Release Mouse -- Popup Button -- TestMode ({0})", _automation.TestMode)); }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_popUpButton, true, 0, 0f, 0f, 10, null);
                if (_debug) { _logger.Info(string.Format("@@@@ DEBUG @@@@ clickPopUpButton -- Click on Sprite -- Popup Button -- TestMode ({0})", _automation.TestMode)); }
            }
        }

        /// <summary>
        /// Press on AllAnswers[indexValue], then release on the next call. Only the release removes
        /// the value from _workingAnswerList, by value and first occurrence, and counts the
        /// selection, so the list head passed in by the callers advances one answer per completed
        /// click.
        /// </summary>
        public void selectAnswer(int indexValue)
        {
            if (_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ReleaseMouseButton(0, true);
                _workingAnswerList.Remove(indexValue);
                _selectAnswerTimesThrough++;
                if (_debug) { _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- Release Mouse from answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode)); }
            }
            else
            {
                _automation.Controller.ClickOnSprite(test_question.AllAnswers[indexValue], true, 0, 0f, 0f, 10, null);
                if (_debug) { _logger.Info(string.Format("@@@@ DEBUG @@@@ selectAnswer -- Click on answer sprite index value {0} -- TestMode ({1})", indexValue, _automation.TestMode)); }
            }
            
        }

        /// <summary>
        /// Each answer index from 0 to AllAnswers.Count - 1 goes into exactly one of the correct or
        /// incorrect lists, according to CorrectAnswers.Contains. The working list is then filled
        /// for the running mode. All three lists are appended to, so callers clear them first when
        /// reloading.
        /// </summary>
        public void setAnswersLists()
        {
            // Load answers up front.  Need to know what is correct and what is incorrect
            for (int i = 0; i < test_question.AllAnswers.Count; i++)
            {
                if (test_question.CorrectAnswers.Contains(i))
                {
                    _correctAnswerIndex.Add(i);
                }
                else
                {
                    _inCorrectAnswerIndex.Add(i);
                }
            }

            // AllCorrect works only through correct indices. Example: correct {1,3} of four
            // answers gives [1,3].
            if (_automation.TestMode == TestModes.AllCorrect)
            {
                for (int g = 0; g < _correctAnswerIndex.Count; g++)
                {
                    _workingAnswerList.Add(_correctAnswerIndex[g]);
                }
            }

            // In the incorrect list the incorrect answers come first, followed by the correct answers
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                // AllIncorrect queues incorrect indices first. Example: correct {1,3} of four
                // answers gives [0,2,1,3]. In any other test mode the working list is left
                // unchanged.
                for (int d = 0; d < _inCorrectAnswerIndex.Count; d++)
                {
                    _workingAnswerList.Add(_inCorrectAnswerIndex[d]);
                }

                for (int c = 0; c < _correctAnswerIndex.Count; c++)
                {
                    _workingAnswerList.Add(_correctAnswerIndex[c]);
                }
            }


            // Debug output lists all three lists, so the working list can be compared with the
            // running mode.
            if (_debug)
            {
                for (int q = 0; q < _correctAnswerIndex.Count; q++)
                {
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _correctAnswerIndex list value = {0} --> Used in TestMode AllCorrect.", _correctAnswerIndex[q]));
                }

                for (int w = 0; w < _inCorrectAnswerIndex.Count; w++)
                {
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _inCorrectAnswerIndex list value = {0} --> Used in TestMode AllIncorrect.", _inCorrectAnswerIndex[w]));
                }

                for (int e = 0; e < _workingAnswerList.Count; e++)
                {
                    _logger.Info(string.Format("@@@@ DEBUG @@@@ _workingAnswerList list value = {0} --> This should match the list from the running TestMode. ({1})", _workingAnswerList[e], _automation.TestMode));
                }
            }
        }

        #region Member Variables
        private readonly Imagine.Automation.IAutomation _automation;
        private readonly Imagine.Interface.Framework.ILogger _logger;

        /// <summary>
        /// Set from StateManager.Interaction at the start of each state override. -1 before any
        /// state has run.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set false, by CorrectState or IncorrectState. OutroState
        /// passes it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Guards OutroState so the final result is posted once.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Gates all debug logging and, in the constructor, the grid and mouse indicator.
        /// </summary>
        private bool _debug = false;
        /// <summary>
        /// Set by moveScrollBar when the pane reaches its bottom or top. Never cleared in this
        /// class.
        /// </summary>
        private bool _scrollDownInstructionDone;
        private bool _scrollUpInstructionDone;
        /// <summary>
        /// Set on release by clickBoldWord and cleared by the scroll tutorial state on its next
        /// pass.
        /// </summary>
        private bool _clickOnWordDone;
        /// <summary>
        /// Reset to true by the practice states when they reload answers, and cleared on the first
        /// Incorrect visit.
        /// </summary>
        private bool _firstTimeIncorrect = true;
        private bool _clickedOnPopUpButton;
        private bool _clickedOnReadyButton;
        /// <summary>
        /// Cleared at interaction 0 of each practice state and set by IncorrectState. CorrectState
        /// reads it in AllIncorrect mode.
        /// </summary>
        private bool _passedThroughIncorrectMode;

        /// <summary>
        /// Words located in the paragraph text by IndexOf for the scroll tutorial clicks.
        /// </summary>
        private string _wordOnBottom = "Real";
        private string _wordOnTop = "people";
        private string paragraphTxt = "";


        /// <summary>
        /// Answer indices for test_question. The working list is the queue that selectAnswer
        /// consumes from the front.
        /// </summary>
        private List<int> _correctAnswerIndex = new List<int>();
        private List<int> _inCorrectAnswerIndex = new List<int>();
        private List<int> _workingAnswerList = new List<int>();

        /// <summary>
        /// Completed answer selections since the last reset. Incremented only on release.
        /// </summary>
        private int _selectAnswerTimesThrough;
        /// <summary>
        /// Ready presses and releases counted by IncorrectState, two per full click. Reset on the
        /// first Incorrect visit per question.
        /// </summary>
        private int _clickedReadyButtonTimesThrough;

        /// <summary>
        /// 0 during the tutorial, then 1 and 2 as set by the practice states. It picks the reset
        /// and counting rules in clickReadyButton and IncorrectState.
        /// </summary>
        private int _questionNumPractice;
        #endregion

        #endregion
        #region Constructor

        /// <summary>
        /// Passes the activity dependencies and factories to the base class, keeps the automation
        /// and the logger from the dependencies, and registers this instance with the automation
        /// before building the expected flow.
        /// </summary>
        public Test_TutorialScrollAndMultipleCorrect(ActivityDependencies dependencies, IAutomation auto, IVerticalScrollPaneFactory verticalScrollFactory, IMultipleCorrectFactory mulitpleCorrectFactory)
            : base(dependencies, verticalScrollFactory, mulitpleCorrectFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }

            SetFlow();
        }

        #endregion

        #region SetFlow
        /// <summary>
        /// Registers one "&lt;state number&gt;.0" key per expected state, each starting at false.
        /// Interaction 0 of each override passes that state and 0 to VerifyFlow.
        /// </summary>
        private void SetFlow()
        {
            _automation.Flow.Add(((int)States.Splash).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.Intro).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.ScrollTutorial1).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.ScrollTutorial2).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.ScrollTutorial3).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.MultipleCorrectTutorial1).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.MultipleCorrectPractice1).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.MultipleCorrectPractice2).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.Correct).ToString() + ".0", false);
            _automation.Flow.Add(((int)States.Outro).ToString() + ".0", false);

            // Incorrect is expected only in AllIncorrect mode, since IncorrectState fails an
            // AllCorrect run.
            if (_automation.TestMode == TestModes.AllIncorrect)
            {
                _automation.Flow.Add(((int)States.Incorrect).ToString() + ".0", false);
            }
        }
        #endregion
    }
}
