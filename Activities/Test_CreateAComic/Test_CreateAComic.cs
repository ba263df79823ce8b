/*
 * Runs the comic-building activity as an automated test. Each state method first runs the real
 * activity step from the base class, then on chosen interactions drives simulated clicks and drags
 * through one shared step machine. The constructor registers the state.interaction pairs the run
 * is expected to reach, and each handler marks its pair with VerifyFlow when it gets there.
 * ProcessPage holds the click script, and its position lives in _automation.State, so the script
 * carries on across states 3 to 8 rather than restarting in each one. Each call performs at most
 * one step, with a one-second gap between clicks timed by the injected clock. The script ends by
 * checking the flow, posting the result and leaving the activity.
 */
using System;
using Imagine.Activities.CreateAComic;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

// ReSharper disable once CheckNamespace
namespace Imagine.Activities.Test_CreateAComic
{
    [AutomationMode(TestModes.Regression)]
    [AutomationMode(TestModes.LSF, 3)]
    [AutomationActivityTest]
    public class Test_CreateAComic : CreateAComic.CreateAComic
    {
        /// <summary>
        /// Shared automation engine: it holds the step-machine State, the expected Flow, the input
        /// Controller and the end-of-test flag that every method here reads or writes.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Injected clock used for every click delay and for the recording of _started after the
        /// first reset.
        /// </summary>
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Read only in InitializeMediaState, where it decides whether graphic set-up is skipped in
        /// GUI mode.
        /// </summary>
        private readonly IAutomationDetector _automationDetector;

        /// <summary>
        /// Time of the last click or script start; each timed branch of ProcessPage acts only once
        /// 1000 ms have passed since this moment.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Interaction number taken at the start of each state call, before the base method runs,
        /// so the switch acts on the interaction that was current on entry even if the base step
        /// changes StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall verdict, updated only from VerifyFlowAtEnd and then reported through
        /// PostFinalResult.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Extra clicks added to each character loop, set to DataSet / 3 with integer division:
        /// DataSet 2 gives 0, DataSet 3 gives 1, DataSet 6 gives 2.
        /// </summary>
        private int _characterOffset;
        /// <summary>
        /// Clicks made so far in the current character loop; it is zeroed at Start and again
        /// whenever a loop reaches its target.
        /// </summary>
        private int _characterCounter;
        /// <summary>
        /// Current pointer position during a drag; WalkToPoint moves it by reference towards
        /// _endPoint on each call.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Drop target for the drag begun by a SelectingProps or SelectingDistractor step.
        /// </summary>
        private Point _endPoint;

        public Test_CreateAComic(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Registers this activity with the engine, and State is then set to Start so that the
            // first ProcessPage call runs the Start branch.
            _automation.SetupAutomation(this);
            _automation.State = (int) AutomationState.Start;
            _dateTime = dateTime;
            _automationDetector = automationDetector;

            // Each Flow key is state.interaction and begins false; the handlers below mark the
            // same pairs, e.g. ChooseCharactersState at interaction 4 matches 3.4.
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("3.0", false);
            _automation.Flow.Add("3.4", false);

            // State 4 entries are expected only for data set 3 in LSF mode. In that case
            // IsFirstTimeEver is forced to true, by overwriting the key if present or adding it
            // otherwise, so Add is never called on a key that already exists.
            if (DataSet == 3 && _automation.TestMode == TestModes.LSF)
            {
                _automation.Flow.Add("4.0", false);
                _automation.Flow.Add("4.1", false);
                if (ActivitySpecific.ContainsKey("IsFirstTimeEver"))
                {
                    ActivitySpecific["IsFirstTimeEver"] = "true";
                }
                else
                {
                    ActivitySpecific.Add("IsFirstTimeEver", "true");
                }
            }

            // States 5 to 8 are expected on every run, each at interaction 0 and at the
            // interaction where its handler calls ProcessPage.
            _automation.Flow.Add("5.0", false);
            _automation.Flow.Add("5.2", false);
            _automation.Flow.Add("6.0", false);
            _automation.Flow.Add("6.14", false);
            _automation.Flow.Add("7.0", false);
            _automation.Flow.Add("7.7", false);
            _automation.Flow.Add("8.0", false);
            _automation.Flow.Add("8.4", false);
        }

        /// <summary>
        /// Write-only shortcut to the engine's EndTest flag.
        /// </summary>
        private bool _letsGo
        {
            set { _automation.EndTest = value; }
        }

