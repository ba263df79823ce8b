/*
 * Runs the letter-recognition activity under the automation framework and checks how it behaves as
 * it runs. The constructor stores the automation service and fills its Flow with the state keys
 * the run is expected to reach, using SetFlow. Each [State(n)] method re-runs the matching base
 * state, confirms the state was reached, and on certain interactions either checks sprite or
 * layout values or clicks a leaf. ClickLeaf chooses a letter according to the test mode, and
 * ClickSprite performs the click; press handlers release the mouse and clear _mousePressed so a
 * later click can go ahead. Any failed check clears _passed and disables automation, and the final
 * state posts the result once.
 */
namespace Imagine.Activities.Test_RecognizeLetters
{
    using System;

    using Imagine.Activities.RecognizeLetters;
    using Imagine.Automation;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Sprites;

    /// <summary>
    /// Makes the class an automation activity test and enables it for the standard and random test
    /// modes; the NFB mode is only handled in the code below.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.ActivityTest, true)]
    [AutomationMode(TestModes.ActivityRandomTest, true)]
    public class Test_RecognizeLetters : RecognizeLetters
    {
        #region Constructors

        /// <summary>
        /// Builds the base activity with the same dependencies, then keeps the automation service
        /// and the dependencies' logger, which every state and click helper uses.
        /// </summary>
        public Test_RecognizeLetters(
            ActivityDependencies dependencies,
            IAutomation auto,
            IProgressDotsFactory progressDotsFactory,
            IActivityTimerFactory timerFactory)
            : base(dependencies, progressDotsFactory, timerFactory)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;

            //---Setup Stuff---/
            this._automation.SetupAutomation(this, true);
            // Must run after SetupAutomation and before any state runs, because each state's
            // VerifyFlow and the final VerifyFlowAtEnd compare against the keys added here.
            this.SetFlow();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Becomes true after the final result has been posted in state 7, so a later pass through
        /// that interaction moves the activity on instead of posting again.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// True from the moment ClickSprite starts a click until that sprite raises PressEnded;
        /// while it is set, ClickLeaf does nothing, so only one automated click is ever in flight.
        /// </summary>
        private bool _mousePressed;

        /// <summary>
        /// Counts letter rounds: it goes up each time state 3 starts (interaction 0), and ClickLeaf
        /// passes it as a string to GetAnswer in NFB mode, so the first round asks for "1".
        /// </summary>
        private int _questionNum;

        #endregion Properties

        #region States

