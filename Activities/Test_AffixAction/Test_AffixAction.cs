/*
 * Drives an automated test of the affix-building activity by hiding each base state handler behind
 * a `new` method that runs the base handler first and then, for chosen interactions, either checks
 * the expected flow or advances a step machine held in `_automation.State`. `ProcessPage` is that
 * step machine: it validates the three columns, clicks wrong and then correct prefix, base and
 * suffix entries, presses the check mark, clicks action sprites, replays the reward video and
 * clicks a highlighted spelling position. Most clicking steps wait until `MAXWAIT` milliseconds
 * have passed since the `clicked` timestamp, and each click is followed by `BackUpState`, which
 * releases the mouse and resets that timestamp. Failures clear `_passed`, which is checked against
 * the recorded flow and posted as the final result before the activity is told to quit.
 */
using System;
using Imagine.Automation;
using Imagine.Automation.Interface;
using Imagine.Activities.AffixAction;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.InputDevices;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.UIElements;

namespace Imagine.Activities.Test_AffixAction
{
    [AutomationModeAttribute(TestModes.Practice, true),
      AutomationModeAttribute(TestModes.Checkpoint, 13, true), // special screens take too long, only dataset 13 is tested
      AutomationModeAttribute(TestModes.Demo, true),
      AutomationActivityTestAttribute]
    public class Test_AffixAction : AffixAction.AffixAction
	{
        /// <summary>
        /// Minimum gap in milliseconds between a recorded click and the next click step; with
        /// `clicked` at t, a step polled at t+1500 returns early and one polled at t+2000 proceeds.
        /// </summary>
        private const int MAXWAIT = 2000;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
		private readonly IDateTime _dateTime;
        private readonly IAutomationDetector _automationDetector;
		
		/// <summary>
		/// Counts passes through `ClickOnCheckMark`; on the third pass the step machine switches to
		/// `ClickOnEachPart` instead of clicking the check mark.
		/// </summary>
		private int _wordCount;
        /// <summary>
        /// Offset from the end of `Actions` for the next action click in `AfterWord`; it is reset
        /// to 0 by `TestSoundAction` and wraps back to 0 after the first sprite.
        /// </summary>
        private int _action;
        /// <summary>
        /// Number of times the reward video's reply button was found clickable in
        /// `LoopBackOnRewindReply`; reset when the reward state jumps to flow verification.
        /// </summary>
        private int _replayCount;
        /// <summary>
        /// Time of the last released click; every paced step measures its wait from here, and only
        /// `BackUpState` and `OverrideMouseState` update it.
        /// </summary>
        private DateTime clicked;
        /// <summary>
        /// Ensures the one-time vertical shift of the `Actions` sprites in non-GUI mode is applied
        /// only once, so repeated `AfterWord` passes do not keep moving them.
        /// </summary>
        private bool _adjustedOnce;

        /// <summary>
        /// Reads and writes the automation's `EndTest` flag; setting it true is how a failing step
        /// asks the run to stop.
        /// </summary>
        private bool _letsGo
        {
            set
            {
                _automation.EndTest = value;
            }
            get
            {
                return _automation.EndTest;
            }
        }


        /// <summary>
        /// Interaction captured at entry to each state handler before the base handler runs; -1
        /// until the first handler is entered.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Overall test verdict; starts true and is only ever cleared, then passed through
        /// `VerifyFlowAtEnd` and posted in `MarkResult`.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// True until the first `ClickOnEachPart` or `AfterWord` pass clears it, so the first
        /// `AfterWord` loops back to word-part selection rather than clicking an action.
        /// </summary>
        private bool _firstWord = true;
        /// <summary>
        /// Cleared when a word-part step could not click any entry; `AfterEach` turns a cleared
        /// value into a test failure.
        /// </summary>
        private bool _clickCheck = true;

