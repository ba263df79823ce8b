/*
 * Runs the HowToReadAStory activity automatically as a test. It subclasses the activity, and each
 * handler, chosen by its State attribute, runs the base activity step for that state and then acts
 * on the current interaction number. The constructor records the start time and registers the
 * expected "state.0" flow entries. Handlers call VerifyFlow at interaction 0, and the end state
 * calls VerifyFlowAtEnd and posts the result once. The word-click and element-click states keep
 * their own cursors across calls and alternate between clicking and releasing the mouse. A
 * failure, or running past the automation timeout, sets _autoLetsGo, after which the checking
 * handlers return early and the next CheckLetsGo calls LetsGo.
 */
using Imagine.Activities.Book;
using Imagine.Automation;
using Imagine.Automation.Interface.Components;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using System;
using System.Linq;
using Imagine.Automation.Interface;

namespace Imagine.Activities.Test_HowToReadAStory
{
    [AutomationActivityTest]
    public class Test_HowToReadAStory : HowToReadAStory.HowToReadAStory
    {
        /// <summary>
        /// Position in test_wordsToClick of the next word to click. State3 advances it after each
        /// click, so the word just clicked is at wordIndex - 1.
        /// </summary>
        int wordIndex = 0;
        /// <summary>
        /// Position in _page.VisiblePageElements of the next element State7 clicks, advanced the
        /// same way as wordIndex.
        /// </summary>
        int elementIndex = 0;
        /// <summary>
        /// Snapshot of StateManager.Interaction taken before the base step runs, so the switch acts
        /// on the interaction the handler was entered with.
        /// </summary>
        int _currentInteraction = -1;
        /// <summary>
        /// Once true, State1, State3, State7 and State10 return right after CheckLetsGo, and each
        /// later CheckLetsGo call invokes LetsGo.
        /// </summary>
        private bool _autoLetsGo;
        private bool _passed = true;
        private readonly IAutomation _automation;
        /// <summary>
        /// Replaced in the constructor by the injected clock's time; CheckLetsGo measures the
        /// timeout from this value.
        /// </summary>
        DateTime _started = DateTime.Now;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards interaction 4 of State10 so the final result is posted only once; later visits
        /// end the automation instead.
        /// </summary>
        private bool posted = false;
        readonly IDateTime _autoDateTime;
        private readonly IAutomationDetector _automationDetector;


