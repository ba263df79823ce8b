/*
 * Drives the WordChop activity automatically as a test: each state callback runs the real activity
 * handler, then either checks the expected flow or advances a scripted click sequence. The step of
 * that sequence is held in the automation's numeric State, separate from the activity's
 * StateManager.State, and ProcessPage dispatches on it. Each click moves the step to -1, which
 * releases the mouse, calls PreviousState and adds one before the script goes on. Timed steps wait
 * at least 1500 ms after the last click, measured with the injected clock. The last steps post the
 * pass or fail result and end the activity.
 */
using System;
using Imagine.Activities.WordChop;
using Imagine.Automation;
using Imagine.Data;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_WordChop
{
    [AutomationActivityTest]
    public class Test_WordChop : global::Imagine.Activities.WordChop.WordChop
    {
        #region Declarations

        /// <summary>
        /// Holds the automation step counter and the Controller, and receives every error and
        /// result this test reports.
        /// </summary>
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Index into AnswerTests during the loop that clicks each answer text in turn; reset to 0
        /// when that loop starts.
        /// </summary>
        private int _speakerIndex;
        /// <summary>
        /// Time of the most recent timed click; the 101, 201 and 301 steps compare it with
        /// _dateTime.Now to wait 1500 ms.
        /// </summary>
        private DateTime _started = DateTime.Now;
        /// <summary>
        /// Interaction read on entry to a callback, before the base handler runs, so the switch
        /// tests the interaction that was current when the callback began even if the handler
        /// changes StateManager.Interaction.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only replaced by the value VerifyFlowAtEnd returns, or set false when
        /// the run ends early.
        /// </summary>
        private bool _passed = true;

        #endregion

        #region Constructor

        public Test_WordChop(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            // Automation State 0 makes the first ProcessPage call enter the step that starts the
            // answer-text loop.
            _automation.SetupAutomation(this, true);
            _automation.State = 0;
            _dateTime = datetime;

            // Flow entries must exist before any callback reaches interaction 0 and calls
            // VerifyFlow.
            SetFlow();
        }

        #endregion

        #region Callbacks

        #region Intro
        /// <summary>
        /// State 1 callback: at interaction 0 it verifies the flow, and at interaction 7 it hands
        /// control to the click script. When the automation says the activity should end, LetsGo
        /// runs instead of the handler.
        /// </summary>
        [State(1)]
        public new void Intro_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    // The inner try keeps a failure in the activity's own handler apart from
                    // automation failures, so the switch below still runs after the base handler
                    // throws.
                    try
                    {
                        base.Intro_State();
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
                        case 7:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region WrongOption
        /// <summary>
        /// State 2 callback, same pattern as the intro: flow check at interaction 0, script step at
        /// interaction 5.
        /// </summary>
        [State(2)]
        public new void WrongOption_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.WrongOption_State();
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
                        case 5:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region RightOption
        /// <summary>
        /// State 3 callback: flow check at interaction 0, script step at interaction 10, which is
        /// also the interaction that lets script steps 2 and 3 proceed.
        /// </summary>
        [State(3)]
        public new void RightOption_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.RightOption_State();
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
                        case 10:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region WrongChop
        /// <summary>
        /// State 4 callback: flow check at interaction 0, script step at interaction 3.
        /// </summary>
        [State(4)]
        public new void WrongChop_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.WrongChop_State();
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
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region CorrectChop
        /// <summary>
        /// State 5 callback: flow check at interaction 0, script step at interaction 5.
        /// </summary>
        [State(5)]
        public new void CorrectChop_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.CorrectChop_State();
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
                        case 5:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region PrefixMeaning
        /// <summary>
        /// State 6 callback: flow check at interaction 0, script step at interaction 13.
        /// </summary>
        [State(6)]
        public new void PrefixMeaning_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.PrefixMeaning_State();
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
                        case 13:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region CorrectSuffix
        /// <summary>
        /// State 7 callback: flow check at interaction 0, script step at interaction 6.
        /// </summary>
        [State(7)]
        public new void CorrectSuffix_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.CorrectSuffix_State();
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
                        case 6:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion

        #region SuffixMeaning
        /// <summary>
        /// State 8 callback: flow check at interaction 0, script step at interaction 16, which
        /// matches the interaction threshold the final result step tests.
        /// </summary>
        [State(8)]
        public new void SuffixMeaning_State()
        {
            if (_automation.CheckToEndActivity()) LetsGo();
            else
            {
                try
                {
                    _currentInteraction = StateManager.Interaction;
                    try
                    {
                        base.SuffixMeaning_State();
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
                        case 16:
                            ProcessPage(StateManager.State, StateManager.Interaction);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
                }
            }
        }
        #endregion
        #endregion

        #region Modules

        #region ProcessPage
        /// <summary>
        /// Runs one script step per call, chosen by _automation.State. Steps 1 to 7 return without
        /// acting unless the activity is in the matching state, so a call from another state leaves
        /// the step unchanged until the right callback arrives. Steps 101, 201 and 301 are one
        /// above 100, 200 and 300, the values written just before a step goes to -1.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {
            switch (_automation.State)
            {
                // Follows every click: the mouse button is released, PreviousState is called, and
                // one is added to reach the next step.
                case -1:
                    _automation.Controller.ReleaseMouseButton();
                    _automation.PreviousState();
                    _automation.State += 1;
                    break;
                // Starts the answer-text loop at index 0; the final assignment of 100 is the value
                // that takes effect.
                case 0:
                    _speakerIndex = 0;
                    _automation.State += 1;
                    _automation.State = 100;
                    break;
                // Only in activity state 1: clicks a randomly chosen wrong answer text and starts
                // the timer for step 201.
                case 1:
                    if (state != 1) return;
                    IText wrongSentence = GetWrongSentence();
                    _logger.Info(string.Format("Clicking on Wrong answer \"{0}\"", wrongSentence.GetText()));
                    _automation.Controller.ClickOnSprite(wrongSentence);
                    _started = _dateTime.Now;
                    _automation.State = 200;
                    _automation.State = -1;
                    break;
                // The return happens only when the state is not 2 and the interaction is not 10,
                // so either state 2 or interaction 10 lets the correct answer be clicked.
                case 2:
                    if (state != 2 && interaction != 10) return;
                    IText rightSentence = GetRightSentence();
                    _logger.Info(string.Format("Clicking on Correct answer \"{0}\"", rightSentence.GetText()));
                    _automation.Controller.ClickOnSprite(rightSentence);
                    _started = _dateTime.Now;
                    _automation.State = 300;
                    _automation.State = -1;
                    break;
                // Same either-or guard as step 2, with state 3; the last dot area is the one
                // clicked as the wrong prefix.
                case 3:
                    if (state != 3 && interaction != 10) return;
                    ISprite wrongDot = DotClickAreas[DotClickAreas.Length - 1];
                    _logger.Info(string.Format("Clicking on Wrong prefix answer \"{0}\"", wrongDot.MediaName));
                    _automation.Controller.ClickOnSprite(wrongDot);
                    _automation.State = -1;
                    break;
                // Only in state 4: clicks the first dot area, the one the script treats as the
                // correct prefix position.
                case 4:
                    if (state != 4) return;
                    ISprite rightDot = DotClickAreas[0];
                    _logger.Info(string.Format("Clicking on Correct Prefix Dot \"{0}\"", rightDot.MediaName));
                    _automation.Controller.ClickOnSprite(rightDot);
                    _automation.State = -1;
                    break;
                // Only in state 5: clicks the UnGraphic sprite.
                case 5:
                    if (state != 5) return;
                    IGraphic un = UnGraphic;
                    _logger.Info(string.Format("Clicking on UN \"{0}\"", un.MediaName));
                    _automation.Controller.ClickOnSprite(un);
                    _automation.State = -1;
                    break;
                // Only in state 6: clicks the first dot area again.
                case 6:
                    if (state != 6) return;
                    ISprite rightPrefixDot = DotClickAreas[0];
                    _logger.Info(string.Format("Clicking on Correct Prefix Dot \"{0}\"", rightPrefixDot.MediaName));
                    _automation.Controller.ClickOnSprite(rightPrefixDot);
                    _automation.State = -1;
                    break;
                // Only in state 7: clicks the FulGraphic sprite.
                case 7:
                    if (state != 7) return;
                    IGraphic ful = FulGraphic;
                    _logger.Info(string.Format("Clicking on FUL \"{0}\"", ful.MediaName));
                    _automation.Controller.ClickOnSprite(ful);
                    _automation.State = -1;
                    break;
                // Runs without a state guard. The flow check result replaces _passed first; then
                // the run is marked failed if it arrived from any state other than 8 with an
                // interaction below 16. For example, state 6 at interaction 13 fails, while state
                // 8 at any interaction passes this check.
                case 8:
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    if (state != 8 && interaction < 16)
                    {
                        _logger.Error(string.
                            Format("Made it to LetsGo without making it all the way through the activity - State: {0} Interaction: {1} Automation State: {2}",
                            state, interaction, _automation.State));
                        _passed = false;
                    }
                    _logger.Info("Final Result: " + _passed + " Dataset: " + DataSet);
                    // The result is posted once, because the step moves on to 9 right after.
                    _automation.PostFinalResult(_passed);
                    _automation.State += 1;
                    break;
                // Leaves the step at 9, so every later call repeats AutomationLetsGo.
                case 9:
                    _automation.AutomationLetsGo(this);
                    break;
                // Clicks the answer text at _speakerIndex and times the click, so step 101 waits
                // after it.
                case 100:
                    _logger.Info(string.Format("Clicking on Text {1} \"{0}\"", AnswerTests[_speakerIndex].GetText(), _speakerIndex));
                    _automation.Controller.ClickOnSprite(AnswerTests[_speakerIndex]);
                    _started = _dateTime.Now;
                    _automation.State = -1;
                    break;
                // Returns early until 1500 ms have passed since the click. With three answer
                // texts, indices 0, 1 and 2 are clicked in turn; after index 2 the test 2 >= 3 - 1
                // holds and the step moves to 1.
                case 101:
                    TimeSpan timeSpan = _dateTime.Now - _started;
                    if (timeSpan.TotalMilliseconds < 1500)
                        return;
                    if (_speakerIndex >= AnswerTests.Length - 1)
                        _automation.State = 1;
                    else
                    {
                        _speakerIndex++;
                        _automation.State = 100;
                    }
                    break;
                // After the 1500 ms wait following the wrong answer, clicks the check mark and
                // restarts the timer.
                case 201:
                    TimeSpan timeSpan3 = _dateTime.Now - _started;
                    if (timeSpan3.TotalMilliseconds < 1500)
                        return;
                    _logger.Info(string.Format("Clicking on CheckMark \"{0}\"", CheckMark.MediaName));
                    _automation.Controller.ClickOnSprite(CheckMark);
                    _started = _dateTime.Now;
                    _automation.State = 1;
                    _automation.State = -1;
                    break;
                // After the 1500 ms wait following the correct answer, jumps straight to step 3
                // without a click, so no -1 step follows.
                case 301:
                    TimeSpan timeSpan2 = _dateTime.Now - _started;
                    if (timeSpan2.TotalMilliseconds < 1500)
                        return;
                    _automation.State = 3;
                    break;
            }
        }
        #endregion
        #endregion

        #region Functions

        /// <summary>
        /// Gets a randomly chosen answer text from AnswerTests.
        /// </summary>
        /// <returns>
        /// The answer text at a random index below the last one.
        /// </returns>
        private IText GetWrongSentence()
        {
            return AnswerTests[Random(AnswerTests.Length - 1)];
        }

        /// <summary>
        /// Gets the last answer text in AnswerTests.
        /// </summary>
        /// <returns>
        /// The last answer text in AnswerTests.
        /// </returns>
        private IText GetRightSentence()
        {
            return AnswerTests[AnswerTests.Length - 1];
        }

        /// <summary>
        /// Sets the flow of the automation.
        /// </summary>
        private void SetFlow()
        {
            // Keys are the state number followed by ".0", for example "3.0" for state 3, one for
            // each of the states 1 to 8, all starting false; they pair with the VerifyFlow calls
            // each callback makes at interaction 0.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);
            _automation.Flow.Add(string.Format("{0}.0", 2), false);
            _automation.Flow.Add(string.Format("{0}.0", 3), false);
            _automation.Flow.Add(string.Format("{0}.0", 4), false);
            _automation.Flow.Add(string.Format("{0}.0", 5), false);
            _automation.Flow.Add(string.Format("{0}.0", 6), false);
            _automation.Flow.Add(string.Format("{0}.0", 7), false);
            _automation.Flow.Add(string.Format("{0}.0", 8), false);
        }
        #endregion
    }
}