		/// <summary>
		/// Receives the automation services, registers this activity with the automation helper and
		/// sets the step machine to `Start` before building the list of expected state/interaction
		/// flow keys.
		/// </summary>
		public Test_AffixAction(ActivityDependencies dependencies,
            IAutomation auto,
			IDateTime datetime,
            IAutomationDetector automationDetector) : base(dependencies)
		{
            _automation = auto;
			_logger = dependencies.Logger;
			// Registration must come after `_automation` is assigned, and before `State` is set,
			// because both go through the helper.
			_automation.SetupAutomation(this, true);
            _automation.State = (int)AutomationState.Start;
			_dateTime = datetime;
            _automationDetector = automationDetector;

			// Flow keys are "state.interaction" strings that `VerifyFlow` and `VerifyFlowAtEnd`
			// check against; entries that exist only in Demo mode are added conditionally below.
			_automation.Flow.Add("1.0", false); 			// Intro_State
			_automation.Flow.Add("1.-1", true); 			// Intro_State
			_automation.Flow.Add("2.4", false); 			// Practice_State
			_automation.Flow.Add("4.0", false); 			// Correct_State
			if(_automation.TestMode == TestModes.Demo)
			{
				_automation.Flow.Add("4.12", false);
			}
			_automation.Flow.Add("5.0", false); 			// FirstIncorrect_State
			_automation.Flow.Add("6.0", false); 			// SecondIncorrect_State
			_automation.Flow.Add("6.5", false);
			if(_automation.TestMode == TestModes.Demo)
			{
				_automation.Flow.Add("7.0", false);
			}
			
			_automation.Flow.Add("9.9", false);
			_automation.Flow.Add("10.1", true); 			// SecondIncorrectClickMore_State
			_automation.Flow.Add("11.4", true); 			// OnePartWrong_State
			_automation.Flow.Add("12.3", true); 			// TwoPartsWrong_State
			_automation.Flow.Add("13.0", true); 			// AllPartsWrongState
			_automation.Flow.Add("13.3", true); 			// AllPartsWrongState
		}

		#region State_Machine

		#region Intro_State

        /// <summary>
        /// This state has no automation steps of its own; `EmptyAutomationState` is handed the base
        /// handler together with the current state and interaction.
        /// </summary>
        [State((int)InteractionStates.Intro_State)]
        public new void Intro_State()
        {
            _automation.EmptyAutomationState(base.Intro_State, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region Practice_State

        /// <summary>
        /// Runs the base practice handler and, when the input-area interaction was active on entry,
        /// drives the step machine that builds and checks words.
        /// </summary>
        [State((int)InteractionStates.Practice_State)]
        public new void Practice_State()
        {
            // Checked before any work so that once the run is flagged to end, no base handler or
            // step runs and control passes to `LetsGo`.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Captured before the base call because the base handler may move `StateManager`
                // on; the switch below acts on the interaction that was current on entry.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Practice_State();
                }
                catch (Exception e)
                {
                    // Errors from the activity itself are logged separately and swallowed, so the
                    // automation step below still runs even when the base handler throws.
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)MainPanelLayers.BaseGraphic_InputArea:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        #endregion

        #region CheckAnswer_State

        /// <summary>
        /// Runs the base answer check and, on the prefix/base check-mark interaction, registers the
        /// spelling-change flow key when this word needs a spelling change.
        /// </summary>
        [State((int)InteractionStates.CheckAnswer_State)]
        public new void CheckAnswer_State()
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
                    base.CheckAnswer_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)CheckAnswerMainOrder.CheckMark_Prefix_Base:
                        // `ContainsKey` keeps the key from being added twice when this interaction
                        // is reached again for a later word.
                        if (test_SpellingChange && !_automation.Flow.ContainsKey("8.4"))
                        {
                            _automation.Flow.Add("8.4", false); 			// SpellingChange_State
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region Correct_State

        /// <summary>
        /// Runs the base correct-answer handler, verifying the flow at the check-mark interaction
        /// and driving the step machine at the reply-action interaction.
        /// </summary>
        [State((int)InteractionStates.Correct_State)]
        public new void Correct_State()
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
                    base.Correct_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)CorrectOrder.CheckMark_Prefix_Base:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)CorrectOrder.Reply_Action:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region FirstIncorrect_State

