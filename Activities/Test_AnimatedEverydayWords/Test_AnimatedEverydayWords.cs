/*
 * Automates a play-through of the AnimatedEverydayWords activity by hiding each state method,
 * running the base state first and then acting on the interaction that was entered. The
 * constructor registers Flow keys for states 1 to 7; interaction 0 of most states reports the
 * state as reached through VerifyFlow, and VerifyFlowAtEnd in state 6 or 7 folds that check into
 * _passed. Each click is split across visits to one interaction: one visit presses on an icon mask
 * and a later visit releases it, with _automation.State or mouseReleased recording which half
 * comes next. _iconIndex is shared by state 4, which cycles through icons, and state 6, which
 * resets it to -1 before play again. The posted flag keeps PostFinalResult to one call across
 * states 6 and 7, and AutomationLetsGo then leaves the activity.
 */
using Imagine.Activities.AnimatedEverydayWords;
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data;
using Imagine.Interface.DI;
using Imagine.Interface.Enum;
using Imagine.Interface.Primitives;
using System;
using UnityEngine;
using Imagine.Interface.Manager;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_AnimatedEverydayWords
{
	/// <summary>
	/// Each state method hides the base one with new and carries the same State attribute. The base
	/// state runs inside its own try, so an activity error is logged by LogActivityError and the
	/// test switch still runs; errors in the test logic go to LogAutomationError instead.
	/// </summary>
	[AutomationActivityTest]
    public class Test_AnimatedEverydayWords : AnimatedEverydayWords.AnimatedEverydayWords
    {
        private readonly IAutomation _automation;
		private readonly ILogger _logger;
        /// <summary>
        /// Read at the top of each handled state, before the base state runs. The switch therefore
        /// acts on the interaction that was entered, even when the base call moves the state
        /// manager on.
        /// </summary>
        private int _currentInteraction = -1;
		/// <summary>
		/// Starts true and is changed only by assigning the result of VerifyFlowAtEnd in state 6 or
		/// state 7, which receives the current value.
		/// </summary>
		private bool _passed = true;
        /// <summary>
        /// The fish is clicked only on the first visit to interaction 5 of state 1, even if that
        /// interaction repeats.
        /// </summary>
        private bool initialClick = false;
        /// <summary>
        /// Shared by states 6 and 7. Whichever of them reaches its posting interaction first posts
        /// the result, and the other skips posting.
        /// </summary>
        private bool posted = false;
        /// <summary>
        /// Gates the debug grid, the mouse indicator, the extra warning lines and the press-event
        /// logging. With false, all of these branches are skipped.
        /// </summary>
        private bool printDebug = false;
        /// <summary>
        /// Index into _Icons for the clicks in state 4, kept between 0 and 3 when used. -1 marks a
        /// restart and is turned into 0 on the next visit.
        /// </summary>
        private int _iconIndex;
        /// <summary>
        /// False while the automation holds a press it has not yet released.
        /// </summary>
        private bool mouseReleased = true;

        /// <summary>
        /// Automation State starts at 0. State 2 treats 0 as no click made yet, and state 4 treats
        /// any value other than 2 as time to click.
        /// </summary>
        public Test_AnimatedEverydayWords(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
        {
            this._automation = auto;

            this._logger = dependencies.Logger;

            this._automation.SetupAutomation(this);
            this._automation.State = 0;

            // Every state from 1 to 7 is expected in this activity, whatever the data set or mode.
            this.setFlow();
        }

        /// <summary>
        /// Called once, from the constructor, and adds the keys "1.0" through "7.0" with the value
        /// false.
        /// </summary>
        private void setFlow()
        {
            this._logger.Info(string.Format(">>>>>>>>>>>>>>>>>>>>>>>> Set Flow, Dataset: ({0}), Mode: ({1}) <<<<<<<<<<<<<<<<<<<<<<<<<<", DataSet, _automation.TestMode.ToString()));

            this._automation.Flow.Add(string.Format("{0}.0", 1), false);
            this._automation.Flow.Add(string.Format("{0}.0", 2), false);
            this._automation.Flow.Add(string.Format("{0}.0", 3), false);
            this._automation.Flow.Add(string.Format("{0}.0", 4), false);
            this._automation.Flow.Add(string.Format("{0}.0", 5), false);
            this._automation.Flow.Add(string.Format("{0}.0", 6), false);
            this._automation.Flow.Add(string.Format("{0}.0", 7), false);
        }

        /// <summary>
        /// State 1 - Intro and animations playing - when animations completed, will go to next state
        /// </summary>
        #region Animations Playing
        [State(1)]
        public new void State1()
        {
            // LetsGo here resolves to the override at the bottom of the class, so an early end is
            // handed to _automation.LetsGo and the base state is not run.
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State1();
                }
                catch (Exception e)
                {
                    // Logged apart from the automation error below, so the switch still runs after
                    // a failing base call.
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    // Over repeated visits to this interaction, the first visit clicks the fish
                    // icon and sets mouseReleased to false, the next visit releases, and any later
                    // visit does nothing.
                    case 5:
                        if (this.printDebug == true)
                        {
                            this._automation.Controller.CreateGrid(this);
                            this._automation.Controller.CreateMouseIndicator(this);
                        }
                        
                        //I do a release anyways here because still cleaning up the begin animations and would fail to play animation.
                        if (mouseReleased == false)
                        {
                            // The flag is cleared before the release call, so if
                            // ReleaseMouseButton throws, the flag is still true and the release is
                            // not tried again.
                            this.mouseReleased = true;
                            this._automation.Controller.ReleaseMouseButton(0, false);
                        }
                        if (this.initialClick == false)
                        {
                            if (this.printDebug == true)
                            {
                                this._logger.Warning(string.Format("     ***************** Click on the fish , automation.state ({0}), State.interation ({1}.{2}) ***************** ", this._automation.State, this.StateManager.State, this.StateManager.Interaction));
                            }
                            this.initialClick = true;

                            // Press handlers are attached before the click; they only log, and
                            // only when printDebug is on.
                            this._Icons[3].Mask.PressBegan += Test_AnimateEverydayWords_PressBegan;
                            this._Icons[3].Mask.PressEnded += Test_AnimateEverydayWords_PressEnded;
                            this._Icons[3].Mask.Pressed += Test_AnimateEverydayWords_Pressed;

                            // For some data sets the click is moved from the sprite's default
                            // point by a fraction of its size; for example, a mask 200 high gives
                            // a y offset of 50 for data set 17.
                            if (DataSet == 17)
                            {
                                float _x = 0.0f;
                                float _y = (float)(this._Icons[3].Mask.Height * 0.25);

                                this._automation.Controller.ClickOnSprite(this._Icons[3].Mask, true, 0, _x, _y);
                            }
                            else if (DataSet == 12){
                                float _x = (float)(this._Icons[3].Mask.Width * 0.1);
                                float _y = (float)(this._Icons[3].Mask.Height * 0.1);

                                this._automation.Controller.ClickOnSprite(this._Icons[3].Mask, false, 0, _x, _y);
                            }
                            else
                            {
                                // Other data sets use the plain overload with no offset.
                                this._automation.Controller.ClickOnSprite(this._Icons[3].Mask);
                            }
                            // Makes the next visit to this interaction take the release branch
                            // above.
                            this.mouseReleased = false;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #endregion

        /// <summary>
        /// State 2 - Asking state - is waiting for player to click on an icon
        /// </summary>
        #region First Asking
        [State(2)]
        public new void State2()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State2();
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
                    case 13:
                        if (this.printDebug == true)
                        {
                            this._logger.Warning(string.Format("     ***************** Click on the dog , automation.state ({0}), State.interation ({1}.{2}) ***************** ", this._automation.State, this.StateManager.State, this.StateManager.Interaction));
                        }
                        // Automation State 1 means a click on the dog has already been made, so
                        // this visit only releases the mouse.
                        if (this._automation.State == 1)
                        {
                            // Automation State stays at 1, so every later visit to this
                            // interaction only releases again. The return leaves the method early
                            // and has the same effect here as break.
                            this._automation.Controller.ReleaseMouseButton(0, false);
                            return;
                        }
                        else
                        {
                            this._Icons[1].Mask.PressBegan += Test_AnimateEverydayWords_PressBegan;
                            this._Icons[1].Mask.PressEnded += Test_AnimateEverydayWords_PressEnded;
                            this._Icons[1].Mask.Pressed += Test_AnimateEverydayWords_Pressed;
                            // Data set 7 moves the click by a quarter of the mask height; for
                            // example, a mask 160 high gives y = 40.
                            if (DataSet == 7)
                            {
                                float _x = 0.0f;
                                float _y = (float)(this._Icons[1].Mask.Height * 0.25);

                                this._automation.Controller.ClickOnSprite(this._Icons[1].Mask, true, 0, _x, _y);
                            }
                            else
                            {
                                this._automation.Controller.ClickOnSprite(this._Icons[1].Mask);
                            }
                            // Marks the dog as clicked for later visits. It also leaves state 4
                            // starting on its click branch, because only the value 2 makes state 4
                            // release.
                            this._automation.State = 1;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #endregion

        /// <summary>
        /// State 3 - Clicked on icon, animations playing
        /// </summary>
        #region Animations Playing
        [State(3)]
        public new void State3()
        {
            // State 3 has no test action, so the base state is passed to EmptyAutomationState
            // together with the current state and interaction.
            this._automation.EmptyAutomationState(base.State3, this.StateManager.State, this.StateManager.Interaction);
        }
        #endregion

        /// <summary>
        /// State 4 - Dixie asks for icon AGAIN
        /// </summary>
        #region Second Asking
        [State(4)]
        public new void State4()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State4();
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
                    case 2:
                        if (this.printDebug == true)
                        {
                            this._logger.Warning(string.Format("     ***************** _iconIndex ({3}) , automation.state ({0}), State.interation ({1}.{2}) ***************** ", this._automation.State, this.StateManager.State, this.StateManager.Interaction, this._iconIndex));
                        }
                        // -1 is set on play again or after the last icon; it is treated as a
                        // restart from icon 0.
                        if (this._iconIndex == -1)
                        {
                            this._iconIndex = 0;
                        }
                        // Automation State alternates: 1 means the next visit clicks, 2 means the
                        // next visit releases and picks the next icon.
                        if (this._automation.State == 2)
                        {
                            // On later play-throughs the icons are cycled through in order,
                            // wrapping from 3 back to 0.
                            if(this.test_timesThrough > 0)
                            {
                                // On a later play-through, each release step moves the index on by
                                // one, and the wrap below turns 4 back into 0. On the first
                                // play-through, with the field starting at 0, icon 0 is clicked
                                // first, the release step then sets 2, and every later release
                                // keeps 2.
                                this._iconIndex += 1;
                            }
                            else if(this._iconIndex < 3)
                            {
                                this._iconIndex = 2; //Always guarantees 1 wrong click each time
                            }
                            if(this._iconIndex > 3)
                            {
                                this._iconIndex = 0;
                            }
                            // The release happens after the next index is chosen. The click on the
                            // new icon waits for the next visit, which sees State 1.
                            this._automation.Controller.ReleaseMouseButton(0, false);
                            this._automation.State = 1;
                        }
                        else
                        {

                            if (this.printDebug == true)
                            {
                                this._logger.Warning(string.Format("     ***************** _iconIndex ({3}) , automation.state ({0}), State.interation ({1}.{2}) ***************** ", this._automation.State, this.StateManager.State, this.StateManager.Interaction, this._iconIndex));
                            }
                            this._Icons[this._iconIndex].Mask.PressBegan += Test_AnimateEverydayWords_PressBegan;
                            this._Icons[this._iconIndex].Mask.PressEnded += Test_AnimateEverydayWords_PressEnded;
                            this._Icons[this._iconIndex].Mask.Pressed += Test_AnimateEverydayWords_Pressed;

                            // A disabled icon is not clicked; when it is icon 3, the index is
                            // reset so the cycle starts again from icon 0.
                            if (this._Icons[this._iconIndex].Mask.IsEnabled)
                            {
                                // Data sets 7, 14 and 17 move the click by a fifth of the mask
                                // height; for example, 150 high gives y = 30. Icon 1 of data set
                                // 17 is clicked with no y offset.
                                if (DataSet == 7 || DataSet == 14 || DataSet == 17)
                                {
                                    float _x = 0.0f;
                                    float _y = (float)(this._Icons[this._iconIndex].Mask.Height * 0.2);
                                    if (DataSet == 17 && _iconIndex == 1)
                                    {
                                        _y = 0.0f;
                                    }

                                    this._automation.Controller.ClickOnSprite(this._Icons[this._iconIndex].Mask, true, 0, _x, _y);
                                }
                                else if (DataSet == 19 && _iconIndex == 2)
                                {
                                    float _x = 0.0f;
                                    // A negative fraction moves the click below or to the left of
                                    // the default point; for example, a mask 100 high gives y =
                                    // -20.
                                    float _y = (float)(this._Icons[this._iconIndex].Mask.Height * 0.2 * -1);

                                    this._automation.Controller.ClickOnSprite(this._Icons[this._iconIndex].Mask, true, 0, _x, _y);
                                }
                                else if (DataSet == 25 && _iconIndex == 0)
                                {
                                    // Data set 25 moves the click on icon 0 left by a quarter of
                                    // the mask width; for example, 80 wide gives x = -20.
                                    float _x = (float)(this._Icons[this._iconIndex].Mask.Width * 0.25 * -1);
                                    float _y = 0.0f;

                                    this._automation.Controller.ClickOnSprite(this._Icons[this._iconIndex].Mask, true, 0, _x, _y);
                                }
                                else if (DataSet == 12 || DataSet == 24)
                                {
                                    // Data sets 12 and 24 pass false and 0 with no offset values.
                                    this._automation.Controller.ClickOnSprite(this._Icons[this._iconIndex].Mask, false, 0);
                                }
                                else
                                {
                                    this._automation.Controller.ClickOnSprite(this._Icons[this._iconIndex].Mask);
                                }
                            }
                            else if (this._iconIndex == 3)
                            {
                                // On the next visit, this -1 becomes 0 at the top of the case,
                                // before the release branch advances it.
                                this._iconIndex = -1;
                            }
                            // Set even when the icon was disabled and nothing was pressed. The
                            // next visit still takes the release branch and moves to another icon.
                            this._automation.State = 2;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #endregion

        /// <summary>
        /// State 5 - Puts on the dog shades
        /// </summary>
        #region Final Animations
        [State(5)]
        public new void State5()
        {
            this._automation.EmptyAutomationState(base.State5, this.StateManager.State, this.StateManager.Interaction);
        }
        #endregion

        /// <summary>
        /// State 6 - In state to activate reward screen
        /// </summary>
        #region Reward Screen
        [State(6)]
        public new void State6()
        {
            if (_automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }

            try
            {
                _currentInteraction = this.StateManager.Interaction;
                try
                {
                    base.State6();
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
                    case 3:
                        // Play again is used only on data sets that are multiples of 4, and at
                        // most until test_timesThrough passes 3; otherwise the flow is checked and
                        // the result is posted here.
                        if(this.DataSet % 4 == 0 && base.test_timesThrough <= 3)
                        {
                            // Example: data set 8 replays while the button is enabled and
                            // test_timesThrough is 3 or less. Data set 9, or any data set once
                            // test_timesThrough is above 3, goes straight to posting with _passed
                            // as it stands.
                            if (this.NavBar.IsButtonEnabled(NavBarButton.PlayAgain))
                            {
                                this._logger.Info("                    #################  PLAY AGAIN  ################");
                                this._iconIndex = -1;
                               // _iconIndex is reset first, so state 4 in the new play-through
                               // starts its cycle from icon 0.
                               this.OnPlayAgainButton();
                                // Leaves the switch so that no result is posted while another
                                // play-through starts.
                                break;
                            }
                            else
                            {
                                if (this.printDebug == true)
                                {
                                    this._logger.Warning(string.Format("     ***************** Validate flow.  State.interation ({0}.{1}) ***************** ", this.StateManager.State, this.StateManager.Interaction));
                                }
                                // Only reached for a multiple-of-4 data set whose play again
                                // button is disabled. Control then falls through to the posting
                                // block below.
                                this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                            }
                        }
                        // Setting posted before the call means a throw from PostFinalResult still
                        // counts as posted, so the result is not tried again.
                        if (this.posted == false)
                        {
                            this.posted = true;
                            if (this.printDebug == true)
                            {
                                this._logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", this.StateManager.State, this.StateManager.Interaction));
                            }
                            this._logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", this._passed, this.DataSet, this._automation.TestMode));

                            this._automation.PostFinalResult(this._passed);
                        }
                        break;
                    case 4:
                        // Moves on only after the result has been posted in interaction 3.
                        if(this.posted == true)
                        {
                            // Nothing happens on this interaction until posted is true.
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
        #endregion

        /// <summary>
        /// State 7 - Clicked x on end screen - validate and end
        /// </summary>
        #region End
        [State(7)]
        public new void State7()
        {
            if (_automation.CheckToEndActivity())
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
                    this._automation.LogActivityError(e, this.StateManager.State, this.StateManager.Interaction);
                }

                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(this.StateManager.State, this._currentInteraction);
                        break;
                    case 1:
                        if (this.printDebug == true)
                        {
                            this._logger.Warning(string.Format("     ***************** Validate flow.  State.interation ({0}.{1}) ***************** ", this.StateManager.State, this.StateManager.Interaction));
                        }
                        // Runs even when state 6 has already posted. In that case the new value is
                        // logged nowhere, because posted blocks a second PostFinalResult.
                        this._passed = this._automation.VerifyFlowAtEnd(this._passed);
                        break;
                    case 2:
                        if (this.posted == false)
                        {
                            this.posted = true;
                            if (this.printDebug == true)
                            {
                                this._logger.Info(string.Format("<><><><><><><><><><> Final state, exiting program - State: ({0}) Interaction: ({1})", this.StateManager.State, this.StateManager.Interaction));
                            }
                            this._logger.Info(string.Format(" [*][*][*][*][*][*]  Final Result = ({0}), Dataset = ({1}), Test mode: ({2}) [*][*][*][*][*][*]", this._passed, this.DataSet, this._automation.TestMode));

                            this._automation.PostFinalResult(this._passed);
                        }
                        // Runs on every visit to this interaction, whether or not the result was
                        // posted in this call.
                        this._automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (Exception e)
            {
                this._automation.LogAutomationError(e, this.StateManager.State, this.StateManager.Interaction);
            }
        }
        #endregion

        #region events

        /// <summary>
        /// This handler and the two below are attached to icon masks before each click. They only
        /// write log lines, and only when printDebug is true.
        /// </summary>
        private void Test_AnimateEverydayWords_PressEnded(object sender, PressEventArgs e)
        {
            if (this.printDebug == true)
            {
                this._logger.Info("@@@@ Debug @@@@ - press ended");
            }
        }

        private void Test_AnimateEverydayWords_Pressed(object sender, PressEventArgs e)
        {
            if (this.printDebug == true)
            {
                this._logger.Info("@@@@ Debug @@@@ - pressed");
            }
        }

        private void Test_AnimateEverydayWords_PressBegan(object sender, PressEventArgs e)
        {
            if (this.printDebug == true)
            {
                this._logger.Info("@@@@ Debug @@@@ - press began");
            }
        }

        #endregion

        /// <summary>
        /// Every early exit after CheckToEndActivity calls this overload, so all of them end in
        /// _automation.LetsGo.
        /// </summary>
        public override void LetsGo()
        {
            LetsGo(null);
        }

        /// <summary>
        /// Both overloads hand the exit to the automation; the skip type is ignored.
        /// </summary>
        public override void LetsGo(SkipType? skippedType)
        {
            _automation.LetsGo(this);
        }
    }
}
