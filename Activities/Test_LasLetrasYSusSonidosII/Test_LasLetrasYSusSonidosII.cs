/*
 * Drives the Spanish letters-and-sounds activity automatically by subclassing it and overriding
 * its numbered states. The framework calls each [State(n)] method with the current
 * StateManager.Interaction. Each method first runs the product's own step for that state, then
 * reacts to the interaction: it verifies flow checkpoints, clicks sprites, walks the
 * letter-tracing paths, or queues and clicks answer buttons. The methods share mutable fields: the
 * failure flag _letsGo, the pass flag _passed, the tracing cursor, the queue of letters to click
 * and the click counters. Any exception, from the product or from the script, posts a failed final
 * result. State31 posts the overall result once the second correct click is counted.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

#endregion

namespace Imagine.Activities.Test_LasLetrasYSusSonidosII
{
    /// <summary>
    /// Registers the class as an automation test and lists the five test modes it supports; the
    /// TestMode checks in State5 and State31 branch on these same modes.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(
        TestModes.AutomationTest,
        QuaviTix.Language.SpanishSpain
        )]
    [AutomationMode(
        TestModes.AutomationCorrection,
        QuaviTix.Language.SpanishSpain
        )]
    [AutomationMode(
        TestModes.ManualCorrection,
        1
        )]
    [AutomationMode(
        TestModes.TestAll,
        false
        )]
    [AutomationMode(
        TestModes.ManualTest,
        1
        )]
    public class Test_LasLetrasYSusSonidosII : LasLetrasYSusSonidosII.LasLetrasYSusSonidosII
    {
        private const float SPEED = 10f;
        /// <summary>
        /// Set after any failure or once a final result is posted. While it is set, every state
        /// method calls LetsGo through CheckLetsGo at its start.
        /// </summary>
        private bool _letsGo;
        private readonly IAutomation _automation;
        private readonly Imagine.Interface.Framework.ILogger _logger;

        /// <summary>
        /// Holds the interaction read at the start of the current state method; the switch
        /// statements branch on this copy, not on a fresh read.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only ever cleared, by a failed trace or a failed click check. State31
        /// passes it to VerifyFlowAtEnd before posting it.
        /// </summary>
        private bool _passed = true;

        /// <summary>
        /// Counts how many times State3 chose Play Again for a dataset divisible by 3. It is never
        /// reset, so only the first such visit replays.
        /// </summary>
        private int draws;
        /// <summary>
        /// Index into Arrow.LastPathRan for the stroke currently being traced. Case 8 of State3
        /// sets it to 0, and case -1 advances it.
        /// </summary>
        private int currentPath;
        /// <summary>
        /// Screen position of the simulated pointer while tracing. WalkPath updates it by
        /// reference, and it is reset to the letter's location plus each new stroke's start point.
        /// </summary>
        private Point startingPoint;

        /// <summary>
        /// Hands this activity to the automation service, then registers the flow checkpoints the
        /// run is expected to reach before it logs the language and test mode.
        /// </summary>
        public Test_LasLetrasYSusSonidosII(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            // ReSharper disable DelegateSubtraction
            // ReSharper disable CSharpWarnings::CS0168
            // ReSharper disable CSharpWarnings::CS0618
            _automation = auto;

            _logger = dependencies.Logger;

            _automation.SetupAutomation(this);

            // Each key names a checkpoint, added as false. VerifyFlow is called at interaction 0
            // of each state, and VerifyFlowAtEnd in State31 judges the whole list. State5 adds
            // "32.0" only in the test modes that click wrong letters.
            _automation.Flow.Add("1.0", false);
            _automation.Flow.Add("2.0", false);
            _automation.Flow.Add("3.0", false);
            _automation.Flow.Add("4.0", false);
            _automation.Flow.Add("5.0", false);
            _automation.Flow.Add("31.0", false);

            _logger.Info(
                string.Format(
                    "             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@",
                    Student.L1,
                    _automation.TestMode)
                );
            // ReSharper restore DelegateSubtraction
            // ReSharper restore CSharpWarnings::CS0168
            // ReSharper restore CSharpWarnings::CS0618
        }

        /// <summary>
        /// Runs the product's initialization, then at interaction 0 verifies the checkpoint and
        /// hides the utility bar. At interaction 21 it clicks the letter sprite.
        /// </summary>
        [State(1)]
        public void Initialize()
        {
            // When an earlier failure set _letsGo, LetsGo is called and the method returns without
            // driving the activity.
            CheckLetsGo();
            if (_letsGo)
                return;

            try
            {
                _currentInteraction = StateManager.Interaction;
                // The inner try separates faults raised by the product step from faults in the
                // script's own logic, which the outer catch reports. After a product fault the
                // switch below still runs in this call.
                try
                {
                    EspanolInitialize();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);


                    // A product exception fails the whole run immediately. Setting _letsGo sends
                    // every later state call through LetsGo.
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Compared with true so that a null value, if IsShowing is a nullable
                        // flag, counts as not showing.
                        if (UtilBar.IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    // Clicks only while the controller has no click in progress. This method runs
                    // again for later calls at the same interaction, so the guard keeps it from
                    // starting a second press over the first.
                    case 21:
                        if (!_automation.Controller.IsProcessingClick)
                        {
                            ClickSprite(GLetter, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message,
                        _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        /// <summary>
        /// Runs the product's letter-introduction step and only verifies the checkpoint at
        /// interaction 0. Unlike Initialize, it does not return early after CheckLetsGo.
        /// </summary>
        [State(2)]
        public void State2()
        {
            CheckLetsGo();
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    EspanolIntroduceLetter();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                if (_currentInteraction == 0)
                {
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message,
                        _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        /// <summary>
        /// True from the press at interaction 9 until the release at interaction 10. Case -1 walks
        /// paths only while it is set.
        /// </summary>
        private bool startDraw;
        /// <summary>
        /// Incremented by each SelectLetter call across States 5, 31 and 32. State31 compares it
        /// with the number of clicks the test mode should have made.
        /// </summary>
        private int TotalClickCount = 0;
        /// <summary>
        /// Simulates tracing the letter. Interaction 8 picks the first stroke, 9 presses at its
        /// start, -1 moves the pointer along the strokes, 10 releases, and 14 chooses between
        /// replaying and moving on.
        /// </summary>
        [State(3)]
        public void State3()
        {
            CheckLetsGo();
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    EspanolTraceLetter();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    // Runs while the pointer is down and strokes remain. WalkPath returns true
                    // once the current stroke is finished, for example when stroke 0 of 2 is done.
                    // The index then becomes 1, that stroke is prepared and the pointer jumps to
                    // its start. After the last stroke the index equals the length, and the length
                    // check stops further walking.
                    case -1:
                        if (startDraw
                            && Arrow.LastPathRan.Length > currentPath
                            && _automation.Controller.WalkPath(ref startingPoint, GLetter,
                                Arrow.LastPathRan[currentPath]))
                        {
                            currentPath++;
                            if (currentPath < Arrow.LastPathRan.Length)
                            {
                                // The next stroke has to be prepared before WalkPath is called on
                                // it, just as case 8 does for the first stroke.
                                _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]);
                                startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint;
                            }
                        }

                        break;
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // A trace error from the drawing area fails the run at once and sets
                        // _letsGo, so the next state call goes through LetsGo.
                        DrawingArea.DrawingError += (sender, args) =>
                        {
                            _logger.Error("Letter Trace Failed");
                            _passed = false;
                            _automation.PostFinalResult(false);
                            _letsGo = true;
                        };

                        // For a letter 25 units wide or less, the drawing area is prepared at 2048
                        // by 2048.
                        if (GLetter.Width <= (double) 25)
                            DrawingArea.PrepareForDrawing(width: 2048
                                , height: 2048);
                        break;
                    // Resets the tracing cursor to the first stroke. Its start point is the
                    // letter's location plus the stroke's own StartPoint offset.
                    case 8:
                        currentPath = 0;
                        startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint;
                        _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]);
                        break;
                    // Presses once at the first stroke's start. The startDraw guard keeps repeated
                    // calls at this interaction from pressing again.
                    case 9:

                        if (!startDraw)
                        {
                            startDraw = true;
                            _automation.Controller.ClickOnPoint(GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint, null);
                        }
                        break;
                    // Lifts the pointer and clears startDraw so case -1 stops walking.
                    case 10:
                        _automation.Controller.ReleaseMouseButton();
                        startDraw = false;
                        break;
                    // For a DataSet divisible by 3, such as 3, the first visit replays and counts
                    // the replay, and any later one moves on. Any other DataSet, such as 4, always
                    // replays.
                    case 14:
                        if (DataSet%3 == 0)
                        {
                            if (draws == 0)
                            {
                                draws++;
                                OnPlayAgainButton();
                            }
                            else
                                OnMoveOnButton();
                        }
                        else
                            OnPlayAgainButton();
                        break;
                    case 11:
                        break;
                    case 12:
                        break;
                    case 13:
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message,
                        _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        /// <summary>
        /// Runs the product's first-letter-of-word step, verifies the checkpoint at interaction 0
        /// and clicks the first-letter sprite at interaction 8 once no click is in progress.
        /// </summary>
        [State(4)]
        public void State4()
        {
            CheckLetsGo();
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    EspanolSelectFirstLetterOfWord();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 8:
                        if (!_automation.Controller.IsProcessingClick)
                        {
                            ClickSprite(GFirstLetter4, true);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}",
                        StateManager.State,
                        StateManager.Interaction,
                        e.Message,
                        _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        /// <summary>
        /// Answer buttons waiting to be clicked, in order. State5 fills it at interaction 4, and
        /// SelectLetter takes one per click in States 5, 31 and 32.
        /// </summary>
        private readonly Queue<IGraphic> _lettersToClick = new Queue<IGraphic>();

        /// <summary>
        /// Runs the product's practice step. At interaction 4 it queues the buttons to click, and
        /// at interaction 5 it either releases a held press or clicks the next queued button.
        /// </summary>
        [State(5)]
        public void State5()
        {
            CheckLetsGo();
            if (_letsGo) return;
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Practice();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Each button's Vars["correct"] must hold a bool, or the cast throws and the
                    // outer catch fails the run. Correction modes queue only correct buttons. Test
                    // modes queue every incorrect button first, then the correct ones, so the
                    // activity should pass through the Incorrect state 32 before Correct.
                    case 4:
                        if (_automation.TestMode == TestModes.ManualCorrection || _automation.TestMode == TestModes.AutomationCorrection || _automation.TestMode == TestModes.TestAll)
                        {
                            GButtons.Where(x => (bool) x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue);
                        }
                        else if (_automation.TestMode == TestModes.ManualTest || _automation.TestMode == TestModes.AutomationTest)
                        {
                            // Checked first so that reaching this interaction again cannot add the
                            // same key twice.
                            if (!_automation.Flow.ContainsKey("32.0"))
                                _automation.Flow.Add("32.0", false);
                            GButtons.Where(x => !(bool) x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue);
                            GButtons.Where(x => (bool) x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue);
                        }
                        break;
                    // While a click is in progress and the button is still down, it only releases
                    // and waits. A new letter is dequeued only after the controller reports the
                    // click as finished.
                    case 5:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_automation.Controller.IsMouseButtonPressed())
                            {
                                _automation.Controller.ReleaseMouseButton(overrideProcessingFlag: false);
                            }
                        }
                        else
                        {
                            SelectLetter();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}"
                        , StateManager.State
                        , StateManager.Interaction
                        , e.Message
                        , _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }


        /// <summary>
        /// posted starts false and becomes true once State31 has posted the final result.
        /// PressedCorrectLetter starts true and records whether the last clicked button was marked
        /// correct.
        /// </summary>
        private bool posted, PressedCorrectLetter = true;

        /// <summary>
        /// Runs the product's Correct step. At interaction 0 it checks that a correct letter was
        /// clicked. At interaction 5 it keeps clicking until CorrectClicks reaches 2, checks the
        /// click total, and posts the final result once.
        /// </summary>
        [State(31)]
        public void State31()
        {
            CheckLetsGo();
            if (_letsGo) return;
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Correct();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // Reaching Correct right after clicking a button not marked correct means
                        // the activity judged the answer wrongly, so the run is marked failed.
                        if (!PressedCorrectLetter)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Correct Letter was expected to be pressed and wasn't.");
                            _passed = false;
                        }
                        break;
                    case 5:
                        // Until the result is posted, a held press is released first, then letters
                        // are clicked while CorrectClicks is not 2. Once it equals 2, the total
                        // click count for the mode is checked.
                        if (!posted)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                if (_automation.Controller.IsMouseButtonPressed())
                                {
                                    _automation.Controller.ReleaseMouseButton(overrideProcessingFlag: false);
                                }
                            }
                            else if (CorrectClicks != 2)
                            {
                                // Throws if the queue is already empty. The outer catch then logs
                                // a script error and fails the run.
                                SelectLetter();
                            }
                            else if (!posted)
                            {
                                // Correction modes queued only correct buttons, so exactly 2
                                // clicks are expected. Test modes queued incorrect buttons as
                                // well; 6 expects, for example, 4 incorrect plus 2 correct.
                                if (_automation.TestMode == TestModes.ManualCorrection || _automation.TestMode == TestModes.AutomationCorrection || _automation.TestMode == TestModes.TestAll)
                                {

                                    if (TotalClickCount != 2)
                                    {
                                        _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 2, but was (" + TotalClickCount + ")");
                                        _passed = false;
                                    }
                                }
                                else if (_automation.TestMode == TestModes.ManualTest || _automation.TestMode == TestModes.AutomationTest)
                                {
                                    if (TotalClickCount != 6)
                                    {
                                        _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 6, but was (" + TotalClickCount + ")");
                                        _passed = false;
                                    }
                                }
                            }
                            // Runs in the same call as the count check, so the result includes a
                            // count failure found just above.
                            if (CorrectClicks == 2 && !posted)
                            {
                                // The flow check at the end can turn a passing run into a failing
                                // one before it is posted. Setting posted makes later calls take
                                // the else branch.
                                _passed = _automation.VerifyFlowAtEnd(_passed);
                                _automation.PostFinalResult(_passed);
                                posted = true;
                            }

                        }
                        else
                        {
                            // After the result has been posted, later calls at this interaction go
                            // straight to AutomationLetsGo.
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State
                        , StateManager.Interaction
                        , e.Message
                        , _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

      

        /// <summary>
        /// Runs the product's Incorrect step. At interaction 0 it fails the run if the last clicked
        /// button was marked correct. At interactions 5 and 6 it releases a held press or clicks
        /// the next queued letter.
        /// </summary>
        [State(32)]
        public void State32()
        {
            CheckLetsGo();
            if (_letsGo) return;
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Incorrect();
                }
                catch (Exception e)
                {
                    _logger.Error(
                        string.Format(
                            "Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}"
                            , StateManager.State
                            , StateManager.Interaction
                            , e.Message
                            )
                        );

                    _logger.Error(e.StackTrace);

                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // This state should follow a click on a button whose correct flag is
                        // false, so a true flag here marks a failure.
                        if (PressedCorrectLetter)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - InCorrect Letter was expected to be pressed and wasn't.");
                            _passed = false;
                        }
                        break;
                    // Both interactions share the release-then-click handling used in State5.
                    case 5:
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_automation.Controller.IsMouseButtonPressed())
                            {
                                _automation.Controller.ReleaseMouseButton(overrideProcessingFlag: false);
                            }
                        }
                        else
                        {
                            SelectLetter();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(
                    string.Format(
                        "Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State
                        , StateManager.Interaction
                        , e.Message
                        , _automation.State
                        )
                    );

                _logger.Error(e.StackTrace);

                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        }

        /// <summary>
        /// Attaches the three press handlers so the simulated press is released and the handlers
        /// detach themselves, then starts the click. It returns the point the controller clicked.
        /// </summary>
        private Point ClickSprite(ISprite sprite, bool center = true)
        {
            sprite.PressBegan += Test_LetterShapesAndSounds_PressBegan;
            sprite.Pressed += sprite_Pressed;
            sprite.PressEnded += Test_LetterShapesAndSounds_PressEnded;
            // The center argument is passed through unchanged. All callers in this class pass
            // true.
            return _automation.Controller.ClickOnSprite(
                sprite
                , center
                );
        }

        /// <summary>
        /// Like ClickSprite, but it presses at an explicit point. Handlers are attached only when a
        /// sprite is given.
        /// </summary>
        private void ClickToDraw(Point p, ISprite sprite = null)
        {
            if (sprite != null)
            {
                sprite.PressBegan += Test_LetterShapesAndSounds_PressBegan;
                sprite.Pressed += sprite_Pressed;
                sprite.PressEnded += Test_LetterShapesAndSounds_PressEnded;
            }
            _automation.Controller.ClickOnPoint(p, sprite);
        }

        /// <summary>
        /// Detaches itself after the first Pressed event so it fires only once per ClickSprite
        /// call.
        /// </summary>
        private void sprite_Pressed(object sender, PressEventArgs e)
        {
            var s = sender as ISprite;
            s.Pressed -= sprite_Pressed;

        }

        /// <summary>
        /// Releasing on PressBegan turns the controller's press into a short click. The handler
        /// detaches itself first so it cannot release again.
        /// </summary>
        private void Test_LetterShapesAndSounds_PressBegan(object sender, PressEventArgs e)
        {
            var s = sender as ISprite;
            s.PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            // overrideProcessingFlag is false here, as in the state methods' own releases, so the
            // controller's processing flag is left alone.
            _automation.Controller.ReleaseMouseButton(overrideProcessingFlag: false);
        }

        /// <summary>
        /// Detaches all three handlers when the press ends. This includes any handler that has not
        /// fired, so no handler carries over to the sprite's next click.
        /// </summary>
        private void Test_LetterShapesAndSounds_PressEnded(object sender, PressEventArgs e)
        {
            var s = (ISprite)sender;
            s.PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            s.Pressed -= sprite_Pressed;
            s.PressEnded -= Test_LetterShapesAndSounds_PressEnded;
        }

        /// <summary>
        /// Called first by every state method. Once _letsGo is set, each later state call runs
        /// LetsGo.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_letsGo)
                this.LetsGo();
        }

        /// <summary>
        /// Clicks the next queued answer button and records it for the checks in States 31 and 32.
        /// </summary>
        public void SelectLetter()
        {
            // The queue must not be empty; Dequeue throws InvalidOperationException when it is.
            var letterButton = _lettersToClick.Dequeue();
            // Read before the click, so the Correct or Incorrect state that follows can compare
            // its outcome with the button that was clicked.
            PressedCorrectLetter = (bool)letterButton.Vars["correct"];
            // Counted per attempt, both correct and incorrect. State31 compares the total with 2
            // or 6 depending on the mode.
            TotalClickCount++;
            ClickSprite(letterButton, true);
        }

    }

}