        /// <summary>
        /// No automation steps for the first wrong answer; the base handler runs through
        /// `EmptyAutomationState`.
        /// </summary>
        [State((int)InteractionStates.FirstIncorrect_State)]
        public new void FirstIncorrect_State()
        {
            _automation.EmptyAutomationState(base.FirstIncorrect_State, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region SecondIncorrect_State

        /// <summary>
        /// Runs the base second-wrong-answer handler, verifying the flow when waiting for a pick
        /// and driving the step machine at the reply action.
        /// </summary>
        [State((int)InteractionStates.SecondIncorrect_State)]
        public new void SecondIncorrect_State()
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
                    base.SecondIncorrect_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)SecondIncorrectOrder.WaitForPick_Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)SecondIncorrectOrder.Reply_Action: 
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region PickAction_State

        /// <summary>
        /// Picking an action needs no automation step here; the base handler runs through
        /// `EmptyAutomationState`.
        /// </summary>
        [State((int)InteractionStates.PickAction_State)]
        public new void PickAction_State()
        {
            _automation.EmptyAutomationState(base.PickAction_State, StateManager.State, StateManager.Interaction);
        }
        #endregion

        #region SpellingChange_State

        /// <summary>
        /// Runs the base spelling-change handler; the waiting interaction arms the highlight search
        /// and the hotspot interaction drives it.
        /// </summary>
        [State((int)InteractionStates.SpellingChange_State)]
        public new void SpellingChange_State()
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
                    base.SpellingChange_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)SpellingChangeOrder.WaitForClickOnSpellingLocation:
                        // Setting the state here means the next `ProcessPage` call, from the
                        // hotspot interaction, starts by looking for the highlighted character to
                        // click.
                        _automation.State = (int)AutomationState.HighlightAction;
                        break;
                    case (int)SpellingChangeOrder.Hotspot_Action:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region Reward_State

