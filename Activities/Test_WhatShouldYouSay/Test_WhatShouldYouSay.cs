/*
 * Drives the WhatShouldYouSay activity through its states with simulated clicks, then posts
 * whether the run passed. The constructor sets up the expected Flow keys, which depend on
 * TestMode. Each state method runs the base state's logic and then acts on the interaction number
 * it saw. It either records the visit with VerifyFlow or performs one step of a click sequence.
 * Clicks go through ClickPic: one call presses, a later call releases, and the shared _startTime
 * spaces them out. SetResult decides which thumbnail counts as the answer. EndActivity verifies
 * the Flow, logs and posts the result once.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_WhatShouldYouSay
{
    [AutomationModeAttribute(TestModes.FullTest)]
    [AutomationActivityTestAttribute]
    [AutomationModeAttribute(TestModes.IncorrectAnswers)]
    public class Test_WhatShouldYouSay : Imagine.Activities.WhatShouldYouSay.WhatShouldYouSay
    {
        /// <summary>
        /// Holds the StateManager.Interaction read at the start of each state method, and is -1
        /// until the first one runs. It is read before the base state logic, so the switch acts on
        /// the interaction the frame began in, even if that base call moves the activity on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is set false here only when SetResult meets an unhandled test mode.
        /// EndActivity then passes it through VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set after the final result is posted, so EndActivity posts once and later calls go to
        /// AutomationLetsGo.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Used only in Play mode. RandomHelper(_randomInt, TWO) gives 0 or 1, choosing the correct
        /// or an incorrect thumbnail.
        /// </summary>
        private readonly Random _randomInt = new Random();
        /// <summary>
        /// Keeps ForceMediaDownload to a single run, and only outside GUI mode.
        /// </summary>
        private bool _mockedMediaDone;
        /// <summary>
        /// Exclusive upper bound for RandomHelper, so the result is 0 or 1.
        /// </summary>
        private const int TWO = 2;
        private const int THREE = 3;

        /// <summary>
        /// Question counter that starts at 1 and is raised by SetupBetweenQuestions. In Scripted
        /// mode its text is the key for GetAnswer, and it is logged as the total at the end.
        /// </summary>
        private int _numQuestions = 1;

        /// <summary>
        /// Thumbnail indices other than the correct one, filled by ChooseIncorrect and cleared in
        /// SetupBetweenQuestions.
        /// </summary>
        private List<int> indexList = new List<int>();

        /// <summary>
        /// Milliseconds that must pass since the last completed click before ClickPic presses
        /// again.
        /// </summary>
        private int waitTime = 1500;

        public Test_WhatShouldYouSay(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector,
            IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            _dateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;
            // SetupAutomation runs before any Flow keys are added. Every mode gets the seven keys
            // for states 1, 2, 21, 22, 3, 31 and 32, each starting false.
            _automation.SetupAutomation(this, true);
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("21.0", false);
            _automation.Flow.Add("22.0", false);
            _automation.Flow.Add("3.0", false);
            _automation.Flow.Add("31.0", false);
            _automation.Flow.Add("32.0", false);

            // The state-4 key is expected in FullTest, and the state-5 and state-6 keys in
            // IncorrectAnswers. Scripted mode adds none of these here; SetResult adds them as
            // answers are chosen.
            if (_automation.TestMode == TestModes.FullTest)
            {
                _automation.Flow.Add("4.0", false);
            }
            if (_automation.TestMode == TestModes.IncorrectAnswers)
            {
                _automation.Flow.Add("5.0", false);
                _automation.Flow.Add("6.0", false);
            }
            // In Play mode the answers are random, so whether states 4, 5 and 6 are reached varies
            // from run to run. Their keys are set to true up front instead.
            if (_automation.TestMode == TestModes.Play)
            {
                _automation.Flow["4.0"] = true;
                _automation.Flow["5.0"] = true;
                _automation.Flow["6.0"] = true;
            }
        }

        [StateAttribute(1)]
        public void State1()
        {
            // The intro needs no clicks, so State1 hands the base Intro step to the automation
            // together with the current state and interaction.
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        [StateAttribute(2)]
        public void State2()
        {
            // Every state method here has the same shape. If the automation says to end, it calls
            // LetsGo. Otherwise the base step runs inside an inner try, so its errors are logged
            // as activity errors. The outer try logs failures in the automation's own branch code
            // as automation errors.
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
                        WatchVideos();
                    }
                    catch (Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        // On entering state 2 the visit is recorded. Outside GUI mode, all media
                        // is also preloaded once. _videoIndex is reset so State21 starts clicking
                        // from the first thumbnail.
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            if(!_automationDetector.IsGUIMode && !_mockedMediaDone)
                            {
                                _mockedMediaDone = true;
                                ForceMediaDownload();
                            }
                            _videoIndex = 0;
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(21)]
        public void State21()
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
                        WatchVideosClick();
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
                        // At interaction 5 the thumbnail at _videoIndex is clicked. ClickPic is
                        // called again each frame until the press and release finish. The bound of
                        // 3 means only the first three thumbnails are clicked.
                        case 5:
                            if (_videoIndex < 3)
                                ClickPic(Test_Thumbnails[_videoIndex]);
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(22)]
        public void State22()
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
                        WatchVideosPlay();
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
                        // Each time interaction 1 of state 22 is handled, _videoIndex moves on, so
                        // the next pass through State21 clicks the next thumbnail. For example,
                        // after it reaches 3, State21 stops clicking.
                        case 1:
                            _videoIndex = _videoIndex + 1;
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(3)]
        public void State3()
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
                        PickVideo();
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
                        // Interaction 1 resets the click sequence, so the answer at interaction 3
                        // starts by selecting a thumbnail, not from a step left over from an
                        // earlier question.
                        case 1:
                            selectAndClickAnswer_Switch = 0;
                            break;
                        case 3: //New question
                            SelectAndClickAnswer();
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(31)]
        public void State31()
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
                        PickVideoPicked();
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
                        // Same answer sequence as in State3, continued here at this state's
                        // interaction 3.
                        case 3: //New question
                            SelectAndClickAnswer();
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(32)]
        public void State32()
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
                        PickVideoPlay();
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
                        // In state 32 the answer sequence runs at interaction 2, not 3.
                        case 2: //New question
                            SelectAndClickAnswer();
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(4)]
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
                        CorrectAnswer();
                    }
                    catch (Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        // The correct answer ends a question. SetupBetweenQuestions raises the
                        // counter and clears the incorrect list and the retry flag before the next
                        // question.
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            SetupBetweenQuestions();
                            break;

                        // Interaction 4 of state 4 is the end result, so the run is verified and
                        // posted here.
                        case 4: //End Result
                            EndActivity();
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(5)]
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
                        IncorrectAnswer();
                    }
                    catch (Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            // Marks that one wrong answer was given, so the next ChooseIncorrect
                            // picks indexList[0] rather than indexList[1], a different wrong
                            // thumbnail.
                            _attemptedOnce = true;
                            break;
                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        [StateAttribute(6)]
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
                        ForceCorrect();
                    }
                    catch (Exception e)
                    {
                        _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                    }
                    switch (_currentInteraction)
                    {
                        // State 6 follows a wrong answer. The visit is recorded, and the question
                        // counter and retry state are reset here, as in State4.
                        case 0:
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);
                            SetupBetweenQuestions();
                            break;
                        // Passing true makes SetResult return the correct thumbnail whatever the
                        // test mode.
                        case 2: //New question
                            SelectAndClickAnswer(true);
                            break;
                        // Interaction 7 of state 6 is the end result.
                        case 7: //End Result
                            EndActivity();
                            break;

                    }
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
            }
        }

        /// <summary>
        /// The reward screen runs the base reward logic. At interaction 43 the automation is told
        /// to move on.
        /// </summary>
        [StateAttribute(-9999)]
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
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so max 2 with min 0 yields 0 or 1.
        /// </summary>
        private int RandomHelper(Random range, int max, int min = 0)
        {
            return range.Next(min, (max));
        }
        
        /// <summary>
        /// Returns true only on the call that completes a click. Example: once more than 1500 ms
        /// have passed, the first call presses on the sprite and returns false. The next call sees
        /// the click in progress, releases it, restarts the timer and returns true. Calls inside
        /// the wait do nothing and return false. _startTime starts at the default DateTime, so the
        /// first click is never delayed.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            if((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
            {
                if(!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(IGraphic, centered);
                    return false;
                }

                _automation.Controller.ReleaseMouseButton();
                _startTime = _dateTime.Now;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Press-then-release on a screen point, like ClickPic but with no wait time; true only on
        /// the releasing call.
        /// </summary>
        private bool ClickLocation(Point location)
        {
            if(!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnPoint(location);
                return false;
            }
            
            _automation.Controller.ReleaseMouseButton();
            return true;
        }

        /// <summary>
        /// Step of SelectAndClickAnswer: 0 selects a thumbnail, 1 clicks the big screen, 2 clicks
        /// the decision button.
        /// </summary>
        private int selectAndClickAnswer_Switch = 0;

        private int _videoIndex = 0;
        private int incorrectIndex = 0;
        private bool _attemptedOnce = false;
        /// <summary>
        /// Thumbnail chosen by SetResult at step 0, recomputed on every call made in that step.
        /// </summary>
        private ISprite _spriteToClick = null;
        /// <summary>
        /// Time of the last completed ClickPic, shared by all click sequences so each waits
        /// waitTime after the previous one.
        /// </summary>
        private DateTime _startTime = new DateTime();
        private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Called once per frame. A step moves on only when its ClickPic returns true, so one
        /// answer takes at least three completed clicks, each waitTime apart. After the decision
        /// button the step returns to 0, ready for the next question or a retry.
        /// </summary>
        private void SelectAndClickAnswer(bool forcedCorrect = false)
        {
            switch(selectAndClickAnswer_Switch)
            {
                case 0:     //Selects results
                    // SetResult is called again on each frame of step 0 until the click completes,
                    // so its side effects (Flow keys, indexList growth, random draws) repeat
                    // across those frames.
                    _spriteToClick = SetResult(forcedCorrect);
                    if(ClickPic(_spriteToClick, true))
                        selectAndClickAnswer_Switch = 1;
                    break;
                case 1:     //Clicks the video
                    if(ClickPic(Test_BigScreen, true))
                        selectAndClickAnswer_Switch = 2;
                    break;
                case 2:     //Clicks the "Done"/ "Choose" button to submit result
                    if(ClickPic(Test_DecisionButton, true))
                        selectAndClickAnswer_Switch = 0;
                    break;
            }
        }

        private ISprite SetResult(bool forcedCorrect = false)
        {
            // A forced answer or FullTest always picks the correct thumbnail. This check comes
            // first, so a forced retry is correct even in IncorrectAnswers or Play mode.
            if(_automation.TestMode == TestModes.FullTest || forcedCorrect)
                return ChooseCorrect();

            if(_automation.TestMode == TestModes.IncorrectAnswers)
                return ChooseIncorrect();

            if(_automation.TestMode == TestModes.Play)
            {
                if(RandomHelper(_randomInt, TWO) == 0)
                    return ChooseCorrect();

                return ChooseIncorrect();
            }

            // Scripted mode asks the automation whether question _numQuestions should be answered
            // correctly; for example, question 2 looks up "2". The state-4 or state-5/6 keys are
            // then added as expected. The ContainsKey checks stop repeated calls from adding a key
            // twice.
            if(_automation.TestMode == TestModes.Scripted)
            {
                if(_automation.GetAnswer(_numQuestions.ToString()))
                {
                    if( !_automation.Flow.ContainsKey("4.0"))
                        _automation.Flow.Add("4.0", false);
                    return ChooseCorrect();
                }
                if(!_automation.Flow.ContainsKey("5.0"))
                    _automation.Flow.Add("5.0", false);
                if(!_automation.Flow.ContainsKey("6.0"))
                    _automation.Flow.Add("6.0", false);
                return ChooseIncorrect();
            }

            // Any other mode marks the run failed and logs it, and no sprite is returned.
            _passed = false;
            _logger.Error("Test mode was invalid. Didn't return a sprite to click.");
            return null;
        }

        /// <summary>
        /// Test_CorrectIndex picks the right answer out of Test_Thumbnails.
        /// </summary>
        private ISprite ChooseCorrect()
        {
            ISprite iGraphic = Test_Thumbnails[Test_CorrectIndex];
            return iGraphic;
        }

        /// <summary>
        /// Adds every wrong index in order, then picks the second on a first try and the first
        /// after a wrong attempt. Example: three thumbnails with correct index 1 gives [0, 2], so
        /// the first try clicks thumbnail 2 and the retry clicks thumbnail 0. The list is cleared
        /// only between questions, so each call appends again, but its first entries stay the same.
        /// With fewer than three thumbnails, indexList[1] would be out of range.
        /// </summary>
        private ISprite ChooseIncorrect()
        {
            for(var i = 0; i < Test_Thumbnails.Count; i++)
            {
                if(i != Test_CorrectIndex)
                    indexList.Add(i);
            }
            
            if(_attemptedOnce)
                incorrectIndex = 0;
            else
                incorrectIndex = 1;
            
            ISprite iGraphic = Test_Thumbnails[indexList[incorrectIndex]];
            return iGraphic;
        }

        /// <summary>
        /// Run at interaction 0 of states 4 and 6, before the next question starts.
        /// </summary>
        private void SetupBetweenQuestions()
        {
            _numQuestions++;
            indexList.Clear();
            _attemptedOnce = false;
        }

        /// <summary>
        /// The first call verifies the Flow, logs and posts the result. Any later call only hands
        /// control back through AutomationLetsGo.
        /// </summary>
        private void EndActivity()
        {
            if(!_posted)
            {
                // VerifyFlowAtEnd decides the final result from the current pass flag.
                _passed = _automation.VerifyFlowAtEnd(_passed);
                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode +
                             " Dataset: " + DataSet + ", Total Questions = " + _numQuestions);
                _posted = true;
                _automation.PostFinalResult(_passed);
            }
            else
                _automation.AutomationLetsGo(this);
        }

        /// <summary>
        /// Preloads audio, thumbnails and videos by initializing each with waitForDownload. The
        /// Set8 assets load only when DataSet is not 1, 3 or 5, and the Set6 and Set7 assets only
        /// when DataSet is not 5. The Set1 to Set5 assets and the instruction audio always load.
        /// </summary>
        private void ForceMediaDownload()
        {
            IVideo tempVideo = null;
            InitializeAudio("Reward10", AudioType.Instruction, AudioRequirement.Mandatory, true);
            if(DataSet != 1 && DataSet != 3 && DataSet != 5)
            {
                InitializeGraphic("Set8ThumbnailFGN", waitForDownload: true);
                tempVideo = InitializeVideo("Set8Vid1FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set8Vid2FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set8Vid3FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
            }
            if(DataSet != 5)
            {
                InitializeGraphic("Set6ThumbnailFGN", waitForDownload: true);
                InitializeGraphic("Set7ThumbnailFGN", waitForDownload: true);
                tempVideo = InitializeVideo("Set6Vid1FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set6Vid2FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set6Vid3FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set7Vid1FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set7Vid2FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
                tempVideo = InitializeVideo("Set7Vid3FGN", waitForDownload: true);
                ((IDisposable)tempVideo).Dispose();
            }
            // These two instruction clips are loaded for every DataSet.
            InitializeAudio("Instruct6", AudioType.Instruction, AudioRequirement.Mandatory, true);
            InitializeAudio("Instruct8MoveOn", AudioType.Instruction, AudioRequirement.Mandatory, true);

            InitializeGraphic("Set1ThumbnailFGN", waitForDownload: true);
            InitializeGraphic("Set2ThumbnailFGN", waitForDownload: true);
            InitializeGraphic("Set3ThumbnailFGN", waitForDownload: true);
            InitializeGraphic("Set4ThumbnailFGN", waitForDownload: true);
            InitializeGraphic("Set5ThumbnailFGN", waitForDownload: true);

            // Three videos for each of Set1 to Set5, loaded and disposed in turn, for every
            // DataSet.
            tempVideo = InitializeVideo("Set1Vid1FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set1Vid2FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set1Vid3FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set2Vid1FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set2Vid2FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set2Vid3FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set3Vid1FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set3Vid2FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set3Vid3FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set4Vid1FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set4Vid2FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set4Vid3FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set5Vid1FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set5Vid2FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
            tempVideo = InitializeVideo("Set5Vid3FGN", waitForDownload: true);
            ((IDisposable)tempVideo).Dispose();
        }
    }
}
