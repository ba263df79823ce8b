/*
 * Drives a vowel-drop activity by simulated input and checks the result. Each State method runs
 * the matching base state, then acts on its interaction number. States 1 to 6 are passed straight
 * to the automation helper. State 7 picks a falling item, clicks it and judges the outcome, spaced
 * out by a shared timestamp. State 8 compares the count of played clicks with the expected total
 * and posts a pass or fail through a stepwise end sequence, while mismatches along the way clear
 * the shared _passed flag.
 */
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Tools;
using System;
using System.Linq;


namespace Imagine.Activities.Test_VowelDrop
{
    [AutomationModeAttribute(TestModes.Full | TestModes.Specific, true)]
    [AutomationActivityTestAttribute()]
    public class Test_VowelDrop : VowelDrop.VowelDrop
    {
        /// <summary>
        /// Copied from StateManager.Interaction on each tick so the switch acts on the interaction
        /// the base state was in.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever set to false, by a mismatch, a wrong final count or the
        /// flow check at the end.
        /// </summary>
        private bool _passed = true;
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _detector;
        private readonly ILogger _logger;
        private bool _posted;
        /// <summary>
        /// Item chosen for the current click cycle. It is null while none qualifies, and it is
        /// cleared once the outcome is judged.
        /// </summary>
        private IAnimation _spriteToClick;
        /// <summary>
        /// Counts clicks whose item started playing; it is compared with Test_CorrectClicks in
        /// state 8.
        /// </summary>
        private int _correctCount;
        private const int THREE = 3;
        /// <summary>
        /// Phase of the click cycle in state 7: 0 picks a target, 1 clicks it, 2 waits to see how
        /// the item reacted.
        /// </summary>
        private int _activitySwitcher;
        private string _intended;
        private string _actual;
        /// <summary>
        /// Kind of item to aim for next, "correct" or "incorrect". It is read only when a new
        /// target is picked.
        /// </summary>
        private string _result = "correct";
        /// <summary>
        /// Counts played clicks since the last switch to an incorrect target; on reaching THREE it
        /// resets and the next pick aims for an incorrect item.
        /// </summary>
        private int _incorrectTracker;
        /// <summary>
        /// Only items with ScreenY strictly between MIN_Y and MAX_Y can be picked.
        /// </summary>
        private int MIN_Y;
        private int MAX_Y;
        /// <summary>
        /// Item colour captured at the start of state 7, used to notice an item whose colour
        /// changed after a click.
        /// </summary>
        private Color _regularColor;
        /// <summary>
        /// Reference time for the WAIT_TIME gap, in milliseconds, before picking or clicking.
        /// </summary>
        private DateTime _startTime;
        private int WAIT_TIME = 3000;
        private readonly IDateTime _dateTime;

        public Test_VowelDrop(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector detector, IRandomFactory randomFactory, IFallingItemsComponentFactory fallingItemsComponentFactory, IProgressTimerFactory progressTimerFactory)
            : base(dependencies, randomFactory, fallingItemsComponentFactory, progressTimerFactory)
        {
            _detector = detector;

            // In GUI mode items as high as ScreenY -99 qualify; otherwise they must be below 0,
            // and in both cases above 300.
            if (_detector.IsGUIMode)
            {
                MIN_Y = -100;
                MAX_Y = 300;
            }
            else
            {
                MIN_Y = 0; 
                MAX_Y = 300;
            }

            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            // Automation is set up before setFlow fills its Flow table.
            _automation.SetupAutomation(this, true);
            setFlow();
            setupScripting();
        }