        /// <summary>
        /// Runs the base reward handler and drives the step machine while waiting for the mark,
        /// which `ProcessPage` routes toward the end-of-test checks.
        /// </summary>
        [State((int)InteractionStates.Reward_State)]
        public new void Reward_State()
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
                    base.Reward_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)RewardOrder.WaitForMark_Start: 
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region SecondIncorrectClickMore_State

        /// <summary>
        /// Runs the base handler for the extra clicks after a second wrong answer, driving the step
        /// machine at its reply action.
        /// </summary>
        [State((int)InteractionStates.SecondIncorrectClickMore_State)]
        public new void SecondIncorrectClickMore_State()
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
                    base.SecondIncorrectClickMore_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)SecondIncorrectClickMoreOrder.Reply_Action:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region OnePartWrong_State

        /// <summary>
        /// Runs the base handler for a word with one wrong part, driving the step machine at its
        /// check-mark action.
        /// </summary>
        [State((int)InteractionStates.OnePartWrong_State)]
        public new void OnePartWrong_State()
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
                    base.OnePartWrong_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)OnePartWrongOrder.CheckMark_Action: 
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region TwoPartsWrong_State

        /// <summary>
        /// Runs the base handler for a word with two wrong parts, driving the step machine at its
        /// check-mark action.
        /// </summary>
        [State((int)InteractionStates.TwoPartsWrong_State)]
        public new void TwoPartsWrong_State()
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
                    base.TwoPartsWrong_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case (int)TwoPartsWrongOrder.CheckMark_Action: 
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region AllPartsWrong_State

        /// <summary>
        /// Runs the base handler for a word with every part wrong, verifying the flow at the check
        /// mark and driving the step machine at the reply action.
        /// </summary>
        [State((int)InteractionStates.AllPartsWrong_State)]
        public new void AllPartsWrong_State()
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
                    base.AllPartsWrong_State();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }	
                switch (_currentInteraction)
                {
                    case (int)AllPartsWrongOrder.CheckMark_Action:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case (int)AllPartsWrongOrder.Reply_Action:
                        ProcessPage(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion

        #region Reward States

        /// <summary>
        /// Runs the base reward-screen handler and, once the mark has finished, tells the
        /// automation helper to end the activity.
        /// </summary>
        [State((int)InteractionStates.RewardScreenStates)]
        public new void RewardScreenState()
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
                    case (int)RewardScreenStateOrder.WaitForMark_End:
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        #endregion


        #endregion

        #region StateMachineFunctions

        /// <summary>
        /// Clicks the first usable correct entry in a column, or moves the step machine on when no
        /// click is needed. Returns true only when the correct entry is already chosen or a click
        /// was made. A missing correct entry fails the test.
        /// </summary>
        private bool ClickOnCorrectWordInColumn(Column column, string colName)
		{
            Boolean found_it = false;
            IText word = null;
            bool correct_word_found = false;
            // Nothing to click when the correct entry is already chosen, so the step advances by
            // one and the call counts as a success.
            if (column.ChosenEntry == column.CorrectEntry)
            {
                _logger.Info(String.Format("Correct entry already selected {0} == {1}",  column.ChosenEntry, column.CorrectEntry));
                _automation.State = _automation.State + 1;
                return true;
            }

            if (column.ColumnGraphic.Visible)
            {
                // A visible column with no entries cannot be tested; the run is failed and ended
                // without changing the step.
                if (column.AffixList.Count == 0)
                {
                    _logger.Error(String.Format("{0} is visible but has no elements.",colName));   
                    _passed = false;
                    _letsGo = true;
                    return false;
                }
                foreach (ColumnEntry entry in column.AffixList)
				{
                    // Comparison ignores case; the loop keeps the last matching entry that is
                    // neither already tried nor grayed, so for duplicates the later one is
                    // clicked.
                    if (entry.Affix.GetText().ToLower() == column.CorrectEntry.ToLower())
					{
                        correct_word_found = true;
                        if (!entry.AlreadyTried && !entry.Affix.IsGrayed)
						{
                            word = entry.Affix;
                            found_it = true;
                        }
                    }
                }
                // The correct text is absent from the list altogether, which fails and ends the
                // run; the `word == null` branch below still advances the step.
                if (!correct_word_found)
                {
                    _logger.Error("Correct word NOT found in word list (" + column.CorrectEntry + ")");
                    _letsGo = true;
                    _passed = false;

                }
                // Either no match was found or every match was already tried or grayed; the step
                // advances without a click and the method returns false.
                if (word == null)
                {
                    _logger.Info("Correct word already used " + colName);
                    _automation.State = _automation.State + 1;
                }
                else
                {
                    _logger.Info("Clicking on " + word.GetText());
                    _automation.Controller.ClickOnSprite(word);
                    // After a click the step machine goes to `BackUpState`, which releases the
                    // mouse and records the click time before the next step.
                    _automation.State = (int)AutomationState.BackUpState;
                }
            }
            else
            {
                // A hidden column is skipped by advancing one step, and the method returns false.
                _logger.Info(colName + " column not visible");
                _automation.State = _automation.State + 1;
            }
            return found_it;
        }

        /// <summary>
        /// Clicks an untried, non-grayed entry whose text differs from the column's correct entry,
        /// returning true only when such a click was made. For example, with entries "un", "re" and
        /// "dis", a correct entry of "re" and nothing tried yet, the last candidate, "dis", is
        /// clicked.
        /// </summary>
        private bool ClickOnWrongWordInColumn(Column column, string colName)
        {
            Boolean found_it = false;
            IText word = null;

            if (column.ColumnGraphic.Visible)
            {
                if (column.AffixList.Count == 0)
                {
                    _logger.Error(String.Format("{0} is visible but has no elements.", colName));
                    _letsGo = true;
                    _passed = false;
                    return found_it;
                }
                foreach (ColumnEntry entry in column.AffixList)
                {
                    // Case is ignored, so an entry differing from the correct one only in case is
                    // not treated as wrong.
                    if (entry.Affix.GetText().ToLower() != column.CorrectEntry.ToLower())
                    {
                        if (!entry.AlreadyTried && !entry.Affix.IsGrayed)
                        {
                            word = entry.Affix;
                            found_it = true;
                        }
                    }
                }
                // When every wrong entry is already used, the step advances by one; callers step
                // back by one and try the correct entry instead.
                if (word == null)
                {
                    _logger.Info("No wrong " + colName + " found");
                    _automation.State = _automation.State + 1;
                }
                else
                {
                    _logger.Info("Clicking on " + word.GetText());
                    _automation.Controller.ClickOnSprite(word);
                    _automation.State = (int)AutomationState.BackUpState;
                }
            }
            else
            {
                _logger.Info(colName + " column not visible");
                _automation.State = _automation.State + 1;
            }
            return found_it;
        }


        /// <summary>
        /// Reports whether any entry in the column has empty or whitespace-only text, logging each
        /// such entry with its zero-based index. The loop continues after a hit, so every bad entry
        /// in the column is logged.
        /// </summary>
        private Boolean InvalidColumnEntry(Column col, String name)
        {
            Boolean bad_data = false;
            int index = 0;
            foreach (ColumnEntry entry in col.AffixList)
            {
                if (entry.Affix.GetText().Trim() == String.Empty)
                {
                    bad_data = true;
                    _logger.Error(String.Format("Invalid Column entry in {2} at index {0} ({1})", index, entry.Affix.GetText(), name));
                }
                index++;
            }
            return bad_data;
        }

        /// <summary>
        /// Advances the automation step machine by one step per call. Paced steps return early
        /// until `MAXWAIT` has passed since the last click, so the state handlers must keep calling
        /// this until the run ends. State numbers are stepped with ++ and --, so the handling here
        /// depends on the numeric order of `AutomationState`.
        /// </summary>
        private void ProcessPage(int state, int interaction)
        {
            _automation.VerifyFlow(state, interaction);
            // Any in-progress step below `SaveStateTimer` is cut short once the reward state is
            // reached, so word-building stops and the run heads for the end-of-test checks.
            if (state == (int)AffixAction.AffixAction.InteractionStates.Reward_State
                     && _automation.State < (int)AutomationState.SaveStateTimer
                     && _automation.State > (int)AutomationState.Start)
            {
                _automation.State = (int)AutomationState.SaveStateTimer;
           }
            switch (_automation.State)
            {
                // Follows every sprite click. It releases the mouse, stamps `clicked` for pacing,
                // and then, after `PreviousState`, increments `State` by one.
                case (int)AutomationState.BackUpState:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    clicked = _dateTime.Now;
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                case (int)AutomationState.Start:
                    // Checkpoint runs test only dataset 13; other datasets go straight to flow
                    // verification.
                    if (_automation.TestMode == TestModes.Checkpoint && DataSet != 13)
                    {
                        _logger.Info(String.Format("Skipping 'Special' test for dataset {0}", DataSet));
                        _automation.State = (int)AutomationState.VerifyFlow;
                        break;
                    }
                    // All three columns are validated without short-circuiting, so bad entries in
                    // every column are logged before the run is failed.
                    if (InvalidColumnEntry(PrefixColumn, "Prefix"))
                    {
                        _passed = false;
                    }
                    if (InvalidColumnEntry(BaseColumn, "Base"))
                    {
                        _passed = false;
                    }
                    if (InvalidColumnEntry(SufixColumn, "Sufix"))
                    {
                        _passed = false;
                    }
                    if (_passed == false)
                    {
                        _automation.State = (int)AutomationState.VerifyFlow;
                        break;
                    }
                    _automation.State++;
                    break;
                // Tries a wrong prefix first. When none is left, the step the wrong-entry helper
                // added is undone, so the correct-entry helper can decide between clicking and
                // advancing.
                case (int)AutomationState.WhichPartFirst:
                    TimeSpan span = _dateTime.Now - clicked;
                    if (span.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    if (ClickOnWrongWordInColumn(PrefixColumn, "prefix") == false)
                    {
                        _automation.State = _automation.State - 1;
                        ClickOnCorrectWordInColumn(PrefixColumn, "prefix");
                    }
                    break;
                case (int)AutomationState.ClickOnRightBase:
                    TimeSpan span1 = _dateTime.Now - clicked;
                    if (span1.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    if (ClickOnWrongWordInColumn(BaseColumn, "base") == false)
                    {
                        _automation.State = _automation.State - 1;
                        ClickOnCorrectWordInColumn(BaseColumn, "base");
                    }
                    break;
                case (int)AutomationState.ClickOnRightSufix:
                    TimeSpan span2 = _dateTime.Now - clicked;
                    if (span2.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    if (ClickOnWrongWordInColumn(SufixColumn, "sufix") == false)
                    {
                        _automation.State = _automation.State - 1;
                        ClickOnCorrectWordInColumn(SufixColumn, "sufix");
                    }
                    break;
                case (int)AutomationState.ClickOnCheckMark:
                    TimeSpan span3 = _dateTime.Now - clicked;
                    if (span3.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    // First and second passes click the check mark; the third pass moves to
                    // `ClickOnEachPart` without clicking.
                    _wordCount++;

                    if (_wordCount >= 3)
                    {
                        _automation.State = (int)AutomationState.ClickOnEachPart;
                        break;
                    }
                    else
                    {
                        // An unclickable check mark fails the test and flags the end, but the
                        // click below is still sent.
                        if (!CheckMark.IsClickable)
                        {
                            _passed = false;
                            _logger.Error("Unable to click on checkmark to check word when it should be ready.");
                            _letsGo = true;
                        }
                    }
                    _logger.Info("Checking word " + CreatedWord.GetText());
                    _automation.Controller.ClickOnSprite(CheckMark);
                    _automation.State = (int)AutomationState.BackUpState;
                    break;
                // Starts the action cycle from the last sprite in `Actions` and goes on to the
                // wrong-prefix step.
                case (int)AutomationState.TestSoundAction: // Action first sound
                    _action = 0;
                    _automation.State = (int)AutomationState.WhichPartFirst;
                    break;
                // `_firstWord` is cleared before the pacing wait, so it is already false even when
                // this call returns early.
                case (int)AutomationState.ClickOnEachPart:
                    _firstWord = false;
                    TimeSpan span4 = _dateTime.Now - clicked;
                    if (span4.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    _logger.Info("Selecting Prefix part");
                    // Practice and Checkpoint modes try a wrong prefix before the correct one;
                    // other modes click the correct prefix straight away.
                    if (_automation.TestMode == TestModes.Practice || _automation.TestMode == TestModes.Checkpoint)
                    {
                        if (ClickOnWrongWordInColumn(PrefixColumn, "prefix") == false)
                        {
                            _automation.State = _automation.State - 1;
                            if (ClickOnCorrectWordInColumn(PrefixColumn, "prefix") == false)
                            {
                                _clickCheck = false;
                            }
                        }
                    }
                    else
                    {
                        if (ClickOnCorrectWordInColumn(PrefixColumn, "prefix") == false)
                        {
                            _clickCheck = false;
                        }
                    }
                    break;
                case (int)AutomationState.ClickOnBasePart:
                    TimeSpan span5 = _dateTime.Now - clicked;
                    if (span5.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    _logger.Info("Selecting Base part");
                    // Same wrong-then-correct order as the prefix, in Practice and Checkpoint
                    // only; a failed correct click also logs the expected base text.
                    if (_automation.TestMode == TestModes.Practice || _automation.TestMode == TestModes.Checkpoint)
                    {
                        if (ClickOnWrongWordInColumn(BaseColumn, "base") == false)
                        {
                            _automation.State = _automation.State - 1;
                            if (ClickOnCorrectWordInColumn(BaseColumn, "base") == false)
                            {
                                _logger.Warning("Unable to find base word part (" + BaseColumn.CorrectEntry + ")");
                                _clickCheck = false;
                            }
                        }
                    }
                    else
                    {
                        if (ClickOnCorrectWordInColumn(BaseColumn, "base") == false)
                        {
                            _clickCheck = false;
                        }
                    }
                    break;
                case (int)AutomationState.ClickOnSufixPart:
                    TimeSpan span6 = _dateTime.Now - clicked;
                    if (span6.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    _logger.Info("Selecting Sufix part");
                    // Unlike prefix and base, only Practice tries a wrong suffix first; Checkpoint
                    // and Demo go straight to the correct suffix.
                    if (_automation.TestMode == TestModes.Practice)
                    {
                        if (ClickOnWrongWordInColumn(SufixColumn, "sufix") == false)
                        {
                            _automation.State = _automation.State - 1;
                            if (ClickOnCorrectWordInColumn(SufixColumn, "sufix") == false)
                            {
                                _clickCheck = false;
                            }
                        }
                    }
                    else
                    {
                        if (ClickOnCorrectWordInColumn(SufixColumn, "sufix") == false)
                        {
                            _clickCheck = false;
                        }
                    }
                    break;
                case (int)AutomationState.AfterEach:
                    TimeSpan span7 = _dateTime.Now - clicked;
                    if (span7.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    // A part step that could not click anything fails the test here, and the check
                    // mark is still clicked so the word is submitted.
                    if (_clickCheck == false)
                    {
                        _letsGo = true;
                        _passed = false;
                        _logger.Error("Unable to click on a new word part");
                    }
                    _logger.Info("Checking word " + CreatedWord.GetText());
                    _automation.Controller.ClickOnSprite(CheckMark);
                    _automation.State = (int)AutomationState.BackUpState;
                    break;
                 case (int)AutomationState.AfterWord:
                    TimeSpan span8 = _dateTime.Now - clicked;
                    if (span8.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                    // On the first word the step machine returns to part selection instead of
                    // clicking an action.
                    if (_firstWord == true)
                    {
                        _automation.State = (int)AutomationState.ClickOnEachPart;
                        _firstWord = false;
                        break;
                    }
                    // The spelling-change state has its own step, the highlight search, rather
                    // than action clicks.
                    if (state == (int)AffixAction.AffixAction.InteractionStates.SpellingChange_State)
                    {
                        _automation.State = (int)AutomationState.HighlightAction;
                        break;
                    }
                    // While the correct-answer state is only waiting for the mark, this step stays
                    // put and is retried on the next call.
                    if (interaction == (int)AffixAction.AffixAction.CorrectOrder.WaitForMark_Start)
                    {
                        break;
                    }
                    // Outside GUI mode, each action sprite is moved 540 units up, and only once.
                    if (!_automationDetector.IsGUIMode && !_adjustedOnce)
                    {
                        _adjustedOnce = true;
                        for (int i = 0; i < Actions.Count; ++i)
                        {
                            Actions[i].Location = new Point(Actions[i].X, Actions[i].Y - 540);
                        }
                    }
                    // Picks sprites from the end of `Actions` backwards; with 3 actions and
                    // `_action` 0, 1, 2 the indices are 2, 1, 0, and then `_action` wraps to 0.
                    int activity = Actions.Count - _action - 1;
                    _logger.Info("Clicking on Action " + Actions[activity].MediaName + " entry " + activity);
                    _automation.Controller.ClickOnSprite(Actions[activity]);
                    _automation.State = (int)AutomationState.BackUpState;
                    if (_action < Actions.Count - 1)
                    {
                        _action++;
                    }
                    else
                    {
                        _action = 0;
                    }
                    break;
                // Reached early from the reward state through the jump at the top of this method;
                // there it resets the replay count and goes to flow verification, while anywhere
                // else it restarts part selection.
                case (int)AutomationState.SaveStateTimer:
                    if (state == (int)AffixAction.AffixAction.InteractionStates.Reward_State)
                    {
                        _automation.State = (int)AutomationState.VerifyFlow;
                        _replayCount = 0;
                        break;
                    }
                    _automation.State = (int)AutomationState.ClickOnEachPart;
                    break;
               // Clicks the reply button only when it is clickable, after the usual wait;
               // otherwise the step stays here and is retried.
               case (int)AutomationState.ReplyVideo:
                   TimeSpan span9 = _dateTime.Now - clicked;
                    if (span9.TotalMilliseconds < MAXWAIT)
                    {
                        return;
                    }
                   if (ReplyButton.IsClickable)
                   {
                       _automation.Controller.ClickOnSprite(ReplyButton);
                       _automation.State = (int)AutomationState.BackUpState;
                   }
                   break;
                // Each time the reply button is clickable, the count goes up and another replay is
                // requested. When it is not clickable, the logged total includes the first
                // showing; for example, 2 replays are logged as 3 times.
                case (int)AutomationState.LoopBackOnRewindReply:
                   if (ReplyButton.IsClickable)
                   {
                       _replayCount++;
                       _automation.State = (int)AutomationState.ReplyVideo;
                   }
                   else
                   {
                       _logger.Info($"Replayed Reward Animation {_replayCount + 1} times");
                       _automation.State++;
                   }
                   break;
                case (int)AutomationState.CheckReplyCount:
                    // A count of 2 or more means the video could be replayed more times than
                    // allowed, which fails the test.
                    if (_replayCount > 1)
                        {
                        _logger.Error("Able to reply video more then 2 times");
                        _passed = false;
                    }
                    _automation.State++;
                    break;
                case (int)AutomationState.VerifyFlow:
                    // The automation helper combines the flow check with the current verdict, and
                    // its result replaces `_passed`.
                    _passed = _automation.VerifyFlowAtEnd(_passed);
                    _automation.State = (int)AutomationState.MarkResult;
                    break;
                case (int)AutomationState.MarkResult:
                    _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
                    _automation.PostFinalResult(_passed);
                    _automation.State++;
                    break;
                case (int)AutomationState.QuitState: // Quit
                    _automation.AutomationLetsGo(this);
                    break;
                // Waits 1000 ms, not `MAXWAIT`, after the last click. It then scans the created
                // word one pixel column at a time along its vertical middle (natural height
                // outside GUI mode) for the first column that maps to the character index of '|'
                // in `SpellingChanges`.
                case (int)AutomationState.HighlightAction:
                    if ((_dateTime.Now - clicked).TotalMilliseconds < 1000)
                    {
                        return;
                    }
                    if (CreatedWord.IsHighlighted)
                    {
                        _logger.Info(CreatedWord.GetText() + " has a highlight.. find it and click on it " + SpellingChanges);
                        int charNumber = SpellingChanges.IndexOf('|');
                        for (int i = 0; i < CreatedWord.Width; ++i)
                        {
                            // Recomputed for each column but constant across the scan; only the x
                            // coordinate changes.
                            double ypos = CreatedWord.Height / 2;
                            if (!_automationDetector.IsGUIMode)
                            {
                                ypos = CreatedWord.NaturalHeight / 2;
                            }
                            Point point = new Point(i, ypos);
                            int foundIndex = CreatedWord.ConvertLocationToCharacterPosition(point);
                            if (foundIndex == charNumber)
                            {
                                Point newPoint = new Point(i, ypos);
                                _logger.Info($"Adding dot at index {foundIndex} point {newPoint}");
                                // The hit point is relative to the word, so the word's location is
                                // added to get the point that is clicked.
                                newPoint += CreatedWord.Location;
                                _automation.Controller.ClickOnPoint(newPoint, null, 0);
                                _automation.State = (int)AutomationState.OverrideMouseState;
                                // This `break` leaves only the pixel loop; the `return` below then
                                // ends the call. When no column matches, the step stays in
                                // `HighlightAction` and the scan repeats on the next call.
                                break;
                            }
                        }
                        return;
                    }
                    // With no highlight shown there is nothing to click, so the machine moves on
                    // to the next step.
                    _automation.State++;
                    break;
                // Mirrors `BackUpState` after the highlight click, but passes true to the mouse
                // release; it then stamps the click time and steps forward after `PreviousState`.
                case (int)AutomationState.OverrideMouseState:
                    _automation.Controller.ReleaseMouseButton(0, true);
                    clicked = _dateTime.Now;
                    _automation.PreviousState();
                    _automation.State++;
                    break;
                // After the spelling click, the machine returns to the action-clicking step.
                case (int)AutomationState.AfterHighlight:
                    _automation.State = (int)AutomationState.AfterWord;
                    break;
            }
        }
		
		#endregion
	}
}