        public Test_HowToReadAStory(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies,dateTime)
        {
            _autoDateTime = dateTime;
            _automationDetector = automationDetector;

            // Start of the timeout window checked by CheckLetsGo.
            _started = _autoDateTime.Now;

            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true); // second param is flag to skip session setup and default to false
            _automation.State = 0; // initial state
            // One expected-flow key per state, built as the state's integer value followed by
            // ".0", that is, interaction 0 of that state. The interaction 0 handlers report
            // against these keys through VerifyFlow, and State10 checks the whole list through
            // VerifyFlowAtEnd.
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State1_Intro), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State2_WordTutorial), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State3_ClickWord), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State4_ClickedWord), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State5_EndOfClickingWords), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State6_RolloverTutorial), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State7_McLean), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State8_RolloverClicked), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State9_RolloverEnd), false);
            _automation.Flow.Add(String.Format("{0}.0", (int)HowToReadAStoryStates.State10_End), false);
        }

        /// <summary>
        /// Introduction
        /// </summary>
        [State((int)HowToReadAStoryStates.State1_Intro)]
        public void State1()
        {
            // Automation is always the first state, so this check allows us to skip automation from anywhere in the program.
            CheckLetsGo();
            
            if (_autoLetsGo) { return; }
            
            try
            {
                _currentInteraction = StateManager.Interaction;
                // An exception from the activity's own step is logged as an activity error and
                // sets the stop flag, but the switch below still runs for this call.
                try { base.SetUpAndIntro(); }
                 catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); 
                     
                     _autoLetsGo = true; }

                switch (_currentInteraction)
                {
                    case 0:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                         
                         if(!_automationDetector.IsGUIMode)
                         {
                             // in Emulator mode it needs some help.. it draws in at 800x600
                             _pageSprite.Width = 800.0d;
                             _pageSprite.Height = 600.0d; 

                         }
                        break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }
        }

        [State((int)HowToReadAStoryStates.State2_WordTutorial)]
        public void State2()
        {
            // States with nothing to automate pass their base step to EmptyAutomationState,
            // together with the current state and interaction.
            _automation.EmptyAutomationState(ClickWordTutorial, StateManager.State, StateManager.Interaction);
        }

        [State((int)HowToReadAStoryStates.State3_ClickWord)]
        public void State3()
        {
            CheckLetsGo();
            if (_autoLetsGo) { return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { ClickWordInstructions(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        // Interaction 2 takes two calls per word: a call made while a click is
                        // still being processed releases the button, and the next call clicks the
                        // following word. With three words the calls go: click 0, release, click
                        // 1, release, click 2, release, then nothing once wordIndex reaches the
                        // length.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Releasing mouse for clicked word (" + test_wordsToClick[wordIndex-1] + ")");
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else 
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Clicking wordIndex (" + wordIndex + "), test_wordsToClick.Length = ("+test_wordsToClick.Length+")");
                            if (wordIndex < test_wordsToClick.Length)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ Clicking word (" + test_wordsToClick[wordIndex] + ")");

                                ClickWord(test_wordsToClick[wordIndex]);
                                wordIndex++;
                            }
                        }
                        break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }
        }

        [State((int)HowToReadAStoryStates.State4_ClickedWord)]
        public void State4()
        {

            _automation.EmptyAutomationState(ClickedWord, StateManager.State, StateManager.Interaction);
            
        }

        [State((int)HowToReadAStoryStates.State5_EndOfClickingWords)]
        public void State5()
        {
            _automation.EmptyAutomationState(EndOfClickingWords, StateManager.State, StateManager.Interaction);

       }

        [State((int)HowToReadAStoryStates.State6_RolloverTutorial)]
        public void State6()
        {
            _automation.EmptyAutomationState(RolloverTutorial, StateManager.State, StateManager.Interaction);

        }

        [State((int)HowToReadAStoryStates.State7_McLean)]
        public void State7()
        {
            CheckLetsGo();
            if (_autoLetsGo) { return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                try { ClickHereRolloverState(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Releasing mouse for clicked element (" + (elementIndex-1) + ")");
                            _automation.Controller.ReleaseMouseButton();
                        }
                        else 
                        {
                            _logger.Info("@@@@ DEBUG @@@@ Clicking elementIndex (" + elementIndex + "), _page.VisiblePageElements.Count = (" + _page.VisiblePageElements.Count + ")");
                            // The same click and release alternation as State3, walking through
                            // the visible page elements in order until elementIndex reaches their
                            // count.
                            if (elementIndex < _page.VisiblePageElements.Count)
                            {
                                _logger.Info("@@@@ DEBUG @@@@ Clicking element (" + elementIndex + ")");


                                // The offset is 3% of the element's width and height; an element
                                // 200 wide and 100 high gives x = 6 and y = 3. Only the first
                                // element is clicked with this offset, and the rest are clicked
                                // with 0, 0.
                                float x = (float)(_page.VisiblePageElements[elementIndex].VisibleElement.Width * 0.03);
                                float y = (float)(_page.VisiblePageElements[elementIndex].VisibleElement.Height * 0.03);  

                                if (elementIndex == 0)
                                {
                                    _automation.Controller.ClickOnSprite(_page.VisiblePageElements[elementIndex].VisibleElement, false, 0, x, y);
                                }
                                else
                                {
                                    _automation.Controller.ClickOnSprite(_page.VisiblePageElements[elementIndex].VisibleElement, false, 0, 0.0f, 0.0f);
                                }

                                elementIndex++;
                            }
                        }

                        break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }
        }

        [State((int)HowToReadAStoryStates.State8_RolloverClicked)]
        public void State8()
        {

            _automation.EmptyAutomationState(RolloverClickedState, StateManager.State, StateManager.Interaction);

        }
        [State((int)HowToReadAStoryStates.State9_RolloverEnd)]
        public void State9()
        {

            _automation.EmptyAutomationState(RolloverEndState, StateManager.State, StateManager.Interaction);

        }

        [State((int)HowToReadAStoryStates.State10_End)]
        public void State10()
        {

            CheckLetsGo();
            if (_autoLetsGo) { return; }
            try
            {
                _currentInteraction = StateManager.Interaction;

                try { EndState(); }
                catch (Exception ex) { _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Interaction 4 is handled over several calls. The first call folds the
                    // end-of-flow check into _passed and posts it, and any later call ends the
                    // automation through AutomationLetsGo.
                    case 4:
                        if (!posted)
                        {
                            // VerifyFlowAtEnd receives the running pass flag, and its return value
                            // is what PostFinalResult posts.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _logger.Info("**** DEBUG **** -- Automation Post Final Results!");
                            posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }

                        break;
                }

            }
            catch (Exception ex) { _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); _autoLetsGo = true; }
        }

        private void ClickWord(string word)
        {
            double x, y;

            // A word can come back as several rectangles. The widest one is chosen and clicked at
            // its center.
            Rect[] rects = _page.GetWordRects(word);

            int widestRect = GetWidestRect(rects);

            x = rects[widestRect].Center.X;
            y = rects[widestRect].Center.Y;


            Point pt = new Point(x, y);

            // Logs the first rectangle's top-left and the last rectangle's top-right, so the full
            // span of the word appears next to the chosen point.
            _logger.Info("Trying to click on: " + word + " Beginning: " + rects[0].TopLeft + " Ending: " + rects[rects.Length-1].TopRight + " Clicking at: " + pt);
            
            _automation.Controller.ClickOnPoint(pt);
        }

        /// <summary>
        /// Returns the index of the first rectangle with the greatest width above zero; because the
        /// comparison is strict, ties keep the earlier index. Widths 30, 50, 50 return 1. An empty
        /// array, or one where no width exceeds zero, returns -1.
        /// </summary>
        private int GetWidestRect(Rect[] rects)
        {
            int widestIndex = -1;
            double width = 0.0d;

            for (int i = 0; i < rects.Length; i++)
            {

                if (rects[i].Width > width)
                {
                    widestIndex = i;
                    width = rects[widestIndex].Width;
                }
            }

            return widestIndex;
        }

        #region Automation methods

        /// <summary>
        /// First calls LetsGo if the stop flag is already set, then checks the timeout. Once
        /// ActivityTimeout minutes have passed since _started, it logs the elapsed whole minutes
        /// and sets the flag, so LetsGo runs on the next call. With a timeout of 20, a check made
        /// 21.5 minutes after the start logs 21 and sets the flag.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_autoLetsGo)
            {
                LetsGo();
            }
            if (_started.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
            {
                int elapsedTime = (int)(DateTime.Now - _started).TotalMinutes;
                _logger.Error("Activity has been running for " + elapsedTime + " minutes.  Timed Out.");

                _autoLetsGo = true;
            }
        }

        #endregion
    }
}
