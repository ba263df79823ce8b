/*
 * Drives the WhatsTheProblem activity automatically for testing. Each state method runs the base
 * activity's step for its state. It then acts on the interaction number captured on entry: it
 * clicks sprites, sentence points or the drag popup, or releases a held mouse button, through
 * _automation.Controller. Which sentences get clicked depends on the test mode,
 * CalibrateProblemClick or CalibrateSolutionClick. Fields carry progress between calls: two
 * counters step through the signal-word boxes and the smiles, and _problemOrSolution tells
 * DownloadAfterClick where the popup goes or whether another sentence is clicked. The constructor
 * fills the flow list through SetFlow, and WrapUp posts the pass or fail result once.
 */
namespace Imagine.Activities.Test_WhatsTheProblem
{
    #region USINGS

    using System;
    using Imagine.Activities;
    using Imagine.Activities.WhatsTheProblem;
    using Imagine.Automation;
    using Imagine.Automation.Interface;
    using QuaviTix;
    using Imagine.Interface;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Logical.TextRendering;
    using Imagine.Interface.Primitives;

    #endregion USINGS

    /// <summary>
    /// Marks the class as an automation test and registers the two modes the state methods branch
    /// on. In CalibrateProblemClick the run taps the yes button, then clicks the problem sentence
    /// and later the first solution sentence. In CalibrateSolutionClick it taps the no button and
    /// clicks the first distractor sentence at both points instead.
    /// </summary>
    [AutomationActivityTest,
    AutomationMode(TestModes.CalibrateProblemClick, true),
    AutomationMode(TestModes.CalibrateSolutionClick, true)]
    public class Test_WhatsTheProblem : WhatsTheProblem
    {

        /// <summary>
        /// Milliseconds a sentence click may stay held before SetupSolutionClick, SetupProblemClick
        /// or SetupDistractorClick release it and nudge the click offsets. It is compared with the
        /// time elapsed since _startTime.
        /// </summary>
        private const Int32 WaitTimeBeforeAction = 2000;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Overall result. It starts true and is replaced only in WrapUp, by the value
        /// VerifyFlowAtEnd returns.
        /// </summary>
        private Boolean _passed = true;
        /// <summary>
        /// Set once the final result has been posted, so later WrapUp calls at interaction 4 call
        /// AutomationLetsGo instead of posting again.
        /// </summary>
        private Boolean _posted;
        /// <summary>
        /// Interaction number captured at the top of each state method before its base step runs;
        /// -1 until the first state records one.
        /// </summary>
        private Int32 _currentInteraction = -1;
        private Boolean _debug;
        private readonly IAutomationDetector _automationDetector;
        /// <summary>
        /// Which signal-word textbox PlayWordAudio clicks next. SignalWords sets it to 1,
        /// PlayWordAudio advances it from 1 to 5 and back to 0, and at 0 no box is clicked.
        /// </summary>
        private Int32 _signalWordsClick;
        /// <summary>
        /// Smile counter shared by two states. MoreThanOneSolution sets it to 1;
        /// MoreThanOneSolutionClick clicks the second smile at 1 and the third at 2, then resets it
        /// to 0.
        /// </summary>
        private Int32 _smileClickCount;
        /// <summary>
        /// Center of the current drag popup and the start of each walk. It is passed by ref to
        /// WalkToPoint, so any position that call writes back is where the next call starts.
        /// </summary>
        private Point _boxLocation;
        /// <summary>
        /// Middle of the area one background, computed in ProblemLocation; WalkToProblem walks the
        /// popup toward it.
        /// </summary>
        private Point _problemBoxLocation;
        /// <summary>
        /// Middle of the area two background, computed in SolutionLocation; WalkToSolution walks
        /// the popup toward it.
        /// </summary>
        private Point _solutionBoxLocation;
        /// <summary>
        /// Turn marker read by DownloadAfterClick. "Problem" and "Solution" send the popup to that
        /// area, and "Distractor" means a sentence click is due once the popup is gone. "Solution1"
        /// and "DistractorAfterCorrectSolution" select the extra branches there. Values are matched
        /// as exact text, so any other string matches no case and nothing is done.
        /// </summary>
        private String _problemOrSolution;
        /// <summary>
        /// Index into the first passage's Solutions, passed to SetupSolutionClick from the
        /// DownloadAfterClick branches.
        /// </summary>
        private Int32 _solutionIndex;
        /// <summary>
        /// Pixel offsets added to every sentence click point. All three Setup...Click methods share
        /// them and raise both by one after each timed-out click, so they only grow: 7 and 10, then
        /// 8 and 11.
        /// </summary>
        private Int32 _xOffset = 7;
        private Int32 _yOffset = 10;
        private Boolean _readText;
        /// <summary>
        /// Middle of the target sentence as returned by GetSentencePointToClick, before the offsets
        /// are added.
        /// </summary>
        private Point _clickPoint;
        /// <summary>
        /// Point actually clicked: _clickPoint shifted by the current offsets.
        /// </summary>
        private Point _pointToClick;
        /// <summary>
        /// Time of the last sentence click, read from the injected _dateTime so the wait is
        /// measured on that clock.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;

