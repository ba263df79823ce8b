/*
 * Plays the LostCause activity by itself by subclassing it and driving mouse input through the
 * IAutomation controller. Most state methods first run the base activity's handler for the current
 * state. They then switch on the interaction number and advance a small step counter that presses,
 * releases and drags the mouse. The constructor fills the expected state order with setFlow, and
 * interaction 0 of each state calls VerifyFlow and resets the shared counters that later
 * interactions read. The effect and cause states pick a passage sentence, click it, and drag the
 * draggable box into the first empty effect or cause box. The signal state clicks signal words the
 * same way, and the outro state posts the pass result once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.LostCause;
using Imagine.Interface.Attributes;
using Imagine.Interface.Factories.States;
using Imagine.Interface.ResourceManagement.LostCause;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;
using Imagine.Automation;
using Imagine.Automation.Interface;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.Test_LostCause
{
    /// <summary>
    /// TestMode drags wrong sentences and clicks wrong signal words before the correct ones, on a
    /// three-attempt cycle kept in _clickAttempts. ProductionMode goes to correct sentences and
    /// signal words only. Several branches below test _automation.TestMode against these two values
    /// one after the other, so each frame follows exactly one mode's path.
    /// </summary>
    [AutomationMode(TestModes.TestMode, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.ProductionMode, true)]
    public class Test_LostCause : LostCause.LostCause
    {
        #region Variables

        //Test Data
        Random rnd = new Random();
        /// <summary>
        /// Key of the Selectables entry chosen in the effect or cause state. Its text is searched
        /// for in the passage to find the screen point to click, and it is kept until step 4 of the
        /// sequence clears _tmpBool and a new pick is made.
        /// </summary>
        string _text = "";
        /// <summary>
        /// Signal word chosen by QuestionSignalState or findKeyWord. Step 2 of the signal sequence
        /// clears it after every click.
        /// </summary>
        string corrSignal = "";
        /// <summary>
        /// Wrong signal word picked by findKeyWord in TestMode. It is added to
        /// _wrongSelectableWords as soon as it is located.
        /// </summary>
        private string _testVar = "";
        /// <summary>
        /// Set to 8000 when the effect and cause sequences reach their drag step, and printed in
        /// debug output.
        /// </summary>
        private int _walkToPointDelayTimer = 8500;
        /// <summary>
        /// Copy of StateManager.Interaction taken before the base handler runs. The switch
        /// therefore acts on the interaction value seen on entry, not on any value the base call
        /// moves to.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Counts drag or click cycles from 1 in TestMode. A value of 3 switches the effect, cause
        /// and signal states from a wrong target to the correct one, so a full cycle is wrong,
        /// wrong, correct.
        /// </summary>
        private int _clickAttempts = 1;
        /// <summary>
        /// Step size passed to WalkToPoint for the drag. Outside GUI mode it drops to 3 in the
        /// effect state or 1 in the cause state, and nothing here resets it afterwards.
        /// </summary>
        private int _walkSpeed = 20;
        /// <summary>
        /// Offset added to the destination box's Y to get the drop point. With the default 10, a
        /// box at (300, 20) that is 120 wide gives the drop point (360, 30). The effect state
        /// raises it to 24 outside GUI mode.
        /// </summary>
        private int _endPointDropLocationModifier = 10;
        /// <summary>
        /// Signal words already tried by findKeyWord in TestMode, so each wrong word is clicked at
        /// most once. The cause state's interaction 0 clears it before the signal state runs.
        /// </summary>
        private List<string> _wrongSelectableWords = new List<string>();

        // Global variables
        private readonly IAutomationDetector _automationDetector;
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Step counter for the click-and-drag sequences. Step 0 releases any held button, 1 clicks
        /// the target, 2 releases that click, 3 drags the box, and 4 finishes the drop. The signal
        /// state uses only steps 0 to 2.
        /// </summary>
        private int _grade4SwitchCount_1;
        /// <summary>
        /// Number of finished effect drags since the effect state's interaction 0. In
        /// ProductionMode, once it reaches the number of effect boxes, _tmpBool is left true so no
        /// further sentence is picked.
        /// </summary>
        private int _effectAttempts;
        /// <summary>
        /// The same count as _effectAttempts for cause drags. In TestMode it is also part of the
        /// condition that chooses a correct cause.
        /// </summary>
        private int _causeClickAttempts;
        /// <summary>
        /// Checked at the top of the drag step; while it is true, the drag step does nothing that
        /// frame.
        /// </summary>
        private bool _runComplete;
        /// <summary>
        /// True once a target has been picked and located for the current cycle. While it is set,
        /// the effect and cause states neither re-pick _text nor recompute _wordInSentence. Step 4
        /// clears it to start the next cycle.
        /// </summary>
        private bool _tmpBool;
        /// <summary>
        /// Shared between states. In the effect state it asks for one Listen-button press before
        /// the first sentence click. In the cause state it blocks clicking while true. In the
        /// signal state it marks that a target word is already chosen, so findKeyWord is not run
        /// again.
        /// </summary>
        private bool _runOnce;
        // Evals
        private bool _passed = true;
        /// <summary>
        /// Injected clock used for every delay in the state methods; CheckLetsGo uses DateTime.Now
        /// instead.
        /// </summary>
        private IDateTime _dateTime;
        private DateTime _listenTimer;
        /// <summary>
        /// Reference time for the delays: 2000 ms before review and signal clicks, 7000 ms before
        /// sentence clicks. It is reset at several points, including interaction 0, finished drags,
        /// clickOnASprite and helpButton releases, and findKeyWord. CheckLetsGo measures its
        /// timeout from it too.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Start of the drag, returned by ClickOnSprite. WalkToPoint takes it by ref and moves it
        /// toward _endPoint on each call.
        /// </summary>
        private Point _beginPoint;
        /// <summary>
        /// Drop point inside the first empty effect or cause box, computed on the first frame of
        /// the drag step.
        /// </summary>
        private Point _endPoint;
        /// <summary>
        /// Screen point to click: the word's centre inside the passage text object plus that
        /// object's ScreenLocation. For example, a centre of (40, 12) in text placed at (100, 200)
        /// gives (140, 212).
        /// </summary>
        private Point _wordInSentence;
        /// <summary>
        /// False when choosing a wrong sentence threw. The effect and cause states then skip the
        /// click sequence for that frame and try the pick again on the next one.
        /// </summary>
        private bool _audioDone;
        /// <summary>
        /// Makes the outro post its final result only once. Later outro frames call
        /// AutomationLetsGo instead.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set by CheckLetsGo once the timeout has passed; the following CheckLetsGo call then
        /// calls LetsGo.
        /// </summary>
        private bool _letsGo;
        /// <summary>
        /// When true, the constructor turns on verbose automation with a grid and mouse indicator,
        /// and many Warning lines are logged.
        /// </summary>
        private bool printDebug = false;

        #endregion
        /// <summary>
        /// Stores the injected services, registers this activity with the automation, records the
        /// start times and fills the expected flow. The three factories and the dependencies go
        /// unchanged to the LostCause base constructor.
        /// </summary>
        public Test_LostCause(
            ActivityDependencies dependencies,
            IAutomation auto,
            IDateTime datetime,
            IAutomationDetector automationDetector,
            ISelectableTextFactory selectableTextFactory,
            IProgressDotsFactory progressDotsFactory,
            IAudioSyncHighlighterFactory audioSyncHighlighterFactory)
            : base(dependencies, selectableTextFactory, progressDotsFactory, audioSyncHighlighterFactory)
        {
            _automation = auto;
            _automationDetector = automationDetector;
            _logger = dependencies.Logger;

            // Registers this activity before the debug grid and mouse indicator below, which are
            // created on it through the same controller.
            _automation.SetupAutomation(this, true);

            if (printDebug)
            {
                _automation.Verbose = true;
                _automation.Controller.CreateGrid(this);
                _automation.Controller.CreateMouseIndicator(this);
            }
            _automation.State = 0;

            _dateTime = datetime;
            // Both timers start from the injected clock, so the first delays count from
            // construction until a state resets _startTime.
            _startTime = _dateTime.Now;
            _listenTimer = datetime.Now;
            // Fills _automation.Flow with the expected state order. Each state's interaction 0
            // reports the same state and interaction to VerifyFlow.
            setFlow();
        }

        #region states that are required

        [State(1)]
        public void SplashState()
        {
            // Hands the base splash handler to EmptyAutomationState with the current state and
            // interaction; this state makes no clicks of its own.
            _automation.EmptyAutomationState(base.SplashState, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void IntroState()
        {
            // Same as SplashState, for the base intro handler.
            _automation.EmptyAutomationState(base.IntroState, StateManager.State, StateManager.Interaction);
        }

        [State(3)]
        public void Review1State()
        {
            // When the automation says the activity should end, LetsGo runs and nothing else in
            // this state is done that frame. Every state from here on starts with this check.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try keeps an exception in the base handler from skipping the
                // automation switch below. The outer try logs exceptions thrown by the automation
                // steps themselves.
                try
                {
                    base.Review1State();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Starts the 2000 ms wait used at interaction 5.
                        _startTime = _dateTime.Now;
                        break;
                    case 5:
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        // Called every frame once 2000 ms have passed. clickOnASprite presses on
                        // one frame and releases on the next, and the release resets _startTime.
                        // For example, a press at 2.1 s is followed by a release at the next
                        // frame, and any further press waits another 2000 ms from that release.
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
                        {
                            clickOnASprite(Test_clickHereButton);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void Review2State()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // Same pattern as Review1State, run against the base Review2State handler.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.Review2State();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _startTime = _dateTime.Now;
                        break;
                    case 5:
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
                        {
                            clickOnASprite(Test_clickHereButton);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        /// <summary>
        /// This is the EFFECTstate, it does the same as the causeState in principle.
        /// It finds the word that either highlights the effect text and drags that
        /// text to the correct box.  
        ///    -has to find the [not yet identified] effects
        /// </summary>
        [State(408)]
        public void QuestionEffectState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The effect state works in two phases each frame. First it picks _text, the
                // sentence key to click, unless _tmpBool says a pick already exists. Then, if
                // _audioDone, it runs the step machine in _grade4SwitchCount_1.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.QuestionEffectState();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets every counter the interaction-5 logic reads, so each question
                        // starts with a wrong-wrong-correct cycle in TestMode and a fresh box
                        // count.
                        _clickAttempts = 1;
                        _grade4SwitchCount_1 = 0;
                        _runComplete = false;
                        _tmpBool = false;
                        _audioDone = true;
                        _effectAttempts = 0;
                        _startTime = _dateTime.Now;
                        // In TestMode _runOnce starts true, so step 1 presses Listen before
                        // clicking any sentence. ProductionMode starts with it false.
                        if (_automation.TestMode == TestModes.TestMode)
                        {
                            _runOnce = true;
                        }
                        else
                        {
                            _runOnce = false;
                        }
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                            _logger.Warning($"\t\t\t================== timer set to: [{_walkToPointDelayTimer}]");
                            _logger.Warning($"\t\t\t================== Test_questionNumber: [{Test_questionNumber}]");
                            _logger.Warning($"\t\t\t================== _tmpBool: [{_tmpBool}]");
                            _logger.Warning($"\t\t\t================== _audioDone: [{_audioDone}]");
                            if (_runOnce)
                            {
                                _logger.Warning($"\t==========================================================================");
                                _logger.Warning($"\t===================== Click on the help button!!!!! ======================");
                                _logger.Warning($"\t==========================================================================");
                            }
                        }
                        break;
                    case 5:
                        // ProductionMode always picks a correct effect that is not yet in a box.
                        // The pick is made only when _tmpBool is false, which means once per drag
                        // cycle.
                        if (_automation.TestMode == TestModes.ProductionMode)
                        {
                            if (!_tmpBool)
                            {
                                // Collects the texts already placed in effect boxes; empty boxes
                                // are skipped.
                                var emptyboxtexts = from x in Test_effectBoxes
                                                    where !string.IsNullOrEmpty(x.GetText())
                                                    select x.GetText();
                                var tmpTxt = emptyboxtexts.ToList();
                                // Identify un-correct text
                                var corrTerms = Test_questionData.Effects.Except(tmpTxt).ToList();
                                // First throws once every effect is placed. Single throws unless
                                // exactly one Selectables entry has this value. Either exception
                                // reaches the outer catch, and because _tmpBool is still false the
                                // pick runs again next frame.
                                string frstSen = corrTerms.First();
                                KeyValuePair<string, string> tmpBox = Test_questionData.Selectables.Single(x => x.Value == frstSen);
                                // The key, not the sentence value, is what is searched for in the
                                // passage text.
                                _text = tmpBox.Key;

                                _audioDone = true;
                            }
                            if (printDebug)
                            {
                                _logger.Warning($"   ***************** EFFECT text to click on(_text) = {_text} *****************");
                                _logger.Warning($"\t\t\t================== Testmode: [{_automation.TestMode}]");
                                _logger.Warning($"\t\t\t================== timer set to: [{_walkToPointDelayTimer}]");
                                _logger.Warning($"\t\t\t================== Test_questionNumber: [{Test_questionNumber}]");
                                _logger.Warning($"\t\t\t================== _tmpBool: [{_tmpBool}]");
                                _logger.Warning($"\t\t\t================== _audioDone: [{_audioDone}]");
                            }
                        }
                        // TestMode picks only when no target is held. On the third attempt it
                        // picks a correct effect as ProductionMode does; otherwise it picks a
                        // wrong sentence still on offer in the passage.
                        if (_automation.TestMode == TestModes.TestMode && !_tmpBool)
                        {
                            if (_clickAttempts == 3)
                            {
                                var emptyboxtexts = from x in Test_effectBoxes
                                                    where !string.IsNullOrEmpty(x.GetText())
                                                    select x.GetText();
                                var tmpTxt = emptyboxtexts.ToList();
                                // Identify un-correct text
                                var corrTerms = Test_questionData.Effects.Except(tmpTxt).ToList();
                                string frstSen = corrTerms.First();
                                KeyValuePair<string, string> tmpBox = Test_questionData.Selectables.Single(x => x.Value == frstSen);
                                _text = tmpBox.Key;
                            }
                            else
                            {
                                try
                                {
                                    var corrTerms = Test_questionData.Effects;
                                    // Wrong sentences are the corrected selectables that are not
                                    // effects. For example, {A, B, C} minus effects {A} leaves {B,
                                    // C}.
                                    var NOTcorrTerms = Test_questionData.SelectablesCorrected.Except(corrTerms).ToList();

                                    var textInPassage = Test_passageText.GetChoices().ToList();
                                    // Maps each choice key in the passage to its sentence through
                                    // Selectables. Single throws if a choice key is missing or
                                    // appears twice.
                                    var cuChoiceList = textInPassage.Select(x => Test_questionData.Selectables.Single(y => y.Key == x).Value).ToList();
                                    // Intersect keeps the order of NOTcorrTerms. For example,
                                    // wrong {B, C} and on-offer {C, A} give {C}.
                                    var inter = NOTcorrTerms.Intersect(cuChoiceList).ToList();
                                    // When no wrong sentence is on offer, sentence is null. The
                                    // Single below then finds no entry and throws into the catch.
                                    string sentence = inter.FirstOrDefault();
                                    var tmpBox = Test_questionData.Selectables.Single(x => x.Value == sentence);
                                    _text = tmpBox.Key;

                                    _audioDone = true;
                                }
                                catch (Exception)
                                {
                                    // A failed pick leaves _audioDone false, so the step machine
                                    // is skipped this frame and the pick is tried again on the
                                    // next.
                                    _audioDone = false;
                                    _logger.Info($"   Audio still playing, [{_dateTime.Now}] *****************");
                                }
                            }

                            if (printDebug)
                            {
                                _logger.Warning($"   ***************** EFFECT text to click on(_text) = {_text} *****************");
                                _logger.Warning($"   @@ >>>>>>>>>>>>>>>>> Test_questionNumber = {Test_questionNumber} <<<<<<<<<<<<<<<<  @@");
                            }
                        }
                        // The step machine advances only when a target is ready.
                        if (_audioDone == true)
                        {
                            if (!_tmpBool)
                            {
                                // Locates the word once per cycle, on the frame a new pick is
                                // made. Setting _tmpBool stops it from being located again, and
                                // the step counter goes back to 0 for the new click.
                                _wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText.TextObject, _text, 1) +
                                                  Test_passageText.TextObject.ScreenLocation;
                                // For data sets 1 and 6 the click lands on the last word of the
                                // sentence instead of the first.
                                if (DataSet == 1 || DataSet == 6)
                                {
                                    if (printDebug)
                                    {
                                        _logger.Warning($"\t\t\t\t\t**************** Get center of last word instead of first ");
                                    }
                                    _wordInSentence = _automation.GetCenterOfLastWordWithin(Test_passageText.TextObject, _text, 1) +
                                                   Test_passageText.TextObject.ScreenLocation;
                                }
                                if (DataSet == 6)
                                {
                                    // Data set 6 also moves the click point 5 pixels down.
                                    _wordInSentence.Y = _wordInSentence.Y + 5;
                                }
                                _tmpBool = true;
                                _grade4SwitchCount_1 = 0;
                            }
                            switch (_grade4SwitchCount_1)
                            {
                                case 0:
                                    // Step 0 releases a button still held from an earlier step, so
                                    // the click in step 1 starts from a released mouse.
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        releaseMouse();
                                        _grade4SwitchCount_1 = 1;
                                        break;
                                    }
                                    _grade4SwitchCount_1 = 1;
                                    break;

                                case 1:
                                    // While _runOnce is set and the grade is not "3rd", each frame
                                    // goes to helpButton. helpButton clears _runOnce on the frame
                                    // it releases, so the branch takes at least two frames: press,
                                    // then release. Data set 6 skips the press and just clears the
                                    // flag.
                                    if (_runOnce && Test_allData.GradeLevel != "3rd")
                                    {
                                        if (DataSet != 6)
                                        {
                                            helpButton();
                                        }
                                        else { _runOnce = false; }
                                        break;
                                    }
                                    else
                                    {
                                        _runOnce = false;
                                    }
                                    // No click while the passage audio is playing; the step waits
                                    // and checks again next frame.
                                    if (Test_passageAudio.IsPlaying)
                                    {
                                        break;
                                    }

                                    if (printDebug)
                                    {
                                        _logger.Warning($"QUESTION_EFFECT_STATE_4 ============ Click on the sentence: [{_text}]\t");
                                        _logger.Warning($"   ---------------Number of tries to click the effect: {_clickAttempts}");
                                        _logger.Warning($"   ---------------Backdrop Screen Location: {Test_passageBackdrop.Location}");
                                        _logger.Warning($"   ---------------Sentence Height {Test_passageText.TextObject.Height}: ");
                                        _logger.Warning($"   ---------------Sentence Width {Test_passageText.TextObject.Width}: ");
                                        _logger.Warning($"   ---------------UserInput is  {UserInput.IsEnabled}: ");
                                    }
                                    // Remember this hack was used because we are not able to use the GUI waits. 
                                    if (Test_correctSfx.IsPlaying == false && !_runOnce && (_dateTime.Now - _startTime).TotalMilliseconds > 7000)
                                    {
                                        clickOnPoint(_wordInSentence);
                                        _grade4SwitchCount_1 = 2;
                                    }
                                    break;
                                case 2:
                                    // Releases the sentence click before the drag; step 3 follows
                                    // either way.
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        releaseMouse();
                                        _grade4SwitchCount_1 = 3;
                                        _walkToPointDelayTimer = 8000;
                                        break;
                                    }
                                    _grade4SwitchCount_1 = 3;
                                    _walkToPointDelayTimer = 8000;
                                    break;

                                case 3:

                                    if (printDebug)
                                    {
                                        _logger.Warning($"QUESTION_EFFECT_STATE_4 ============ Drag the box to the cause/effect location\t");
                                    }
                                    // Outside GUI mode the drag walks in steps of 3 and drops 24
                                    // pixels below the box top. Both values stay changed for the
                                    // rest of the run.
                                    if (!_automationDetector.IsGUIMode)
                                    {
                                        _walkSpeed = 3;
                                        _endPointDropLocationModifier = 24;
                                    }
                                    // Processes
                                    if (_runComplete)
                                        break;

                                    // A held button means the draggable was already pressed on an
                                    // earlier frame. Each frame WalkToPoint moves _beginPoint
                                    // toward _endPoint, and a true result means the end point was
                                    // reached.
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        // Walk to box up top to be filled in.
                                        // This is an actual check to see if the animation has completed
                                        if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, _walkSpeed, true))
                                        {
                                            if (printDebug)
                                            {
                                                _logger.Warning($"   --------------- Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                                _logger.Warning($"   --------------- Draggable box destination upper left corner {Test_draggable.Location} ");
                                            }
                                            // Reset things, after the end point is reached
                                            _startTime = _dateTime.Now;
                                            _grade4SwitchCount_1 = 4;
                                        }
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                        }
                                        break;
                                    }
                                    // This runs on the frame the button is not held: it presses on
                                    // the draggable and works out where to drop it. If no effect
                                    // box is empty, FirstOrDefault returns null and reading
                                    // Location throws into the outer catch.
                                    var draggableDestination = Test_effectBoxes.FirstOrDefault(x => string.IsNullOrEmpty(x.GetText()));
                                    // Presses at half the draggable's width and 90% of its height.
                                    // For example, a 200 by 40 box is pressed at offset (100, 36).
                                    _beginPoint = _automation.Controller.ClickOnSprite(Test_draggable.ContainerSprite, false, 0, (float)(Test_draggable.Width * .5), (float)(Test_draggable.Height * .9));
                                    // The drop point is the horizontal centre of the destination
                                    // box, _endPointDropLocationModifier pixels below its top.
                                    _endPoint = new Point(draggableDestination.Location.X + (draggableDestination.Width / 2), draggableDestination.Location.Y + _endPointDropLocationModifier);
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   ---------------Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                        _logger.Warning($"   ---------------Draggable box Height {Test_draggable.ContainerSprite.Height} ");
                                        _logger.Warning($"   ---------------Draggable box Width {Test_draggable.ContainerSprite.Width} ");
                                        _logger.Warning($"   ---------------Draggable box endpoint {_endPoint} ");
                                        _logger.Warning($"   ---------------Draggable box destination upper left corner {Test_draggable.Location} ");
                                        _logger.Warning($"   ---------------Draggable box destination height {Test_draggable.Height} ");
                                        _logger.Warning($"   ---------------Draggable box destination width {Test_draggable.Width} ");
                                    }
                                    break;
                                case 4:
                                    _logger.Info($"   >>>>>>>>>>>>>>>>>>>>>>>>>> Finished with the drag EFFECT box to location <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< ");

                                    // Drops the box. Clearing _tmpBool makes the next frame pick
                                    // and locate a new sentence, which also resets the step to 0.
                                    releaseMouse();
                                    _tmpBool = false;
                                    _effectAttempts += 1;
                                    if (_automation.TestMode == TestModes.ProductionMode)
                                    {
                                        // Once as many drags have finished as there are effect
                                        // boxes, _tmpBool stays true. No new pick is made, and the
                                        // step stays at 4 on later frames.
                                        if (_effectAttempts >= Test_effectBoxes.Count())
                                        {
                                            _tmpBool = true;
                                        }
                                    }
                                    if (_automation.TestMode == TestModes.TestMode)
                                    {
                                        // With attempts 1 and 2 the next pick is wrong; at 3 it is
                                        // correct; after that the count goes back to 1 for another
                                        // cycle.
                                        if (_clickAttempts < 3)
                                        {
                                            _clickAttempts += 1;
                                            _grade4SwitchCount_1 = 1;
                                        }
                                        else
                                        {
                                            _runComplete = false;
                                            _tmpBool = false;
                                            _clickAttempts = 1;
                                            _grade4SwitchCount_1 = 1;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }
        /// <summary>
        /// This is the Causestate, it finds the word that either highlights the Cause 
        ///text and drags that text to the correct box.  
        ///    -has to find the causes
        /// </summary>
        [State(409)]
        public void QuestionState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The cause state mirrors the effect state but works on interaction 3 and the
                // cause boxes. It has no Listen press, no data-set offsets, and its own speed
                // setting. It does not reset _startTime or _runOnce at interaction 0, so both
                // carry over from the effect state.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.QuestionState();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        _clickAttempts = 1;
                        _grade4SwitchCount_1 = 0;
                        _runComplete = false;
                        _tmpBool = false;
                        _audioDone = true;
                        _causeClickAttempts = 0;

                        // Starts an empty list of tried wrong signal words before the signal state
                        // runs.
                        _wrongSelectableWords.Clear();
                        break;

                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                            _logger.Warning($"\t\t\t================== timer set to: [{_walkToPointDelayTimer}]");
                            _logger.Warning($"\t\t\t================== Test_questionNumber: [{Test_questionNumber}]");
                            _logger.Warning($"\t\t\t================== _tmpBool: [{_tmpBool}]");
                            _logger.Warning($"\t\t\t================== _audioDone: [{_audioDone}]");
                            _logger.Warning($"\t\t\t================== _clickAttempts: [{_clickAttempts}]");
                            _logger.Warning($"\t\t\t================== _causeClickAttempts: [{_causeClickAttempts}]");
                        }
                        // ProductionMode picks the first cause not yet in a box, with the same
                        // throw-and-retry behaviour as the effect state.
                        if (_automation.TestMode == TestModes.ProductionMode)
                        {
                            if (!_tmpBool)
                            {
                                var emptyboxtexts = from x in Test_causeBoxes
                                                    where !string.IsNullOrEmpty(x.GetText())
                                                    select x.GetText();
                                var tmpTxt = emptyboxtexts.ToList();
                                // Identify un-correct text
                                var corrTerms = Test_questionData.Causes.Except(tmpTxt).ToList();
                                string frstSen = corrTerms.First();
                                KeyValuePair<string, string> tmpBox = Test_questionData.Selectables.Single(x => x.Value == frstSen);
                                _text = tmpBox.Key;

                                _audioDone = true;

                            }
                            if (printDebug)
                            {
                                _logger.Warning($"   ***************** CAUSE text to click on(_text) = {_text} *****************");
                                _logger.Warning($"\t\t\t================== Testmode: [{_automation.TestMode}]");
                                _logger.Warning($"\t\t\t================== timer set to: [{_walkToPointDelayTimer}]");
                                _logger.Warning($"\t\t\t================== Test_questionNumber: [{Test_questionNumber}]");
                                _logger.Warning($"\t\t\t================== _tmpBool: [{_tmpBool}]");
                                _logger.Warning($"\t\t\t================== _audioDone: [{_audioDone}]");
                            }
                        }
                        if (_automation.TestMode == TestModes.TestMode && !_tmpBool)
                        {
                            // The correct cause is picked only when _clickAttempts is 3 and
                            // _causeClickAttempts is not 3. Otherwise a wrong sentence on offer in
                            // the passage is picked, as in the effect state.
                            if (_clickAttempts == 3 && _causeClickAttempts != 3)
                            {
                                var emptyboxtexts = from x in Test_causeBoxes
                                                    where !string.IsNullOrEmpty(x.GetText())
                                                    select x.GetText();
                                var tmpTxt = emptyboxtexts.ToList();
                                // Identify un-correct text
                                var corrTerms = Test_questionData.Causes.Except(tmpTxt).ToList();
                                string frstSen = corrTerms.First();
                                KeyValuePair<string, string> tmpBox = Test_questionData.Selectables.Single(x => x.Value == frstSen);
                                _text = tmpBox.Key;
                            }
                            else
                            {
                                try
                                {
                                    var corrTerms = Test_questionData.Causes;
                                    // For example, corrected selectables {A, B, C} minus causes
                                    // {B} leaves {A, C} as wrong sentences.
                                    var NOTcorrTerms = Test_questionData.SelectablesCorrected.Except(corrTerms).ToList();

                                    var textInPassage = Test_passageText.GetChoices().ToList();
                                    var cuChoiceList = textInPassage.Select(x => Test_questionData.Selectables.Single(y => y.Key == x).Value).ToList();
                                    var inter = NOTcorrTerms.Intersect(cuChoiceList).ToList();
                                    string sentence = inter.FirstOrDefault();
                                    var tmpBox = Test_questionData.Selectables.Single(x => x.Value == sentence);
                                    _text = tmpBox.Key;

                                    _audioDone = true;
                                }
                                catch (Exception)
                                {
                                    // A failed wrong-sentence pick skips the step machine this
                                    // frame and retries on the next.
                                    _audioDone = false;
                                    _logger.Info($"   Audio still playing, [{_dateTime.Now}] *****************");
                                }
                            }

                            if (printDebug)
                            {
                                _logger.Warning($"   ***************** CAUSE text to click on(_text) = {_text} *****************");
                                _logger.Warning($"   @@ >>>>>>>>>>>>>>>>> Test_questionNumber = {Test_questionNumber} <<<<<<<<<<<<<<<<  @@");
                            }
                        }
                        if (_audioDone == true)
                        {
                            if (!_tmpBool)
                            {
                                // Located once per pick, always at the first word of the sentence,
                                // then the step goes back to 0.
                                _wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText.TextObject, _text, 1) +
                                                  Test_passageText.TextObject.ScreenLocation;
                                _tmpBool = true;
                                _grade4SwitchCount_1 = 0;
                            }
                            switch (_grade4SwitchCount_1)
                            {
                                case 0:
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        releaseMouse();
                                        _grade4SwitchCount_1 = 1;
                                        break;
                                    }
                                    _grade4SwitchCount_1 = 1;
                                    break;

                                case 1:
                                    // Waits for the passage audio to finish before clicking.
                                    if (Test_passageAudio.IsPlaying)
                                    {
                                        break;
                                    }

                                    if (printDebug)
                                    {
                                        _logger.Warning($"QUESTION_CAUSE_STATE ============ Click on the sentence: [{_text}]\t");
                                        _logger.Warning($"   ---------------Number of tries to click the cause: {_clickAttempts}");
                                        _logger.Warning($"   ---------------Backdrop Screen Location: {Test_passageBackdrop.Location}");
                                        _logger.Warning($"   ---------------Sentence Height {Test_passageText.TextObject.Height}: ");
                                        _logger.Warning($"   ---------------Sentence Width {Test_passageText.TextObject.Width}: ");
                                    }
                                    // Remember this hack was used because we are not able to use the GUI waits. 
                                    if (!_runOnce && (_dateTime.Now - _startTime).TotalMilliseconds > 7000)
                                    {
                                        clickOnPoint(_wordInSentence);
                                        _grade4SwitchCount_1 = 2;
                                    }
                                    break;
                                case 2:
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        releaseMouse();
                                        _grade4SwitchCount_1 = 3;
                                        _walkToPointDelayTimer = 8000;
                                        break;
                                    }
                                    _grade4SwitchCount_1 = 3;
                                    _walkToPointDelayTimer = 8000;
                                    break;

                                case 3:

                                    if (printDebug)
                                    {
                                        _logger.Warning($"QUESTION_CAUSE_STATE ============ Drag the box to the cause/effect location\t");
                                    }
                                    // Outside GUI mode the cause drag walks in steps of 1; the
                                    // drop offset keeps whatever value the effect state left.
                                    if (!_automationDetector.IsGUIMode)
                                    {
                                        _walkSpeed = 1;
                                    }
                                    // Processes
                                    if (_runComplete)
                                        break;

                                    // A held button means the drag is under way. The walk
                                    // continues each frame until WalkToPoint reports the end
                                    // point, then the timer restarts and the step moves to 4.
                                    if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                    {
                                        // Walk to box up top to be filled in.
                                        // This is an actual check to see if the animation has completed
                                        if (_automation.Controller.WalkToPoint(ref _beginPoint, _endPoint, _walkSpeed, true))
                                        {
                                            if (printDebug)
                                            {
                                                _logger.Warning($"   --------------- Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                                _logger.Warning($"   --------------- Draggable box destination upper left corner {Test_draggable.Location} ");
                                            }
                                            // Reset things, after the end point is reached
                                            _startTime = _dateTime.Now;
                                            _grade4SwitchCount_1 = 4;
                                        }
                                        if (printDebug)
                                        {
                                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%%%%  Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                        }
                                        break;
                                    }
                                    // Picks the first empty cause box and presses on the draggable
                                    // at the same offsets as the effect state. A missing empty box
                                    // makes FirstOrDefault return null, which throws when Location
                                    // is read.
                                    var draggableDestination = Test_causeBoxes.FirstOrDefault(x => string.IsNullOrEmpty(x.GetText()));
                                    _beginPoint = _automation.Controller.ClickOnSprite(Test_draggable.ContainerSprite, false, 0, (float)(Test_draggable.Width * .5), (float)(Test_draggable.Height * .9));
                                    // For example, a box at (300, 20) that is 120 wide with the
                                    // modifier at 24 gives the drop point (360, 44).
                                    _endPoint = new Point(draggableDestination.Location.X + (draggableDestination.Width / 2), draggableDestination.Location.Y + _endPointDropLocationModifier);
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   ---------------Draggable box screen Location {Test_draggable.ContainerSprite.ScreenLocation}");
                                        _logger.Warning($"   ---------------Draggable box Height {Test_draggable.ContainerSprite.Height} ");
                                        _logger.Warning($"   ---------------Draggable box Width {Test_draggable.ContainerSprite.Width} ");
                                        _logger.Warning($"   ---------------Draggable box endpoint {_endPoint} ");
                                        _logger.Warning($"   ---------------Draggable box destination upper left corner {Test_draggable.Location} ");
                                        _logger.Warning($"   ---------------Draggable box destination height {Test_draggable.Height} ");
                                        _logger.Warning($"   ---------------Draggable box destination width {Test_draggable.Width} ");
                                    }
                                    break;
                                case 4:
                                    _logger.Info($"   --------------- Finished with the drag CAUSE box to location  ");
                                    if (printDebug)
                                    {
                                        _logger.Warning($"   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< ");
                                        _logger.Warning($"   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< ");
                                        _logger.Warning($"   --------------- Draggable box location (upper left corner) {Test_draggable.Location} ");
                                        _logger.Warning($"   --------------- Draggable box endpoint {_endPoint} ");
                                        _logger.Warning($"\t  --------------- _clickAttempts: [{_clickAttempts}]");
                                        _logger.Warning($"\t  --------------- _causeClickAttempts: [{_causeClickAttempts}]");
                                        _logger.Warning($"   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< ");
                                        _logger.Warning($"   >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<< ");
                                    }

                                    releaseMouse();
                                    _tmpBool = false;
                                    // Counts the drop. In ProductionMode, reaching the number of
                                    // cause boxes leaves _tmpBool true so no new pick is made.
                                    _causeClickAttempts += 1;
                                    if (_automation.TestMode == TestModes.ProductionMode)
                                    {
                                        if (_causeClickAttempts >= Test_causeBoxes.Count())
                                        {
                                            _tmpBool = true;
                                        }
                                    }
                                    if (_automation.TestMode == TestModes.TestMode)
                                    {
                                        // The same wrong, wrong, correct cycle on _clickAttempts
                                        // as in the effect state.
                                        if (_clickAttempts < 3)
                                        {
                                            _clickAttempts += 1;
                                            _grade4SwitchCount_1 = 1;
                                        }
                                        else
                                        {
                                            _runComplete = false;
                                            _tmpBool = false;
                                            _clickAttempts = 1;
                                            _grade4SwitchCount_1 = 1;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(410)]
        public void QuestionSignalState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // The signal state clicks a signal word and then releases it, with no drag.
                // TestMode clicks wrong words until _clickAttempts reaches 3, then the correct
                // word, then moves to the next state. ProductionMode moves on after one correct
                // click.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.QuestionSignalState();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Resets the counters and clears _runOnce so that findKeyWord runs for the
                        // first click.
                        _clickAttempts = 1;
                        _grade4SwitchCount_1 = 0;
                        _tmpBool = false;
                        _audioDone = true;
                        _causeClickAttempts = 0;
                        _effectAttempts = 0;
                        _runOnce = false;
                        break;

                    case 3:
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        // On the third attempt the correct signal is located directly: the second
                        // correct signal if there is more than one, otherwise the first. Setting
                        // _runOnce keeps findKeyWord from overriding it.
                        if (_clickAttempts == 3)
                        {
                            if (Test_questionData.CorrectSignals.Count() > 1)
                            {
                                corrSignal = Test_questionData.CorrectSignals[1];
                            }
                            else
                            {
                                corrSignal = Test_questionData.CorrectSignals[0];
                            }
                            if (printDebug)
                            {
                                _logger.Warning($"\t====================  Select the correct keyword: {corrSignal} \t");
                            }
                            _wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText.TextObject, corrSignal, 1) +
                                              Test_passageText.TextObject.ScreenLocation;
                            _runOnce = true;
                        }
                        // find the key word for the corresponding signal
                        if (_runOnce == false)
                        {
                            // Runs only while no word is chosen; it sets _runOnce when it finds
                            // one.
                            findKeyWord();
                        }
                        switch (_grade4SwitchCount_1)
                        {
                            case 0:
                                // Step 0 releases any held button before the click.
                                if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
                                {
                                    releaseMouse();
                                    _grade4SwitchCount_1 = 1;
                                    break;
                                }
                                _grade4SwitchCount_1 = 1;
                                break;

                            case 1:
                                if (printDebug)
                                {
                                    _logger.Warning($"QUESTION_SIGNAL_STATE_4 ============ Click on the key word\t");
                                    _logger.Warning($"\t\t\t============= _ClickAttempts: [{_clickAttempts}]\t");
                                }
                                // The click waits until more than 2000 ms have passed since
                                // _startTime. In TestMode findKeyWord restarts that timer each
                                // time it picks a wrong word.
                                if ((_dateTime.Now - _startTime).TotalMilliseconds > 2000)
                                {
                                    clickOnPoint(_wordInSentence);
                                    _grade4SwitchCount_1 = 2;
                                }
                                break;
                            case 2:
                                // One frame after the click, step 2 releases it and counts the
                                // attempt. Clearing _runOnce lets findKeyWord pick again.
                                releaseMouse();
                                _grade4SwitchCount_1 = 0;
                                corrSignal = "";
                                _tmpBool = false;
                                _runOnce = false;
                                _clickAttempts += 1;
                                // In TestMode, attempts 1 and 2 lead to wrong words and attempt 3
                                // to the correct one; the count then reaches 4 and the state
                                // advances. In ProductionMode the state advances after the first
                                // click. Setting _runOnce true and the step to 2 keeps this state
                                // from choosing another word.
                                if (_automation.TestMode == TestModes.TestMode && _clickAttempts < 4)
                                {
                                    _grade4SwitchCount_1 = 1;
                                }
                                else
                                {
                                    _runOnce = true;
                                    _grade4SwitchCount_1 = 2;
                                    StateManager.GoToNextState();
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

        [State(411)]
        public void OutroState()
        {
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }
            try
            {
                // At interaction 0 the outro reports its flow. At interaction 2 it posts the pass
                // result on the first frame and hands control back through AutomationLetsGo on
                // later frames.
                _currentInteraction = StateManager.Interaction;
                try
                {
                    base.OutroState();
                }
                catch (Exception e)
                {
                    _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 2:
                        if (printDebug)
                        {
                            _logger.Warning($"   %%%%%%%%%%%%%%%%%%%% State ({StateManager.State}.{StateManager.Interaction}) %%%%%%%%%%%%%%%%%%%%");
                        }
                        if (!_posted)
                        {
                            // _passed goes into VerifyFlowAtEnd, and the value that comes back is
                            // what gets logged and posted.
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            if (printDebug)
                            {
                                _logger.Info($"<><><><><><><><><><> Final state, exiting program - State: ({StateManager.State}) Interaction: ({StateManager.Interaction})");
                            }
                            _logger.Info($" [*][*][*][*][*][*]  Final Result = ({_passed}), Dataset = ({DataSet}), Test mode: ({_automation.TestMode.ToString()}), GradeLevel: ({Test_allData.GradeLevel}) [*][*][*][*][*][*]");
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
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
                // At interaction 43 the reward screen hands control back through AutomationLetsGo.
                // Exceptions from the base reward handler go to LogActivityError, unlike the other
                // states, which use LogAutomationError.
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
                    case 43:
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

        #region Custom Funcions

        #region Additional functions

        private void setFlow()
        {
            #region Set the flow to be put in the log file eventually
            // Each entry is the state number followed by ".0", for example "408.0" for the effect
            // question. The order matches the order in which the states are expected to run.
            _logger.Info($">>>>>>>>>>>>>>>>>>>>>>>> Set Flow <<<<<<<<<<<<<<<<<<<<<<<<<<");
            _automation.Flow.Add($"{1}.0");   //Splash
            _automation.Flow.Add($"{2}.0");   //Intro
            _automation.Flow.Add($"{3}.0");   //Review 1
            _automation.Flow.Add($"{4}.0");   //Review 2
            _automation.Flow.Add($"{408}.0"); //Effect Q state
            _automation.Flow.Add($"{409}.0"); //Cause Q state
            _automation.Flow.Add($"{410}.0"); //Signal Q state
            _automation.Flow.Add($"{411}.0"); //OutroState
            #endregion
        }

        /// <summary>
        /// This is to click on a sprite button
        /// </summary>
        /// <param name="btnToClick"> Sprite type </param>
        private void clickOnASprite(ISprite btnToClick)
        {
            // Called every frame, this alternates between pressing and releasing. A held button is
            // released and _startTime restarted; otherwise the sprite is pressed, but only if it
            // reports IsClickable.
            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
            {
                if (printDebug)
                {
                    _logger.Warning($" clickOnASprite #=#=#=#=#=#=#=# Release the click for the Sprite #=#=#=#=#=#=#=#\t");
                }
                _automation.Controller.ReleaseMouseButton(MouseButtons.LEFT_BUTTON, true);
                _startTime = _dateTime.Now;
            }
            else
            {
                if (btnToClick.IsClickable)
                {
                    if (printDebug)
                    {
                        _logger.Warning($" clickOnASprite #=#=#=#=#=#=#=# Click on the Sprite #=#=#=#=#=#=#=#\t");
                    }
                    _automation.Controller.ClickOnSprite(btnToClick, true);
                }
            }
        }
        /// <summary>
        /// this is to click on a point ... use sparingly, clicking on a point is not very effective
        /// </summary>
        /// <param name="clickMe"> Point object </param>
        private void clickOnPoint(Point clickMe)
        {
            {
                if (printDebug)
                {
                    _logger.Warning($"clickOnPoint ============ Click on the point... \t");
                }
                // Passes the point straight to the controller; the state methods release this
                // click in a later step.
                _automation.Controller.ClickOnPoint(clickMe);
            }
        }
        /// <summary>
        /// Releases the left mouse button, must have pressed it first else this
        /// will throw an error.
        /// </summary>
        private void releaseMouse()
        {
            // Releases only when the controller reports a click in progress, so calling it with
            // nothing pressed does nothing.
            if (_automation.Controller.IsProcessingClick)
            {
                if (printDebug)
                {
                    _logger.Warning($"releaseMouse ============ Release mouse click for click on point \t");
                }
                _automation.Controller.ReleaseMouseButton(MouseButtons.LEFT_BUTTON, false);
            }
        }

        private void helpButton()
        {
            // Works like clickOnASprite but on Test_listenButton. The release frame also clears
            // _runOnce, which ends the effect state's Listen branch and restarts the 7000 ms wait.
            // Nothing is pressed when the listen button is null.
            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LEFT_BUTTON))
            {
                _automation.Controller.ReleaseMouseButton(MouseButtons.LEFT_BUTTON, true);
                _startTime = _dateTime.Now;
                _runOnce = false;
            }
            else
            {
                if (Test_listenButton != null)
                {
                    if (printDebug)
                    {
                        _logger.Warning($"   =================================================================================");
                        _logger.Warning($"\t  ############################### click Listen button #############################");
                        _logger.Warning($"   =================================================================================");
                    }
                    _automation.Controller.ClickOnSprite(Test_listenButton, true);
                }
            }
        }
        /// <summary>
        /// Chooses the key word to click on in the signal state, not the Cause state nor the Effect state.
        /// In production mode the first correct signal is used; in test mode a not yet tried wrong signal is used.
        /// </summary>
        private void findKeyWord()
        {
            if (printDebug)
            {
                _logger.Warning($"findKeyWord ============ Number of correct signal words = {Test_questionData.CorrectSignals.Count()} \t");
            }

            // ProductionMode always uses the first correct signal and marks the word as chosen.
            if (_automation.TestMode == TestModes.ProductionMode)
            {
                corrSignal = Test_questionData.CorrectSignals[0];
                _logger.Info($"findKeyWord ============ Use word: {corrSignal} \t");
                _wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText.TextObject, corrSignal, 1) +
                                  Test_passageText.TextObject.ScreenLocation;
                _runOnce = true;
            }

            if (_automation.TestMode == TestModes.TestMode)
            {
                // In TestMode the word treated as correct is the second correct signal when there
                // is more than one, the same rule QuestionSignalState uses on its third attempt.
                if (Test_questionData.CorrectSignals.Count() > 1)
                {
                    corrSignal = Test_questionData.CorrectSignals[1];
                }
                else
                {
                    corrSignal = Test_questionData.CorrectSignals[0];
                }
                // Picks the first selectable signal that is neither the correct word nor already
                // tried. For example, with signals {because, so, since}, correct word "so" and
                // nothing tried, it picks "because" and then "since" on the next call. If none is
                // left, _runOnce stays false and _wordInSentence keeps its previous point.
                for (int i = 0; i < Test_questionData.SelectableSignals.Count(); i++)
                {

                    if ((corrSignal != Test_questionData.SelectableSignals.ElementAt(i).ToString()) && _wrongSelectableWords.Contains(Test_questionData.SelectableSignals.ElementAt(i).ToString()) == false)
                    {
                        _testVar = Test_questionData.SelectableSignals.ElementAt(i).ToString();
                        _logger.Info($"findKeyWord ============ Use word: {_testVar} \t");
                        _wordInSentence = _automation.GetCenterOfFirstWordWithin(Test_passageText.TextObject, _testVar, 1) + Test_passageText.TextObject.ScreenLocation;
                        if (printDebug)
                        {
                            _automation.Controller.WhatsUnderPoint(_wordInSentence, null);
                        }
                        // Recording the word and setting _runOnce ensure each wrong word is
                        // clicked at most once per question, and the timer restart delays its
                        // click by 2000 ms.
                        _wrongSelectableWords.Add(_testVar);
                        _startTime = _dateTime.Now;
                        _runOnce = true;
                        break;
                    }//end if corrsignal = *
                }//end for loop
            }//end if test mode
        }
        #endregion

        /// <summary>
        /// Checks for a pending end, then for a timeout. A timeout only sets _letsGo, so LetsGo
        /// runs on the next call. Because _startTime is reset often, the timeout counts from the
        /// last reset, not from construction.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_letsGo)
            {
                LetsGo();
            }
            // For example, with ActivityTimeout at 10 the activity times out once 10 minutes have
            // passed since _startTime on the system clock, and the logged minutes are truncated to
            // a whole number.
            if (_startTime.AddMinutes(_automation.ActivityTimeout) <= DateTime.Now)
            {
                var mins = (int)((DateTime.Now - _startTime).TotalMinutes);
                _logger.Error("Activity has been running for " + mins + " minutes.  Timed Out.");
                _letsGo = true;
            }
        }
        #endregion
    }
}
