/*
 * Drives the reading-and-recording book activity through an automated test by subclassing it.
 * Every state handler first handles a timeout or a pending exit, then runs the product's own
 * handler for that state, then acts on the current interaction number. The constructor lists the
 * expected state.interaction checkpoints: VerifyFlow checks them at interaction 0 of each state,
 * and VerifyFlowAtEnd checks them before the single final post. Recording, playback and page turns
 * are driven by ProcessRecordingAndPageTurns, a step machine keyed on _automation.State that moves
 * on by incrementing it and turns pages through PageTurnSpanish. The waitRecordTimeType field is
 * raised by the too-long and just-right states and chooses how long each recording is held, while
 * _passed collects failures until the result is posted.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.MisPrimerosLibritos;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.Test_MisPrimerosLibritos__Record
{
    /// <summary>
    /// Subclasses the product activity, so each [State] handler below replaces the product's
    /// handler for that state, calls it through base, and then adds the test actions.
    /// </summary>
    [AutomationActivityTest, AutomationMode(TestModes.Full, QuaviTix.Language.en), AutomationMode(TestModes.Short, 11)]
    public class Test_MisPrimerosLibritos__Record : MisPrimerosLibritos.MisPrimerosLibritos
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds -1 until the first handler copies StateManager.Interaction into it; each handler
        /// then switches on this copy.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is cleared only by the too-long check; VerifyFlowAtEnd may also change
        /// it before it is posted.
        /// </summary>
        private bool _passed = true;
        Dictionary<String, int> playedWordList = new Dictionary<string, int>();
        /// <summary>
        /// Set on a product exception, a script error or a timeout. While it is set every handler
        /// returns early, and the next CheckLetsGo calls LetsGo.
        /// </summary>
        private bool _letsGo;
        /// <summary>
        /// Makes PageTurnDecision post the final result once; later arrivals leave the activity
        /// instead.
        /// </summary>
        private bool posted;
        /// <summary>
        /// True once a page turn has completed. RecordDecision waits for it before recording, and
        /// both ReadPageDecodableRAR interaction 0 and the RecordingPage step clear it for the next
        /// page.
        /// </summary>
        private Boolean pageFlipped = false;
        /// <summary>
        /// Start of the run for the timeout in CheckLetsGo; the constructor replaces it with the
        /// injected clock's time.
        /// </summary>
        DateTime _started = DateTime.Now;
        /// <summary>
        /// Reference time for the 2000 ms pause before Record is pressed and for how long a
        /// recording is held; it is reset when a page turn or a Record press completes.
        /// </summary>
        private DateTime _startTime;
        private readonly IDateTime _dateTime;
        /// <summary>
        /// Current and target points of the touch-screen drag in PageTurnSpanish; they are kept in
        /// fields because one drag spans several calls.
        /// </summary>
        private Point _walkingPoint;
        private Point _dropSpot;
        /// <summary>
        /// A value of 1 holds each recording for the long time and 2 holds it for the midpoint time
        /// in DelayRecording. The too-long or just-right response raises it, and it is never raised
        /// above 2.
        /// </summary>
        private int waitRecordTimeType = 1;



        /// <summary>
        /// Reports printing as enabled for this test activity.
        /// </summary>
        public override bool IsPrintingEnabled
        {
            get { return true; }
        }


        /// <summary>
        /// Keeps the automation services and clock, registers this activity with the automation,
        /// then lists the checkpoints in the order the states are expected to run.
        /// </summary>
        public Test_MisPrimerosLibritos__Record(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IPreviousActivityData previousActivityData)
            : base(dependencies, dateTime, previousActivityData)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _dateTime = dateTime;
            // The timeout in CheckLetsGo is measured from this moment.
            _started = _dateTime.Now;
            
            _automation.SetupAutomation(this, true);

            // Each entry reads "state.interaction"; for example, a state value of 5 at interaction
            // 0 gives "5.0", matching the VerifyFlow calls made at interaction 0 in each handler.
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.Initialize, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.IntroDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.DisplayCoverDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.ModelThoughtsDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.ReadPageDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.RecordInstructionDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.RecordingTooShortDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.RecordingTooLongDecodableRAR, 0));
            _automation.Flow.Add(String.Format("{0}.{1}", (int)AppStates.RecordingJustRightDecodableRAR, 0));
        }


        /// <summary>
        /// Every handler below follows the same pattern: exit checks first, then the product's
        /// handler, then the test actions for the current interaction.
        /// </summary>
        [State((int)AppStates.Initialize)]
        public void InitializationState()
        {
            // Runs before the early return so that a pending exit reaches LetsGo and a timeout is
            // noticed on this call.
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;
                // Product exceptions are caught apart from script errors so the log shows which
                // side failed; the test fails at once, but the switch below still runs for this
                // call.
                try { base.InitializationState(); }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        // Confirms this state was reached in the expected order.
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(String.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, e.Message, _automation.State));
                _logger.Error(e.StackTrace);
                
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        [State((int)AppStates.IntroDecodableRAR)]
        public void IntroDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IntroDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // IsShowing can be null, and null counts as not showing.
                        if (UtilBar.IsShowing ?? false)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }

                        break;
                    
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1201 : " + e.Message);
                _logger.Error(e.StackTrace);
                
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        [State((int)AppStates.DisplayCoverDecodableRAR)]
        public void DisplayCoverDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.DisplayCoverDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1202 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        [State((int)AppStates.ModelThoughtsDecodableRAR)]
        public void ModelThoughtsDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ModelThoughtsDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 10:
                        // Restarted on every call at this interaction; the first Record press
                        // waits until 2000 ms after the latest restart.
                        _startTime = _dateTime.Now;
                        // Retries the controller's page turn at offset 140 on each call until it
                        // reports success, then stops retrying.
                        if (!pageFlipped)
                            pageFlipped = _automation.Controller.PageTurn(PageSprite, this, _automation, -1, 140);
                        break;

                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1203 : " + e.Message);
                _logger.Error(e.StackTrace);
                
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }




        [State((int)AppStates.ReadPageDecodableRAR)]
        public void ReadPageDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.ReadPageDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        if (UtilBar.IsShowing ?? false)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            UtilBar.Disable();
                        }

                        
                            // Clearing the flag makes the next RecordDecision turn the page
                            // instead of recording straight away.
                            pageFlipped = false;
                        break;
                        
                    case 5:
                        // Enters the step machine at the record step; any held mouse button is
                        // released so no earlier press stays down.
                        _automation.State = (int)AppProcessing.RecordingPage;
                        if (_automation.Controller.IsMouseButtonPressed(0))
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        break;
                    case 6:
                        // Runs on each call at this interaction; the step machine advances only
                        // when its own condition for the current step is met.
                        ProcessRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1204 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        [State((int)AppStates.RecordInstructionDecodableRAR)]
        public void RecordInstructionDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try { base.RecordInstructionDecodableRAR(); }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Both interactions run the step machine.
                    case 3:
                    case 4:
                        ProcessRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1205 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        [State((int)AppStates.RecordingTooShortDecodableRAR)]
        public void RecordingTooShortDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.RecordingTooShortDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        // The step machine continues from here only under the midpoint wait; under
                        // the long wait this state is left to the product.
                        if (waitRecordTimeType == 2)
                        {
                            ProcessRecordingAndPageTurns();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1206 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        [State((int)AppStates.RecordingTooLongDecodableRAR)]
        public void RecordingTooLongDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.RecordingTooLongDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // The too-long response is expected only while waitRecordTimeType is 1, so
                        // reaching it on page 1 with any other value fails the test. Otherwise the
                        // first too-long response raises the type from 1 to 2, so the next
                        // recording is held for the midpoint time.
                        if (((waitRecordTimeType != 1) && (_page.PageNumber == 1)))
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - In TOO LONG when waitRecordTimeType is (" + this.waitRecordTimeType + ")");

                            _passed = false;
                        }
                        else if (this.waitRecordTimeType < 2)
                        {
                            this.waitRecordTimeType += 1;
                        }
                        break;
                    case 2:
                    case 3:
                        ProcessRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1207 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        [State((int)AppStates.RecordingJustRightDecodableRAR)]
        public void RecordingJustRightDecodableRAR()
        {
            CheckLetsGo();

            if (_letsGo) return;

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.RecordingJustRightDecodableRAR();
                }
                catch (Exception product)
                {
                    _logger.Error(String.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, product.Message));
                    _logger.Error(product.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 1:
                        // The type is capped at 2.
                        if (this.waitRecordTimeType < 2)
                        {
                            this.waitRecordTimeType += 1;
                        }
                        // Restarts the step machine at the page-turn step for the next page,
                        // unless the LetsGo button is enabled, which sends it straight to
                        // PageTurnDecision.
                        _automation.State = (int)(AppProcessing.RecordDecision);
                        if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
                        {
                            _automation.State = (int)(AppProcessing.PageTurnDecision);
                        }
                        break;
                    case 5:
                        ProcessRecordingAndPageTurns();
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error("Script error in State 1208 : " + e.Message);
                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        
        
        /// <summary>
        /// Each call runs at most one step of the record cycle: turn the page, press and release
        /// Record, hold the recording, stop, press Play, wait for playback, then post. A step moves
        /// on with _automation.State += 1, so the next step is whichever AppProcessing value is one
        /// higher. A step whose condition is not met leaves the state unchanged and is retried on
        /// the next call.
        /// </summary>
        public void ProcessRecordingAndPageTurns()
        {
            // An enabled LetsGo button overrides whatever step is current and sends the cycle to
            // posting.
            if (NavBar.IsButtonEnabled(NavBarButton.LetsGo))
            {
                _automation.State = (int)(AppProcessing.PageTurnDecision);
            }
           
            switch (_automation.State)
            {
                case (int)AppProcessing.RecordDecision:
                    // After the turn, any press it left is released and the pre-record pause
                    // starts.
                    if (pageFlipped)
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0) == true)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                        _automation.State += 1;
                        _startTime = _dateTime.Now;
                    }
                    else
                    {
                        _logger.Info(String.Format("        ###############  PRESSING PAGETURN BUTTON  - CurrentPage before turn is: ({0}) ###############", _page.PageNumber), false);
                        // Returns false while the turn is still in progress, so this branch
                        // repeats on later calls.
                        pageFlipped = PageTurnSpanish(PageSprite, this, 140); 
                    }
                    break;

                case (int)AppProcessing.RecordingPage:
                    pageFlipped = false;
                    TimeSpan actualTimeInSeconds = _dateTime.Now - _startTime;
                    // Waits 2000 ms after the turn or the previous step before touching the Record
                    // button.
                    if (actualTimeInSeconds.TotalMilliseconds < 2000)
                    {
                        return;
                    }
                    // Record is pressed on one call and released on a later one; the release
                    // advances the step and starts the recording timer.
                    if (_automation.Controller.IsMouseButtonPressed(0) == true)
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                        _automation.State += 1;
                        _startTime = _dateTime.Now;
                    }
                    else
                    {
                        _logger.Info("        ###############  PRESSING RECORD BUTTON  ###############", false);
                        _automation.Controller.ClickOnSprite(ButtonPanel.Record.Button, true);
                    }
                    break;

                case (int)AppProcessing.DelayRecording:
                    // Hold times come from the page's word count. With 10 words, short is 10000 /
                    // 5 = 2000 ms, long is 10000 + 7000 = 17000 ms, and the midpoint is 2000 +
                    // 15000 / 2 = 9500 ms. Integer division truncates, and shortTime is used only
                    // to find the midpoint.
                    int shortTime = (PageModel.WordCount * 1000) / 5;
                    int longTime = (PageModel.WordCount * 1000) + 7000;
                    int averageTime = shortTime + ((longTime - shortTime) / 2);

                    // waitRecordTimeType only ever holds 1 or 2 in this class, so one of the two
                    // branches always sets the wait.
                    int waitTimeForTest = 0;
                    if (waitRecordTimeType == 1)
                    {
                        waitTimeForTest = longTime;
                    }
                    else if (waitRecordTimeType == 2)
                    {
                        waitTimeForTest = averageTime;
                    }

                    TimeSpan actualTimeInSeconds2 = _dateTime.Now - _startTime;
                    // Once the hold time has passed, the step advances whether or not Stop was
                    // clicked.
                    if (actualTimeInSeconds2.TotalMilliseconds > waitTimeForTest)
                    {
                        // On page 1 Stop is not clicked.
                        if (_page.PageNumber != 1)
                        {
                            _logger.Info(String.Format("        ###############  PRESSING STOP RECORD BUTTON  ###############"), false);
                            _automation.Controller.ClickOnSprite(ButtonPanel.Stop.Button, true);
                        }
                        _automation.State += 1;
                    }
                    break;
                case (int)AppProcessing.StopRecording:
                    // Only the midpoint wait releases a held button here; under the long wait the
                    // step just advances.
                    if (waitRecordTimeType != 1)
                    {
                        if (_automation.Controller.IsMouseButtonPressed(0) == true)
                        {
                            _automation.Controller.ReleaseMouseButton(0, true);
                        }
                    }
                    _automation.State += 1;
                    break;
                case (int)AppProcessing.PlayPage:
                    _logger.Info("        ###############  PRESSING PLAY BUTTON  ###############", false);
                    _automation.Controller.ClickOnSprite(ButtonPanel.Play.Button, true);
                    _automation.State += 1;
                    break;
                // Never advances by itself; the cycle leaves this step only when a state handler
                // or the LetsGo check at the top sets _automation.State.
                case (int)AppProcessing.WaitOnPlayback:
                    if (_automation.Controller.IsMouseButtonPressed(0) == true)
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                    }
                    break;
                case (int)AppProcessing.PageTurnDecision:
                    // The first arrival verifies the whole flow and posts the result once; every
                    // later call asks the automation to leave the activity.
                    if (!posted)
                    {
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        posted = true;
                        _logger.Info(String.Format("   *** Automation Post Final Results = ({0}) ***", _passed), false);
                        _automation.PostFinalResult(_passed);
                    }
                    else
                    {
                        _automation.AutomationLetsGo(this);
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Performs a page turn as a press on one call and a release on a later call, and returns
        /// true only on the call that releases. On a touch screen it drags from (790 - offSet, 300)
        /// to (575 - offSet, 300), so an offSet of 140 drags from 650 to 435. Without touch it
        /// clicks near the page's top-right corner instead.
        /// </summary>
        public Boolean PageTurnSpanish(IGraphic page, Activity activity, int offSet = 0)
        {
            if (activity.IsTouchScreen)
            {
                if (_automation.Controller.IsProcessingClick)
                {
                    // Each call moves the pressed point toward the drop spot by a step of 20; the
                    // release happens only once WalkToPoint reports arrival.
                    if (_automation.Controller.WalkToPoint(ref _walkingPoint, _dropSpot, 20f, true))
                    {
                        _automation.Controller.ReleaseMouseButton(0, true);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    _walkingPoint = new Point(790 - offSet, 300);
                    _dropSpot = new Point(575 - offSet, 300);
                    _automation.Controller.ClickOnPoint(_walkingPoint);

                    return false;
                }

            }
            else
            {
                if (_automation.Controller.IsProcessingClick)
                {

                    _automation.Controller.ReleaseMouseButton(0, true);
                }
                else
                {
                    // With offSet 0 the click is one pixel in from the page's right edge at y 1;
                    // any other offset uses the page's own Y plus 1.
                    _dropSpot = offSet == 0 ? new Point(page.Width - 1, 1) : new Point(page.Width - 1, page.Y + 1);
                    _automation.Controller.ClickOnPoint(_dropSpot);

                    return false;
                }

            }
            // Reached only after a release, so true means the turn finished.
            return true;


        }


        /// <summary>
        /// Carries out a pending exit, then checks how long the activity has run.
        /// </summary>
        public void CheckLetsGo()
        {
            // A flag set on an earlier call is acted on here, one call after it was set.
            if (_letsGo) this.LetsGo();


            // Times out once ActivityTimeout minutes have passed since _started, measured against
            // DateTime.Now.
            if (_started.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
            {
                // Elapsed minutes are truncated for the log; for example, 30.9 minutes logs as 30.
                Int32 minutesRun = (Int32)((DateTime.Now - _started).TotalMinutes);
                _logger.Error("Activity has been running for " + minutesRun + " minutes.  Timed Out.");
                // The calling handler returns at once, and LetsGo runs on the next call.
                _letsGo = true;
            }
        }
    }
}
