/*
 * Runs an automated playthrough of the alphabet quiz by subclassing it and hiding each state
 * handler with a wrapper that first calls the base handler and then acts on the interaction number
 * captured on entry. The constructor seeds the automation flow with the keys "1.0", "2.0" and
 * "7.0". State 2 picks a letter tile by test mode and clicks it, and adds the keys of the feedback
 * states that choice should lead to. States 3 and 4 check that the game reached the feedback
 * matching that choice. State 7 validates the flow and posts the pass flag. Fields carry the
 * chosen tile and the expected outcome from state 2 to the later states.
 */
using System;
using System.Linq;
using Imagine.Activities.AlphabetQuiz;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data;
using Imagine.Interface.DI;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Activities.Test_AlphabetQuiz
{
    /// <summary>
    /// The test is marked to run in Mode1 (always answer correctly) and Mode2 (always answer
    /// wrongly); State2 also handles ModeRandom, where the automation decides per target letter.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.Mode1, true)]
    [AutomationMode(TestModes.Mode2, true)]
    public class Test_AlphabetQuiz : AlphabetQuiz.AlphabetQuiz
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        /// <summary>
        /// Copied from StateManager.Interaction before the base handler runs, so each switch acts
        /// on the interaction the state was entered with even if the base handler moves it on.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is only set false when an answer state does not match expectedAnswer,
        /// until State7 replaces it with the result of VerifyFlowAtEnd.
        /// </summary>
        private bool _passed = true;
        /// <summary>
        /// Makes State7 post the final result once; any later pass through interaction 4 calls
        /// AutomationLetsGo instead.
        /// </summary>
        private bool posted;
        /// <summary>
        /// Both indices are rewritten for each row in State2; if no tile in a row matches the
        /// target, correctLetterIndexNumber keeps its value from an earlier row, or 0 on the first
        /// row.
        /// </summary>
        private int correctLetterIndexNumber;
        private int inCorrectLetterIndexNumber;
        /// <summary>
        /// Index into test_rowLetterTiles that State2 clicks at interaction 8.
        /// </summary>
        private int currentAnswerSelection;
        /// <summary>
        /// Whether the next answer state should be the correct-answer state 3 (true) or the
        /// wrong-answer state 4 (false).
        /// </summary>
        private bool expectedAnswer = true;

        /// <summary>
        /// SetupAutomation receives this activity before the state is reset to 0 and before any
        /// flow keys are added.
        /// </summary>
        public Test_AlphabetQuiz(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime)
            : base(dependencies)
        {
            this._automation = auto;

            this._logger = dependencies.Logger;

            this._automation.SetupAutomation(this);
            this._automation.State = 0;

            //states 1 and 2
            this._automation.Flow.Add(string.Format("{0}.0", 1), false);
            // Flow keys use the form "state.0", so string.Format("{0}.0", 2) gives "2.0"; states
            // 1, 2 and 7 are expected in every mode, so their keys go in up front.
            this._automation.Flow.Add(string.Format("{0}.0", 2), false);

            //state 7
            this._automation.Flow.Add(string.Format("{0}.0", 7), false);
        }


        #region Game states

        [State(1)]
        public new void State1()
        {
            // Handing base.State1 to EmptyAutomationState leaves the whole state, end check and
            // error logging included, to the automation, with no test-specific steps.
            this._automation.EmptyAutomationState(base.State1, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(2)]
        public new void State2()
        {
            // When the automation says to end the activity, LetsGo is called and the base handler
            // is skipped for this call.
            if (this._automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            // The inner try logs a failure in the game's own handler as an activity error and lets
            // the switch still run; the outer try logs failures in the test steps as automation
            // errors.
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State2();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        // Interaction 0 is where each wrapped state reports itself to the flow
                        // check.
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    case 7:
                        // Example: row letters [B, A, C] with target A gives
                        // correctLetterIndexNumber 1 and inCorrectLetterIndexNumber 2, since the
                        // last letter that does not match wins.
                        for (int i = 0; i < base.test_currRowLetters.Count; ++i)
                        {
                            if (base.test_currRowLetters[i] == base.test_currTarget)
                            {
                                correctLetterIndexNumber = i;
                            }
                            else
                            {
                                inCorrectLetterIndexNumber = i;
                            }
                        }
                        if (this._automation.TestMode == TestModes.Mode1)
                        {
                            _logger.Info("********** Selecting the correct answer ***** Target letter (" + base.test_currTarget + ") ***** Clicking on (" + base.test_currRowLetters[correctLetterIndexNumber] + ") **********");
                            currentAnswerSelection = correctLetterIndexNumber;
                            expectedAnswer = true;

                            // Interaction 7 runs again for every row, so the key is added only
                            // when it is not already there.
                            if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 3)))
                            {
                                this._automation.Flow.Add(string.Format("{0}.0", 3), false);
                            }
                        }
                        else if (this._automation.TestMode == TestModes.Mode2)
                        {
                            _logger.Info("********** Selecting the incorrect answer ***** Target letter (" + base.test_currTarget + ") ***** Clicking on (" + base.test_currRowLetters[inCorrectLetterIndexNumber] + ") **********");
                            currentAnswerSelection = inCorrectLetterIndexNumber;
                            expectedAnswer = false;

                            if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                            {
                                // A wrong answer is expected to lead to state 4 and also to state
                                // 6, so both keys are added together under the one check for
                                // "4.0".
                                this._automation.Flow.Add(string.Format("{0}.0", 4), false);
                                this._automation.Flow.Add(string.Format("{0}.0", 6), false);
                            }
                        }
                        else if (this._automation.TestMode == TestModes.ModeRandom)
                        {
                            // GetAnswer decides per target letter whether this row is answered
                            // correctly; the branches then mirror Mode1 and Mode2.
                            if (this._automation.GetAnswer(base.test_currTarget))
                            {
                                currentAnswerSelection = correctLetterIndexNumber;
                                expectedAnswer = true;

                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 3)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 3), false);
                                }
                            }
                            else
                            {
                                currentAnswerSelection = inCorrectLetterIndexNumber;
                                expectedAnswer = false;

                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 4)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 4), false);
                                    this._automation.Flow.Add(string.Format("{0}.0", 6), false);
                                }
                            }
                        }
                        break;
                    case 8:
                        // Each call either lets go of mouse button 0 while a click is still in
                        // progress, or starts a new click on the tile chosen at interaction 7.
                        if (this._automation.Controller.IsProcessingClick)
                        {
                            this._automation.Controller.ReleaseMouseButton(0, true);
                        }
                        else
                        {
                            this._automation.Controller.ClickOnSprite(base.test_rowLetterTiles[currentAnswerSelection]);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(3)]
        public new void State3()
        {
            if (this._automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State3();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    // Reaching the correct-answer state after State2 chose the wrong tile fails
                    // the test.
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        //Correct letter selected. expected mode is 1
                        this._logger.Info("            CORRECT  ###########  TargetLetter = (" + base.test_currTarget + ")  ###########");
                        if (!expectedAnswer)
                        {
                            this._logger.Error("********** AUTOMATION TEST FAIL - In Correct Answer State and expecting to be in Incorrect Answer state. **********");
                            this._passed = false;
                        }
                        break;
                    case 4:
                        // State 5 is expected only once the last row is reached and no incorrect
                        // answers remain. Example: with test_numLetters 5, rows 0 to 3 add nothing
                        // and row 4 adds "5.0" if test_incorrectAnswers is empty.
                        if (base.test_rownum >= base.test_numLetters - 1 && test_incorrectAnswers.Any() == false)
				        {
                            if (test_rownum >= base.test_numLetters - 1 && !this._automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                            {
                                this._automation.Flow.Add(string.Format("{0}.0", 5), false);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(4)]
        public new void State4()
        {
            if (this._automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State4();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    // Reaching the wrong-answer state after State2 chose the correct tile fails
                    // the test.
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        //Wrong letter selected. expected mode is 2
                        this._logger.Info("            WRONG  ###########  TargetLetter = (" + base.test_currTarget + ")  ###########");
                        if (expectedAnswer)
                        {
                            this._logger.Error("********** AUTOMATION TEST FAIL - In InCorrect Answer State and expecting to be in Correct Answer state. **********");
                            this._passed = false;
                        }
                        break;
                    case 5:
                        // After a wrong answer, "5.0" is added only when test_incorrectAnswers is
                        // empty; unlike State3, the row number is not checked here.
                        if (test_incorrectAnswers.Any() == false)
                        {
                            if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                            {
                                this._automation.Flow.Add(string.Format("{0}.0", 5), false);
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        [State(5)]
        public new void State5()
        {
            // States 5 and 6 need no test steps, so the base handlers run through
            // EmptyAutomationState.
            this._automation.EmptyAutomationState(base.State5, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(6)]
        public new void State6()
        {
            this._automation.EmptyAutomationState(base.State6, base.StateManager.State, base.StateManager.Interaction);
        }

        [State(7)]
        public new void State7()
        {
            if (this._automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State7();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
                        break;
                    // VerifyFlowAtEnd is given the pass flag so far, and its result replaces it,
                    // so a flow mismatch can turn a passing run into a failure.
                    case 1:
                        this._logger.Info("Validation");
                        this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                        break;
                    // The first pass posts the result; any later pass hands control back through
                    // AutomationLetsGo.
                    case 4:
                        if (!posted)
                        {
                            this._logger.Info("************************************** Posting Final (" + this._passed + ") Testmode = (" + this._automation.TestMode + ") **************************************");
                            this._automation.PostFinalResult(this._passed);
                            posted = true;
                        }
                        else
                        {
                            this._automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        /// <summary>
        /// The reward screen runs on state -9999; at its interaction 43 the automation is asked to
        /// move the activity on.
        /// </summary>
        [State(-9999)]
        public new void RewardScreenState()
        {
            if (this._automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.RewardScreenState();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, base.StateManager.State, base.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 43:
                        this._automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, base.StateManager.State, base.StateManager.Interaction);
            }
        }

        #endregion
    }
}
