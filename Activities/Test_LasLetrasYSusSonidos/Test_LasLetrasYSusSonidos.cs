/*
 * Runs the letters-and-sounds activity under automation by subclassing it and adding scripted
 * input to each of its states. Each state method first calls the inherited handler for that state
 * (EspanolInitialize, Practice, Correct and so on). It then acts on the interaction number it read
 * before that call: it verifies flow at interaction 0, clicks sprites, traces the letter's strokes
 * or picks letters. State 5 fills _lettersToClick, and SelectLetter drains it in states 5, 31 and
 * 32. Any exception or drawing error clears _passed or posts failure and sets _letsGo, so every
 * later state call hands over to LetsGo. State 31 posts the final result over three successive
 * calls, stepping _automation.State from 0 to 2.
 */
using QuaviTix;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Activities;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_LasLetrasYSusSonidos
{
    /// <summary>
    /// Each AutomationMode attribute names a test mode this script runs in. The code below splits
    /// them two ways: Standard, StandardGeneral and Reward click only correct letters, while Failed
    /// and RewardLoop click the wrong letters first.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Standard, Language.Span, true)]
    [AutomationMode(TestModes.Reward, false)]
    [AutomationMode(TestModes.Failed, 1, true)]
    [AutomationMode(TestModes.RewardLoop, Language.Span, true)]
    [AutomationMode(TestModes.StandardGeneral, 1, true)]
    public class Test_LasLetrasYSusSonidos : Imagine.Activities.LasLetrasYSusSonidos.LasLetrasYSusSonidos
    {
        // Constants
        // The trace point speed in tick
        private const float SPEED = 10;

        /// <summary>
        /// Copied from StateManager.Interaction before the inherited handler runs, so each switch
        /// acts on the interaction as it was on entry, even if the handler moves it on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Once true, CheckLetsGo calls LetsGo at the top of every state method. States 1, 5, 31
        /// and 32 then return at once, while states 2, 3 and 4 still run their switch.
        /// </summary>
        private bool _letsGo;
        /// <summary>
        /// Starts true and is only ever set to false. State 31 passes it through VerifyFlowAtEnd
        /// and then to PostFinalResult.
        /// </summary>
        private bool _passed = true;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Set when the press is made at interaction 9 of state 3 and cleared at the release at
        /// interaction 10. While it is set, interaction -1 walks the strokes, and it stops
        /// interaction 9 from pressing a second time.
        /// </summary>
        private bool startDraw;

        /// <summary>
        /// Counts every letter SelectLetter has clicked, right or wrong. State 31 requires 2 in the
        /// correct-only modes and 6 in Failed and RewardLoop.
        /// </summary>
        private int TotalClickCount;

        /// <summary>
        /// Holds the "correct" var of the most recently selected letter. At interaction 0, state 31
        /// requires it to be true and state 32 requires it to be false.
        /// </summary>
        private bool PressedCorrectLetter = true;
        /// <summary>
        /// Set only after the final result has gone out and _automation.State has reached 2. After
        /// that, interaction 5 of state 31 calls AutomationLetsGo instead of clicking.
        /// </summary>
        private bool posted;

        /// <summary>
        /// Filled once at state 5, interaction 4, and consumed one letter per SelectLetter call.
        /// Queue.Dequeue throws InvalidOperationException when the queue is empty, and the state
        /// method's outer catch turns that into a failed test.
        /// </summary>
        private Queue<IGraphic> _lettersToClick = new Queue<IGraphic>();
        /// <summary>
        /// Counts replays of the trace in state 3 for even data sets. At 0 the script chooses play
        /// again; after that it chooses move on.
        /// </summary>
        private int draws;
        /// <summary>
        /// Index into Arrow.LastPathRan of the stroke currently being walked. It is reset to 0 at
        /// interaction 8 and advanced each time WalkPath reports a stroke done.
        /// </summary>
        private int currentPath;
        /// <summary>
        /// Passed by ref so WalkPath can update the pointer position between calls. It is reset to
        /// the letter's location plus the stroke's StartPoint whenever a new stroke begins.
        /// </summary>
        private Point startingPoint;

        /// <summary>
        /// Prepares the automation controller for this activity and registers the flow checkpoints
        /// the run is expected to hit.
        /// </summary>
        public Test_LasLetrasYSusSonidos(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation (this, true);


            // string.Format("{0}.{1}", 1, 0) yields the key "1.0". A key is registered here for
            // interaction 0 of states 1, 2, 3, 4, 5 and 31, each of which calls VerifyFlow at that
            // interaction. "32.0" is added later, and only in the modes that queue wrong letters.
            _automation.Flow.Add(string.Format("{0}.{1}", (1), (0)), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (2), (0)), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (3), (0)), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (4), (0)), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (5), (0)), false);
            _automation.Flow.Add(string.Format("{0}.{1}", (31), (0)), false);
            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));
        } // Constructor.

        /// <summary>
        /// State 1 runs the inherited setup. At interaction 0 it checks flow and hides the UtilBar;
        /// at interaction 21 it clicks GLetter.
        /// </summary>
        [State(1)]
        public void Initialize()
        {
            CheckLetsGo();
            if (_letsGo)
            {
                return;
            }

            // The inner try catches exceptions from the activity's own handler and reports them as
            // a product failure. The outer try catches failures in the script below. Either way
            // the test is failed and _letsGo is set, but after an inner catch this call still goes
            // on to the switch.
            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    EspanolInitialize();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        var dbutilbar = UtilBar.IsShowing;
                        // IsShowing is a nullable bool. GetValueOrDefault() gives false for null,
                        // so the branch runs only when the value is actually true.
                        if (dbutilbar.GetValueOrDefault() && dbutilbar.HasValue)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;
                    case 21:
                        // Clicking only when no click is being processed keeps repeated calls at
                        // this interaction from stacking clicks. ClickSprite's handlers release
                        // the button once the press begins.
                        if (!_automation.Controller.IsProcessingClick)
                        {
                            ClickSprite(GLetter);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        } // End State1.

        /// <summary>
        /// State 2 only runs the inherited introduction and checks flow at interaction 0. Without
        /// an early return, it still reaches the switch after _letsGo is set.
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
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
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
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        } // End State2.

        /// <summary>
        /// State 3 traces the letter. Interaction 0 hooks drawing errors, 8 selects the first
        /// stroke, and 9 presses at its start. Interaction -1 walks strokes while the button is
        /// held, 10 releases it, and 14 chooses to replay or move on.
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
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case -1:

                        if (startDraw)
                        {
                            // The Count() test keeps the index in range, and a true result from
                            // WalkPath is taken as the end of the stroke. With three strokes,
                            // finishing the third makes currentPath 3, nothing new is prepared,
                            // and the Count() test stops any further walking.
                            if (Arrow.LastPathRan.Count() > currentPath && _automation.Controller.WalkPath(ref startingPoint, GLetter, Arrow.LastPathRan[currentPath], 20f, true))
                            {
                                currentPath++;
                                if(currentPath < Arrow.LastPathRan.Length)
                                {
                                    _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]); 

                                    // Stroke points are relative to the letter, so each start
                                    // point is offset by GLetter.Location.
                                    startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint; 
                                }
                            }
                        }
                        break;
                    case 0:
                        {
                            _automation.VerifyFlow(StateManager.State, _currentInteraction);

                            // A drawing error reported at any later time fails the whole test,
                            // posts the failure and sets _letsGo, so the following state calls
                            // hand control to LetsGo.
                            DrawingArea.DrawingError += (sender, args) =>
                                                    {
                                                        _logger.Error("Letter Trace Failed");

                                                        _passed = false;
                                                        _automation.PostFinalResult(false);
                                                        _letsGo = true;
                                                    };

                            if (GLetter.Width <= 25) // The letter is too small to get a good shot at.
                            {
                                DrawingArea.PrepareForDrawing(2048, 2048);
                            }
                        }
                        break;
                    case 8:

                        currentPath = 0;
                        // Starts tracing from the first stroke, turning its relative StartPoint
                        // into a screen point.
                        startingPoint = GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint;
                        _automation.Controller.PreparePath(Arrow.LastPathRan[currentPath]);
                        
                        break;
                    case 9:
                        // The startDraw guard makes the press happen once, even if this
                        // interaction is seen on several calls. The button stays logically held
                        // until interaction 10.
                        if (!startDraw)
                        {
                            startDraw = true;
                            _automation.Controller.ClickOnPoint(GLetter.Location + Arrow.LastPathRan[currentPath].StartPoint);
                        }
                        break;
                    case 10:

                        _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: true);
                        // Clearing startDraw stops the stroke walking in case -1 and lets a replay
                        // press again at interaction 9.
                        startDraw = false; 
                        
                        break;
                    case 14:

                        // For example, with DataSet 2 the first visit sets draws to 1 and plays
                        // again, and the next visit moves on. With DataSet 3 every visit plays
                        // again.
                        if (DataSet % 2 == 0) // Even.
                        {
                            if (draws == 0)
                            {
                                ++draws;

                                OnPlayAgainButton();
                            }
                            else
                            {
                                OnMoveOnButton();
                            }
                        }
                        else // Odd.
                        {
                            OnPlayAgainButton();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        } // End State3.

        /// <summary>
        /// State 4 runs the inherited first-letter step and clicks GFirstLetter4 at interaction 8.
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
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        break;
                    case 8:
                        // ClickSprite2 alternates across calls. If the left button is down it
                        // releases it, otherwise it clicks, so two visits to interaction 8 make
                        // one press and one release.
                        ClickSprite2(GFirstLetter4);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }
        } // End State4.

        /// <summary>
        /// State 5 runs the practice step. Interaction 4 builds the click queue for the mode, and
        /// interaction 5 clicks one queued letter per call once the controller is idle.
        /// </summary>
        [State(5)]
        public void State5()
        {
            CheckLetsGo();
            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Practice();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    case 4:
                        if (_automation.TestMode == TestModes.Standard || _automation.TestMode == TestModes.StandardGeneral || _automation.TestMode == TestModes.Reward)
                        {
                            // The cast requires every button's "correct" var to be a boxed bool.
                            // In these modes only correct letters are queued, so state 31 expects
                            // exactly 2 total clicks.
                            GButtons.Where(x => (bool)x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue);
                        }
                        else if (_automation.TestMode == TestModes.Failed || _automation.TestMode == TestModes.RewardLoop)
                        {
                            // The check stops a repeat visit to interaction 4 from adding the
                            // "32.0" flow key a second time.
                            if (!_automation.Flow.ContainsKey(string.Format("{0}.{1}", (32), (0))))
                            {
                                _automation.Flow.Add(string.Format("{0}.{1}", (32), (0)), false);       
                            }

                            // Wrong letters are queued ahead of right ones so the incorrect state
                            // is reached first. For buttons A(right), B(wrong), C(right),
                            // D(wrong), the queue is B, D, A, C.
                            GButtons.Where(x => !(bool)x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue); // First all the bad letters.
                            GButtons.Where(x => (bool)x.Vars["correct"]).ToList().ForEach(_lettersToClick.Enqueue); // Then all the good letters.
                        }
                        break;
                    case 5:

                        // While a click is in progress, only a held left button is released.
                        // Otherwise the next queued letter is clicked, so each call starts at most
                        // one new click.
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LeftButton))
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: false);
                            }
                        }
                        else
                        {
                            SelectLetter();
                            break;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }

        } // End State5.

        /// <summary>
        /// State 31 handles a correct answer. Interaction 0 checks that the last letter was marked
        /// correct. Interaction 5 keeps clicking until CorrectClicks reaches 2, then checks the
        /// click total and posts the result.
        /// </summary>
        [State(31)]
        public void State31()
        {
            CheckLetsGo();
            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Correct();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching the correct state after clicking a letter whose "correct" var
                        // was false counts as a failure.
                        if (!PressedCorrectLetter)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Correct Letter was expected to be pressed and wasn't.");
                            _passed = false;
                        }
                        break;
                    case 5:
                        if (!posted)
                        {
                            if (_automation.Controller.IsProcessingClick)
                            {
                                if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LeftButton))
                                {
                                    _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: false);
                                }
                            }
                            else
                            {
                                if (CorrectClicks != 2)  // If less than two good ones, get those
                                {
                                    SelectLetter();
                                }
                                else if (!posted)
                                {
                                    // Expected totals follow from the queue built in state 5: 2 in
                                    // the correct-only modes and 6 in Failed and RewardLoop. Any
                                    // other count clears _passed.
                                    if (_automation.TestMode == TestModes.Standard || _automation.TestMode == TestModes.StandardGeneral || _automation.TestMode == TestModes.Reward)
                                    {
                                        if (TotalClickCount != 2)
                                        {
                                            _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 2, but was (" + TotalClickCount + ")");
                                            _passed = false;
                                        }
                                    }
                                    else if (_automation.TestMode == TestModes.Failed || _automation.TestMode == TestModes.RewardLoop)
                                    {
                                        if (TotalClickCount != 6)
                                        {
                                            _logger.Error("**AUTOMATION TEST FAILED** - TotalClickCount for Even dataset, should have been 6, but was (" + TotalClickCount + ")");
                                            _passed = false;
                                        }
                                    }
                                }
                            }

                            if (CorrectClicks == 2 && !posted)
                            {
                                // _automation.State is the automation's own step counter, not
                                // StateManager.State. Each call does one step: 0 verifies the
                                // whole flow and folds that into _passed, 1 posts the result, and
                                // 2 sets posted.
                                switch (_automation.State)
                                {
                                    case 0:
                                        _passed = _automation.VerifyFlowAtEnd(_passed);
                                        ++_automation.State;
                                        break;
                                    case 1:
                                        _automation.PostFinalResult(_passed);
                                        ++_automation.State;
                                        break;
                                    case 2:
                                        posted = true;
                                        break;
                                }
                            }

                            // Returning here keeps AutomationLetsGo from running until posted has
                            // been set on an earlier call.
                            return;
                        }

                        _automation.AutomationLetsGo(this);

                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }

        } // End State31.

        /// <summary>
        /// State 32 handles a wrong answer. Interaction 0 checks that the last letter was marked
        /// wrong, and interactions 5 and 6 click the next queued letter the same way state 5 does.
        /// </summary>
        [State(32)]
        public void State32()
        {
            CheckLetsGo();
            if (_letsGo)
            {
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;
                try
                {
                    Incorrect();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State,
                                                StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.PostFinalResult(false);
                    _letsGo = true;
                }

                switch (_currentInteraction)
                {
                    case 0:

                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // Reaching the incorrect state when the last clicked letter was marked
                        // correct counts as a failure.
                        if (PressedCorrectLetter)
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - InCorrect Letter was expected to be pressed and wasn't.");
                            _passed = false;
                        }
                        break;
                    case 5:
                    case 6:
                        if (_automation.Controller.IsProcessingClick)
                        {
                            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LeftButton))
                            {
                                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: false);
                            }
                        }
                        else
                        {
                            SelectLetter();
                        }
                        break;
                } // switch CurrentInteraction
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State,
                                            StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.PostFinalResult(false);
                _letsGo = true;
            }

        } // End State32.

        /// <summary>
        /// Hooks the three press events before clicking and returns the point given by
        /// ClickOnSprite. The PressBegan handler releases the button as soon as the press starts,
        /// and all the handlers unhook themselves afterwards.
        /// </summary>
        private Point ClickSprite(ISprite sprite, bool center = true)
        {
            sprite.PressBegan += Test_LetterShapesAndSounds_PressBegan;
            sprite.Pressed += sprite_Pressed;
            sprite.PressEnded += Test_LetterShapesAndSounds_PressEnded;

            return _automation.Controller.ClickOnSprite(sprite, center);
        }

        private bool ClickSprite2(ISprite sprite, bool center = true)
        {
            if (_automation.Controller.IsMouseButtonPressed(MouseButtons.LeftButton))
            {
                _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: true);
                return true;
            }
            _automation.Controller.ClickOnSprite(sprite, center);
            
            return false;
        }

        /// <summary>
        /// Does the same handler wiring as ClickSprite but clicks at a given point. The handlers
        /// are hooked only when a sprite is passed.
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
        /// Unhooks itself after the first Pressed event, so each click is handled once.
        /// </summary>
        private void sprite_Pressed(object sender, PressEventArgs e)
        {
            var s = sender as ISprite;
            s.Pressed -= sprite_Pressed;
        }

        /// <summary>
        /// Releasing the button on press start turns the click into a brief press, and unhooking
        /// first stops this firing again on a later press.
        /// </summary>
        private void Test_LetterShapesAndSounds_PressBegan(object sender, PressEventArgs e)
        {
            var s = sender as ISprite;
            s.PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            _automation.Controller.ReleaseMouseButton(MouseButtons.LeftButton, overrideProcessingFlag: false);

        }

        /// <summary>
        /// Removes all three handlers once the press ends, which also covers any handler that has
        /// not yet removed itself.
        /// </summary>
        private void Test_LetterShapesAndSounds_PressEnded(object sender, PressEventArgs e)
        {
            var s = (ISprite) sender;
            s.PressBegan -= Test_LetterShapesAndSounds_PressBegan;
            s.Pressed -= sprite_Pressed;
            s.PressEnded -= Test_LetterShapesAndSounds_PressEnded;
        }

        /// <summary>
        /// Called at the top of every state method. Once _letsGo is set, each call goes to the
        /// inherited LetsGo.
        /// </summary>
        public void CheckLetsGo()
        {
            if (_letsGo)
            {
                LetsGo();
            }
        }

        /// <summary>
        /// Takes the next queued letter, records whether it is marked correct for the state 31 and
        /// 32 checks, counts it toward TotalClickCount and clicks it.
        /// </summary>
        public void SelectLetter()
        {
            IGraphic letter = _lettersToClick.Dequeue();

            PressedCorrectLetter = (bool) letter.Vars["correct"];
            TotalClickCount++;

            ClickSprite(letter);
        }
    }
}
