/*
 * Drives the letter activity through its states by simulating the player's clicks and drags, and
 * records whether the product behaved as expected. Each [State(n)] handler first checks whether
 * the test should end, then runs the product's own state method, then acts on the interaction that
 * was current on entry. Within an interaction, _automation.State works as a step counter: step 0
 * presses the mouse on a sprite and advances, and later passes release the button. Several
 * interactions reset that counter to 0 before the next click. AddAutomationFlow registers the
 * states the script expects to reach, and State8 checks the flow, posts the combined _passed
 * result and exits after one Play Again round.
 */
using System;
using System.Collections.Generic;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.UI;

///<summary>
///Automation script for Imagine.Activities.SuperLaboratorioDeLetras
///</summary>
namespace Imagine.Activities.Test_SuperLaboratorioDeLetras
{
    [AutomationMode(TestModes.ThinkFastRandom, Language.ingles, true)]
    [AutomationMode(TestModes.Regression, 1, true)]
    [AutomationMode(TestModes.BestPaths, false)]
    [AutomationMode(TestModes.ThinkFastFailFirst, 1, true)]
    [AutomationActivityTest]
    [AutomationMode(TestModes.PlayAround, Language.ingles, true)]
    public class Test_SuperLaboratorioDeLetras : SuperLaboratorioDeLetras.SuperLaboratorioDeLetras
    {
        /// <summary>
        /// Speed value handed to WalkToPoint while dragging a body part in State5.
        /// </summary>
        private const float Speed = 8f;

        /// <summary>
        /// Holds StateManager.Interaction as read before the base state runs; the initial -1
        /// matches no case.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Incremented in State5 each time a drag ends with the button released.
        /// </summary>
        private int _questionNumber = 1;
        /// <summary>
        /// Collects the script's own checks (grayed-out letters, hotspot visibility) apart from
        /// _automation.Passed; State8 passes it to VerifyFlowAtEnd and then to PostFinalResult.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Drop target for the State5 drag, recomputed on every drag step as the centre of the
        /// chosen hotspot.
        /// </summary>
        private Point _dropPoint = new Point(0, 0);

        /// <summary>
        /// Set to the body part's location when the drag starts, then passed by ref to WalkToPoint,
        /// which can move it on each step.
        /// </summary>
        private Point _startingIconPoint;
        /// <summary>
        /// False until the first Continue list in State8; at that point Play Again is triggered,
        /// and the second time the test finishes.
        /// </summary>
        private bool _playedAgain;
        /// <summary>
        /// Keeps the two chosen distractors for the rest of the round, until one of their holders
        /// is disposed.
        /// </summary>
        private bool _distractorSet;

        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Wrong letter clicked in State2 on the wrong-answer paths; State3 then expects it to be
        /// grayed out.
        /// </summary>
        private IText _distractor1;
        /// <summary>
        /// A second wrong letter, distinct from _distractor1, clicked in State3 on the wrong-answer
        /// paths.
        /// </summary>
        private IText _distractor2;
        /// <summary>
        /// Copied from _automation.Script in State1 when a script exists and the ReadScriptFile
        /// flag is not set.
        /// </summary>
        private Dictionary<string, object> _listScriptString;


        /// <summary>
        /// Hooks this activity into the automation, seeds the expected flow with state 1 and logs
        /// the student's language and the test mode.
        /// </summary>
        public Test_SuperLaboratorioDeLetras(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this);

            // Formats to the key "1.0", the same "n.0" shape AddAutomationFlow uses.
            _automation.Flow.Add(string.Format("{0}.0", 1), false);

