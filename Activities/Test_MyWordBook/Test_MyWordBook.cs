/*
 * Drives the MyWordBook activity as an automated test. Each numbered state method first runs the
 * activity's own step for that state, then performs a test action chosen by the interaction number
 * that was current on entry. Activity exceptions and automation exceptions are logged separately,
 * so neither one ends the run. The constructor registers the states the test expects to see, and
 * states 2, 3 and 5 add more expected states as the activity reports its progress. Play runs in a
 * fixed order: read the dataset's new words and count the enabled tabs, click each new word's tab
 * and icon, click through the enabled tabs for a limited time, then verify the flow and post the
 * result.
 */
namespace Imagine.Activities.Test_MyWordBook
{
    using System;
    using Imagine.Activities.MyWordBook;
    using Imagine.Automation;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Primitives;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.UI;
    using UnityEngine;

    [AutomationActivityTest]
    [AutomationMode(TestModes.Default)]
    public partial class Test_MyWordBook : MyWordBook
    {
        /// <summary>
        /// TWO is the divisor for the even/odd dataset split in SetFlow.
        /// </summary>
        private const int TWO = 2;
        private const int THREE = 3;
        /// <summary>
        /// SEVENTEEN caps the enabled-tab count, which ExploratoryClicking uses as its index limit.
        /// </summary>
        private const int SEVENTEEN = 17;
        /// <summary>
        /// Time budget in milliseconds (55 seconds) for exploratory tab clicking, measured from
        /// _exploratoryStartTime.
        /// </summary>
        private const int EXPLORATORY_TIMER = 55000;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        /// <summary>
        /// Step of the new-word click machine: 0 find tab, 1 click tab, 2 find icon, 3 click icon.
        /// </summary>
        private int _clickNewIcons_switch;
        /// <summary>
        /// Step of the exploratory machine: 0 find tab, 1 click tab.
        /// </summary>
        private int _exploratoryClicking_switch;
        private int _datasetNewWords_Index;
        private int _exploratoryClicking_index;
        private int _numOfEnabledTabs;
        /// <summary>
        /// Set by state 4 when review is reached; state 1 reads it to choose its next phase.
        /// </summary>
        private bool _newWordsClicked;
        private bool _exploratoryTabsClicked;
        private bool onceThrough;
        /// <summary>
        /// Holds the interaction read at the start of each state call, before the activity step
        /// runs, and the switch acts on that value; it is -1 until the first state call.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true. Each VerifyFlow call replaces it, and EndActivity passes the last value
        /// into the end-of-flow check.
        /// </summary>
        private bool _passed = true;
        private MyWordBookDatasetData _datasetNewWords;
        /// <summary>
        /// Target sprite shared by both click machines: a find step sets it and the next click step
        /// uses it.
        /// </summary>
        private ISprite _picToClick;
        /// <summary>
        /// Time of the last new-word step, compared with waitTime to space the steps apart.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Set when the review state is verified, which starts the exploratory time budget.
        /// </summary>
        private DateTime _exploratoryStartTime;
        private readonly IDateTime _dateTime;
        private int waitTime;