        [State(1)]
        public void State1()
        {
            // The introduction has nothing to check, so the helper runs the base Introduction with
            // the current state and interaction and leaves the rest to the automation service.
            this._automation.EmptyAutomationState(this.Introduction, this.StateManager.State, this.StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            // Checked first, as in every state here: when the automation says the run should end,
            // the activity is moved on and no base logic or checks run.
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                // The inner try reports errors from the base state logic as activity errors, so a
                // failure there is logged separately and the checks below still run; the outer
                // catch reports errors from the checks as automation errors.
                try
                {
                    this.BeginGame();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    // On entering the state, records the visit in Flow, turns automation on and
                    // hides the utility bar if it is showing, so it cannot sit over the sprites
                    // the test will click.
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        this._automation.Controller.EnableAutomation();
                        if (this.UtilBar.IsShowing == true)
                        {
                            this._logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            this.UtilBar.Disable();
                        }

                        break;
                    case 1:
                        // Checks the background is placed at the origin; any other location fails
                        // the run and stops further automation.
                        if (this.GameBackground.Location != new QuaviTix.Point(0d, 0d))
                        {
                            this._automation.Controller.DisableAutomation();
                            this._logger.Error("**AUTOMATION TEST FAILED** - Game Background location (" + this.GameBackground.Location + ") Should be (" + new QuaviTix.Point(0d, 0d) + ").");
                            this._passed = false;
                        }
                        else
                        {
                            this._logger.Info("**AUTOMATION TEST PASSED** - Game Background location (" + this.GameBackground.Location + ") is correct.");
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    this.NewLetterState();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    // Each new letter round adds to the question counter that drives NFB answers.
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        this._questionNum++;
                        break;
                    // Interaction 3 is where this state clicks a leaf; ClickLeaf returns at once
                    // if the previous click has not finished.
                    case 3:
                        this.ClickLeaf();
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(4)]
        public void State4()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    this.CorrectClickState();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        this._logger.Info("****AUTOMATION DEBUG**** - State 2.7");
                        // A correct press must leave the clicked letter ungrayed;
                        // currentClickedLetter was set by ClickLeaf just before the click.
                        if (this.currentClickedLetter.IsGrayed == true)
                        {
                            this._automation.Controller.DisableAutomation();
                            this._logger.Error("**AUTOMATION TEST FAILED** - Correct Letter was set to Gray when pressed.  It was not supposed to be. - Correct Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                            this._passed = false;
                        }
                        else
                        {
                            this._logger.Info("**AUTOMATION TEST PASSED** - Correct Letter was left as not Gray when pressed. - Correct Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                        }

                        // Reaching the correct-click state also requires ClickLeaf to have
                        // recorded the press as correct; if both checks fail, _passed is cleared
                        // twice and the run still fails once.
                        if (this.PressedCorrectLetter == false)
                        {
                            this._automation.Controller.DisableAutomation();
                            this._logger.Error("**AUTOMATION TEST FAILED** - Correct Letter was expected to be pressed and wasn't. - Correct Letter(" + this.CorrectLetter + ").");
                            this._passed = false;
                        }
                        else
                        {
                            this._logger.Info("**AUTOMATION TEST PASSED** - Correct Letter was expected to be pressed and was. - Correct Letter(" + this.CorrectLetter + ").");
                        }

                        break;
                    // After a correct answer, interaction 1 clicks again when the activity offers
                    // more clickable leaves.
                    case 1:
                        this.ClickLeaf();
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(5)]
        public void State5()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                // Keeps the state number read before IncorrectClickState runs, and VerifyFlow uses
                // that value; the other states read StateManager.State again after their base
                // call.
                var state = this.StateManager.State;

                try
                {
                    this.IncorrectClickState();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(state, this._currentInteraction);
                        this._logger.Info("****AUTOMATION DEBUG**** - State 2.9");
                        // The reverse of state 4: a wrong press must gray the clicked letter, and
                        // ClickLeaf must have marked the press as incorrect.
                        if (this.currentClickedLetter.IsGrayed != true)
                        {
                            this._automation.Controller.DisableAutomation();
                            this._logger.Error("**AUTOMATION TEST FAILED** - InCorrect Letter was not set to Gray when pressed. - InCorrect Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                            this._passed = false;
                        }
                        else
                        {
                            this._logger.Info("**AUTOMATION TEST PASSED** - InCorrect Letter was set to Gray when pressed. - InCorrect Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                        }

                        if (this.PressedCorrectLetter == true)
                        {
                            this._automation.Controller.DisableAutomation();
                            this._logger.Error("**AUTOMATION TEST FAILED** - InCorrect Letter was expected to be pressed and wasn't. - InCorrect Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                            this._passed = false;
                        }
                        else
                        {
                            this._logger.Info("**AUTOMATION TEST PASSED** - InCorrect Letter was expected to be pressed and was. - InCorrect Letter(" + this.currentClickedLetter.Vars["Letter"] + ").");
                        }

                        break;
                    // After a wrong answer, interaction 1 clicks another leaf so the round can
                    // continue.
                    case 1:
                        this.ClickLeaf();
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        [State(6)]
        public void State6()
        {
            // The letter-complete step has nothing to check, so it is handed to the empty-state
            // helper like the introduction.
            this._automation.EmptyAutomationState(this.LetterCompleteState, this.StateManager.State, this.StateManager.Interaction);
        }

        [State(7)]
        public void State7()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                this._currentInteraction = this.StateManager.Interaction;

                try
                {
                    this.ButterFlyExit();
                }
                catch (Exception e)
                {
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Interaction 4 is reached at least twice: the first time checks the whole
                    // Flow, posts the result and sets posted; any later time tells the automation
                    // to move the activity on.
                    case 4:
                        if (!this.posted)
                        {
                            // VerifyFlowAtEnd takes the running pass value and returns the final
                            // one, so a failed check made earlier in the run is carried into the
                            // posted result.
                            this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                            this.posted = true;
                            this._logger.Info("Final result: " + this._passed + " TestMode: " + this._automation.TestMode + " Dataset: " + this.DataSet);
                            this._automation.PostFinalResult(this._passed);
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
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        /// <summary>
        /// Wraps the base reward screen in the same error handling; on interaction 43 the
        /// automation moves the activity on. This state is not part of Flow, so it is not verified.
        /// </summary>
        [State(-9999)]
        public void RewardScreenState()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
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
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 43:
                        {
                            this._automation.AutomationLetsGo(this);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }

        #endregion States

        #region Automation Methods

        /// <summary>
        /// Picks one clickable leaf and clicks it, scanning from the last hotspot down to the
        /// first. Standard mode clicks only the correct letter and skips the others. Random mode
        /// clicks the first clickable leaf it finds and records whether it was correct. NFB mode
        /// asks GetAnswer for the current question: on true it behaves like standard mode,
        /// otherwise like random mode. When nothing matches, no click happens and _mousePressed
        /// stays false, so a later interaction can try again.
        /// </summary>
        private void ClickLeaf()
        {
            if (this._mousePressed != true)
            {
                for (var i = this.LeafLetterHotSpots.Length - 1; i >= 0; i--)
                {
                    var item = this.LeafLetterHotSpots[i];
                    if (item.IsClickable == true)
                    {
                        // Set for each clickable leaf examined, not only the one clicked, so after
                        // a click it names the clicked letter that states 4 and 5 check.
                        this.currentClickedLetter = item.Vars["LetterSprite"] as IText;
                        // Both the mode check and the letter comparison must hold; in standard
                        // mode a wrong letter falls through the random and NFB branches and the
                        // scan moves to the next hotspot.
                        if (this._automation.TestMode == TestModes.ActivityTest && ((string)this.currentClickedLetter.Vars["Letter"]) == this.CorrectLetter)
                        {
                            // I want to click the correct letter
                            this.PressedCorrectLetter = true;
                            this.ClickSprite(item);
                            return;
                        }

                        if (this._automation.TestMode == TestModes.ActivityRandomTest)
                        {
                            if (((string)this.currentClickedLetter.Vars["Letter"]) == this.CorrectLetter)
                            {
                                this.PressedCorrectLetter = true;
                            }
                            else
                            {
                                this.PressedCorrectLetter = false;
                            }

                            this.ClickSprite(item);
                            return;
                        }

                        if (this._automation.TestMode == TestModes.NFBActivityTest)
                        {
                            // A true answer for this question number means the correct letter
                            // should be clicked, so the scan keeps going until that letter is
                            // found.
                            if (this._automation.GetAnswer(this._questionNum.ToString()) == true)
                            {
                                if (((string)this.currentClickedLetter.Vars["Letter"]) == this.CorrectLetter)
                                {
                                    this.PressedCorrectLetter = true;
                                    this.ClickSprite(item);
                                    return;
                                }
                            }
                            else
                            {
                                if (((string)this.currentClickedLetter.Vars["Letter"]) == this.CorrectLetter)
                                {
                                    this.PressedCorrectLetter = true;
                                }
                                else
                                {
                                    this.PressedCorrectLetter = false;
                                }

                                // A wrong answer in NFB mode leads to state 5, which SetFlow
                                // leaves out for this mode, so its key "5.0" is added here; the
                                // ContainsKey check keeps it from being added again on later wrong
                                // answers.
                                if (!this._automation.Flow.ContainsKey(string.Format("{0}.0", 5)))
                                {
                                    this._automation.Flow.Add(string.Format("{0}.0", 5), false);
                                }

                                this.ClickSprite(item);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the three press handlers before clicking, so the handlers are in place when
        /// the click raises the sprite's events. Each handler removes itself, so repeated clicks on
        /// the same sprite do not pile up subscriptions. The values after center are passed
        /// straight to the controller.
        /// </summary>
        private void ClickSprite(ISprite sprite, bool center = true)
        {
            if (this._automation.Verbose)
            {
                this._logger.Debug("****DEBUG**** - ClickSprite Called");
            }
            sprite.PressBegan += this.Test_RecognizeLetters_PressBegan;
            sprite.Pressed += this.sprite_Pressed;
            sprite.PressEnded += this.Test_RecognizeLetters_PressEnded;
            // Set before the click so that ClickLeaf, called again while this press is still
            // going, returns without clicking.
            this._mousePressed = true;
            this._automation.Controller.ClickOnSprite(sprite, center, 0, 0, 0, 10);
        }

        private void sprite_Pressed(object sender, PressEventArgs e)
        {
            (sender as ISprite).Pressed -= this.sprite_Pressed;
        }

        /// <summary>
        /// As soon as the press begins, the held button is released through the controller, which
        /// leads the sprite to raise PressEnded.
        /// </summary>
        private void Test_RecognizeLetters_PressBegan(object sender, PressEventArgs e)
        {
            (sender as ISprite).PressBegan -= this.Test_RecognizeLetters_PressBegan;
            this._automation.Controller.ReleaseMouseButton(0, true);
        }

        /// <summary>
        /// Clearing the flag is what lets the next ClickLeaf call click again; if PressEnded never
        /// fires, no further automated clicks happen.
        /// </summary>
        private void Test_RecognizeLetters_PressEnded(object sender, PressEventArgs e)
        {
            (sender as ISprite).PressEnded -= this.Test_RecognizeLetters_PressEnded;
            this._mousePressed = false;
        }

        #endregion Automation Methods

        #region Utility Methods

        /// <summary>
        /// Registers the "state.0" keys each mode is expected to reach, so the key for state 4 is
        /// "4.0". Random mode includes state 5 because its clicks can be wrong. Standard mode
        /// expects only correct clicks. NFB mode starts without state 5 and ClickLeaf adds it when
        /// an answer is wrong. The three mode checks are separate ifs, but at most one matches, so
        /// no key is added twice here.
        /// </summary>
        private void SetFlow()
        {
            if (this._automation.TestMode == TestModes.ActivityTest)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1), false);
                this._automation.Flow.Add(string.Format("{0}.0", 2), false);
                this._automation.Flow.Add(string.Format("{0}.0", 3), false);
                this._automation.Flow.Add(string.Format("{0}.0", 4), false);
                this._automation.Flow.Add(string.Format("{0}.0", 6), false);
                this._automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (this._automation.TestMode == TestModes.ActivityRandomTest)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1), false);
                this._automation.Flow.Add(string.Format("{0}.0", 2), false);
                this._automation.Flow.Add(string.Format("{0}.0", 3), false);
                this._automation.Flow.Add(string.Format("{0}.0", 4), false);
                this._automation.Flow.Add(string.Format("{0}.0", 5), false);
                this._automation.Flow.Add(string.Format("{0}.0", 6), false);
                this._automation.Flow.Add(string.Format("{0}.0", 7), false);
            }

            if (this._automation.TestMode == TestModes.NFBActivityTest)
            {
                this._automation.Flow.Add(string.Format("{0}.0", 1), false);
                this._automation.Flow.Add(string.Format("{0}.0", 2), false);
                this._automation.Flow.Add(string.Format("{0}.0", 3), false);
                this._automation.Flow.Add(string.Format("{0}.0", 4), false);
                this._automation.Flow.Add(string.Format("{0}.0", 6), false);
                this._automation.Flow.Add(string.Format("{0}.0", 7), false);
            }
        }

        #endregion Utility Methods

        #region Variables

        /// <summary>
        /// Holds -1 until the first state runs, then the interaction that the current state reads
        /// from StateManager.
        /// </summary>
        private int _currentInteraction = -1;

        private IAutomation _automation;
        /// <summary>
        /// Starts true and is only ever set false by a failed check, until VerifyFlowAtEnd gives
        /// the final value in state 7.
        /// </summary>
        private bool _passed = true;

        private ILogger _logger;

        /// <summary>
        /// Written by ClickLeaf before every click, so its starting value only matters if a click
        /// state is checked before any leaf has been clicked.
        /// </summary>
        private bool PressedCorrectLetter = true;

        private IText currentClickedLetter;

        #endregion Variables
    }
}
