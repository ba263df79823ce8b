/*
 * Runs the text-response activity automatically. Only flow key "1.0" is registered, and all
 * scripting happens in state 1. Interaction 7 starts a timer. At interaction 8, _scriptController
 * steps through filling the inputs, clicking Done, No, Done and Yes, checking the text, waiting,
 * and ending. ClickPic holds each click until waitTime has passed since _startTime and restarts
 * that timer when a click completes. Because of this, every later step waits relative to the
 * previous one. The result is posted once, and later ticks exit the activity.
 */
#region Using Directives
using System;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Interface.Factory;
#endregion

// ReSharper disable once CheckNamespace
namespace Imagine.Activities.Test_ResponseToText
{
    [AutomationMode(TestModes.StateLengths, true)]
    [AutomationActivityTest]
    public class Test_ResponseToText : ResponseToText.ResponseToText
    {
        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool _posted;
        private int _currentInteraction = -1;
        private bool _passed = true;

        private int _timesThrough;
        /// <summary>
        /// Step index for interaction 8. It jumps from 0 to 2, so value 1 is never used, and it
        /// only moves forward.
        /// </summary>
        private int _scriptController;
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Milliseconds from the interaction 7 timer before the first Done click is allowed: 15000
        /// ms is 15 s.
        /// </summary>
        private int MINIMUM_TIME = 15000;
        /// <summary>
        /// Milliseconds ClickPic and the final wait step require since _startTime.
        /// </summary>
        private int waitTime = 500;
        private double lessThanMinimumTime;
        public Test_ResponseToText(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime,
            IVerticalScrollPaneFactory scrollpane, IRectangleFactory rectangleFactory, ITextAreaFactory textAreaFactory,
            IBookDynamicDataProvider bookData) :
            base(dependencies, dateTime, scrollpane, rectangleFactory, textAreaFactory, bookData)
        {
            _dateTime = dateTime;
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            // Only state 1 is registered, so states 2 and 3 carry no flow entry.
            _automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
        }

        #region States

        [State(1)]
        public void State1()
        {
            // When automation asks to end, the activity exits through LetsGo without running the
            // base state.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The base state runs in its own try so its errors are logged as activity errors
                // and scripting continues.
                try
                {
                    base.Intro_State();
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
                    case 7: // start timing
                        _startTime = _dateTime.Now;
                        break;
                    case 8: // Done button
                        switch (_scriptController)
                        {
                            // Every input is given the same text, which step 6 later compares
                            // against.
                            case 0: // Entering Data in text boxes
                                foreach (var txt in Test_UserInputs)
                                {
                                    txt.Text = "Test-Test-Test-Test";
                                }
                                _scriptController = 2;
                                break;
                            case 2: // 3rd: Click Done Button
                                // Measured from the interaction 7 timer, which no click has reset
                                // yet, so Done waits at least 15 s. The step only advances once
                                // ClickPic reports a completed click.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > MINIMUM_TIME)
                                {
                                    if (Test_DoneButton.IsEnabled)
                                    {
                                        if (ClickPic(Test_DoneButton))
                                        {
                                            _scriptController = 3;
                                        }
                                    }
                                }
                                break;
                            case 3: // 4th: Click No button
                                if (Test_NoButton.IsEnabled)
                                {
                                    if (ClickPic(Test_NoButton))
                                    {
                                        _scriptController = 4;
                                    }
                                }
                                break;
                            case 4: // 5th: Click Done button again
                                if (Test_DoneButton.IsEnabled)
                                {
                                    if (ClickPic(Test_DoneButton))
                                    {
                                        _scriptController = 5;
                                    }
                                }
                                break;
                            case 5: // 6th: CLick Yes button
                                if (Test_YesButton.IsEnabled)
                                {
                                    if (ClickPic(Test_YesButton))
                                    {
                                        _scriptController = 6;
                                    }
                                }
                                break;
                            // Any input whose text differs from what step 0 entered is logged and
                            // fails the test; all inputs are checked before moving on.
                            case 6: // 7TH: check again textboxes have entered info correctly
                                foreach (var txt in Test_UserInputs)
                                {
                                    if (txt.Text == "Test-Test-Test-Test")
                                    {
                                        _logger.Info("Textbox (" + txt.Name + ") checks out");
                                    }
                                    else
                                    {
                                        _logger.Error(
                                            "Text in one text box did not match what it should have been. Texbox: " + txt.Name);
                                        _passed = false;
                                    }
                                }
                                _scriptController = 7;
                                break;
                            case 7: // waiting till 8th to end
                                // _startTime was last reset by the Yes click, so this waits 500 ms
                                // after it.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
                                {
                                    _scriptController = 8;

                                }
                                break;
                            case 8: // END AUTOMATION
                                // Called on every tick in step 8: the first call posts the result
                                // and later calls exit.
                                EndActivity();
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(2)]
        public void State2()
        {
            // Neither of these states is scripted; each passes its base state method to
            // EmptyAutomationState.
            _automation.EmptyAutomationState(TwoMinutes_State, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void State3()
        {
            _automation.EmptyAutomationState(Timeout_State, StateManager.State, StateManager.Interaction);
        }

        /// <summary>
        /// Two-call click. After waitTime has passed, a call with no click in progress starts one
        /// and returns false. The next call releases the button, restarts the timer and returns
        /// true. Callers therefore advance only on the release call.
        /// </summary>
        private bool ClickPic(ISprite IGraphic, bool centered = true)
        {
            if ((_dateTime.Now - _startTime).TotalMilliseconds > waitTime)
            {
                if (!_automation.Controller.IsProcessingClick)
                {
                    _automation.Controller.ClickOnSprite(IGraphic, centered, 0, 0f, 0f, 10);
                }
                else
                {
                    _automation.Controller.ReleaseMouseButton(0, true);
                    _startTime = _dateTime.Now;
                    return true;
                }
            }
            return false;
        }

        private void EndActivity()
        {
            // Posting and exiting happen on separate calls, so the result is posted before
            // AutomationLetsGo runs.
            if (!_posted)
            {
                _logger.Info("Final result posted");
                _posted = true;
                _automation.PostFinalResult(_passed);
            }
            else
            {
                _automation.AutomationLetsGo(this);
            }
        }

        #endregion
    }
}