        public Test_MyWordBook(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime)
            : base(dependencies)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);
            // Expected flow entries are keyed as "state.interaction" and added with the value
            // false.
            SetFlow();
        }

        // Intro
        [State(1)]
        public void State1()
        {
            // When the automation asks to end, the activity leaves at once and no test step runs
            // for this call; every state follows the same pattern.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try logs a failure of the activity step as an activity error and still
                // lets the switch below run; the outer try catches failures in the test code
                // itself.
                try
                {
                    Intro();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        _passed = _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1: // Grab info from Dataset for new words
                        // Loads the current dataset's entries here, so FindAndClickNewIcons can
                        // look them up by _datasetNewWords_Index at interaction 10.
                        GrabDatasetInfo();
                        break;
                    case 9: // Check num of ENABLED tabs
                        // The enabled-tab count is fixed here, before interaction 10, so
                        // exploratory clicking has its limit ready.
                        CheckEnabledTabs();
                        break;
                    case 10: // Test new words and exploratory clicking
                        // Test new words if haven't done yet
                        if (!_newWordsClicked && !_exploratoryTabsClicked)
                        {
                            // Each call at interaction 10 advances one phase by a single step. The
                            // phase flags are set elsewhere: _newWordsClicked by state 4 and
                            // _exploratoryTabsClicked by ExploratoryClicking.
                            FindAndClickNewIcons();
                            break;
                        }

                        // Exploratory clicking if new words are done but exploratory is not
                        if (_newWordsClicked && !_exploratoryTabsClicked)
                        {
                            ExploratoryClicking();
                            break;
                        }

                        // End Activity if new words and exploratory have been done
                        EndActivity();
                        // EndActivity posts the result on its first call and hands control back on
                        // a later call, so this case must be reached at least twice.
                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Ready, Set, Read!  (Picture clicking)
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
                    ItemClicked();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        _passed = _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2: // Add flow data
                        // Expect the review state once all items are clicked
                        if (test_itemsClickedCount == test_NumItemsToClick && !_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                        {
                            // State 4 is the review state, so the test expects it once every item
                            // has been clicked. The ContainsKey check keeps repeat calls from
                            // adding the same key again.
                            _automation.Flow.Add(string.Format("{0}.0", 4), false);
                        }

                        break;
                    case 3: // Test new words click
                        // New-word clicking continues while the picture items are shown.
                        FindAndClickNewIcons();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Ready, Set, Read! (Animation clicking)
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
                _currentInteraction = StateManager.Interaction;
                try
                {
                    AnimationItemClicked();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        _passed = _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4: // Add flow data
                        // Expect the review state once all items are clicked
                        if (test_itemsClickedCount == test_NumItemsToClick && !_automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                        {
                            _automation.Flow.Add(string.Format("{0}.0", 4), false);
                        }

                        // Expect the activity over state once the activity is done
                        if (test_activityOver && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", State.ActivityOver, 0)))
                        {
                            // The activity-over state becomes expected only after the activity
                            // reports it is over; the key is added at most once.
                            _automation.Flow.Add(string.Format("{0}.{1}", State.ActivityOver, 0), false);
                        }

                        break;
                    case 6: // Test picture clicking
                        FindAndClickNewIcons();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Review for more words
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
                _currentInteraction = StateManager.Interaction;
                try
                {
                    ReviewMoreWords();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        _passed = _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching review means the new-word clicks are done. Setting the flag
                        // lets state 1's interaction 10 move on, and the clock set next gives
                        // ExploratoryClicking its 55-second window.
                        _newWordsClicked = true;

                        // Instantiate for exploratory clicking
                        _exploratoryStartTime = _dateTime.Now;
                        break;
                    case 1: // Test exploratory clicking
                        ExploratoryClicking();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        // Activity Over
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
                _currentInteraction = StateManager.Interaction;
                try
                {
                    ActivityOver();
                }
                catch (Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0: // Must Verify before Interactions are advanced
                        // Add Flow if haven't added already and activity is done
                        if (test_activityOver && !_automation.Flow.ContainsKey(string.Format("{0}.{1}", State.ActivityOver, 0)))
                        {
                            // The expectation is added before VerifyFlow, so the check for this
                            // state can find its key.
                            _automation.Flow.Add(string.Format("{0}.{1}", State.ActivityOver, 0), false);
                        }

                        _passed = _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1: // End Activity
                        EndActivity();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Automation test exception!  Oops!  Log it without ending the activity
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// Two-phase click: the first call presses and returns false, and a later call, once the
        /// controller reports the click in progress, releases button 0 and returns true. Callers
        /// keep passing the same sprite until it returns true.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            // Click the picture if the controller is idle and wait for the click to complete
            // Release the click once it is being processed, and move onto the next picture
            if (!_automation.Controller.IsProcessingClick)
            {
                _automation.Controller.ClickOnSprite(IGraphic, centered);
                return false; // Don't advance
            }

            _automation.Controller.ReleaseMouseButton(0);
            return true; // Advance
        }

        private void GrabDatasetInfo()
        {
            // FindAndClickNewIcons walks these entries through MyWordBookDatas by
            // _datasetNewWords_Index.
            _datasetNewWords = Test_DynamicDataProvider.GetDatasetData(DataSet);

            for (int i = 1; i <= DataSet; i++)
            {
                Test_DynamicDataProvider.GetDatasetData(i);
            }
        }

        private void CheckEnabledTabs()
        {
            // Check which tabs are enabled (not grayed)
            if (!onceThrough)
            {
                // Counts only on the first call; onceThrough stops repeat calls from adding to the
                // count again.
                foreach (Tab item in Test_TabsList)
                {
                    if (!item.Image.IsGrayed)
                    {
                        _numOfEnabledTabs++;
                    }
                }

                // To prevent array from going out of bounds
                if (_numOfEnabledTabs > SEVENTEEN)
                {
                    // Example: 20 enabled tabs become 17. ExploratoryClicking reads tab indexes 0
                    // through this count inclusive, so the cap bounds the highest index it reads.
                    _numOfEnabledTabs = SEVENTEEN;
                }
            }

            onceThrough = true;
        }

        void FindAndClickNewIcons()
        {
            // Each step waits until more than waitTime milliseconds have passed since the previous
            // step.
            if ((_dateTime.Now - _startTime).TotalMilliseconds <= waitTime)
            {
                return;
            }

            switch (_clickNewIcons_switch)
            {
                case 0:
                    // Picks the first tab whose MediaName contains the entry's category. If no tab
                    // matches, the step stays at 0 and the search repeats on the next call.
                    string category = _datasetNewWords.MyWordBookDatas[_datasetNewWords_Index].Category;
                    foreach (Tab item in Test_TabsList)
                    {
                        if (item.Image.MediaName.Contains(category))
                        {
                            _picToClick = item.Image;
                            _clickNewIcons_switch = 1;
                            break;
                        }
                    }

                    break;
                case 1:
                    // ClickPic returns true only on release, so the move to step 2 needs both a
                    // press call and a release call.
                    if (ClickPic(_picToClick))
                    {
                        _clickNewIcons_switch = 2;
                    }

                    break;
                case 2:
                    // Searches the icons of the selected tab, which is the tab just clicked, for
                    // the one named in the current entry; if none matches, the step stays at 2.
                    string iconName = _datasetNewWords.MyWordBookDatas[_datasetNewWords_Index].IconName;
                    foreach (Icon icon in Test_SelectedTab.Icons)
                    {
                        if (icon.Name == iconName)
                        {
                            _picToClick = icon.BackgroundGraphic;
                            _clickNewIcons_switch = 3;
                            break;
                        }
                    }

                    break;
                case 3:
                    // ClickPic is evaluated first, so the click happens even on the last entry,
                    // but the index advances only while a later entry exists. Example: with 3
                    // entries, after the icon for index 2 is clicked the index stays 2 and the
                    // step stays 3.
                    if (ClickPic(_picToClick) && _datasetNewWords_Index < _datasetNewWords.MyWordBookDatas.Count - 1)
                    {
                        _datasetNewWords_Index++;
                        _clickNewIcons_switch = 0;
                    }

                    break;
                default:
                    break;
            }

            // Every call that gets past the wait resets the timer, including find steps that
            // matched nothing.
            _startTime = _dateTime.Now;
        }

        void ExploratoryClicking()
        {
            // Once 55000 ms have passed since review was reached, the call returns without
            // clicking and the done flag is not set here.
            if ((_dateTime.Now - _exploratoryStartTime).TotalMilliseconds >= EXPLORATORY_TIMER)
            {
                return;
            }

            switch (_exploratoryClicking_switch)
            {
                case 0:
                    // Takes the category name of the tab at the current index, then picks the
                    // first enabled tab whose MediaName contains it. If none matches, _picToClick
                    // keeps its previous sprite.
                    string fName = Test_TabsList[_exploratoryClicking_index].Category.Name;
                    foreach (Tab item in Test_TabsList)
                    {
                        if (!item.Image.IsGrayed && item.Image.MediaName.Contains(fName))
                        {
                            _picToClick = item.Image;
                            break;
                        }
                    }

                    _exploratoryClicking_switch = 1;
                    break;
                case 1:
                    if (ClickPic(_picToClick))
                    {
                        // Example: with _numOfEnabledTabs at 3, indexes 0, 1, 2 and 3 are each
                        // clicked, and the done flag is set after the click at index 3.
                        if (_exploratoryClicking_index < _numOfEnabledTabs)
                        {
                            _exploratoryClicking_index++;
                        }
                        else // Done clicking exploratory
                        {
                            _exploratoryTabsClicked = true;
                        }

                        _exploratoryClicking_switch = 0;
                    }

                    break;
                default:
                    break;
            }
        }

        private void EndActivity()
        {
            // The first call checks the end of the flow, logs the result and posts it. _posted
            // makes every later call hand control back through AutomationLetsGo instead of posting
            // again.
            if (!_posted)
            {
                _passed = _automation.VerifyFlowAtEnd(_passed);
                _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet, false);
                _posted = true;

                _automation.PostFinalResult(_passed);
            }
            else
            {
                _automation.AutomationLetsGo(this);
            }
        }

        private void SetFlow()
        {
            // Intro is always expected, followed by exactly one clicking state chosen from
            // DataSet.
            _automation.Flow.Add(string.Format("{0}.{1}", State.Intro, 0), false);

            // Example: DataSet 12 gives ItemClicked, 30 gives AnimationItemClicked, 42 (even)
            // gives AnimationItemClicked and 43 (odd) gives ItemClicked.
            if (DataSet < 21)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", State.ItemClicked, 0), false);
                return;
            }

            if (DataSet > 20 && DataSet < 41)
            {
                _automation.Flow.Add(string.Format("{0}.{1}", State.AnimationItemClicked, 0), false);
                return;
            }

            if (DataSet > 40)
            {
                if (DataSet % TWO == 0)
                {
                    _automation.Flow.Add(string.Format("{0}.{1}", State.AnimationItemClicked, 0), false);
                }
                else
                {
                    _automation.Flow.Add(string.Format("{0}.{1}", State.ItemClicked, 0), false);
                }
            }
        }
    }
}