        public Test_WhatsTheProblem(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime,
            ISelectableTextFactory selectableTextFactory, IAudioSyncHighlighterFactory audioSyncHighlighterFactory,
            IAutomationDetector automationDetector)
            : base(dependencies, selectableTextFactory, audioSyncHighlighterFactory)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            // The activity is registered with the automation first; the debug branch below already
            // uses _automation.Controller.
            this._automation.SetupAutomation(this, true);
            this._automationDetector = automationDetector;
            // The grid and mouse indicator are created only when _debug is true; the same flag
            // gates the debug log lines in the click helpers.
            if (this._debug)
            {
                this._automation.Controller.CreateGrid(this);
                this._automation.Controller.CreateMouseIndicator(this);
            }
            this._dateTime = datetime;
            // Fills the flow list last. Each state method later reports its state to VerifyFlow at
            // interaction 0.
            this.SetFlow();
        }

        [State(100)]
        public void Intro()
        {
            // When the automation says the activity should end, the base step is skipped and
            // LetsGo is called directly. Every state method with its own body starts with this
            // check.
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                // Captured before the base step runs. If the base step advances
                // StateManager.Interaction, the switch below still acts on the interaction that
                // was current on entry.
                this._currentInteraction = this.StateManager.Interaction;
                // Inner try: an exception from the activity's own step is logged as an activity
                // error and the automation switch still runs. The outer catch logs only failures
                // in the automation code itself.
                try
                {
                    base.Intro();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    // Interaction 0 of each state reports the state and interaction to VerifyFlow.
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Answers the intro question by mode: yes for the problem-click run, no for
                    // the solution-click run. In any other mode nothing is clicked.
                    case 3:
                        if (this._automation.TestMode == TestModes.CalibrateProblemClick)
                        {
                            this._automation.Controller.ClickOnSprite(this.test_yesButton);
                        }
                        if (this._automation.TestMode == TestModes.CalibrateSolutionClick)
                        {
                            this._automation.Controller.ClickOnSprite(this.test_noButton);
                        }
                        break;
                    // Releases the button pressed at interaction 3 if the click is still being
                    // processed. Clicks in these states are pressed at one interaction and
                    // released at the next.
                    case 4:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(101)]
        public void ATaleOfProblemsAndSolutions()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.ATaleOfProblemsAndSolutions();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                // This state only reports to the flow check; it clicks nothing.
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(200)]
        public void ClickProbAndSoluState()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    // The base step called here is ClickProblem.
                    base.ClickProblem();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Clicks the problem text at interaction 3 and releases it at 4, if still
                    // held.
                    case 3:
                        this._automation.Controller.ClickOnSprite(this.test_problemText);
                        break;
                    case 4:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(201)]
        public void ClickProbState()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.ClickProbState();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Here the click comes one interaction earlier than in ClickProbAndSoluState:
                    // the solution text at 2, released at 3.
                    case 2:
                        this._automation.Controller.ClickOnSprite(this.test_solutionText);
                        break;
                    case 3:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(202)]
        public void SignalWords()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.SignalWords();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Clicks the first signal-word box and sets _signalWordsClick to 1, so
                    // PlayWordAudio continues with the other boxes.
                    case 6:
                        this._automation.Controller.ClickOnSprite(this.test_problemTextbox);
                        this._signalWordsClick = 1;
                        break;
                    case 7:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(203)]
        public void PlayWordAudio()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.PlayWordAudio();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Each time this state runs at interaction 1, the counter picks the next box:
                    // 1 challenge, 2 difficulty, 3 solution, 4 fix, 5 resolve. It then returns to
                    // 0, and no box is clicked until SignalWords sets it to 1 again. After
                    // SignalWords clicks the problem box, five such passes click the remaining
                    // five boxes in that order.
                    case 1:
                        switch (this._signalWordsClick)
                        {
                            case 1:
                                this._automation.Controller.ClickOnSprite(this.test_challengeTextbox);
                                this._signalWordsClick = 2;
                                break;
                            case 2:
                                this._automation.Controller.ClickOnSprite(this.test_difficultyTextbox);
                                this._signalWordsClick = 3;
                                break;
                            case 3:
                                this._automation.Controller.ClickOnSprite(this.test_solutionTextbox);
                                this._signalWordsClick = 4;
                                break;
                            case 4:
                                this._automation.Controller.ClickOnSprite(this.test_fixTextbox);
                                this._signalWordsClick = 5;
                                break;
                            case 5:
                                this._automation.Controller.ClickOnSprite(this.test_resolveTextbox);
                                this._signalWordsClick = 0;
                                break;
                        }
                        break;
                    case 2:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(204)]
        public void NotAlwaysProblemsSoltuions()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.NotAlwaysProblemsSoltuions();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                // Only the flow check; no clicks in this state.
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(300)]
        public void FirstPassage()
        {
            // No clicks of its own. The base step is passed as a delegate to EmptyAutomationState,
            // together with the current state and interaction.
            this._automation.EmptyAutomationState(base.FirstPassage, this.StateManager.State,
                this.StateManager.Interaction);
        }

        [State(301)]
        public void FirstPassagePractice()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.FirstPassagePractice();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        // Outside GUI mode the background sprites get fixed sizes here.
                        // ProblemLocation and SolutionLocation later take the midpoints of the two
                        // area backgrounds, so a width of 323 puts the target about 161 pixels
                        // right of the area's X.
                        if (!this._automationDetector.IsGUIMode)
                        {
                            this.test_textBackground.Width = 715;
                            this.test_textBackground.Height = 315;
                            this.test_areaOneBackground.Width = 323;
                            this.test_areaOneBackground.Height = 206;
                            this.test_areaTwoBackground.Width = 323;
                            this.test_areaTwoBackground.Height = 206;
                        }
                        break;
                    // Problem-click mode clicks the problem sentence. Solution-click mode clicks
                    // the first distractor instead and sets "Problem" itself, since
                    // SetupDistractorClick leaves _problemOrSolution unchanged.
                    case 3:
                        if (this._automation.TestMode == TestModes.CalibrateProblemClick)
                        {
                            this.SetupProblemClick();
                        }
                        if (this._automation.TestMode == TestModes.CalibrateSolutionClick)
                        {
                            this.SetupDistractorClick(0);
                            this._problemOrSolution = "Problem";
                        }
                        break;
                    case 4:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(302)]
        public void FirstPassageSolution()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.FirstPassageSolution();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // At interaction 2 the second sentence is chosen: the first solution in
                    // problem-click mode, the first distractor in solution-click mode. Both paths
                    // leave "Solution", so DownloadAfterClick sends the popup to the solution
                    // area.
                    case 2:
                        if (this._automation.TestMode == TestModes.CalibrateProblemClick)
                        {
                            this.SetupSolutionClick(0);
                            this._problemOrSolution = "Solution";
                        }
                        if (this._automation.TestMode == TestModes.CalibrateSolutionClick)
                        {
                            this.SetupDistractorClick(0);
                            this._problemOrSolution = "Solution";
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(303)]
        public void FirstPassageFinal()
        {
            // Like FirstPassage, this state only hands its base step to EmptyAutomationState.
            this._automation.EmptyAutomationState(base.FirstPassageFinal, this.StateManager.State,
                this.StateManager.Interaction);
        }

        [State(304)]
        public void ReadThePassage()
        {
            // Like FirstPassage, this state only hands its base step to EmptyAutomationState.
            this._automation.EmptyAutomationState(base.ReadThePassage, this.StateManager.State,
                this.StateManager.Interaction);
        }

        [State(305)]
        public void DownloadAfterClick()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.DownloadAfterClick();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    // Interaction 0 drops any click still held from the sentence click. Outside
                    // GUI mode it also gives the drag popup a fixed 300 by 153 size, which the
                    // popup's center point is computed from.
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        if (!this._automationDetector.IsGUIMode)
                        {
                            this.test_textDragAndDrop.CurrentPopup.Width = 300;
                            this.test_textDragAndDrop.CurrentPopup.Height = 153;
                        }
                        break;
                    // Interaction 1 grabs the popup. ProblemLocation or SolutionLocation stores
                    // its center and the target area's center, then clicks it. For "Problem" and
                    // "Solution" this happens only in the two calibrate modes.
                    case 1:
                        switch (this._problemOrSolution)
                        {
                            case "Problem":
                                if (this._automation.TestMode == TestModes.CalibrateProblemClick ||
                                    this._automation.TestMode == TestModes.CalibrateSolutionClick)
                                {
                                    if (this._debug)
                                        this._logger.Info("@@@@ DEBUG @@@@ Entered Problem case");
                                    this.ProblemLocation();
                                }
                                break;
                            case "Solution":
                                if (this._automation.TestMode == TestModes.CalibrateProblemClick ||
                                    this._automation.TestMode == TestModes.CalibrateSolutionClick)
                                {
                                    if (this._debug)
                                        this._logger.Info("@@@@ DEBUG @@@@ Entered solution case");
                                    this.SolutionLocation();
                                }
                                break;
                            // After a distractor turn, the target follows which area is enabled:
                            // area one goes to the problem area, otherwise the solution area. The
                            // marker is rewritten so interaction 2 walks to that same area.
                            case "Distractor":
                                if (this._debug)
                                    this._logger.Info("@@@@ DEBUG @@@@ Entered Distractor case");
                                if (this.test_textDragAndDrop.AreaOneEnabled)
                                {
                                    this._problemOrSolution = "Problem";
                                    this.ProblemLocation();
                                }
                                else
                                {
                                    this._problemOrSolution = "Solution";
                                    this.SolutionLocation();
                                }
                                break;
                            // A distractor that followed a correct solution is routed back to the
                            // solution area.
                            case "DistractorAfterCorrectSolution":
                                this._problemOrSolution = "Solution";
                                this.SolutionLocation();
                                break;
                        }
                        break;
                    // Interaction 2 drags the grabbed popup to its target. For a distractor turn
                    // it instead waits for the popup to go before clicking another sentence.
                    case 2:
                        switch (this._problemOrSolution)
                        {
                            case "Problem":
                                this.WalkToProblem();
                                break;
                            case "Solution":
                                this.WalkToSolution();
                                break;
                            case "Distractor":
                                // Nothing happens until the current popup is disposed. With area
                                // one enabled, the problem sentence is clicked if
                                // test_isBeingGivenAnswer is set, otherwise the first distractor.
                                // With area one disabled, the choice is the solution at
                                // _solutionIndex or the first distractor.
                                if (this.test_textDragAndDrop.CurrentPopup.IsDisposed)
                                {
                                    if (this.test_textDragAndDrop.AreaOneEnabled)
                                    {
                                        if (this.test_isBeingGivenAnswer)
                                        {
                                            this.SetupProblemClick();
                                        }
                                        else
                                        {
                                            this.SetupDistractorClick(0);
                                        }
                                    }
                                    else
                                    {
                                        if (this.test_isBeingGivenAnswer)
                                        {
                                            this.SetupSolutionClick(this._solutionIndex);
                                        }
                                        else
                                        {
                                            this.SetupDistractorClick(0);
                                        }
                                    }
                                }
                                break;
                            // "Solution1" clicks the solution sentence at _solutionIndex directly,
                            // without a drag.
                            case "Solution1":
                                this.SetupSolutionClick(this._solutionIndex);
                                break;
                            // Clicks the first distractor; SetupDistractorClick keeps the marker,
                            // so interaction 1 later sends the popup to the solution area.
                            case "DistractorAfterCorrectSolution":
                                this.SetupDistractorClick(0);
                                break;
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #region CLICK SOLUTIONS, PROBLEMS AND DISTRACTORS

        private void SolutionLocation()
        {
            // If a click is still held, this call only releases it and returns; the popup is
            // grabbed on a later call.
            if (this._automation.Controller.IsProcessingClick)
            {
                this._automation.Controller.ReleaseMouseButton();
                return;
            }

            // Centers are X plus half the width and Y plus half the height; a popup at X 100 that
            // is 300 wide gives a center X of 250. _boxLocation is where the drag starts, and
            // _solutionBoxLocation, the middle of area two, is where WalkToSolution aims.
            this._boxLocation = new Point(
                this.test_textDragAndDrop.CurrentPopup.X + (this.test_textDragAndDrop.CurrentPopup.Width / 2),
                this.test_textDragAndDrop.CurrentPopup.Y + (this.test_textDragAndDrop.CurrentPopup.Height / 2));
            this._solutionBoxLocation = new Point(
                this.test_areaTwoBackground.X + (this.test_areaTwoBackground.Width / 2),
                this.test_areaTwoBackground.Y + (this.test_areaTwoBackground.Height / 2));
            this._automation.Controller.ClickOnSprite(this.test_textDragAndDrop.CurrentPopup);
            if (this._debug)
            {
                this._logger.Info(string.Format("@@@@ DEBUG @@@@ setup Solution popup and solution box locations and click popup"));
            }
        }

        private void WalkToSolution()
        {
            // With no button pressed, the popup is clicked again so the drag can start on a later
            // call. With one pressed, the walk goes ahead only while the popup is enabled.
            if (this._automation.Controller.IsMouseButtonPressed())
            {
                if (this.test_textDragAndDrop.CurrentPopup.IsEnabled)
                {
                    // The button is released only after WalkToPoint returns true and the click is
                    // still being processed.
                    if (this._automation.Controller.WalkToPoint(ref this._boxLocation, this._solutionBoxLocation))
                    {
                        if (this._debug)
                        {
                            this._logger.Info(string.Format("@@@@ DEBUG @@@@ Click Solution start walk to point"));
                        }
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                            // After the drop, problem-click mode or a given answer keeps
                            // "Solution". Otherwise the turn becomes "Distractor", which makes
                            // DownloadAfterClick wait for the popup to be disposed and then click
                            // another sentence.
                            if (this._automation.TestMode == TestModes.CalibrateProblemClick || this.test_isBeingGivenAnswer)
                            {
                                this._problemOrSolution = "Solution";
                            }
                            else
                            {
                                this._problemOrSolution = "Distractor";
                            }
                        }
                    }
                }
            }
            else
            {
                this._automation.Controller.ClickOnSprite(this.test_textDragAndDrop.CurrentPopup);
            }
        }

        private void ProblemLocation()
        {
            // Same guard as SolutionLocation: a held click is released and the popup is grabbed on
            // a later call.
            if (this._automation.Controller.IsProcessingClick)
            {
                this._automation.Controller.ReleaseMouseButton();
                return;
            }

            // The drag starts at the popup center and aims at the middle of
            // test_areaOneBackground, using the same half-width and half-height rule as
            // SolutionLocation.
            this._boxLocation = new Point(
                this.test_textDragAndDrop.CurrentPopup.X + (this.test_textDragAndDrop.CurrentPopup.Width / 2),
                this.test_textDragAndDrop.CurrentPopup.Y + (this.test_textDragAndDrop.CurrentPopup.Height / 2));
            this._problemBoxLocation = new Point(
                this.test_areaOneBackground.X + (this.test_areaOneBackground.Width / 2),
                this.test_areaOneBackground.Y + (this.test_areaOneBackground.Height / 2));
            this._automation.Controller.ClickOnSprite(this.test_textDragAndDrop.CurrentPopup);
            if (this._debug)
            {
                this._logger.Info(string.Format("@@@@ DEBUG @@@@ setup Solution popup and solution box locations and click popup"));
            }
        }

        private void WalkToProblem()
        {
            if (this._automation.Controller.IsMouseButtonPressed())
            {
                if (this.test_textDragAndDrop.CurrentPopup.IsEnabled)
                {
                    // Same walk as WalkToSolution, toward the area one center; the button is
                    // released only once WalkToPoint returns true.
                    if (this._automation.Controller.WalkToPoint(ref this._boxLocation, this._problemBoxLocation))
                    {
                        if (this._debug)
                        {
                            this._logger.Info(string.Format("@@@@ DEBUG @@@@ Click problem start walk to point"));
                            this._logger.Info(string.Format("@@@@ DEBUG @@@@ Problem box location {0}", this._problemBoxLocation));
                        }
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                            // Unlike WalkToSolution, the marker changes only in solution-click
                            // mode, where it becomes "Distractor". In problem-click mode it stays
                            // "Problem".
                            if (this._automation.TestMode == TestModes.CalibrateSolutionClick)
                            {
                                this._problemOrSolution = "Distractor";
                            }
                        }
                    }
                }
            }
            else
            {
                this._automation.Controller.ClickOnSprite(this.test_textDragAndDrop.CurrentPopup);
            }
        }

        private void SetupSolutionClick(Int32 index)
        {
            // While the previous click is still held, nothing happens until WaitTimeBeforeAction
            // (2000 ms) has passed since _startTime. After that the button is released and both
            // offsets grow by one, so the next attempt lands one pixel right and one pixel down.
            if (this._automation.Controller.IsProcessingClick)
            {
                if ((this._dateTime.Now - this._startTime).TotalMilliseconds > WaitTimeBeforeAction)
                {
                    this._automation.Controller.ReleaseMouseButton();
                    this._xOffset++;
                    this._yOffset++;
                }
            }
            else
            {
                // Aims at the middle of Solutions[index] of the first passage, plus the offsets. A
                // sentence point of (200, 80) with the starting offsets 7 and 10 is clicked at
                // (207, 90), and at (208, 91) after one timeout.
                this._clickPoint = this.GetSentencePointToClick(this.test_activityData.Passages[0].Solutions[index]);
                this._pointToClick = new Point(this._clickPoint.X + this._xOffset, this._clickPoint.Y + this._yOffset);
                this._automation.Controller.ClickOnPoint(this._pointToClick);
                if (this._debug)
                {
                    this._logger.Info(string.Format("@@@@ DEBUG @@@@ Click Solution sentence"));
                }
                // The start time is taken after the click, so the 2000 ms wait counts from the
                // press.
                this._startTime = this._dateTime.Now;
                // Also marks the turn as "Solution" for DownloadAfterClick.
                this._problemOrSolution = "Solution";
            }
        }

        private void SetupProblemClick()
        {
            if (this._automation.Controller.IsProcessingClick)
            {
                if ((this._dateTime.Now - this._startTime).TotalMilliseconds > WaitTimeBeforeAction)
                {
                    this._automation.Controller.ReleaseMouseButton();
                    this._xOffset++;
                    this._yOffset++;
                }
            }
            else
            {
                // Same timing and offset rules as SetupSolutionClick, aiming at the first
                // passage's Problem sentence; the turn is then marked "Problem".
                this._clickPoint = this.GetSentencePointToClick(this.test_activityData.Passages[0].Problem);
                this._pointToClick = new Point(this._clickPoint.X + this._xOffset, this._clickPoint.Y + this._yOffset);
                this._automation.Controller.ClickOnPoint(this._pointToClick);
                if (this._debug)
                {
                    this._logger.Info(string.Format("@@@@ DEBUG @@@@ Click Problem sentence"));
                }
                this._startTime = this._dateTime.Now;
                this._problemOrSolution = "Problem";
            }
        }

        private void SetupDistractorClick(Int32 index)
        {
            if (this._automation.Controller.IsProcessingClick)
            {
                if ((this._dateTime.Now - this._startTime).TotalMilliseconds > WaitTimeBeforeAction)
                {
                    this._automation.Controller.ReleaseMouseButton();
                    this._xOffset++;
                    this._yOffset++;
                }
            }
            else
            {
                // Aims at Distractors[index] of the first passage. Unlike the other two helpers it
                // does not touch _problemOrSolution, so callers set the marker themselves.
                this._clickPoint = this.GetSentencePointToClick(this.test_activityData.Passages[0].Distractors[index]);
                this._pointToClick = new Point(this._clickPoint.X + this._xOffset, this._clickPoint.Y + this._yOffset);
                this._automation.Controller.ClickOnPoint(this._pointToClick);
                this._startTime = this._dateTime.Now;
            }
        }

        private Point GetSentencePointToClick(String choice)
        {
            // Finds the middle character of the choice: its first index in the passage text plus
            // half its length, by integer division. A 21-character sentence starting at index 40
            // gives position 50. If the text holds the choice more than once, the first one is
            // used. If it is absent, IndexOf returns -1 and the position becomes half the length
            // minus one. A null choice throws, and the calling state logs that as an automation
            // error.
            var point = this.test_textDragAndDrop.Passage.ConvertPositionToLocation
                (this.test_textDragAndDrop.Passage.GetText().IndexOf(choice) + choice.Length / 2);
            // ConvertPositionToLocation turns the position into a point, which is then shifted by
            // the text background's location.
            return point + this.test_textBackground.Location;
        }

        #endregion CLICK SOLUTIONS, PROBLEMS AND DISTRACTORS
        [State(400)]
        public void MoreThanOneSolution()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.MoreThanOneSolution();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    // Interaction 0 also releases any click still held when this state begins.
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                    // Clicks the first smile and sets the counter to 1, so
                    // MoreThanOneSolutionClick goes on with the second and third smiles.
                    case 4:
                        this._automation.Controller.ClickOnSprite(this.test_smallSmile);
                        this._smileClickCount = 1;
                        break;
                    case 5:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(401)]
        public void MoreThanOneSolutionClick()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.MoreThanOneSolutionClick();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Each run at interaction 1 clicks the next smile. Counter 1 clicks the second
                    // smile and sets 2; counter 2 clicks the third and resets to 0, after which no
                    // smile is clicked.
                    case 1:
                        switch (this._smileClickCount)
                        {
                            case 1:
                                this._automation.Controller.ClickOnSprite(this.test_smallSmile2);
                                this._smileClickCount = 2;
                                break;
                            case 2:
                                this._automation.Controller.ClickOnSprite(this.test_smallSmile3);
                                this._smileClickCount = 0;
                                break;
                        }
                        break;
                    case 2:
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton();
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(500)]
        public void WrapUp()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.WrapUp();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Interaction 3 removes the end animations in runs outside GUI mode.
                    case 3:
                        this.AccountForRandomAnimations();
                        break;
                    // Interaction 4 posts the result once, guarded by _posted. VerifyFlowAtEnd
                    // receives the current _passed, and its return value is logged with the test
                    // mode and data set before PostFinalResult. Any later call at this interaction
                    // hands control to AutomationLetsGo.
                    case 4:
                        if (!this._posted)
                        {
                            this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                            this._posted = true;
                            this._logger.Info("Final result: " + this._passed + " TestMode: " +
                                              this._automation.TestMode + " Dataset: " + base.DataSet);
                            this._automation.PostFinalResult(this._passed);
                        }
                        else
                        {
                            this._automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                this._automation.LogAutomationError(exception, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        private void SetFlow()
        {
            // Adds one string per state in declaration order, each the state number joined to
            // ".0"; 100 + ".0" gives "100.0". That makes sixteen entries from 100 to 500, one for
            // each State attribute in this class.
            this._automation.Flow.Add((100 + ".0"));
            this._automation.Flow.Add((101 + ".0"));
            this._automation.Flow.Add((200 + ".0"));
            this._automation.Flow.Add((201 + ".0"));
            this._automation.Flow.Add((202 + ".0"));
            this._automation.Flow.Add((203 + ".0"));
            this._automation.Flow.Add((204 + ".0"));
            this._automation.Flow.Add((300 + ".0"));
            this._automation.Flow.Add((301 + ".0"));
            this._automation.Flow.Add((302 + ".0"));
            this._automation.Flow.Add((303 + ".0"));
            this._automation.Flow.Add((304 + ".0"));
            this._automation.Flow.Add((305 + ".0"));
            this._automation.Flow.Add((400 + ".0"));
            this._automation.Flow.Add((401 + ".0"));
            this._automation.Flow.Add((500 + ".0"));
        }
        private void AccountForRandomAnimations()
        {
            // Runs only outside GUI mode. The final animation is disposed if it is still alive.
            // Then each listed frown and smile video is created through InitializeVideo and
            // disposed right away.
            if (!this._automationDetector.IsGUIMode)
            {
                if(!this.test_finalAnimation.IsDisposed) this.test_finalAnimation.Dispose();
                var video = this.InitializeVideo("Frown1", null, true);
                video.Dispose();
                video = this.InitializeVideo("Frown2", null, true);
                video.Dispose();
                video = this.InitializeVideo("Frown3", null, true);
                video.Dispose();
                video = this.InitializeVideo("Frown4", null, true);
                video.Dispose();
                video = this.InitializeVideo("Frown6", null, true);
                video.Dispose();
                video = this.InitializeVideo("Frown7", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile1", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile2", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile3", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile4", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile5", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile6", null, true);
                video.Dispose();
                video = this.InitializeVideo("Smile7", null, true);
                video.Dispose();
            }
        }
    }
}