            _logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Student.L1, _automation.TestMode));

        }

        #region States

        ///<summary>
        ///State 1 - Introduction
        ///</summary>
        [State(1)]
        public void State1()
        {
            // When the automation asks to end, LetsGo is called and neither the product state nor
            // the script steps run; every state handler opens this way.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                // Read before base.State1 runs, so the switch below acts on the interaction
                // current at entry even if the product moves on.
                _currentInteraction = StateManager.Interaction;

                try
                {
                    // Product exceptions are caught here so the failure is logged and the test
                    // flagged to end, but the script switch below still runs for this pass.
                    base.State1();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);

                        // The bitwise test is true only when the ReadScriptFile bit is clear, so a
                        // script is copied only when it exists and the test is not reading a
                        // script file.
                        if (_automation.Script != null && (_automation.TestType & Automation.TestType.ReadScriptFile) != Automation.TestType.ReadScriptFile)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL");
                            _listScriptString = _automation.Script;
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL");
                        }

                        // The UtilBar is cast to INavBar and disabled only when it is showing.
                        if (((INavBar)UtilBar).IsShowing == true)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            ((INavBar)UtilBar).Disable();
                        }
                        break;

                    case 6:  // Select character and make it say the letter
                        switch (_automation.State)
                        {
                            case 0:
                                IButtonSprite character;
                                // DataSet parity picks the character: DataSet 4 gives Monster,
                                // DataSet 7 gives Robot.
                                character = (DataSet%2 == 0)
                                    ? Monster
                                    : Robot;

                                _automation.Controller.ClickOnSprite(character);
                                // The press happens once; later passes with State at 1 release the
                                // button, and every pass marks state 2 as expected.
                                _automation.State++;
                                break;

                            case 1:
                                _automation.Controller.ReleaseMouseButton();
                                break;
                        }
                        AddAutomationFlow(2);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Script faults, unlike product faults, abort the whole pass; the format puts
                // argument 3 (the automation step) before argument 2 (the message).
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        ///<summary>
        ///State 2 - Choose the target Page1 (Letter)
        ///</summary>
        [State(2)]
        public void State2()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State2();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    // Resets the step counter so the letter selection in interaction 6 starts with
                    // a fresh press.
                    case 5:  // Play again button is visible
                        _automation.State = 0;
                        break;

                    case 6: // Select target letter
                        // Distractors are picked on the first pass of a round, or again after a
                        // holder was disposed; the short-circuit on _distractorSet keeps the null
                        // fields from being read before the first pick.
                        if (!_distractorSet || _distractor1.IsDisposed || _distractor2.IsDisposed)
                        {
                            // _distractor1 takes the first wrong holder that is not _distractor2
                            // and then stays fixed, while _distractor2 keeps moving to the last
                            // wrong holder that differs from it: with holders B, A, D, M and A
                            // correct, _distractor1 is B and _distractor2 is M. With only one
                            // wrong letter, _distractor2 keeps its earlier value.
                            for (int index = 0; index < LetterHolders.Length; index++)
                            {
                                IText holder = LetterHolders[index];
                                if (_distractor1 == null || _distractor1.IsDisposed)
                                {
                                    if (holder.GetText() != CorrectLetter && holder != _distractor2)
                                    {
                                        _distractor1 = holder;
                                    }
                                }
                                if (holder.GetText() != CorrectLetter && holder != _distractor1)
                                {
                                    _distractor2 = holder;
                                }
                            }
                            // Set after the loop so the same pair is reused on the following
                            // passes of this interaction.
                            _distractorSet = true;
                        }
                        // Only a holder whose text equals CorrectLetter triggers an action, and
                        // the mode picks what is clicked; if several holders match, the steps run
                        // once per match.
                        for (int index = 0; index < LetterHolders.Length; index++)
                        {
                            IText holder = LetterHolders[index];
                            if (holder.GetText() == CorrectLetter)
                            {
                                // Correct-path modes click the target letter and expect state 5,
                                // where the letter is dragged.
                                if (_automation.TestMode == TestModes.PlayAround || _automation.TestMode == TestModes.ThinkFastFailFirst || _automation.TestMode == TestModes.BestPaths)
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(holder);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(5);
                                }
                                // Wrong-path modes click _distractor1 and expect state 3, the
                                // retry with that distractor grayed out.
                                if (_automation.TestMode == TestModes.ThinkFastRandom || _automation.TestMode == TestModes.Regression)
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(_distractor1);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(3);
                                }
                                if (_automation.TestMode == TestModes.NightlyRandom)
                                {
                                    // In NightlyRandom, GetAnswer decides from the letter text
                                    // whether this run answers correctly (click the target, expect
                                    // 5) or wrongly (click _distractor1, expect 3).
                                    if (_automation.GetAnswer(holder.GetText()))
                                    {
                                        switch (_automation.State)
                                        {
                                            case 0:
                                                _automation.Controller.ClickOnSprite(holder);
                                                _automation.State++;
                                                break;

                                            case 1:
                                                _automation.Controller.ReleaseMouseButton();
                                                break;
                                        }
                                        AddAutomationFlow(5);
                                    }
                                    else
                                    {
                                        switch (_automation.State)
                                        {
                                            case 0:
                                                _automation.Controller.ClickOnSprite(_distractor1);
                                                _automation.State++;
                                                break;

                                            case 1:
                                                _automation.Controller.ReleaseMouseButton();
                                                break;
                                        }
                                        AddAutomationFlow(3);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        ///<summary>
        ///State 3 - Select the correct letter (distractor grayed out)
        ///</summary>
        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State3();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2: // Refactor-R2.5 - Waiting for the player to finish saying the letter
                        // Waits 4000 through Delay so the spoken letter can finish before any
                        // click, then rearms the step counter.
                        StateManager.WaitFor(Delay(4000));
                        _automation.State = 0;
                        break;

                    case 3: // Select the correct letter (distractor grayed out)
                        // After the first wrong pick, _distractor1 must be grayed; a failure only
                        // clears _passed, and the run goes on.
                        if (!_distractor1.IsGrayed)
                        {
                            _logger.Error("Distractor letter " + _distractor1.GetText() + " is not grayed out");
                            _passed = false;
                        }
                        for (int index = 0; index < LetterHolders.Length; index++)
                        {
                            var holder = LetterHolders[index];

                            if (holder.GetText() == CorrectLetter)
                            {
                                // The same mode split as State2, but as an else-if chain: any mode
                                // outside the first two lists, NightlyRandom included, is decided
                                // by GetAnswer.
                                if (_automation.TestMode == TestModes.PlayAround || _automation.TestMode == TestModes.ThinkFastFailFirst || _automation.TestMode == TestModes.BestPaths)
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(holder);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(5);
                                }
                                else if (_automation.TestMode == TestModes.ThinkFastRandom || _automation.TestMode == TestModes.Regression)
                                {
                                    // A wrong answer here clicks the second distractor and expects
                                    // state 4, where every wrong letter should be grayed.
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(_distractor2);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(4);
                                }
                                else if (_automation.GetAnswer(holder.GetText()))
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(holder);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(5);
                                }
                                else
                                {
                                    switch (_automation.State)
                                    {
                                        case 0:
                                            _automation.Controller.ClickOnSprite(_distractor2);
                                            _automation.State++;
                                            break;

                                        case 1:
                                            _automation.Controller.ReleaseMouseButton();
                                            break;
                                    }
                                    AddAutomationFlow(4);
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        ///<summary>
        ///State 4 - Select wrong letter (all are grayed out)
        ///</summary>
        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State4();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }

                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 3:  // Element grayed out
                        _automation.State = 0;
                        break;

                    case 4:  // Try to select wrong letter
                        // Checks that every wrong letter is grayed and the target is not; each
                        // mismatch is logged and clears _passed.
                        for (int index = 0; index < LetterHolders.Length; index++)
                        {
                            IText holder = LetterHolders[index];
                            if (holder.GetText() != CorrectLetter)
                            {
                                if (!holder.IsGrayed)
                                {
                                    _logger.Error("Distractor letter " + holder.GetText() + " is not grayed out");
                                    _passed = false;
                                }
                            }
                            else
                            {
                                if (holder.IsGrayed)
                                {
                                    _logger.Error("Target letter " + holder.GetText() + " is grayed out");
                                    _passed = false;
                                }
                            }
                        }
                        // Regardless of test mode, the target letter is clicked here and state 5
                        // is expected.
                        for (int index = 0; index < LetterHolders.Length; index++)
                        {
                            var holder = LetterHolders[index];
                            if (holder.GetText() == CorrectLetter)
                            {
                                switch (_automation.State)
                                {
                                    case 0:
                                        _automation.Controller.ClickOnSprite(holder);
                                        _automation.State++;
                                        break;

                                    case 1:
                                        _automation.Controller.ReleaseMouseButton();
                                        break;
                                }
                                AddAutomationFlow(5);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        ///<summary>
        ///State 5 - Drag letter to correct Body part
        ///</summary>
        [State(5)]
        public void State5()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State5();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                
                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2:  //Refactor-R2.5 Wait until the player stops talking
                        // Waits 6000 through Delay so the speech can end before the drag, then
                        // rearms the step counter.
                        StateManager.WaitFor(Delay(6000));
                        _automation.State = 0;
                        break;

                    case 3:  // Drag and drop (part-letter) / click
                        // DataSet % 10 maps pairs of digits to a part index: 1 and 2 give 0, 3 and
                        // 4 give 1, up to 0 and 9 giving 4; DataSet 17 gives part 3 and DataSet 20
                        // gives part 4. A negative DataSet leaves a negative remainder, which
                        // matches no case and keeps part 0.
                        var reminder = DataSet % 10;
                        var correctPart = 0;
                        switch (reminder)
                        {
                            case 1:
                            case 2:
                                correctPart = 0;
                                break;
                            case 3:
                            case 4:
                                correctPart = 1;
                                break;
                            case 5:
                            case 6:
                                correctPart = 2;
                                break;
                            case 7:
                            case 8:
                                correctPart = 3;
                                break;
                            case 0:
                            case 9:
                                correctPart = 4;
                                break;
                        }
                        switch (_automation.State)
                        {
                            case 0:
                                // Presses on the part and stores its location as the start of the
                                // walk; the same index selects the matching hotspot in step 1.
                                _automation.Controller.ClickOnSprite(PartHolders[correctPart]);
                                _startingIconPoint = PartHolders[correctPart].Location;
                                _automation.State++;
                                break;

                            case 1:
                                // The hotspot should be visible once the part is pressed; a hidden
                                // one clears _passed but the drag continues.
                                if (!PartHolderHotSpots[correctPart].Visible)
                                {
                                    _logger.Error("Hotspot not visible after clicking body part");
                                    _passed = false;
                                }
                                // Aims at the hotspot centre: X 100 with Width 50 gives a drop X
                                // of 125.
                                _dropPoint = new Point(PartHolderHotSpots[correctPart].X + PartHolderHotSpots[correctPart].Width/2,
                                                        PartHolderHotSpots[correctPart].Y + PartHolderHotSpots[correctPart].Height/2);
                                // Called on each pass while the step stays at 1; the button is
                                // released and the question count increases only on a pass where
                                // WalkToPoint returns true.
                                if (_automation.Controller.WalkToPoint(ref _startingIconPoint, _dropPoint, Speed, autowalk: true))
                                {
                                    _automation.Controller.ReleaseMouseButton();
                                    _questionNumber++;
                                }

                                break;
                        }
                        // Every drag pass marks state 8, the feedback, as expected.
                        AddAutomationFlow(8);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }


        ///<summary>
        ///State 8 - Feedback
        ///</summary>
        [State(8)]
        public void State8()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.State8();
                }
                catch (Exception ex)
                {
                    _logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, ex.Message));
                    _logger.Error(ex.StackTrace);
                    _automation.Passed = false;
                    _automation.EndTest = true;
                }
                
                switch (_currentInteraction)
                {
                    case 0: // Verifications
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;

                    case 2: // Click on Play Again button
                        // Rearms the step counter before the Continue list is handled in
                        // interaction 3.
                        _automation.State = 0;
                        break;

                    case 3:  // Continue button list appears
                        // The first time the list appears, Play Again starts a second round; the
                        // second time, the steps end the test, one per pass.
                        if (_playedAgain)
                        {
                            switch (_automation.State)
                            {
                                case 0:
                                    // One pass with no action before the final checks.
                                    _automation.State++;
                                    break;

                                case 1:
                                    // VerifyFlowAtEnd gets the collected _passed and its result
                                    // replaces it, so PostFinalResult reports the flow check and
                                    // the script's own checks together.
                                    _passed = _automation.VerifyFlowAtEnd(_passed);
                                    _automation.State++;
                                    break;

                                case 2:
                                    _automation.PostFinalResult(_passed);
                                    _automation.State++;
                                    break;

                                case 3:
                                    // Every pass from here on calls AutomationLetsGo to leave the
                                    // activity.
                                    _automation.AutomationLetsGo(this);
                                    break;
                            }
                        }
                        else
                        {
                            _playedAgain = true;
                            OnPlayAgainButton();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, ex.Message, _automation.State));
                _logger.Error(ex.StackTrace);
                _automation.Passed = false;
                _automation.EndTest = true;
            }
        }

        #endregion States

        /// <summary>
        /// Adds the key "n.0" (state 5 gives "5.0") with false only when it is missing, so the many
        /// passes of one interaction and the second round add each key once.
        /// </summary>
        private void AddAutomationFlow(int state)
        {
            if (!_automation.Flow.ContainsKey(string.Format("{0}.0", state)))
            {
                _automation.Flow.Add(string.Format("{0}.0", state), false);
            }
        }
    }
}