        #region State0
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(Initialize_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State0

        #region State1
        [State(2)]
        public void State2()
        {
            _automation.EmptyAutomationState(FlyIn_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State1

        #region State2
        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(FirstVowel_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State2

        #region State3
        [State(4)]
        public void State4()
        {
            _automation.EmptyAutomationState(SecondVowel_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State3

        #region State3
        [State(5)]
        public void State5()
        {
            _automation.EmptyAutomationState(ThirdVowel_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State3

        #region State3
        [State(6)]
        public void State6()
        {
            _automation.EmptyAutomationState(FourthVowel_State, StateManager.State, StateManager.Interaction);
        }
        #endregion State3

        #region State3
        [State(7)]
        public void State7()
        {
            // When the automation asks to stop, the activity is moved on and no base-state work
            // runs this tick.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner catch logs a failure of the base state as an activity error, so the
                // driving switch below still runs that tick.
                try
                {
                    Drop_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Taken once per run of state 7, before any click can change an item's
                        // colour.
                        _regularColor = Test_FallingItems.InitialColor;
                        _startTime = _dateTime.Now;
                        break;
                    case 3:
                        switch (_activitySwitcher)
                        {
                            case 0:
                                // For example, with WAIT_TIME 3000 a pick is tried only once more
                                // than 3000 ms have passed since _startTime; until then the cycle
                                // stays in phase 0.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > WAIT_TIME)
                                {
                                    if (_result == "correct")
                                    {
                                        ChooseCorrect(ref _spriteToClick, ref _intended);
                                    }
                                    else if (_result == "incorrect")
                                    {
                                        ChooseIncorrect(ref _spriteToClick, ref _intended);
                                    }

                                    // No qualifying item leaves the phase at 0, so the search
                                    // repeats on the next tick.
                                    if (_spriteToClick != null)
                                    {
                                        _activitySwitcher = 1;
                                    }
                                }
                                break;

                            case 1:
                                // The click goes to the child at _clickableAreaIndex rather than
                                // the item itself. ClickPic returns true only after press and
                                // release, so this phase spans at least two ticks.
                                if (ClickPic(_spriteToClick.Children[Test_FallingItems._clickableAreaIndex], true))
                                {
                                    _activitySwitcher = 2;
                                }
                                break;

                            case 2:
                                // Reset on every tick of this phase, so the next pick again waits
                                // a full WAIT_TIME after the outcome.
                                _startTime = _dateTime.Now;
                                // A played item counts as a correct click whatever was intended.
                                // If intended was "incorrect", IntendedGuessTest records the
                                // mismatch.
                                if (_spriteToClick.PlayHasBeenCalled)
                                {
                                    _correctCount++;
                                    _actual = "correct";

                                    IntendedGuessTest(_actual, _intended, _correctCount);

                                    _spriteToClick = null;
                                    _activitySwitcher = 0;
                                    _incorrectTracker++;
                                    // After three played clicks, for example, the fourth pick
                                    // looks for an item outside CorrectNames.
                                    if (_incorrectTracker == THREE)
                                    {
                                        _incorrectTracker = 0;
                                        _result = "incorrect";
                                    }
                                }
                                else if ((_spriteToClick.GetColor() != _regularColor))
                                {
                                    _actual = "incorrect";
                                    _result = "correct";

                                    IntendedGuessTest(_actual, _intended, _correctCount);

                                    _spriteToClick = null;
                                    _activitySwitcher = 0;
                                }
                                break;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion State3

        #region State4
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
                _currentInteraction = StateManager.Interaction;
                try
                {
                    End_State();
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
                        // The final count is checked before EndActivity runs at interaction 2.
                        CorrectNumberTest(_correctCount);
                        break;
                    case 2:
                        EndActivity();
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion State4

        /// <summary>
        /// Called once per tick during interaction 2. It advances _automation.State by one step per
        /// call: flow check, log, post, then mark posted. On every later call it hands control back
        /// through AutomationLetsGo.
        /// </summary>
        private void EndActivity()
        {
            if (!_posted)
            {
                switch (_automation.State)
                {
                    case 0:
                        // The flow result is folded into _passed, so an earlier failure cannot be
                        // undone here.
                        _passed = _automation.VerifyFlowAtEnd(_passed);        //Verify the flow
                        _automation.State += 1;
                        break;

                    case 1:
                        _logger.Info("Final result posted");
                        _automation.State += 1;
                        break;

                    case 2:
                        _automation.PostFinalResult(_passed);
                        _automation.State += 1;
                        break;

                    case 3:
                        _posted = true;
                        break;
                }
            }
            else
            {
                _automation.AutomationLetsGo(this);
            }
        }

        /// <summary>
        /// Returns false until more than WAIT_TIME ms have passed since _startTime. It then issues
        /// the press on the first call and returns false. On the next call, while the click is
        /// still processing, it releases the button, restarts the timer and returns true.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            if ((_dateTime.Now - _startTime).TotalMilliseconds > WAIT_TIME)
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(IGraphic, centered);

                    return false;
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton();
                    _startTime = _dateTime.Now;

                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Registers the expected state.interaction keys, such as "7.0", each starting as false.
        /// </summary>
        private void setFlow()
        {
            _automation.Flow.Add(String.Format("{0}.{1}", 1, 0), false);       //Starting
            _automation.Flow.Add(String.Format("{0}.{1}", 2, 0), false);       //Initiate
            _automation.Flow.Add(String.Format("{0}.{1}", 3, 0), false);       //Initiate
            _automation.Flow.Add(String.Format("{0}.{1}", 4, 0), false);       //Initiate
            _automation.Flow.Add(String.Format("{0}.{1}", 5, 0), false);       //Examples

            // State 6 is expected in the flow only when DataSet is not 5.
            if (DataSet != 5)
            {
                _automation.Flow.Add(String.Format("{0}.{1}", 6, 0), false);       //Examples
            }

            _automation.Flow.Add(String.Format("{0}.{1}", 7, 0), false);       //Drop State
            _automation.Flow.Add(String.Format("{0}.{1}", 8, 0), false);       //End
        }

        private void setupScripting()
        {

        }

        /// <summary>
        /// Takes the first falling item in list order whose name is in CorrectNames, that lies in
        /// the Y window, has not started playing and is not dimmed. If none matches, both ref
        /// arguments are left unchanged.
        /// </summary>
        private void ChooseCorrect(ref IAnimation spriteToClick, ref string intendedGuess)
        {
            foreach (IAnimation item in Test_FallingItems.FallingItems)
            {
                if (Test_FallingItems.CorrectNames.Contains(item.Vars["name"].ToString())
                && item.ScreenY > MIN_Y
                && item.ScreenY < MAX_Y
                && !item.PlayHasBeenCalled
                && item.GetColor() != Test_FallingItems.DimmedColor)
                {
                    intendedGuess = "correct";
                    spriteToClick = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Same scan as ChooseCorrect but requires a name outside CorrectNames, so the two choosers
        /// never pick the same item for the same name set.
        /// </summary>
        private void ChooseIncorrect(ref IAnimation spriteToClick, ref string intendedGuess)
        {
            foreach (IAnimation item in Test_FallingItems.FallingItems)
            {
                if (!Test_FallingItems.CorrectNames.Contains(item.Vars["name"].ToString())
                && item.ScreenY > MIN_Y
                && item.ScreenY < MAX_Y
                && !item.PlayHasBeenCalled
                && item.GetColor() != Test_FallingItems.DimmedColor)
                {
                    intendedGuess = "incorrect";
                    spriteToClick = item;
                    break;
                }
            }
        }

        private void CorrectNumberTest(int numberCorrect)
        {
            // Any difference, above or below the expected total, fails the run and logs both
            // numbers.
            if (numberCorrect != Test_CorrectClicks)
            {
                _passed = false;
                _logger.Error("Activity ended with " + numberCorrect + ", rather than the expected " + Test_CorrectClicks);
            }
        }

        /// <summary>
        /// questionNumber is the running played-click count, so it locates the mismatch only
        /// approximately.
        /// </summary>
        private void IntendedGuessTest(string actual, string intended, int questionNumber)
        {
            if (actual != intended)
            {
                _passed = false;
                _logger.Error("Intended to get the question " + intended + ", instead clicked a(n) " + actual + " around question #" + questionNumber);
            }
        }
    }

}
