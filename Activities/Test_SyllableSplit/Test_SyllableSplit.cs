/*
 * Drives the syllable-split activity it inherits from as a scripted automated test, pressing,
 * dragging and clicking for it. Each [State(n)] handler first runs the activity's own step for
 * that state and then acts on the current interaction number: it checks the flow, picks a target
 * or clicks one. The fields carry choices from one handler to later ones. _attempt selects which
 * wrong answer to give, _intended records whether the answer was meant to be correct, and
 * _spriteToClick holds the chosen button until a later interaction clicks it. At the end,
 * EndActivity checks the recorded flow and posts a single pass or fail result.
 */
namespace Imagine.Activities.Test_SyllableSplit
{
    using Interface;
    using Interface.Framework;
    using Interface.FrameworkProxy;
    using Interface.Sprites;
    using QuaviTix;
    using System;
    using Automation;
    using Automation.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Primitives;

    /// <summary>
    /// Registers the class as an automation test for the correct, incorrect, teacher and
    /// incorrect-intended modes; RandomClick is also handled in the code below.
    /// </summary>
    [AutomationActivityTest()]
    [AutomationMode(Interface.Attributes.TestModes.CorrectClick, true)] 
    [AutomationMode(Interface.Attributes.TestModes.IncorrectClick, true)] 
    [AutomationMode(Interface.Attributes.TestModes.Teacher, true)] 
    [AutomationMode(Interface.Attributes.TestModes.IncorrectIntended, true)]
    public class Test_SyllableSplit : Imagine.Activities.SyllableSplit.SyllableSplit
    {
        /// <summary>
        /// Fraction of a character's width added to its ScreenX, so the slider is dropped near that
        /// character's right edge, just before the next character.
        /// </summary>
        private const double EIGHTY_PERCENT = 0.8d;
        private const int TWO = 2;

        /// <summary>
        /// Minimum number of milliseconds since _startTime before ClickPic or MoveSlider will press
        /// the mouse.
        /// </summary>
        private int waitTime = 1000;

        private readonly IAutomationDetector _automationDetector;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;

        /// <summary>
        /// Stays -1 until the first state handler copies StateManager.Interaction into it.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Set by the first EndActivity call so the final result is posted only once.
        /// </summary>
        private bool _posted = false;
        private bool _audioPlaying = false;
        /// <summary>
        /// Drag start point; WalkToPoint moves it toward _end on each step.
        /// </summary>
        private Point _start;
        private Point _end;

        /// <summary>
        /// Starts true and is only ever lowered, by Test_Intended on a mismatch; EndActivity passes
        /// it to VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Picks the answer to give: 0 and 1 choose the first and second wrong targets, and 2
        /// forces the correct one in the selection checks of MoveSlider and States 7 and 8.
        /// </summary>
        private int _attempt = 0;
        /// <summary>
        /// Chosen at one interaction and clicked at a later one; it stays null if no cloud button
        /// matches the wanted audio.
        /// </summary>
        private IButtonSprite _spriteToClick;
        /// <summary>
        /// Drawn with RandomFactory.Next(2) in RandomClick mode; zero means the correct answer and
        /// any other value the incorrect one.
        /// </summary>
        private int _randomNumber;
        /// <summary>
        /// Set by the locating and cloud-choosing helpers, then compared by Test_Intended with the
        /// outcome state the activity actually reached.
        /// </summary>
        private bool _intended = false;

        /// <summary>
        /// Left at its default value, so the first elapsed-time check against waitTime passes at
        /// once.
        /// </summary>
        DateTime _startTime;
        private readonly IDateTime _dateTime;

        public Test_SyllableSplit(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IRandomFactory randomFactory, IProgressDotsFactory progressDotsFactory, IWordSplitterFactory wordSplitterFactory, IAutomationDetector automationDetector)
            : base(dependencies, progressDotsFactory, wordSplitterFactory)            
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;

