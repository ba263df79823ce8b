/*
 * Drives the TuneIn activity automatically for testing. Each overridden state method runs the base
 * state, then acts on the interaction that was current on entry: it verifies the state flow, logs
 * failures or advances a scripted player. MasterTestFlow is a step machine that runs again on each
 * qualifying state call. It resets per-question data, walks ListenSection (play, pause, drag the
 * slider, play) and BrainSection (click and verify the highlighted words), then uses
 * QuestionSection with ClickCheckButton to pick answers by test mode and press check. These
 * helpers share the switch counters, done flags and answer lists held in fields, so each call
 * performs one mouse step and the next call continues it. SetFlow seeds the automation's Flow map
 * with the state keys expected for the dataset and test mode, and Final combines the run's verdict
 * with the flow check and posts the result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.TuneIn;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_TuneIn
{
    /// <summary>
    /// Registered as an automation test for the AllCorrect and AllIncorrect modes. QuestionSection
    /// also handles RandomAnswer, where GetAnswer decides per question number whether the correct
    /// choices or the incorrect ones are queued.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.AllCorrect, true)]
    [AutomationMode(TestModes.AllIncorrect, true)]
    public class Test_TuneIn : TuneIn.TuneIn
    {
        private readonly Automation.IAutomation _automation;
        private readonly Interface.Framework.ILogger _logger;
        /// <summary>
        /// Set once the final result is posted, so later Final calls at interaction 1 hand control
        /// back through AutomationLetsGo instead of posting a second result.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// When true, the constructor adds the grid and mouse indicator, extra warnings are logged,
        /// and BrainSection holds each word click for 500 ms before releasing it; while false, all
        /// of those paths are skipped.
        /// </summary>
        private bool _debug;

        /// <summary>
        /// Interaction captured at the start of each state call, before the base state runs, so the
        /// following switch acts on the interaction the call was entered with even if the base
        /// state moves StateManager.Interaction on; it is -1 until the first such call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall verdict. It starts true and is only set to false by the checks in this class,
        /// until Final replaces it with the result of VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Step counter of MasterTestFlow: 0 resets, 1 listens, 2 runs the brain section and 3
        /// answers; case 3 sets it back to 0 once the question is done.
        /// </summary>
        private int _switchMasterFlow;
        /// <summary>
        /// Step counters of the three sections; MasterTestFlow case 0 zeroes all three before each
        /// question.
        /// </summary>
        private int _switchListenSection;
        private int _switchBrainSection;
        private int _switchQuestionSection;
        /// <summary>
        /// Done flags let MasterTestFlow move past a section on the call after that section
        /// finishes, so each section ends with one extra call that only advances the counter.
        /// </summary>
        private bool _listenSectionDone;
        private bool _brainSectionDone;
        private bool _questionSectionDone;
        /// <summary>
        /// Set by ClickCheckButton after it releases the check button; MasterTestFlow case 3 then
        /// clears it together with _submitAnswer.
        /// </summary>
        private bool _pressedCheckButtonDone;
        /// <summary>
        /// Raised after each answer click is released, so the next case 3 calls press the check
        /// button before another answer is chosen; case 0 does not clear it.
        /// </summary>
        private bool _submitAnswer;
        /// <summary>
        /// Set by SecondIncorrect at interaction 3. The next answer clicked is then the first
        /// correct choice, the working list is left alone, and the AllIncorrect failure check in
        /// CorrectAnswer is suppressed.
        /// </summary>
        private bool _forcedToAnswerCorrects;
        /// <summary>
        /// _beginPoint is moved toward _endPoint by WalkToPoint during the slider drag;
        /// _wordToClickPoint holds the screen point of the word being clicked in BrainSection.
        /// </summary>
        private Point _beginPoint = new Point();
        private Point _endPoint = new Point();
        private Point _wordToClickPoint = new Point();
        /// <summary>
        /// Comma-joined copies of the expected and selected word lists, built only for the failure
        /// log in BrainSection.
        /// </summary>
        private string _clickableWordString;
        private string _highlightedWordString;
        /// <summary>
        /// Indexes into Test_questionChoices whose text matches or differs from the correct
        /// answer's text, filled in QuestionSection case 0.
        /// </summary>
        private readonly List<int> _correctAnswerIndex = new List<int>();
        private readonly List<int> _inCorrectAnswerIndex = new List<int>();
        /// <summary>
        /// Queue of choice indexes to click in order; its head is removed after each released click
        /// unless answers are being forced correct.
        /// </summary>
        private readonly List<int> _workingAnswerList = new List<int>();
        /// <summary>
        /// _clickableWords is consumed from the front as words are clicked, while
        /// _clickableWordsOriginalList keeps the full set for the check against _highlightedWords,
        /// the choices the question reports as selected.
        /// </summary>
        private readonly List<string> _clickableWords = new List<string>();
        private readonly List<string> _clickableWordsOriginalList = new List<string>();
        private readonly List<string> _highlightedWords = new List<string>();

        /// <summary>
        /// Time of the last play or pause release, and in debug also of the last word press; the
        /// elapsed time against it gates the pause click and the word-click releases.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Delay in ms before a word click is released; BrainSection overwrites it at each word
        /// press with 500 in debug or 0 otherwise.
        /// </summary>
        private int _waitTimeBeforeAction = 3500;
        /// <summary>
        /// Injected clock; every elapsed-time check in this class reads Now from it.
        /// </summary>
        private readonly IDateTime _dateTime;

        /// <summary>
        /// Takes the automation and the clock on top of the factories the base activity needs; the
        /// logger comes from the dependencies.
        /// </summary>
        public Test_TuneIn(ActivityDependencies dependencies, Automation.IAutomation auto, IDateTime dateTime, IBlurSliderFactory imageBlurrerFactory, IAudioPlayerFactory audioPlayerFactory, ISelectableTextFactory selectableTextFactory, IProgressDotsFactory progressDotsFactory)
						: base(dependencies, imageBlurrerFactory, audioPlayerFactory, selectableTextFactory, progressDotsFactory)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registers this activity with the automation before SetFlow runs, since SetFlow reads
            // _automation.TestMode and DataSet to decide which Flow keys to add.
            _automation.SetupAutomation(this);
            _dateTime = dateTime;
				

            // Adds the controller's grid and mouse indicator to this activity only when debug is
            // on.
            if (_debug)
            {
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            // Seeds the Flow map once, at construction, with the state keys this run expects to
            // pass through.
            SetFlow();
        }

        /// <summary>
        /// States with no automation work hand their base method to EmptyAutomationState, together
        /// with the current state and interaction, instead of calling it directly.
        /// </summary>
        [State(1)]
        public new void Setup()
        {
            _automation.EmptyAutomationState(base.Setup, StateManager.State, StateManager.Interaction);
        }
        [State(2)]
        public new void Intro()
        {
            _automation.EmptyAutomationState(base.Intro, StateManager.State, StateManager.Interaction);
        }
        [State(3)]
        public new void Listen()
        {
            _automation.EmptyAutomationState(base.Listen, StateManager.State, StateManager.Interaction);
        }
        [State(4)]
        public new void SetupQuestion()
        {
            _automation.EmptyAutomationState(base.SetupQuestion, StateManager.State, StateManager.Interaction);
        }
        /// <summary>
        /// Pattern shared by the active states. End the activity if the automation asks for it,
        /// capture the interaction, and run the base state in its own try so its exceptions are
        /// logged as activity errors. Then act on the captured interaction; any exception from
        /// those automation steps is logged as an automation error instead.
        /// </summary>
        [State(5)]
        public new void Question()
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
                    base.Question();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                // Interaction 0 records this state for the flow check; interaction 3 is where the
                // scripted player takes its next step.
                switch (_currentInteraction) 
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        MasterTestFlow();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public new void ReadQandA()
        {
            _automation.EmptyAutomationState(base.ReadQandA, StateManager.State, StateManager.Interaction);
        }
        /// <summary>
        /// Same pattern as Question, but here interaction 1 drives MasterTestFlow, so the script
        /// keeps stepping while the activity waits for input.
        /// </summary>
        [State(7)]
        public new void WaitForInput()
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
                    base.WaitForInput();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction) 
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        MasterTestFlow();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// Reaching interaction 0 of this state always fails the run after the flow check, with an
        /// error asking for the state to be automated; interaction 2 only logs, and only in debug.
        /// </summary>
        [State(8)]
        public new void Tune()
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
                    base.Tune();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _logger.Error($"@@@@ Automation Failure @@@@ TuneState has been added back into code and needs to be automated (Blur Image -- Give to Dana Reyes)");
                        _passed = false;
                        break;
                    case 2:
                        if (_debug)
                        {
                            _logger.Warning($"@@@@ DEBUG @@@@ TuneState -- Adjust Image");
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// At interaction 0, an AllIncorrect run fails unless the script was switched to
        /// forced-correct answers after two misses.
        /// </summary>
        [State(9)]
        public new void CorrectAnswer()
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
                    base.CorrectAnswer();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.AllIncorrect && !_forcedToAnswerCorrects) //This should never get invoked but just in case
                        {
                            _logger.Error($"@@@@ DEBUG @@@@ <state> -- FAILED -- TestMode: {_automation.TestMode} -- A correct answer was picked without missing the question first  -- question {Test_currQuestionNum}");
                            _passed = false;
                        }
                        break;

                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// At interaction 0, an AllCorrect run fails because no wrong answer should have been
        /// chosen; interaction 2 hands the next step to MasterTestFlow.
        /// </summary>
        [State(10)]
        public new void FirstIncorrect()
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
                    base.FirstIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == TestModes.AllCorrect) // This should never get invoked but just in case
                        {
                            _logger.Error($"@@@@ DEBUG @@@@ <state> -- FAILED -- TestMode: {_automation.TestMode} -- An incorrect answer was picked while and should not have been -- quesiton {Test_currQuestionNum}");
                            _passed = false;
                        }
                        break;
                    case 2:
                        MasterTestFlow();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// At interaction 3, the script is switched to forced-correct before stepping, so the next
        /// answer it clicks is the first correct choice.
        /// </summary>
        [State(11)]
        public new void SecondIncorrect()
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
                    base.SecondIncorrect();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 3:
                        _forcedToAnswerCorrects = true;
                        MasterTestFlow();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// Interaction 1 finishes the run. The first time, it folds the flow check into _passed,
        /// logs it with the mode and dataset, and posts it; any later call at interaction 1 returns
        /// control through AutomationLetsGo.
        /// </summary>
        [State(12)]
        public new void Final()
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
                    base.Final();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1: 

                        if (_debug)
                        {
                            _logger.Warning($"@@@@ DEBUG @@@@ TURN OFF DEBUG");
                        }

                        if (!_posted)
                        {
                            // VerifyFlowAtEnd receives the current verdict, and its return value
                            // becomes the result that is logged and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode +
                                         " Dataset: " + DataSet);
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
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Only interaction 43 of the reward screen triggers AutomationLetsGo; other interactions
        /// just run the base state.
        /// </summary>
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
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Advances the scripted question one step per call. The section helpers set their done
        /// flags, and this method notices them on the following call. Example: after ListenSection
        /// case 3 sets _listenSectionDone, the next call only moves _switchMasterFlow to 2, and the
        /// call after that runs BrainSection case 0.
        /// </summary>
        private void MasterTestFlow()
        {
            switch (_switchMasterFlow)
            {
				default:
					break;
						
                case 0: // Reset variables and clear lists for next question
                        _logger.Info($"@@@@ Automation INFO @@@@ MasterTestFlow Case 0 -- Reset variables for next test");
                        _logger.Info($"@@@@ Automation INFO @@@@ MasterTestFlow Case 0 -- Running question {Test_currQuestionNum}");
                        _switchListenSection = 0;
                        _switchBrainSection = 0;
                        _switchQuestionSection = 0;
                        _listenSectionDone = false;
                        _brainSectionDone = false;
                        _questionSectionDone = false;
                        _pressedCheckButtonDone = false;
                        // Forced-correct mode ends with the question, so the next question starts
                        // back in the run's own test mode; _submitAnswer and _passed are left as
                        // they are.
                        _forcedToAnswerCorrects = false;
                        _correctAnswerIndex.Clear();
                        _inCorrectAnswerIndex.Clear();
                        _workingAnswerList.Clear();
                        _clickableWords.Clear();
                        _clickableWordsOriginalList.Clear();
                        _highlightedWords.Clear();
                        // The reset takes a call of its own; listening starts on the next call.
                        _switchMasterFlow++;
                    break;

                case 1: //Listen Section (Listen to Voice Track)
                        _logger.Info($"@@@@ Automation INFO @@@@ MasterTestFlow Case 1 -- Call ListenSection()");
                        if (!_listenSectionDone)
                        {
                            ListenSection();
                        }
                        else 
                        {
                            _switchMasterFlow++;
                        }
                    break;

                case 2: //Brain Section (Highlight Words in Sentence)
                        _logger.Info($"@@@@ Automation INFO @@@@ MasterTestFlow Case 2 -- Call BrainSection()");
                        if (!_brainSectionDone)
                        {
                            BrainSection();
                        }
                        else
                        {
                            _switchMasterFlow++;
                        }
                    break;

                case 3: // Question Section - Answer question and move to next question (getting to Final and restarting will be handled by current flow)
                        _logger.Info($"@@@@ Automation INFO @@@@ MasterTestFlow Case 3 -- Call QuestionSection()");
                        // A submitted answer must be confirmed with the check button first. Once
                        // ClickCheckButton reports done, both flags are cleared in one call and
                        // answer selection resumes on the call after.
                        if (_submitAnswer)
                        {
                            if (!_pressedCheckButtonDone)
                            {
                                ClickCheckButton();
                            }
                            else
                            {
                                _submitAnswer = false;
                                _pressedCheckButtonDone = false;
                            }
                        }
                        else
                        {
                            if (!_questionSectionDone)
                            {
                                QuestionSection();
                            }
                            else 
                            {
                                // With the question done, the counter wraps to 0, so the next call
                                // resets state for the following question.
                                _switchMasterFlow = 0;
                            }
                        }
                    break;

            }
        }

        /// <summary>
        /// Each case presses on one call and releases on a later call, using IsMouseButtonPressed
        /// to tell which half is due. The sequence is: press play, wait more than 500 ms and press
        /// play again, drag the slider toward the end of its backdrop, then press play once more
        /// and mark the section done.
        /// </summary>
        private void ListenSection()
        {
            switch (_switchListenSection)
            {
				default:
					break;
						
                case 0: // Click Play Button
                        _logger.Info($"@@@@ Automation INFO @@@@ ListenSection Case 0 -- Push Play Button");
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton();

                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 0 -- Release Play Button ");
                            } 

                            // Start of playback; case 1 waits until more than 500 ms have passed
                            // on _dateTime before pressing play again.
                            _startTime = _dateTime.Now;

                            _switchListenSection++;
                        }
                        else
                        {
                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 0 -- Click on Play Button");
                            } 

                            _automation.Controller.ClickOnSprite(Test_audioPlayer.PlayButton);
                        }
                    break;

                case 1: // Pause Play Button
                        _logger.Info($"@@@@ Automation INFO @@@@ ListenSection Case 1 -- Pause Play");
                        // Until the 500 ms have passed, this case does nothing, so repeated calls
                        // simply wait.
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 500)
                        {
                            if (_automation.Controller.IsMouseButtonPressed())
                            {
                                if (_debug)
                                {
                                    _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 0 -- Release Pause Button ");
                                } 

                                _automation.Controller.ReleaseMouseButton();
                                _switchListenSection++;

                            }
                            else
                            {
                                if (_debug)
                                {
                                    _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 0 -- Click on Pause Button");
                                } 

                                _automation.Controller.ClickOnSprite(Test_audioPlayer.PlayButton);
                            }
                        }
                    break;

                case 2: // Move Slider Bar
                        _logger.Info($"@@@@ Automation INFO @@@@ ListenSection Case 2 -- Move Slider Bar");
                        if (_automation.Controller.IsMouseButtonPressed())
                        {

                            // WalkToPoint updates _beginPoint by ref on each call and returns true
                            // on arrival. The button is released only once it has arrived while
                            // the controller is still processing the click; otherwise the next
                            // call keeps walking.
                            if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, 2f) && _automation.Controller.IsProcessingClick )
                            {
                                if (_debug)
                                {
                                    _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 0 -- Release Pause Button ");
                                } 

                                _automation.Controller.ReleaseMouseButton();
                            
                                _switchListenSection++;
                            }
                        }
                        else
                        {
                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 2 -- Click on Slider Bar");
                            } 

                            // Pressing the slider returns the press point, which becomes the drag
                            // start. The target is 45 units short of the backdrop's right edge at
                            // the backdrop's Y; for example, a backdrop at X 100 with width 400
                            // gives a target X of 100 + 355 = 455.
                            _beginPoint = _automation.Controller.ClickOnSprite(Test_audioPlayer.Slider);
                            _endPoint = new Point(Test_audioPlayer.SliderBackdrop.ScreenLocation.X + (Test_audioPlayer.SliderBackdrop.Width - 45), Test_audioPlayer.SliderBackdrop.ScreenLocation.Y);
                        }
                    break;

                case 3: // Press Play Button and Let Voice Track Play
                    _logger.Info($"@@@@ Automation INFO @@@@ ListenSection Case 3");
                        if (_automation.Controller.IsMouseButtonPressed())
                        {
                            _automation.Controller.ReleaseMouseButton();

                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 3 -- Release Play Button ");
                            } 

                            // This last play press resumes the track and closes the section;
                            // MasterTestFlow advances on its next call.
                            _startTime = _dateTime.Now;

                            _switchListenSection++;
                            _listenSectionDone = true;
                        }
                        else
                        {
                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ ListenSection Case 3 -- Click on Play Button");
                            } 

                            _automation.Controller.ClickOnSprite(Test_audioPlayer.PlayButton);
                        }
                    break;
            }
        }

        /// <summary>
        /// Clicks every word expected to be highlighted in the question sentence, then checks the
        /// question's selected choices against that list. Questions without a selectable question
        /// skip straight to case 3.
        /// </summary>
        private void BrainSection()
        {
            switch (_switchBrainSection)
            {
				default:
					break;
						
                case 0: // Determine if question type is clickable
                        _logger.Info($"@@@@ Automation INFO @@@@ BrainSection Case 0 -- Determine is question type is clickable in Brain Section");
                        if (_debug)
                        {
                            if (Test_selectableQuestion != null)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ BrainSection  -- Number of selectable choices {Test_selectableQuestion.NumChoices}");
                            }
                            else
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ BrainSection  -- Number of selectable choices is (null)");
                            }
                        }
                        // A null Test_selectableQuestion means there is nothing to click, so cases
                        // 1 and 2 are skipped and the section just ends.
                        if (Test_selectableQuestion == null)
                        {
                            _switchBrainSection = 3;
                        }
                        else
                        {
                            _switchBrainSection++;
                        }
                    break;

                case 1: // Create Word List
                        _logger.Info($"@@@@ Automation INFO @@@@ BrainSection Case 1 -- Create list of clickable words");
                        // The expected words are the current question's QuestionWord followed by
                        // every entry of Test_importantWords, which is also the click order.
                        // Example: QuestionWord run with important words dog and park gives run,
                        // dog, park in both lists.
                        _clickableWords.Add(Test_tuneInData.QuestionDatas[Test_currQuestionNum].QuestionWord);
                        _clickableWordsOriginalList.Add(Test_tuneInData.QuestionDatas[Test_currQuestionNum].QuestionWord);
                        for (var i = 0; i < Test_importantWords.Count; i++) 
                        {
                            _clickableWords.Add(Test_importantWords[i]);
                            _clickableWordsOriginalList.Add(Test_importantWords[i]);
                        }

                        _switchBrainSection++;
                        if (_debug)
                        {
                            _logger.Warning($"@@@@ DEBUG @@@@ BrainSection -- Test_questionText {Test_questionText.GetText()}");
                            _logger.Warning($"@@@@ DEBUG @@@@ BrainSection -- Test_selectableQuestion {Test_selectableQuestion.TextObject.GetText()}");
                            _logger.Warning($"@@@@ DEBUG @@@@ BrainSection -- Test_tuneInData Question Word {Test_tuneInData.QuestionDatas[Test_currQuestionNum].QuestionWord}");
                            for (var  i = 0; i < Test_importantWords.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ BrainSection -- Test_importantWords {Test_importantWords[i]}");
                            }
                            for (var  i = 0; i < _clickableWords.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ BrainSection -- _clickableWords list {_clickableWords[i]}");
                            }
                        }
                    break;

                case 2: // Click Clickable Words in Sentence
                    
                        _logger.Info($"@@@@ Automation INFO @@@@ BrainSection Case 2 -- Click each word in sentence of Brain Section");
                        // One word per round. A call with no click in progress presses the head
                        // word; a later call that finds the click processing and the wait elapsed
                        // releases it and drops that word from the front.
                        if (_clickableWords.Count > 0)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                // Elapsed time is measured from _startTime. Outside debug the wait
                                // is 0, so any positive elapsed time allows the release.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > _waitTimeBeforeAction)
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _clickableWords.RemoveAt(0);
                                    if (_debug && _clickableWords.Count != 0)
                                    {
                                        _logger.Warning($"@@@@ DEBUG @@@@ Next word to click -- {_clickableWords[0]}");
                                    }
                                }
                            }
                            else 
                            {
                                //Word To Screen Location Conversion Math
                                _wordToClickPoint = Test_selectableQuestion.TextObject.ConvertPositionToLocation(Test_selectableQuestion.TextObject.GetText().WholeWordIndexOf(_clickableWords[0],2)+2)+ Test_selectableQuestion.TextObject.Location;
                                // The click point is the text object's location for the character
                                // two past where WholeWordIndexOf finds the word, offset by the
                                // text object's Location, then lowered by a tenth of the text
                                // height; for example, a height of 60 adds 6 to Y.
                                _wordToClickPoint.Y = _wordToClickPoint.Y + (Test_selectableQuestion.TextObject.Height / 10);
                                if (_debug)
                                {
                                    // Debug holds each word for 500 ms measured from this press;
                                    // otherwise the wait is 0 and _startTime keeps its earlier
                                    // value.
                                    _startTime = _dateTime.Now;
                                    _waitTimeBeforeAction = 500;
                                    _logger.Warning($"@@@@ DEBUG @@@@ Clicking on Word -- {_clickableWords[0]}");
                                    _logger.Warning($"@@@@ DEBUG @@@@ _wordToClickPoint ({_wordToClickPoint.X}), {_wordToClickPoint.Y})");
                                    _logger.Warning($"@@@@ DEBUG @@@@ Test_selectableQuestion Screen Location ({Test_selectableQuestion.TextObject.ScreenLocation})");
                                    _logger.Warning($"@@@@ DEBUG @@@@ Test_selectableQuestion ({Test_selectableQuestion.TextObject.X}, {Test_selectableQuestion.TextObject.Y})");
                                    _logger.Warning($"@@@@ DEBUG @@@@ Test_selectableQuestion Height ({Test_selectableQuestion.TextObject.Height})");
                                    _logger.Warning($"@@@@ DEBUG @@@@ Test_selectableQuestion Width ({Test_selectableQuestion.TextObject.Width})");
                                }
                                else 
                                {
                                    _waitTimeBeforeAction = 0;
                                }

                                _automation.Controller.ClickOnPoint(_wordToClickPoint);
                            }
                        }
                        else
                        {
                            if (_debug)
                            {
                                foreach (string word in Test_selectableQuestion.GetSelectedChoices())
                                {
                                    _logger.Warning($"@@@@ DEBUG @@@@ Test_selectableQuestion.GetSelectedChoices() ({word})");
                                }
                            }

                            // The selected choices are read only after the last word is released,
                            // so the comparison sees the final highlight state.
                            foreach (string word in Test_selectableQuestion.GetSelectedChoices())
                            {
                                _highlightedWords.Add(word);
                            }

                            // A differing count fails the run, and both lists are logged joined
                            // with a comma before each entry, for example ,run,dog,park.
                            if (_clickableWordsOriginalList.Count != _highlightedWords.Count)
                            {
                                _logger.Error($"@@@@ Automation Failure @@@@ BrainSection Case 2 -- Not all words that should be highlighted are highlighted -- TestMode ({_automation.TestMode}) -- Question ({Test_currQuestionNum})");
                                _logger.Error($"@@@@ Automation Failure @@@@ BrainSection Case 2 -- Sentence is ({Test_questionText.GetText()}) -- TestMode ({_automation.TestMode}) -- Question ({Test_currQuestionNum})");
                                _passed = false;
                                for (var i = 0; i < _clickableWordsOriginalList.Count; i++)
                                {
                                    _clickableWordString = _clickableWordString + "," + _clickableWordsOriginalList[i];
                                }
                                for (var i = 0; i < _highlightedWords.Count; i++)
                                {
                                    _highlightedWordString = _highlightedWordString + "," + _highlightedWords[i];
                                }
                                _logger.Error($"@@@@ DEBUG @@@@ BrainSection -- -- TestMode ({_automation.TestMode}) -- (_clickableWords list -- ({_clickableWordString})");
                                _logger.Error($"@@@@ DEBUG @@@@ BrainSection -- TestMode ({_automation.TestMode}) --_highlightedWords list -- ({_highlightedWordString})");
                            }
                            else 
                            {
                                // With equal counts, each expected word must appear among the
                                // selected choices; each missing word logs an error and fails the
                                // run.
                                for (var i = 0; i < _clickableWordsOriginalList.Count; i++)
                                {
                                    if (!_highlightedWords.Contains(_clickableWordsOriginalList[i]))
                                    {
                                        _logger.Error($"@@@@ Automation Failure @@@@ BrainSection Case 2 -- Incorrect word highlighted -- TestMode ({_automation.TestMode}) -- Question ({Test_currQuestionNum})");
                                        _logger.Error($"@@@@ Automation Failure @@@@ BrainSection Case 2 -- Sentence is ({Test_questionText.GetText()}) -- TestMode ({_automation.TestMode}) -- Question ({Test_currQuestionNum})");
                                        _logger.Warning($"@@@@ DEBUG @@@@ Automation Failure @@@@ BrainSection Case 2 -- ({_clickableWordsOriginalList[i]}) Should not be highlighted");
                                        _passed = false;
                                    }
                                }
                            }

                            // Moves on to case 3 whatever the outcome, so a failed check still
                            // lets the question continue.
                            _switchBrainSection++;
                        }
                    break;

                case 3: // Move to next section of test
                        _logger.Info($"@@@@ Automation INFO @@@@ BrainSection Case 2 -- End Brain Section");
                        // MasterTestFlow sees this flag on its next call and moves on to the
                        // question.
                        _brainSectionDone = true;
                    break;
                }
        }

        /// <summary>
        /// Case 0 sorts the choices into correct and incorrect indexes and fills the working list
        /// for the test mode. Case 1 clicks one answer per round and decides whether the question
        /// is finished.
        /// </summary>
        private void QuestionSection()
        {
            switch(_switchQuestionSection)
            {
				default:
					break;
						
                case 0: // Create two lists to hole indexs for choices correct and incorrect
                        _logger.Info($"@@@@ Automation INFO @@@@ QuestionSection Case 0 -- Create working list of answers (Correct / Incorrect)");
                        // Text equality decides correctness, so more than one choice can land in
                        // the correct list. Example: choices cat, dog, cow with correct text dog
                        // give correct [1] and incorrect [0, 2].
                        for (var i = 0; i < Test_questionChoices.Count; i++)
                        {
                            if (Test_questionChoices[i].GetText() == Test_correctAnswer.GetText())
                            {
                                _correctAnswerIndex.Add(i);
                            }
                            else
                            {
                                _inCorrectAnswerIndex.Add(i);
                            }
                        }
                        // AllCorrect queues the correct indexes, AllIncorrect the incorrect ones,
                        // and RandomAnswer either set depending on GetAnswer for this question
                        // number; any other mode leaves the working list empty.
                        if (_automation.TestMode == TestModes.AllCorrect) 
                        {
                            for (var i = 0; i < _correctAnswerIndex.Count; i++)
                            {
                                _workingAnswerList.Add(_correctAnswerIndex[i]);
                            }
                        }
                        if (_automation.TestMode == TestModes.AllIncorrect) 
                        {
                            for (var i = 0; i < _inCorrectAnswerIndex.Count; i++)
                            {
                                _workingAnswerList.Add(_inCorrectAnswerIndex[i]);
                            }
                        }
                        if (_automation.TestMode == TestModes.RandomAnswer) 
                        {
                            if (_automation.GetAnswer((Test_currQuestionNum).ToString()))
                            {
                                for (var i = 0; i < _correctAnswerIndex.Count; i++)
                                {
                                    _workingAnswerList.Add(_correctAnswerIndex[i]);
                                }
                            }
                            else
                            {
                                for (var i = 0; i < _inCorrectAnswerIndex.Count; i++)
                                {
                                    _workingAnswerList.Add(_inCorrectAnswerIndex[i]);
                                }

                                // Because two answers are incorrect we need to add the correct flags or the flow will not return true
                                if (!_automation.Flow.ContainsKey($"{(int)StateValues.FirstIncorrectState}.0"))
									                {
										                _automation.Flow.Add($"{(int)StateValues.FirstIncorrectState}.0",false);
									                }
								                
	                              // Each key is added only when it is missing, since a later
	                              // RandomAnswer question that is answered wrong reaches this
	                              // branch again while the map already holds both keys.
	                              if (!_automation.Flow.ContainsKey($"{(int)StateValues.SecondIncorrectState}.0"))
		                            {
			                            _automation.Flow.Add($"{(int)StateValues.SecondIncorrectState}.0",false);
		                            }
							    
                            }
                        }

                        if (_debug)
                        {
                            _logger.Warning($"@@@@ DEBUG @@@@ QuestionSection -- Output  Test_questionChoices");
                            for (var i = 0; i < Test_questionChoices.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ All Answers Text = ({Test_questionChoices[i].GetText()})");
                            }
                            _logger.Warning($"@@@@ DEBUG @@@@ QuestionSection -- Correct answer --  Test_correctAnswer Text ({Test_correctAnswer.GetText()})");
                            for (var i = 0; i < _correctAnswerIndex.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ _correctAnswerIndex list value = {_correctAnswerIndex[i]} --> Used in TestMode AllCorrect.");
                            }
                            for (var i = 0; i < _inCorrectAnswerIndex.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ _inCorrectAnswerIndex list value = {_inCorrectAnswerIndex[i]} --> Used in TestMode AllIncorrect.");
                            }
                            for (var i = 0; i < _workingAnswerList.Count; i++)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ _workingAnswerList list value = {_workingAnswerList[i]} --> This should match the list from the running TestMode. ({_automation.TestMode})");
                            }
                            _logger.Warning($"@@@@ DEBUG @@@@ Number of Correct Answers = {_correctAnswerIndex.Count}");
                            _logger.Warning($"@@@@ DEBUG @@@@ Number of Incorrect Answers = {_inCorrectAnswerIndex.Count}");
                        }

                        _switchQuestionSection++;
                    break;

                case 1: // Click answer to question

                        _logger.Info($"@@@@ Automation INFO @@@@ QuestionSection Case 0 -- Click on answer");

                        // The answer is pressed on one call and released on a later call, once the
                        // controller reports the click as processing.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ QuestionSection Case 0 -- Release Mouse From Answer ");
                            } 

                            _automation.Controller.ReleaseMouseButton();
                            // In forced mode the click uses _correctAnswerIndex[0] directly, so
                            // the working list is left untouched.
                            if (!_forcedToAnswerCorrects)
                            {
                                _workingAnswerList.RemoveAt(0);
                            }
                            // Every released answer is followed by a check-button press through
                            // MasterTestFlow case 3 before anything else happens.
                            _submitAnswer = true;

                            // The question ends after this answer in AllCorrect, in forced mode,
                            // or in RandomAnswer when GetAnswer picks correct; otherwise clicking
                            // continues until SecondIncorrect forces a correct answer. Example
                            // with correct [1] and incorrect [0, 2]: AllIncorrect clicks 0, then
                            // 2, then 1 after forcing.
                            if (_automation.TestMode == TestModes.AllCorrect || _forcedToAnswerCorrects)
                            {
                                _questionSectionDone = true;
                            }
                            if (_automation.TestMode == TestModes.RandomAnswer) 
                            {
                                if (_automation.GetAnswer((Test_currQuestionNum).ToString()))
                                {
                                    _questionSectionDone = true;
                                }
                            }
                        }
                        else
                        {
                            if (_debug)
                            {
                                _logger.Warning($"@@@@ DEBUG @@@@ QuestionSection Case 0 -- Click On Selected Answer -- Question Number ({Test_currQuestionNum})");
                            } 
                            if (_forcedToAnswerCorrects)
                            {
                                _automation.Controller.ClickOnSprite(Test_questionChoices[_correctAnswerIndex[0]]);
                            }
                            else
                            {
                                // The head of the working list is clicked; with an empty list this
                                // indexer throws, and the calling state's outer catch logs it as
                                // an automation error.
                                _automation.Controller.ClickOnSprite(Test_questionChoices[_workingAnswerList[0]]);
                            }
                        }
                    break;

            }

        }

        /// <summary>
        /// Presses Test_checkButton over two calls. The first call presses it; a later call that
        /// finds the click processing releases it and sets _pressedCheckButtonDone for
        /// MasterTestFlow.
        /// </summary>
        private void ClickCheckButton()
        {
            if (_automation.Controller.IsProcessingClick)
            {
                if (_debug)
                {
                    _logger.Warning($"@@@@ DEBUG @@@@ ClickCheckButton -- Release Check Button ");
                } 
                _automation.Controller.ReleaseMouseButton();
                _pressedCheckButtonDone = true;
            }
            else 
            {
                if (_debug)
                {
                    _logger.Warning($"@@@@ DEBUG @@@@ ClickCheckButton -- Press Check Button ");
                } 
                _automation.Controller.ClickOnSprite(Test_checkButton);
            }
        }

        /// <summary>
        /// Each key is a state number followed by .0, standing for interaction 0 of that state and
        /// starting as false; the keys pair with the VerifyFlow calls each state makes at
        /// interaction 0.
        /// </summary>
        private void SetFlow()
        {

			
            // For datasets below 7, the key 6.0, the number on ReadQandA, is also expected.
            if (DataSet < 7)
            {
				            _automation.Flow.Add("6.0",false);
            }
			
            _automation.Flow.Add($"{(int)StateValues.SetupState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.IntroState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.ListenState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.SetupQuestionState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.QuestionState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.WaitForInputState}.0",false);
            _automation.Flow.Add($"{(int)StateValues.CorrectAnswerState}.0",false);
            // 12.0 is the number on Final.
            _automation.Flow.Add("12.0",false);
   
            // Only AllIncorrect adds both incorrect states here; RandomAnswer adds them per
            // question in QuestionSection, and AllCorrect expects neither.
            switch (_automation.TestMode)
            {
                case TestModes.AllCorrect:
                    break;
                case TestModes.AllIncorrect:
                    _automation.Flow.Add($"{(int)StateValues.FirstIncorrectState}.0",false);
                    _automation.Flow.Add($"{(int)StateValues.SecondIncorrectState}.0",false);
                    break;
            }

        }
    }
}