        [State(1)]
        public void InitializeMediaState()
        {
            // When the engine says the activity should end, control passes to LetsGo and neither
            // the base step nor the script runs.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // Errors from the real activity step are logged as activity errors and swallowed,
                // so the automation step below still runs afterwards.
                try
                {
                    base.InitializeMediaState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The nested if has no braces, so graphic set-up runs only when not in GUI
                        // mode and DataSet is 3; any other data set or GUI mode skips it.
                        if (!_automationDetector.IsGUIMode)
                            if (DataSet == 3)
                            {
                                InitializeGraphic("neutral_set_f3");
                                InitializeGraphic("neutral_set_m1");
                                InitializeGraphic("neutral_set_m2");
                                InitializeGraphic("neutral_set_m3");
                                InitializeGraphic("neutral_set_s1");
                                InitializeGraphic("neutral_set_s11");
                                InitializeGraphic("neutral_set_s12");
                                InitializeGraphic("neutral_set_s13");
                                InitializeGraphic("neutral_set_s14");
                                InitializeGraphic("neutral_set_s4");
                                InitializeGraphic("neutral_set_s5");
                                InitializeGraphic("neutral_set_s6");
                                InitializeGraphic("neutral_set_s7");
                                InitializeGraphic("neutral_set_s8");
                                InitializeGraphic("pointing_prop_set_f2");
                                InitializeGraphic("pointing_prop_set_f3");
                                InitializeGraphic("pointing_prop_set_m2");
                                InitializeGraphic("pointing_prop_set_m3");
                                InitializeGraphic("pointing_prop_set_s2");
                                InitializeGraphic("pointing_prop_set_s3");
                                InitializeGraphic("question_set_f2");
                                InitializeGraphic("question_set_f3");
                                InitializeGraphic("question_set_m2");
                                InitializeGraphic("question_set_m3");
                                InitializeGraphic("question_set_s2");
                                InitializeGraphic("question_set_s3");
                            }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void IntroductionState()
        {
            // This state needs no input: EmptyAutomationState is given the base method with the
            // current state and interaction, and no script step runs.
            _automation.EmptyAutomationState(base.IntroductionState, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void ChooseCharactersState()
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
                    base.ChooseCharactersState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 0 only marks the flow; at interaction 4 each call hands over to
                // ProcessPage, which continues the shared script from wherever _automation.State
                // stands.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void ChooseAnotherCharacterState()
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
                    base.ChooseAnotherCharacterState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Its flow keys 4.0 and 4.1 are registered only for data set 3 in LSF mode;
                // interaction 1 drives the script here.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void PropsAndCharactersState()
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
                    base.PropsAndCharactersState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 2 drives the script in this state; the flow key 5.2 matches it.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(6)]
        public void ChoosePhraseState()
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
                    base.ChoosePhraseState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 14 drives the script here, matching the flow key 6.14.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 14:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(7)]
        public void CorrectAnswerState()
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
                    base.CorrectAnswerState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 7 drives the script here, matching the flow key 7.7.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 7:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(8)]
        public void FirstIncorrectState()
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
                    base.FirstIncorrectState();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                // Interaction 4 drives the script here, matching the flow key 8.4.
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Runs one step of the click script per call, choosing the branch from _automation.State.
        /// That value survives between calls and between activity states, so a click begun under
        /// one state is finished on the next call even if it comes from another. Timed branches do
        /// nothing until 1000 ms have passed since _started, and every click leaves State at
        /// ButtonReleased or DraggingStopped so the following call completes the mouse action.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {
            // Marks this state.interaction pair as reached on every call, not only the first.
            _automation.VerifyFlow(state, interaction);

            switch (_automation.State)
            {
                case (int) AutomationState.DraggingStopped:
                    // Each call moves _startPoint towards _endPoint through WalkToPoint; only when
                    // it returns true is the button released, the clock restarted, and
                    // PreviousState plus the increment used to pick the next step.
                    if (_automation.Controller.WalkToPoint(ref _startPoint, _endPoint, 2, true))
                    {
                        _started = _dateTime.Now;
                        _automation.Controller.ReleaseMouseButton(0);
                        _automation.PreviousState();
                        _automation.State += 1;
                    }
                    break;
                // Finishes a plain click on the call after ClickOnSprite. PreviousState runs
                // before the increment, so the next step number is computed from the state
                // PreviousState sets rather than from ButtonReleased itself.
                case (int) AutomationState.ButtonReleased:
                    _automation.Controller.ReleaseMouseButton(0);
                    _automation.PreviousState();
                    _automation.State += 1;
                    break;
                // Script start: the counter is zeroed, the offset computed and the clock restarted
                // so that the first click waits a full second.
                case (int) AutomationState.Start:
                    _characterCounter = 0;
                    _automation.State += 1;
                    _characterOffset = DataSet / 3;
                    _started = _dateTime.Now;
                    break;
                case (int) AutomationState.BeginLoop:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", LeftCharAccessor.MediaName));
                        _automation.Controller.ClickOnSprite(LeftCharAccessor);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        // Counts this left-character click; LoopIncrement compares the count
                        // against its target.
                        _characterCounter++;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.LoopIncrement:
                    // The loop target is PossibleLeftCharacterCount + _characterOffset; with 4
                    // left characters and DataSet 3 that is 4 + 1 = 5 clicks. Below the target
                    // State is set to 1 to click again; at or above it the counter is zeroed and
                    // the script moves on.
                    if (_characterCounter >= PossibleLeftCharacterCount + _characterOffset)
                    {
                        _characterCounter = 0;
                        _automation.State += 1;
                    }
                    else
                    {
                        _automation.State = 1;
                    }

                    break;
                // The right character is handled by the same timed click as the left one, with its
                // own counter run.
                case (int) AutomationState.BeginLoop2:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", RightCharAccessor.MediaName));
                        _automation.Controller.ClickOnSprite(RightCharAccessor);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _characterCounter++;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.LoopIncrement2:
                    // Mirrors LoopIncrement for the right side: State goes back to 3 until
                    // PossibleRightCharacterCount + _characterOffset clicks have been made.
                    if (_characterCounter >= PossibleRightCharacterCount + _characterOffset)
                    {
                        _characterCounter = 0;
                        _automation.State += 1;
                    }
                    else
                    {
                        _automation.State = 3;
                    }

                    break;
                // The prop steps come in threes: click Props, click one prop, then click that prop
                // again to begin dragging it to a fixed point.
                case (int) AutomationState.SelectingProps:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Props.MediaName));
                        _automation.Controller.ClickOnSprite(Props);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps2:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop1.MediaName));
                        _automation.Controller.ClickOnSprite(Prop1);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps3:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop1.MediaName));
                        // Starts a drag from the prop's midpoint to (300, 300); DraggingStopped
                        // then walks the pointer there before releasing.
                        _startPoint = Prop1.GetMidPoint();
                        _endPoint = new Point(300, 300);
                        _automation.Controller.ClickOnSprite(Prop1);
                        _automation.State = (int) AutomationState.DraggingStopped;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps4:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Props.MediaName));
                        _automation.Controller.ClickOnSprite(Props);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps5:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop2.MediaName));
                        _automation.Controller.ClickOnSprite(Prop2);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps6:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop2.MediaName));
                        _startPoint = Prop2.GetMidPoint();
                        // The second prop is dropped at (400, 300), 100 pixels right of the first.
                        _endPoint = new Point(400, 300);
                        _automation.Controller.ClickOnSprite(Prop2);
                        _automation.State = (int) AutomationState.DraggingStopped;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps7:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Props.MediaName));
                        _automation.Controller.ClickOnSprite(Props);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps8:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop3.MediaName));
                        _automation.Controller.ClickOnSprite(Prop3);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingProps9:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", Prop3.MediaName));
                        _startPoint = Prop3.GetMidPoint();
                        // The third prop is dropped at (500, 300), a further 100 pixels right.
                        _endPoint = new Point(500, 300);
                        _automation.Controller.ClickOnSprite(Prop3);
                        _automation.State = (int) AutomationState.DraggingStopped;
                        _started = _dateTime.Now;
                    }

                    break;
                // A click on DoneButton ends the prop sequence.
                case (int) AutomationState.SelectingProps10:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", DoneButton.MediaName));
                        _automation.Controller.ClickOnSprite(DoneButton);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                case (int) AutomationState.SelectingDistractor:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        // An even DataSet picks FirstDistractor and an odd one picks
                        // SecondDistractor; for DataSet 3, 3 % 2 = 1 gives SecondDistractor.
                        var distractor = DataSet%2 == 0 ? FirstDistractor : SecondDistractor;
                        _logger.Info(string.Format("Clicking on: {0}", distractor.MediaName));
                        _endPoint = AnswerPoint;
                        // The point returned by ClickOnSprite becomes the drag start, and
                        // DraggingStopped walks it to AnswerPoint.
                        _startPoint =
                            _automation.Controller.ClickOnSprite(distractor);
                        _automation.State = (int) AutomationState.DraggingStopped;
                    }

                    break;
                // Moves straight on to FillingBubble2 without waiting.
                case (int) AutomationState.FillingBubble1:
                    _automation.State += 1;
                    break;
                case (int) AutomationState.FillingBubble2:
                    if ((_dateTime.Now - _started).TotalMilliseconds >= 1000)
                    {
                        _logger.Info(string.Format("Clicking on: {0}", CorrectBubbleChoice.MediaName));
                        _automation.Controller.ClickOnSprite(CorrectBubbleChoice);
                        _automation.State = (int) AutomationState.ButtonReleased;
                        _started = _dateTime.Now;
                    }

                    break;
                // After the correct bubble has been clicked and released, the script jumps
                // directly to End.
                case (int) AutomationState.FillingBubble3:
                    _automation.State = (int) AutomationState.End;
                    break;
                case (int) AutomationState.End:
                    // VerifyFlowAtEnd combines the flow check with _passed before the result is
                    // posted.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State += 1;
                    break;
                case (int) AutomationState.PostFinalResult:
                    _logger.Info("PostFinalResult");
                    _automation.PostFinalResult(_passed);
                    _automation.State += 1;
                    break;
                // Final step: State is not changed here, so AutomationLetsGo is called again on
                // every later ProcessPage call.
                case (int) AutomationState.LetsGo:
                    _automation.AutomationLetsGo(this);
                    break;
            }
        }
    }
}