            _automationDetector = automationDetector;
            // setFlow branches on _automation.TestMode, so the automation must be set up before
            // the flow list is built.
            _automation.SetupAutomation(this, true);

            setFlow();
            setupScripting();
        }

        [State(1)]
        public void State1()
        {
            // State 1 has no automated action of its own; it hands the activity's Intro step to
            // EmptyAutomationState.
            _automation.EmptyAutomationState(Intro, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            // Every handler starts with this check; when it is true, LetsGo runs in place of the
            // state's normal step and nothing else happens.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                // Captured before the activity step runs, so the switch below acts on the
                // interaction as it was on entry to the handler.
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    // The inner try logs a failure of the activity's own step as an activity error
                    // and still lets the automation switch run; the outer try catches failures in
                    // the automation actions.
                    QuestionSetup();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Interaction 0 of each state calls VerifyFlow, which matches the "n.0"
                        // entries built in setFlow.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A new question starts, so the wrong-answer counter goes back to the
                        // first wrong target.
                        _attempt = 0;
                        break; //State2Int0
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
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
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    SplitWord();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State3Int0
                    case 4:
                        // Interaction 4 of the split step begins the slider drag; attempt 0 means
                        // the first wrong position in the incorrect modes.
                        _attempt = 0;
                        MoveSlider(_attempt);
                        break; //State3Int4
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    // State 4 follows a correct split, so the test's intention is checked against
                    // an actual outcome of correct.
                    LightningBolt();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        Test_Intended(_intended, true);
                        _attempt = 0;
                        break; //State4Int0
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    // State 5 follows the first wrong split, so the intention is checked against
                    // an actual outcome of incorrect.
                    SplitFirstIncorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        Test_Intended(_intended, false);
                        break; //State5Int0
                    case 6:
                        // The second try drags to the second wrong position, the gap before the
                        // correct one.
                        _attempt = 1;
                        MoveSlider(_attempt);
                        break; //State5Int6
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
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
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    SplitSecondIncorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        Test_Intended(_intended, false);
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State6Int0
                    case 4:
                        // With attempt 2 the selection checks in MoveSlider choose the correct
                        // position, whatever the mode.
                        _attempt = 2;
                        MoveSlider(_attempt);
                        break; //State6Int4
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
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    SelectCloud();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State7Int0
                    case 3:
                        // The random choice is drawn at interaction 3 so the same value decides
                        // interaction 4.
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            _randomNumber = RandomFactory.Next(2);
                        }
                        break; //State7Int3
                    case 4:
                        // CorrectClick, Teacher or a third attempt pick the target cloud; the
                        // incorrect modes pick a distractor; RandomClick follows _randomNumber.
                        // The button found is clicked at interaction 5.
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.CorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.Teacher || _attempt == 2)
                        {
                            ClickCorrectCloud(ref _spriteToClick, ref _intended);
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectIntended)
                        {
                            ClickIncorrectCloud(ref _spriteToClick, ref _attempt, ref _intended);
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            if (_randomNumber == 0)
                            {
                                ClickCorrectCloud(ref _spriteToClick, ref _intended);
                            }
                            else
                            {
                                ClickIncorrectCloud(ref _spriteToClick, ref _attempt, ref _intended);
                            }
                        }
                        break; //State7Int4
                    case 5:
                        ClickPic(_spriteToClick);
                        break; //State7Int5
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    // The same choose-then-click sequence as State 7, run at interactions 0, 1 and
                    // 2.
                    SelectCloudForceCorrect();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            _randomNumber = RandomFactory.Next(2);
                        }
                        break; //State8Int0
                    case 1:
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.CorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.Teacher || _attempt == 2)
                        {
                            ClickCorrectCloud(ref _spriteToClick, ref _intended);
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectIntended)
                        {
                            ClickIncorrectCloud(ref _spriteToClick, ref _attempt, ref _intended);
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            if (_randomNumber == 0)
                            {
                                ClickCorrectCloud(ref _spriteToClick, ref _intended);
                            }
                            else
                            {
                                ClickIncorrectCloud(ref _spriteToClick, ref _attempt, ref _intended);
                            }
                        }
                        break; //State8Int1
                    case 2:
                        ClickPic(_spriteToClick);
                        break; //State8Int2
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(9)]
        public void State9()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    IdentifySentence();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State9Int0
                    case 5:
                        // The random choice is made at interaction 5 and read at interaction 6.
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            _randomNumber = RandomFactory.Next(2);
                        }
                        break; //State9Int5
                    case 6:
                        // CorrectClick and IncorrectClick answer with the Yes button; Teacher and
                        // IncorrectIntended answer with No. The button is clicked at interaction
                        // 8.
                        if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.CorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectClick)
                        {
                            _spriteToClick = Test_YesButton;
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.Teacher || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectIntended)
                        {
                            _spriteToClick = Test_NoButton;
                        }
                        else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                        {
                            if (_randomNumber == 0)
                            {
                                _spriteToClick = Test_YesButton;
                            }
                            else
                            {
                                _spriteToClick = Test_NoButton;
                            }
                        }
                        break; //State9Int6
                    case 8:
                        ClickPic(_spriteToClick);
                        break; //State9Int8
                    // Interaction 7 takes no automated action.
                    case 7:
                        break; //State9Int7
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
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
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    CorrectWordSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // State 10 follows a correct word choice; the counter resets for the next
                        // question.
                        Test_Intended(_intended, true);
                        _attempt = 0;
                        break; //State10Int0
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(11)]
        public void State11()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    IncorrectWordSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        Test_Intended(_intended, false);
                        // After two wrong choices _attempt reaches 2, and the next cloud selection
                        // is forced to the correct one.
                        _attempt += 1;
                        break; //State11Int0
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(12)]
        public void State12()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    AnswerSelected();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State12Int0
                    case 2:
                        // Confirms the answer by clicking the check mark.
                        ClickPic(Test_CheckMark);
                        break; //State12Int2
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        [State(13)]
        public void State13()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    ClickLetsGo();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break; //State13Int0
                    case 1:
                        // The first call posts the result; any later call moves on with
                        // AutomationLetsGo.
                        EndActivity();
                        break; //State13Int1
                }
            }
            catch (Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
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
                _currentInteraction = this.StateManager.Interaction;

                try
                {
                    // Runs the activity's own reward-screen step; the automation only steps in at
                    // interaction 43.
                    base.RewardScreenState();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 43:
                        _automation.AutomationLetsGo(this);
                        break; //RewardScreen43
                }
            }
            catch(Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Clicks only once waitTime has passed since _startTime and no audio is flagged. A call
        /// while no click is in progress presses on the sprite and returns false. A call while a
        /// click is in progress releases the button, restarts the wait and returns true. One full
        /// click therefore takes two calls.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime && !_audioPlaying)
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    // centered defaults to true, so the press lands on the sprite's centre unless
                    // a caller asks otherwise.
                    _automation.Controller.ClickOnSprite(IGraphic, centered);
                    return false;
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton();
                    // Restarting the timer here spaces consecutive clicks at least waitTime apart.
                    _startTime = _dateTime.Now;
                    return true;
                }
            }

            return false;
        }

        private void setFlow()
        {
            // Each entry pairs a state number with interaction 0, where every state calls
            // VerifyFlow; these states occur in every mode.
            _automation.Flow.Add("1.0");
            _automation.Flow.Add("2.0");
            _automation.Flow.Add("3.0");
            _automation.Flow.Add("4.0");
            _automation.Flow.Add("7.0");
            _automation.Flow.Add("9.0");
            _automation.Flow.Add("10.0");
            _automation.Flow.Add("12.0");
            _automation.Flow.Add("13.0");

            // Only the incorrect modes go through the wrong-answer states 5, 6, 8 and 11, so they
            // are expected only there.
            if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectIntended)
            {
                _automation.Flow.Add("5.0");
                _automation.Flow.Add("6.0");
                _automation.Flow.Add("8.0");
                _automation.Flow.Add("11.0");
            }
        }

        private void setupScripting()
        {
        }

        private void EndActivity()
        {
            if (!_posted)
            {
                // VerifyFlowAtEnd receives the running pass flag and returns the value that is
                // posted.
                _passed = _automation.VerifyFlowAtEnd(_passed);

                _logger.Info("Final result posted", false);

                _posted = true;
                _automation.PostFinalResult(_passed);
            }
            else
            {
                // Once the result is posted, further calls only advance the activity.
                _automation.AutomationLetsGo(this);
            }
        }

        private void Error(string error)
        {
            _logger.Error(error);
        }

        private void Warning(string warning)
        {
            _logger.Warning(warning);
        }

        private void Info(string info)
        {
            _logger.Info(info, false);
        }

        /// <summary>
        /// A drag in steps. While the button is up, it computes the separator centre as the start
        /// and a target x on the same row as the end, then presses at the start once waitTime has
        /// passed. While the button is held, WalkToPoint moves _start toward _end by a step of 2.
        /// </summary>
        private void MoveSlider(int attempt)
        {
            if (!_automation.Controller.IsMouseButtonPressed())
            {
                if (!_automationDetector.IsGUIMode)
                {
                    // Outside GUI mode the word-split object is placed at x = 10 before its
                    // separator and character positions are read.
                    Test_WordSplitObject.X = 10;
                }

                // The grab point is the middle of the separator handle.
                _start = new Point(
                    Test_WordSplitObject.SeparatorLocation.X + Test_WordSplitObject.SeparatorWidth / 2,
                    Test_WordSplitObject.SeparatorLocation.Y + Test_WordSplitObject.SeparatorHeight / 2);

                // The correct split follows the first syllable; for example, a Syllable1 of length
                // 3 means the split falls between characters 3 and 4.
                int correctPositionToDivideAt = test_syllableSplitData.QuestionDatas[test_currentQuestionIndex].Syllable1.Length;
                double x = 0d;
                // The same mode rules as the cloud choice: correct for CorrectClick, Teacher or a
                // third attempt, wrong for the incorrect modes, and random otherwise.
                if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.CorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.Teacher || _attempt == 2)
                {
                    x = GetCorrectLocation(correctPositionToDivideAt, ref _intended);
                }
                else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectClick || _automation.TestMode == Imagine.Interface.Attributes.TestModes.IncorrectIntended)
                {
                    x = GetIncorrectLocation(correctPositionToDivideAt, attempt, ref _intended);
                }
                else if (_automation.TestMode == Imagine.Interface.Attributes.TestModes.RandomClick)
                {
                    // In RandomClick a new draw is made on each call where the button is up, so
                    // the target can change until the press succeeds.
                    _randomNumber = RandomFactory.Next(2);
                    if (_randomNumber == 0)
                    {
                        x = GetCorrectLocation(correctPositionToDivideAt, ref _intended);
                    }
                    else
                    {
                        x = GetIncorrectLocation(correctPositionToDivideAt, attempt, ref _intended);
                    }
                }

                _end = new Point(
                    x,
                    Test_WordSplitObject.SeparatorLocation.Y + Test_WordSplitObject.SeparatorHeight / 2);

                // The press is held back until waitTime has passed; this call still stores _start
                // and _end.
                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                {
                    _automation.Controller.ClickOnPoint(_start);
                }
            }
            else if (_automation.Controller.WalkToPoint(ref _start, _end, 2))
            {
                // When WalkToPoint returns true and a click is in progress, the button is released
                // to drop the separator.
                if (_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ReleaseMouseButton();
                }
            }
            else
            {
                // While the walk is still moving, the timer keeps being restarted, so the wait
                // before any later press counts from the last step.
                _startTime = _dateTime.Now;
            }
        }

        /// <summary>
        /// Targets the last character of the first syllable. With Syllable1 length 3 it reads
        /// Characters[2], and a character at ScreenX 100 with Width 20 gives 100 + 20 × 0.8 = 116.
        /// </summary>
        private double GetCorrectLocation(int correctPositionToDivideAt, ref bool intended)
        {
            intended = true;
            return Test_WordSplitObject.Characters[correctPositionToDivideAt - 1].Text.ScreenX + Test_WordSplitObject.Characters[correctPositionToDivideAt - 1].Text.Width * EIGHTY_PERCENT;
        }

        private double GetIncorrectLocation(int correctPositionToDivideAt, int attempt, ref bool intended)
        {
            intended = false;
            // Attempt 0 targets one character too far: for length 3 it reads Characters[3],
            // placing the split after the fourth character. A character must exist after the
            // correct split.
            if (attempt == 0)
            {
                return Test_WordSplitObject.Characters[correctPositionToDivideAt].Text.ScreenX + Test_WordSplitObject.Characters[correctPositionToDivideAt].Text.Width * EIGHTY_PERCENT;
            }
            else if (attempt == 1)
            {
                // Attempt 1 targets one character too early: for length 3 it reads Characters[1],
                // the split after the second character. Syllable1 must be at least 2 characters
                // long.
                return Test_WordSplitObject.Characters[correctPositionToDivideAt - 2].Text.ScreenX + Test_WordSplitObject.Characters[correctPositionToDivideAt - 2].Text.Width * EIGHTY_PERCENT;
            }

            // Any other attempt value returns x = 0.
            return 0d;
        }

        /// <summary>
        /// Scans all cloud buttons for the one whose audio is the same object as the target word's
        /// audio. If several match, the last one wins; if none match, the result is null.
        /// </summary>
        private void ClickCorrectCloud(ref IButtonSprite spriteToClick, ref bool intended)
        {
            intended = true;
            spriteToClick = null;

            foreach (IButtonSprite button in Test_CloudButtons.Keys)
            {
                IAudio audio = Test_CloudButtons[button].Audio;
                if (audio == Test_TargetWordAudio)
                {
                    spriteToClick = button;
                }
            }
        }

        /// <summary>
        /// Attempt 0 picks the button with the first distractor's audio and attempt 1 the one with
        /// the second; any other attempt leaves the result null.
        /// </summary>
        private void ClickIncorrectCloud(ref IButtonSprite spriteToClick, ref int attempt, ref bool intended)
        {
            intended = false;
            spriteToClick = null;

            foreach (IButtonSprite button in Test_CloudButtons.Keys)
            {
                IAudio audio = Test_CloudButtons[button].Audio;
                if (attempt == 0)
                {
                    if (audio == Test_Distractor1Audio)
                    {
                        spriteToClick = button;
                    }
                }
                else if (attempt == 1)
                {
                    if (audio == Test_Distractor2Audio)
                    {
                        spriteToClick = button;
                    }
                }
            }
        }

        /// <summary>
        /// Compares what the test meant to do with the outcome state the activity reached. A
        /// mismatch clears _passed for the rest of the run and logs both values as words; a match
        /// only logs an info line.
        /// </summary>
        private void Test_Intended(bool intended, bool actual)
        {
            if (intended != actual)
            {
                _passed = false;

                string inte = "";
                string act = "";
                if (intended)
                {
                    inte = "correct";
                }
                else
                {
                    inte = "incorrect";
                }

                if (actual)
                {
                    act = "correct";
                }
                else
                {
                    act = "incorrect";
                }

                Error("I intended to get the question " + inte + ", but actually got it " + act);
            }
            else
            {
                Info("Intended/Actual test was successful");
            }
        }
    }
}
