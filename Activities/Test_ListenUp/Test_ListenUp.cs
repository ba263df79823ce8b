using System;

namespace Imagine.Activities.Test_ListenUp
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Imagine.Activities.ListenUp;
    using Imagine.Automation;
    using QuaviTix;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Feedback;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Scripting;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Tools;

    /// <summary>
    /// Automation for ListenUp activity
    /// </summary>
    [AutomationModeAttribute(TestModes.Correct, true)]
    [AutomationActivityTest]
    [AutomationModeAttribute(TestModes.Mixed, true)]
    public class Test_ListenUp : ListenUp
    {
        /// <summary>
        /// Constant variabele for the constant 2
        /// </summary>
        private const int TWO = 2;
        /// <summary>
        /// Constant variabele for the constant six
        /// </summary>
        private const int SIX = 6;
       /// <summary>
        /// Constant variabele for the constant ten 
        /// </summary>
        private const int TEN = 10;
        /// <summary>
        /// Interface field for IAutomation
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Interface field for ILogger
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Bool variabele for checking if final result is already posted.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Integer variabele to keep track of the current interaction
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Integer variabele for keeping track how many question the test has tried this time.
        /// </summary>
        private int _questionCount; 
        /// <summary>
        /// Bool variabele for check if the test is still passed.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Field; Sprite for the sprite that will be clicked during the test. 
        /// </summary>
        private ISprite _spriteToClick;
        /// <summary>
        /// Bool variabele for checking if audio is still playing.
        /// </summary>
        private bool _audioPlaying;
        /// <summary>
        /// Bool variabele for checking if all question haven been tried to answer once.
        /// </summary>
        private bool _triedAllQuestionsOnce;
        /// <summary>
        /// Bool variabele for checking if a answer was chosen.
        /// </summary>
        private bool _answerSelected; 
        /// <summary>
        /// Field for Random
        /// </summary>
        private readonly Random _randomInt = new Random();
        /// <summary>
        /// Point variabele for checking the checkmark button is at the correct location.
        /// </summary>
        private Point _checkmarkLocation;
        /// <summary>
        /// DateTime variabele for checking current time.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Interface field for IDateTime
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Dictionary holding the script for this test.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// Integer variabele for setting the wait time
        /// </summary>
        private int waitTime = 1000;
        
        /// <summary>
        /// Initializes a new instance of the Test_ListenUp class.
        /// </summary>
        /// <param name="dependencies">The dependencies of the activity.</param>
        /// <param name="auto">An IAutomation instance</param>
        /// <param name="dateTime">An IDateTime instance</param>
        /// <param name="progressDotsFactory">An IProgressDotsFactory instance</param>
        public Test_ListenUp(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IProgressDotsFactory progressDotsFactory) : base(dependencies, progressDotsFactory)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            // Order matters. The automation must be set up before SetFlow fills its Flow and
            // SetupScripting reads its Script, and SetFlow depends on DataSet from the base
            // constructor.
            _automation.SetupAutomation(this, true);
            SetFlow();
            SetupScripting();
        }

        /// <summary>
        /// Used to execute the introduction state.
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(Introduction_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Used to execute the ModelingPart1 state.
        /// </summary>
        [State(2)]
        public void State2()
        {
            // When the automation asks for the activity to end, the state's own logic is skipped
            // and the activity moves on.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        // Activity faults are logged apart from automation faults. The automation
                        // step below still runs after an activity error.
                        ModelingPart1_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            // Interaction 0 of each state records in the flow that this state was
                            // reached.
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            break;
                        case 4:
                            // The clock is reset here, so the click at interaction 5 waits at
                            // least waitTime ms.
                            _startTime = _dateTime.Now;
                            break;
                        case 5:
                            ClickPic(Test_TargetGraphic, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the ModelingCorrectClicked state.
        /// </summary>
        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(ModelingCorrectClicked_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Used to execute the ListenAndAnswerDatasets1To6State.
        /// </summary>
        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        ListenAndAnswerDatasets1To6_State();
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
                            // The count goes up before the answer is chosen, so scripting looks up
                            // the answer by the question number that was just advanced to.
                            CheckAndIncreaseQuestionCount(ref _questionCount, ref _triedAllQuestionsOnce);
                            // The audio handlers are added every time interaction 3 runs. They
                            // only set or clear _audioPlaying, so a handler that fires more than
                            // once leaves the same state.
                            Test_SentenceAudio.Started += AudioStarted;
                            Test_SentenceAudio.Stopped += AudioStopped;
                            _spriteToClick = SetResult(_triedAllQuestionsOnce);
                            break;
                        case 6:
                            ClickPic(_spriteToClick, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the ListenAndAnswerDatasets7To9 state.
        /// </summary>
        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        ListenAndAnswerDatasets7To9State();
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
                        case 14:
                            CheckAndIncreaseQuestionCount(ref _questionCount, ref _triedAllQuestionsOnce);
                            _spriteToClick = SetResult(_triedAllQuestionsOnce);
                            break;
                        case 15:
                            // Interaction 15 runs on repeated ticks. The first successful sprite
                            // click sets _answerSelected, the next ticks press the checkmark, and
                            // a successful checkmark click clears the flag so the next question
                            // starts with a sprite click again.
                            if (!_answerSelected)
                            {
                                if (ClickPic(_spriteToClick, true))
                                {
                                    _answerSelected = true;
                                }
                            }
                            else
                            {
                                // Screen point of the checkmark, taken as 76 px right and 11 px
                                // down from the chosen answer sprite's location, e.g. a sprite at
                                // (200, 300) gives a click at (276, 311).
                                _checkmarkLocation = new Point(((IVisibleComponent)_spriteToClick).Location.X + 76, ((IVisibleComponent)_spriteToClick).Location.Y + 11);

                                if (ClickLocation(_checkmarkLocation))
                                {
                                    _answerSelected = false;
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
        }

        /// <summary>
        /// Used to execute the Correct state.
        /// </summary>
        [State(6)]
        public void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        CorrectState();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // The timer started here holds interaction 1 through RepeatInteraction
                            // until waitTime ms have passed.
                            _startTime = _dateTime.Now;
                            break;
                        case 1:
                            if ((this._dateTime.Now - _startTime).TotalMilliseconds < waitTime)
                            {
                                StateManager.RepeatInteraction();
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the CorrectDatasets1To6 state.
        /// </summary>
        [State(7)]
        public void State7()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    var state = StateManager.State;
                 
                    try
                    {
                        ForceCorrectDatasets1To6_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(state, _currentInteraction);
                            Test_SentenceAudio.Started += AudioStarted;
                            // Here Started is hooked to the plain sentence audio and Stopped to
                            // the stressed sentence audio, so _audioPlaying clears when the
                            // stressed audio ends.
                            Test_SentenceAudioStressed.Stopped += AudioStopped;
                            // In this state the correct answer is always forced.
                            _spriteToClick = SetResult(_triedAllQuestionsOnce, true);
                            break;
                        case 7:
                            ClickPic(_spriteToClick, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the CorrectDatasets7To9 state.
        /// </summary>
        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        ForceCorrectDatasets7To9_State();
                    }
                    catch (Exception ex)
                    {
                        _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                    }

                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            _spriteToClick = SetResult(_triedAllQuestionsOnce, true);
                            break;
                        case 4:
                            ClickPic(_spriteToClick, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the Reward state.
        /// </summary>
        [State(9)]
        public void State9()
        {
            _automation.EmptyAutomationState(Reward_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Used to execute the correct animation state.
        /// </summary>
        [State(10)]
        public void State10()
        {
            _automation.EmptyAutomationState(Animation_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Used to execute the incorrect animation state.
        /// </summary>
        [State(11)]
        public void State11()
        {
            _automation.EmptyAutomationState(Animation_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Used to execute the Finale state.
        /// </summary>
        [State(12)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        Finale_State();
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
                            // The final result is posted only once. Later passes through this
                            // interaction move the activity on through AutomationLetsGo.
                            if (!_posted)
                            {
                                // The recorded pass state is combined with the check that every
                                // expected flow state was reached.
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
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// Used to execute the last state.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
            }
            else
            {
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
                        // Interaction 43 of the reward screen is where the automation moves the
                        // activity on.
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
        }

        /// <summary>
        /// Help-method to get a random int
        /// </summary>
        /// <param name="range">The random generator to use.</param>
        /// <param name="max">The exclusive maximum value.</param>
        /// <param name="min">The minimal value.</param>
        /// <returns>Integer from min up to, but not including, max</returns>
        private int RandomHelper(Random range, int max, int min = 0)
        {
            // min is inclusive and max is exclusive. Random.Next throws when min is greater than
            // max.
            return range.Next(min, max);
        }

        /// <summary>
        /// Help-method to click on a sprite.
        /// </summary>
        /// <param name="iGraphic">The ISprite parameter to click.</param>
        /// <param name="centered">Bool to indicate if the spite has to be clicked in the center.</param>
        /// <returns>True if succesfull, otherwise false.</returns>
        private bool ClickPic(ISprite iGraphic, bool centered = true)
        {
            // A click is only attempted once more than waitTime ms have passed since _startTime
            // and no sentence audio is playing. Until then the method returns false so the
            // caller's interaction can try again on a later tick.
            if ((_dateTime.Now - _startTime).TotalMilliseconds > this.waitTime && !_audioPlaying)
            {
                // A click takes two calls: the first starts it, and a later call, seeing
                // IsProcessingClick, releases the button. Only the release returns true and resets
                // _startTime, so the next click waits out waitTime again.
                if (!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(iGraphic, centered);
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton();
                    _startTime = _dateTime.Now;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Help-method to click on a location.
        /// </summary>
        /// <param name="location">Point parameter to click.</param>
        /// <returns>True if successfull, otherwise false.</returns>
        private bool ClickLocation(Point location)
        {
            // Same two-call press and release as ClickPic, but with no wait on time or audio, and
            // _startTime is left unchanged.
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnPoint(location);
            }
            else
            {
                _automation.Controller.ReleaseMouseButton();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Help-method to set the flow.
        /// </summary>
        private void SetFlow()
        {
            // Flow keys use the form "state.0". Every run is expected to reach states 1, 6, 9, 10
            // and 12.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 9), false);
            _automation.Flow.Add(string.Format("{0}.0", TEN), false);
            _automation.Flow.Add(string.Format("{0}.0", 12), false);

            // Only data sets 1, 3 and 5 are expected to pass through the modeling states 2 and 3.
            if (DataSet == 1 || DataSet == 3 || DataSet == 5)
            {   
                _automation.Flow.Add(string.Format("{0}.0", 2), false);
                _automation.Flow.Add(string.Format("{0}.0", 3), false);
            }

            // Data sets below 7 use the question state 4, the rest use state 5.
            if (DataSet < 7)
            {
                _automation.Flow.Add(string.Format("{0}.0", 4), false);
            }
            else
            {
                _automation.Flow.Add(string.Format("{0}.0", 5), false);
            }

            // Mixed mode answers wrongly, so the matching force-correct state 7 or 8 is expected
            // as well.
            if (_automation.TestMode == TestModes.Mixed)
            {
                if (DataSet < 7)
                {
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 7)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 7), false);
                    }
                }
                else
                {
                    if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 8)))
                    {
                        _automation.Flow.Add(string.Format("{0}.0", 8), false);
                    }
                }
            }
        }

        /// <summary>
        /// Help-method to set scripting.
        /// </summary>
        private void SetupScripting()
        { 
            // A script is only taken when one exists and the test type does not include the
            // Sequence flag. Otherwise listScriptString stays null.
            if (_automation.Script != null && (_automation.TestType & TestTypes.Sequence) != TestTypes.Sequence)
            {
                _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                this.listScriptString = _automation.Script;
            }
            else
            {
                _logger.Info("@@@@ DEBUG @@@@ - Automation.Atuomation.Script IS NULL"); 
            }

            if (listScriptString != null)
            {
                if (listScriptString.Count >= 1)
                {
                    _logger.Info("@@@@ DEBUG @@@@ - " + "listScriptString.Count = (" +
                                         listScriptString.Count + ")");
                }
            }
            else
            {
                _logger.Info("**** DEBUG **** listScriptString = null");
            }           
        }

        /// <summary>
        /// Help-method to set the correct result.
        /// </summary>
        /// <param name="triedAllQuestionsOnce">Bool parameter to indicate if all questions have been tried once.</param>
        /// <param name="forcedCorrect">Bool parameter to indidate if force correct has to be used.</param>
        /// <returns>ISprite that should be used</returns>
        private ISprite SetResult(bool triedAllQuestionsOnce, bool forcedCorrect = false)
        {
            _logger.Debug("@@@ Scripting @@@ question count: " + _questionCount);

            // A forced-correct call overrides the test mode, so the CorrectDatasets states always
            // click the right answer.
            if (_automation.TestMode == TestModes.Correct || forcedCorrect)
            {
                return ChooseCorrect();    
            }
            
            if (_automation.TestMode == TestModes.Mixed)
            {
                return ChooseIncorrect(triedAllQuestionsOnce);
            }
                   
            if (_automation.TestMode == TestModes.Scripting)
            {
                // In scripting mode the answer for each question is looked up by the current
                // question count as text, e.g. "3" for the third question.
                if (_automation.GetAnswer(_questionCount.ToString()))
                {
                    return ChooseCorrect();                   
                }

                return ChooseIncorrect(triedAllQuestionsOnce); 
            }

            // Any other mode picks correct or incorrect with equal chance, since Next(0, 2)
            // returns 0 or 1.
            if (RandomHelper(this._randomInt, TWO, 0) == 0)
            {
                return ChooseCorrect();
            }

            return ChooseIncorrect(triedAllQuestionsOnce);     
        }

        /// <summary>
        /// Help-method to return the correct graphic.
        /// </summary>
        /// <returns>ISprite for the correct graphic.</returns>
        private ISprite ChooseCorrect()
        {
            // Data sets up to SIX answer with graphics, higher ones with text.
            if (DataSet <= SIX)
            {
                return Test_TargetGraphic;
            }

            return Test_TargetAnswerText;
        }

        /// <summary>
        /// Help-method to return an incorrect graphic.
        /// </summary>
        /// <param name="triedAllQuestionsOnce">Bool parameter to indicate if all question have been tried once.</param>
        /// <returns>ISprite for an incorrect graphic.</returns>
        private ISprite ChooseIncorrect(bool triedAllQuestionsOnce)
        {
            // Choosing a wrong answer means the incorrect animation state 11 must now be reached,
            // so it is added to the expected flow. The ContainsKey check matters because Add would
            // throw on a key that is already present.
            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", 11)))
            {
                _automation.Flow.Add(string.Format("{0}.0", 11), false);
            }

            // Before every question has been tried once the second distractor is picked,
            // afterwards the first, so both wrong answers get clicked over a run.
            if (triedAllQuestionsOnce)
            {
                if (DataSet <= SIX)
                {
                    return Test_DistractorGraphic;
                }

                return Test_Distractor1Text;
            }

            if (DataSet <= SIX)
            {
                return Test_DistractorGraphic2;
            }

            return Test_Distractor2Text;
        }

        /// <summary>
        /// Help-method to check the current question count and increasing it.
        /// </summary>
        /// <param name="questionCount">Integer parameter with current count of the questions tried.</param>
        /// <param name="triedAllQuestionsOnce">Bool parameter to indicate if all question have been tried once.</param>
        private void CheckAndIncreaseQuestionCount(ref int questionCount, ref bool triedAllQuestionsOnce)
        {
            // The upper count is 6 for data sets up to SIX and TEN otherwise.
            int maxTry = 0;

            if (DataSet <= SIX)
            {
                maxTry = SIX;
            }
            else
            {
                maxTry = TEN;
            }

            // Once questionCount has reached maxTry it stays there and triedAllQuestionsOnce
            // latches true. For data sets up to 6 the count runs 1..6, so the seventh call sets
            // the flag. For data sets 7 and up it runs 1..10.
            if (questionCount == maxTry)
            {
                triedAllQuestionsOnce = true;
            }
            else
            {
                questionCount++;
            }    
        }

        /// <summary>
        /// Event; fires after audio has been triggered.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Audio event args.</param>
        private void AudioStarted(object sender, AudioEventArgs e)
        {
            // ClickPic reads this flag so no answer is clicked while audio is still playing.
            _audioPlaying = true;
        }

        /// <summary>
        /// Event; fires after audio has been stopped.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Audio event args.</param>
        private void AudioStopped(object sender, AudioEventArgs e)
        {
            _audioPlaying = false;
        }
    }
}
