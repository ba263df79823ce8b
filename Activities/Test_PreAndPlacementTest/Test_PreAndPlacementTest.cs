using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Rectangles;
using Imagine.Interface.Static;
using Imagine.Interface.Symbols;
using Imagine.Interface.UI;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PreAndPlacementTest
{
    [AutomationActivityTest]
    [AutomationMode(TestModes.Normal)]
    [AutomationMode(TestModes.Random)]
    [AutomationMode(TestModes.Tricky)]
    public class Test_PreAndPlacementTest : PreAndPlacementTest.PreAndPlacementTest
    {
        #region Fields
        private int _currentInteraction = -1;
        private int _currentAnswer = -1;
        private int _correctAnswer = -1;
        private int _answeredCorrectNum;
        private int _answerOptionIndex;

        private int _numOfIncorrectsAttempts;
        private int _mixedCounter;

        bool _answerFound;
        bool _mouseReleased = true;

        private bool _posted;

        private Dictionary<string, object> _listScriptString;

        DateTime _startTime;
        bool _doneWithPopUpWait = false;
        bool _passed = true;
        bool _clearedPopUp = false;

        // the following fields are used to wait long enough for a passage or instruction sound to play
        bool _hasPassage;
        int _passageWordCount;
        int _timerDuration;

        List<int> _listOfCorrectAnswers;
        bool _answersCollected;
        int _correctAnswerIndex;

        private readonly IDateTime _dateTime;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        private readonly IAutomationDetector _automationDetector;

        #endregion

        public Test_PreAndPlacementTest(ActivityDependencies dependencies
                                          , IAutomation auto
                                          , IDateTime dateTime
                                          , IPreviousActivityData previousActivityData
                                          , IAutomationDetector automationDetector
                                          , IVerticalScrollPaneFactory scrollPaneFactory
                                          , ISelectableTextFactory selectableTextFactory
                                          , IDragToOrderFactory dragToOrderFactory
            )
            : base(dependencies, dateTime, previousActivityData, scrollPaneFactory, selectableTextFactory, dragToOrderFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            _automation.SetupAutomation(this);

            this._automationDetector = automationDetector;

            SetFlow();
        }

        #region State

        [State(1)]
        public void State1()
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
                    RunTest();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // CHECK THE FLOW
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** - Disable the UtilBar!");
                            UtilBar.Disable();
                        }

                        // This section MUST be in State1.0.  RunTest in the Activity for PlacementTest does the
                        // VerifySoundsToPlay and if Automation.Script is not set before then automation will freak out since
                        // it might not know what sounds should play.  This is why we can't just put it in INIT.
                        // This looks redundant to the next (if) BUT they are not the same.  This is the one that
                        // catches repeat scenario tests AFTER the initial data is reset.
                        if (_automation.Script != null && ((_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence))
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script NOT NULL");
                            _listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL");
                        }

                        if (_listScriptString != null)
                        {
                            if (_listScriptString.Count > 1)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ - listScriptString.Count = (" + _listScriptString.Count() + ")");
                            }
                        }
                        else
                        {
                            _logger.Info("**** DEBUG **** listScriptString = null");
                        }

                        break;
                    case 4:     //State 1.3 popup response of 'yes'
                        _doneWithPopUpWait = false; // resetting for next question
                        _clearedPopUp = false; // resetting for next question

                        // Guarded because the last popup may come after the final question, when
                        // the index is already past the list.
                        if (test_currentQuestionNum < test_testQuestions.Count)
                        {
                            _hasPassage = test_testQuestions[test_currentQuestionNum].TestPassage != null && !string.IsNullOrEmpty(test_testQuestions[test_currentQuestionNum].TestPassage.Text) && !string.IsNullOrEmpty(test_testQuestions[test_currentQuestionNum].TestPassage.Text.Trim());
                            _passageWordCount = _hasPassage ? test_testQuestions[test_currentQuestionNum].TestPassage.Text.Split(' ').Length : 0;
                            // The outer conditional binds only to the second choice, so the extra
                            // second is added to the 5 and 10 second cases but not the short one:
                            // 12 words gives 1500 ms, 30 words 6000 ms, 80 words 11000 ms.
                            _timerDuration = _passageWordCount < 20 ? 1500 : (_passageWordCount < 50 ? 5000 : 10000) + 1000; //give plenty of time in case its an instruction sound
                        }

                        _numOfIncorrectsAttempts = 0;
                        _answerOptionIndex = 0;
                        _correctAnswerIndex = 0;
                        _answersCollected = false;

                        _answerFound = false;

                        break;

                    case 5:

                        // The popup close can occasionally get in the way, so this code adds a wait for it
                        if (!_doneWithPopUpWait && test_popUpClose != null)
                        {
                            if (test_popUpClose.Visible) //if it's there, check to see if we are done waiting for enough time
                            {
                                // the popup close can conflict with the disabling of the sprite when the ITextSprite is playing
                                if (_automation.Controller.IsProcessingClick == true)
                                {
                                    // Stepping the index back makes ClickItem retry the option
                                    // whose click was interrupted, since ClickItem has already
                                    // moved past it on its release path.
                                    _answerOptionIndex = Math.Max(0, _answerOptionIndex - 1); //reset the current button
                                    _clearedPopUp = true; //now popup is closed
                                    _startTime = _dateTime.Now;
                                    _automation.Controller.ReleaseMouseButton(0);
                                    break;
                                }
                                if (_clearedPopUp == true)
                                {
                                    // do not retry the popClose
                                    break;
                                }
                                _automation.Controller.ClickOnSprite(test_popUpClose);
                                break;
                            }


                            if (_clearedPopUp == true)// sprite clear, but popup might be in audio state, so wait for a bit
                            {
                                //checking elapsed time
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > _timerDuration)
                                {
                                    _doneWithPopUpWait = true;
                                }
                            }


                            if (_clearedPopUp == true)// The popup response has been clicked, now wait while it should be reading the instruction out loud
                            {
                                if ((_dateTime.Now - _startTime).TotalMilliseconds < _timerDuration)
                                {
                                    break; //Just keep waiting until enough time has passed
                                }
                            }

                        }

                        // The correct options are gathered once per question; _answersCollected is
                        // reset when the next popup is answered.
                        if (!_answersCollected && test_currentPlayer != null) // gather the available correct answers
                        {
                            _listOfCorrectAnswers = GetNumberOfCorrectAnswers(test_currentPlayer);
                            _answersCollected = true;
                        }

                        // A single-answer question first plays each option in turn through
                        // ClickItem; only after every option has been processed does control fall
                        // through to answering.
                        if (UserInput.IsEnabled && test_currentPlayer != null && _listOfCorrectAnswers.Count <= 1 && _answerOptionIndex < test_currentPlayer.Count)
                        {
                            ClickItem(test_currentPlayer[_answerOptionIndex], ref _answerOptionIndex);
                        }
                        else if (UserInput.IsEnabled && NavBar.IsButtonEnabled(NavBarButton.Forward_MoveOn) && _mouseReleased)
                        {
                            this.OnMoveOnButton();
                        }
                        else if (UserInput.IsEnabled && _mouseReleased && !_answerFound)
                        {
                            if (_listOfCorrectAnswers.Count > 1)
                            {
                                if (_automation.TestMode == TestModes.Normal) // finds all the answers
                                {
                                    if (_correctAnswerIndex < _listOfCorrectAnswers.Count)
                                    {
                                        _correctAnswer = _listOfCorrectAnswers[_correctAnswerIndex];
                                        _currentAnswer = _correctAnswer;
                                        _correctAnswerIndex++;
                                        // The point is counted only after the last correct option
                                        // is picked, since a multi-answer question scores once
                                        // when complete.
                                        if (_correctAnswerIndex >= _listOfCorrectAnswers.Count)
                                        {
                                            _answerFound = true;
                                            _answeredCorrectNum++;
                                        }
                                    }
                                }
                                else if ((_automation.TestMode == TestModes.Random || _automation.TestMode == TestModes.Tricky) && _correctAnswerIndex < _listOfCorrectAnswers.Count - 1) // fails to get all the answers
                                {
                                    _correctAnswer = _listOfCorrectAnswers[_correctAnswerIndex];
                                    _currentAnswer = _correctAnswer;
                                    _correctAnswerIndex++;
                                    if (_correctAnswerIndex >= _listOfCorrectAnswers.Count - 1)
                                    {
                                        _answerFound = true;
                                    }
                                }
                            }
                            else
                            {
                                // Single throws unless exactly one option is flagged "Correct", so
                                // a single-answer question with zero or several correct flags ends
                                // in the automation error log.
                                _correctAnswer = test_currentPlayer.IndexOf(test_currentPlayer.Single(opt => (bool)opt.Vars["Correct"]));
                                _currentAnswer = _correctAnswer;

                                if (_numOfIncorrectsAttempts < 1)
                                {
                                    _answerFound = true;
                                }

                                // A wrong answer is attempted only once per question; after it the
                                // next pass answers correctly without counting a point, because
                                // the question is already scored wrong.
                                if (!SetResult(_automation.TestMode, ref _mixedCounter) && _numOfIncorrectsAttempts == 0)
                                {
                                    // pick another option to answer this question wrong
                                    _numOfIncorrectsAttempts++;
                                    // The wrong pick is option 0 unless 0 is the correct one, in
                                    // which case it is option 1, so every question needs at least
                                    // two options.
                                    _currentAnswer = _currentAnswer != 0 ? 0 : 1;
                                }
                                else if (_numOfIncorrectsAttempts == 0)
                                {
                                    // This is the last sound played on each question of PubPlacement test, and that it is not an anwser option
                                    if (DataSet >= 8001 && DataSet <= 8006)
                                    {
                                        string questionID = test_testQuestions[test_currentQuestionNum].TestQuestionId;
                                        if (test_testQuestions[test_currentQuestionNum].Text != null && questionID != "-1")
                                        {
                                            _logger.Info(String.Format("@@@ DEBUG @@@ - test_testQuestions[test_currentQuestionNum].Text = {0}", test_testQuestions[test_currentQuestionNum].Text));
                                            _answeredCorrectNum++;
                                        }
                                    }
                                    // This all acccounts for feedback sounds
                                    else if ((DataSet > 1000 && (test_currentPlayer[_currentAnswer].MediaName != "D")) || (DataSet < 1000)) // D is 'done', not an answer so we don't count it twice
                                    {
                                        _answeredCorrectNum++;
                                    }
                                }
                            }


                            _logger.Info(string.Format("@@@ DEBUG @@@ - Activity correct answers= {0}. Automation correct answer count= {1}", test_testResults.NumberCorrect, _answeredCorrectNum));
                            _logger.Info(string.Format("@@@ DEBUG @@@ QuestionID= {0}, currentQuestionNum= {3}, currentAnswer= {1}, correctAnswer= {2}",
                                test_testQuestions[test_currentQuestionNum].TestQuestionId, _currentAnswer, _correctAnswer, test_currentQuestionNum));

                            _automation.Controller.ClickOnSprite(test_currentPlayer[_currentAnswer]);
                            _mouseReleased = false;
                            _startTime = _dateTime.Now;
                        }
                        else if (UserInput.IsEnabled && _mouseReleased && test_CheckButton.IsEnabled)
                        {
                            // The check button is pressed only 1.5 seconds after the last answer
                            // click, giving its feedback time to finish.
                            if ((_dateTime.Now - _startTime).TotalMilliseconds > 1500)
                            {
                                _mouseReleased = false;
                                _answerFound = false;
                                _automation.Controller.ClickOnSprite(this.test_CheckButton);
                            }
                        }
                        else if (UserInput.IsEnabled && _mouseReleased == false) //Logging test should fail if automation can't release mouse
                        {
                            _mouseReleased = true;

                            if (_automation.Controller.IsProcessingClick) //For debugging.  I left this in as it bumps up didAutomationFailSoft
                            {
                                _automation.Controller.ReleaseMouseButton(0, false);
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

        [State(2)]
        public void State2()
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
                    ExitTest();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        AccountForSpecialAudioFilesThatAreNotUsedYet();

                        // A count of -1 is treated as no correct answers before the comparison.
                        if (_answeredCorrectNum == -1)
                        {
                            _answeredCorrectNum = 0;
                        }

                        // Data set 30000 skips the score comparison, but the flow check and result
                        // posting still run.
                        if (DataSet != 30000 && test_testResults.NumberCorrect != _answeredCorrectNum && !_posted)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Activity correct answers = " + test_testResults.NumberCorrect + ". Automation correct answers (answeredCorrectNum) = " + _answeredCorrectNum + ". In TestMode: " + _automation.TestMode);
                            _passed = false;
                        }

                        if (!_posted)
                        {
                            // this fails the final results these are not valid at the moment and don't test when they turn off the game from the menu, or the auto script should not be 0 length
                            _passed = _automation.VerifyFlowAtEnd(_passed);

                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                            _posted = true;

                            _logger.Info("Automation Posting Final Results");
                            _automation.PostFinalResult(_passed);

                            // repeat the last interaction, which will lead to this state again, 
                            // only this time we will pass the else condition on the next repeat because _posted will be true.
                            StateManager.RepeatInteraction();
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

        #endregion

        #region Private functions

        private void AccountForSpecialAudioFilesThatAreNotUsedYet()
        {
            // These are never used, so need to manually init for automation

            if (!_automationDetector.IsGUIMode)
            {
                //Temporarily account for similar passage/question timeout sounds
                if (DataSet >= 8001 && DataSet <= 8006)
                {
                    InitializeVideo("LT_returning");
                }

                if (DataSet < 1000) // Account for the end game report and make it go away
                {
                    for (int i = 2; i <= 15; i++)
                    {
                        InitializeAudio("PT_score_" + i, AudioType.Vocal, AudioRequirement.Mandatory, true);
                    }

                    for (int i = 2; i <= 15; i++)
                    {
                        InitializeAudio("PT_score_outof_" + i, AudioType.Vocal, AudioRequirement.Mandatory, true);
                    }

                    InitializeAudio("PT_19", AudioType.Vocal, AudioRequirement.Mandatory, true);
                }
            }
        }

        // clicks on the item but checks to make sure the item is available with the mouse so that it does not error out!
        // need to keep waiting until that is the case.
        // increments the index only when it has processed that sprite, because that is the only way that we can be sure
        private void ClickItem(ISprite currentSprite, ref int index)
        {
            if (!_automation.Controller.IsProcessingClick)
            {
                _startTime = _dateTime.Now;
                _automation.Controller.ClickOnSprite(currentSprite);
            }
            else
            {
                // wait a bit to make sure it has finished playing 
                if ((_dateTime.Now - _startTime).TotalMilliseconds > 800)
                {
                    index++;
                    _automation.Controller.ReleaseMouseButton(0);
                }
            }
        }

        #endregion

        #region Overrides
        public override void LetsGo(SkipType? skippedType = null)
        {
            _automation.AutomationLetsGo(this);
        }

        #endregion

        #region private helper functions

        // returns if the next click should be correct.
        private bool SetResult(TestModes _TestMode, ref int mixedCounter)
        {
            if (_TestMode == TestModes.Normal)
            {
                return true;
            }
            if (_TestMode == TestModes.Random)
            {
                return false;
            }

            // This gets the right answer from the automation script
            if (_listScriptString != null)
            {
                return _automation.GetAnswer(test_testQuestions[test_currentQuestionNum].TestQuestionId.ToString());
            }
            
            // The below chooses based on the data set, the way IndexAutomation does

            mixedCounter++;
            
            if (DataSet == 310) // 310 for level 2 (the covert test)
            {
                if (mixedCounter < 13)
                {
                    return true;
                }
                return false;
            }
            if (DataSet == 309) // 309 for level 3 (the covert test)
            {
                if (mixedCounter < 12)
                {
                    return true;
                }
                return false;
            }
            if (DataSet == 308) // 308 for level 4 (the covert test)
            {
                if (mixedCounter < 10)
                {
                    return true;
                }
                return false;
            }
            if (DataSet == 401) // 401 for level 5 (the covert test)
            {
                if (mixedCounter < 3)
                {
                    return true;
                }
                return false;
            }
            if (DataSet == 402) // 402 for level 6 (the covert test)
            {
                if (mixedCounter < 2)
                {
                    return true;
                }
                return false;
            }

            // This is a fall-back for when _listScriptString is null
            if (RandomFactory.Next(2) == 0)
            {
                return true;
            }
            return false;

        }

        private void SetFlow()
        {
            // There are no alerts for the level 5X and 6X tests.  All they touch on are verify interactions 0-2
            if (DataSet < 350 || DataSet > 354)
            {
                _automation.Flow.Add(String.Format("{0}.0", 1), false); 
            }
                 
            _automation.Flow.Add(String.Format("{0}.0", 2), false);
        }

        #endregion

        #region PlacementTestCode

        // used for placement test, this needs to have more than one button in it.
        List<int> GetNumberOfCorrectAnswers(List<ISprite> currectPlayerList)
        {
            var result = new List<int>();
            for (var x = 0; x < currectPlayerList.Count; x++)
            {
                if ((bool)currectPlayerList[x].Vars["Correct"])
                {
                    result.Add(x);
                }
            }

            return result;
        }
        #endregion

    }
}
