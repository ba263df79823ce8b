/*
 * Runs an automated test of the activity by subclassing it and overriding each numbered state
 * method. Every state method first asks the automation object whether to end, then runs the base
 * product state, then performs scripted input for certain interaction numbers. Exceptions from the
 * product or from the script mark the test failed and ask it to end. Drags are built as small step
 * machines across repeated state calls, sharing the mouse flags and the begin and end points.
 * SetFlow registers one checkpoint per state at construction, interaction 0 of each state checks
 * it off, and interaction 8 of the last state posts the final result.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;



using UnityEngine;

using QuaviTix;
using Imagine.Interface;
using Imagine.Espanol;
using Imagine.Automation;
using Imagine.Interface.UI;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_PalabrasYSorpresas
{
    /// <summary>
    /// Registers the test for four modes: the two listening modes in English and the two speaking
    /// modes in Spanish.
    /// </summary>
    [AutomationModeAttribute(TestModes.ListeningAudio, QuaviTix.Language.English, true), AutomationModeAttribute(TestModes.ListeningText, QuaviTix.Language.English, true), AutomationActivityTestAttribute, AutomationModeAttribute(TestModes.SpeakingRead, QuaviTix.Language.Espanol, true), AutomationModeAttribute(TestModes.SpeakingWrite, QuaviTix.Language.Espanol, true)]
    public class Test_PalabrasYSorpresas : Imagine.Activities.PalabrasYSorpresas.PalabrasYSorpresas
    {
        /// <summary>
        /// Set once in the constructor; every state method uses it to end the run, check flow,
        /// drive mouse input and record pass or fail.
        /// </summary>
        private readonly IAutomation _automation;
        /// <summary>
        /// Set after the final result is posted, so later passes through Correct_Rebus_State
        /// interaction 8 call AutomationLetsGo instead of posting again.
        /// </summary>
        private bool _posted;
        /// <summary>
        /// Set true in Select_Rebus_State when the last drag of the current mode is prepared, then
        /// passed through VerifyFlowAtEnd before posting.
        /// </summary>
        private bool _passed;
        private readonly ILogger _logger;
        /// <summary>
        /// Stays -1 until a state method runs; each state method then copies
        /// StateManager.Interaction here before choosing its scripted step.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// True from the press at beginPoint until the release at endPoint; both walk helpers and
        /// Select_Rebus_State read it, so a new drag is only set up while no button is held.
        /// </summary>
        private bool _mousePressed;
        private bool _mouseWalkDone;
        /// <summary>
        /// Passed by ref to WalkToPoint, which moves it toward endPoint step by step, so after a
        /// drag it no longer holds the start location.
        /// </summary>
        private Point beginPoint;
        private Point endPoint;
        /// <summary>
        /// Starts at 1 and rises by one after each finished picture drag; Select_Rebus_State uses
        /// it to pick the source icon and target box.
        /// </summary>
        private int loopCountMovePicture = 1;
        /// <summary>
        /// Phase of ClickHandle: 0 clicks the button sprite, 1 releases the mouse, 2 and above do
        /// nothing until a state resets it to 0.
        /// </summary>
        private int switchClickSprite = 0;
        /// <summary>
        /// Starts at 0 and rises by one after each finished crayon drag; it indexes both
        /// test_crayonLocs and test_iconHolderList.
        /// </summary>
        private int crayonToMove;
        /// <summary>
        /// Hands itself to the automation before SetFlow fills the expected checkpoints, and logs
        /// the student language and test mode for the run.
        /// </summary>
        public Test_PalabrasYSorpresas(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            this._automation = auto;
            this._logger = dependencies.Logger;
            this._automation.SetupAutomation(this, true);
            this._logger.Info(string.Format("             @@@@@@@@@@@@@@@  Language = ({0}), TestMode = ({1})  @@@@@@@@@@@@@@", Imagine.Interface.Static.Student.L1, this._automation.TestMode), false);
            this.SetFlow();
        }
        /// <summary>
        /// Filled from the automation script in Intro_State interaction 0, only when a script
        /// exists and the test type lacks the Static flag.
        /// </summary>
        private Dictionary<string, object> listScriptString;
        /// <summary>
        /// State 1. It shows the pattern that every state method follows: an early exit through
        /// LetsGo, the base state in an inner try, then a switch on the interaction number.
        /// </summary>
        [State(1)]
        public void Intro_State()
        {
            // When the automation reports the run should end, LetsGo moves on and neither the
            // product state nor any scripted step runs.
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                // The inner try keeps product failures apart from script failures, so their log
                // messages differ; after a product exception the scripted switch below still runs.
                try
                {
                    base.Intro_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        bool? result_Interaction0 = this.UtilBar.IsShowing;
                        // IsShowing is nullable, so the UtilBar is disabled only when it has a
                        // value and that value is true; null or false leave it alone.
                        if ((result_Interaction0.GetValueOrDefault()) && (result_Interaction0.HasValue))
                        {
                            this._logger.Info("**** DEBUG **** -- Disable the UtilBar!", false);
                            this.UtilBar.Disable();
                        }
                        // The bitwise test treats any TestType that contains the Static flag as
                        // static, even when other flags are also set, and then the script is not
                        // copied.
                        if (this._automation.Script != null && (this._automation.TestType & TestType.Static) != TestType.Static)
                        {
                            this._logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script NOT NULL", false);
                            listScriptString = this._automation.Script;
                        }
                        else
                        {
                            this._logger.Info("@@@@ DEBUG @@@@ - Automation.Automation.Script IS NULL", false);
                        }
                        break;
                    // Resetting the phase here makes the following interaction 5 start with a
                    // click rather than a release.
                    case 4:
                        switchClickSprite = 0;
                        break;
                    // Each time state 1 runs at interaction 5, ClickHandle takes one step: the
                    // first call presses on the button sprite and the second releases.
                    case 5:
                        ClickHandle();
                        break;
                }
            }
            catch (Exception exc)
            {
                // The format puts the automation state before the exception message, because
                // argument {3} is placed ahead of {2}.
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 2 follows the same pattern; interaction 11 resets the click phase and interaction
        /// 12 performs the click and release over two calls.
        /// </summary>
        [State(2)]
        public void Crank_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Crank_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                    case 11:
                        switchClickSprite = 0;
                        break;
                    case 12:
                        this.ClickHandle();
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 3 adds no scripted input beyond the checkpoint at interaction 0.
        /// </summary>
        [State(3)]
        public void Draw_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Draw_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 4; on each call at interaction 4 it advances the current crayon drag by one step,
        /// so one press, several walk steps and one release span many calls.
        /// </summary>
        [State(4)]
        public void Select_Icon_Draw_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Select_Icon_Draw_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                    case 4:
                        WalkCrayonToPoint();
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 5 adds no scripted input beyond the checkpoint at interaction 0.
        /// </summary>
        [State(5)]
        public void Draw_Icon_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Draw_Icon_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 6 adds no scripted input beyond the checkpoint at interaction 0.
        /// </summary>
        [State(6)]
        public void Rebus_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Rebus_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 7; at interaction 3 it picks a source icon and target box from the test mode and
        /// the drag count, then advances that drag by one step.
        /// </summary>
        [State(7)]
        public void Select_Rebus_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Select_Rebus_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                    case 3:
                        // Pairs are chosen only while no button is held, so the moving beginPoint
                        // is not reset in the middle of a drag. In SpeakingRead and ListeningText
                        // the three drags are icon 1 to box 1, icon 2 to box 2 and icon 3 to box
                        // 3.
                        if (!_mousePressed && (this._automation.TestMode == TestModes.SpeakingRead || this._automation.TestMode == TestModes.ListeningText))
                        {
                            if (loopCountMovePicture == 1)
                            {
                                beginPoint = new Point(test_colorIcon1.X, test_colorIcon1.Y);
                                endPoint = new Point(test_box1.X, test_box1.Y);
                            }
                            if (loopCountMovePicture == 2)
                            {
                                beginPoint = new Point(test_colorIcon2.X, test_colorIcon2.Y);
                                endPoint = new Point(test_box2.X, test_box2.Y);
                            }
                            if (loopCountMovePicture == 3)
                            {
                                beginPoint = new Point(test_colorIcon3.X, test_colorIcon3.Y);
                                endPoint = new Point(test_box3.X, test_box3.Y);
                                _passed = true;
                            }
                        }
                        // In SpeakingWrite and ListeningAudio the five drags are icon 2 to box 1,
                        // icon 1 to box 1, icon 3 to box 2, icon 2 to box 2 and icon 3 to box 3;
                        // only the fifth sets _passed.
                        if (!_mousePressed && (this._automation.TestMode == TestModes.SpeakingWrite || this._automation.TestMode == TestModes.ListeningAudio))
                        {
                            if (loopCountMovePicture == 1)
                            {
                                beginPoint = new Point(test_colorIcon2.X, test_colorIcon2.Y);
                                endPoint = new Point(test_box1.X, test_box1.Y);
                            }
                            if (loopCountMovePicture == 2)
                            {
                                beginPoint = new Point(test_colorIcon1.X, test_colorIcon1.Y);
                                endPoint = new Point(test_box1.X, test_box1.Y);
                            }
                            if (loopCountMovePicture == 3)
                            {
                                beginPoint = new Point(test_colorIcon3.X, test_colorIcon3.Y);
                                endPoint = new Point(test_box2.X, test_box2.Y);
                            }
                            if (loopCountMovePicture == 4)
                            {
                                beginPoint = new Point(test_colorIcon2.X, test_colorIcon2.Y);
                                endPoint = new Point(test_box2.X, test_box2.Y);
                            }
                            if (loopCountMovePicture == 5)
                            {
                                beginPoint = new Point(test_colorIcon3.X, test_colorIcon3.Y);
                                endPoint = new Point(test_box3.X, test_box3.Y);
                                _passed = true;
                            }
                        }
                        // Called on every pass of interaction 3 whatever the mode; it either
                        // presses at beginPoint or walks one step toward endPoint.
                        WalkPictureToSentence();
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// State 8; interaction 8 finalizes the run once and hands control back to the automation
        /// on later passes.
        /// </summary>
        [State(8)]
        public void Correct_Rebus_State()
        {
            if (this._automation.CheckToEndActivity())
            {
                this.LetsGo();
                return;
            }
            try
            {
                this._currentInteraction = StateManager.Interaction;
                try
                {
                    base.Correct_Rebus_State();
                }
                catch (Exception exc)
                {
                    this._logger.Error(string.Format("Test FAILED in State:Interaction {0}:{1} due to Product exception : {2}", StateManager.State, StateManager.Interaction, exc.Message));
                    this._logger.Error(exc.StackTrace);
                    this._automation.Passed = false;
                    this._automation.EndTest = true;
                }
                switch (this._currentInteraction)
                {
                    case 0:
                        this._automation.VerifyFlow(StateManager.State, this._currentInteraction);
                        break;
                    case 8:
                        // On the first arrival the automation returns the final verdict through
                        // VerifyFlowAtEnd, which takes the current _passed; _posted is set before
                        // posting so this branch cannot run twice.
                        if (!_posted)
                        {
                            _passed = this._automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            this._logger.Info(string.Format("Final Result = {0} -- Dataset = {1} -- TestMode = {2}", _passed, this.DataSet, (this._automation.TestMode).ToString()), false);
                            // A failed run logs the mode and dataset again on their own lines, in
                            // addition to the combined result line above.
                            if (!_passed)
                            {
                                this._logger.Info("TestMode = " + (this._automation.TestMode).ToString(), false);
                                this._logger.Info("Dataset = " + this.DataSet, false);
                            }
                            this._automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            // Runs on any arrival at interaction 8 after the result is posted, and
                            // lets the automation advance the activity.
                            this._automation.AutomationLetsGo(this);
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", StateManager.State, StateManager.Interaction, exc.Message, this._automation.State));
                this._logger.Error(exc.StackTrace);
                this._automation.Passed = false;
                this._automation.EndTest = true;
            }
        }
        /// <summary>
        /// Splits one button click into a press and a release on separate calls, using
        /// switchClickSprite as the step; once the count reaches 2 further calls do nothing.
        /// </summary>
        private void ClickHandle()
        {
            switch (switchClickSprite)
            {
                case 0:
                    // Clicks on test_buttonToClick with the arguments shown; the button stays down
                    // until the next call releases it.
                    _automation.Controller.ClickOnSprite(test_buttonToClick, true, 0, 0f, 0f, 10, null);
                    switchClickSprite++;
                    break;
                case 1:
                    _automation.Controller.ReleaseMouseButton(0, false);
                    switchClickSprite++;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// One step of a crayon drag per call. When idle it presses at the crayon location and
        /// marks the button held; while held it walks beginPoint toward the icon holder in steps of
        /// 20. When WalkToPoint returns true it releases and moves on to the next crayon. For
        /// example, with crayonToMove 0 the drag goes from test_crayonLocs[0] to
        /// test_iconHolderList[0], and the next drag uses index 1.
        /// </summary>
        private void WalkCrayonToPoint()
        {
            // Recomputed on every call, so the target always follows the current crayonToMove.
            endPoint = new Point(test_iconHolderList[crayonToMove].X, test_iconHolderList[crayonToMove].Y);
            if (!_mousePressed && !_mouseWalkDone)
            {
                // The start is read only when a new drag begins, because WalkToPoint changes
                // beginPoint during the walk.
                beginPoint = new Point(test_crayonLocs[crayonToMove].X, test_crayonLocs[crayonToMove].Y);
                _automation.Controller.ClickOnPoint(beginPoint, null, 0);
                _mousePressed = true;
                _mouseWalkDone = false;
            }
            else if (_mousePressed && !_mouseWalkDone)
            {
                if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint, 20F, true))
                {
                    _mouseWalkDone = false;
                    _mousePressed = false;
                    _automation.Controller.ReleaseMouseButton(0, false);
                    crayonToMove = crayonToMove + 1;
                }
            }
        }
        /// <summary>
        /// Same step machine as WalkCrayonToPoint, but it uses the beginPoint and endPoint set by
        /// Select_Rebus_State and advances loopCountMovePicture after each release, which selects
        /// the next pair.
        /// </summary>
        private void WalkPictureToSentence()
        {
            if (!_mousePressed && !_mouseWalkDone)
            {
                _automation.Controller.ClickOnPoint(beginPoint, null, 0);
                _mousePressed = true;
                _mouseWalkDone = false;
            }
            else if (_mousePressed && !_mouseWalkDone)
            {
                // The return value of WalkToPoint ends the drag; until it is true the button stays
                // held and the next call walks again.
                if (_automation.Controller.WalkToPoint(ref beginPoint, endPoint, 20F, true))
                {
                    _mouseWalkDone = false;
                    _mousePressed = false;
                    _automation.Controller.ReleaseMouseButton(0, false);
                    loopCountMovePicture = loopCountMovePicture + 1;
                }
            }
        }
        /// <summary>
        /// Adds one checkpoint per state, keyed as state and interaction 0, so "3.0" is produced by
        /// string.Format("{0}.{1}", 3, 0). Each starts false, and the VerifyFlow call at
        /// interaction 0 of the matching state is what checks these keys during the run.
        /// </summary>
        private void SetFlow()
        {
            this._automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 6, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 7, 0), false);
            this._automation.Flow.Add(string.Format("{0}.{1}", 8, 0), false);
        }
    }
}
