/*
 * Subclasses the compound-words practice activity so an automation script can drive it and grade
 * the run. The constructor hands the activity to the automation and seeds one flow entry for each
 * of states 1 to 5. Each state override follows the same steps: it checks whether the run should
 * end, records the interaction number, and runs the base handler inside its own try. It then acts
 * on that interaction: at 0 it verifies flow, and at some other numbers it clicks a sprite. State
 * 5 at interaction 3 computes and posts the pass/fail result once, using the fields _passed and
 * posted.
 */
using System;
using System.Linq;
using Imagine.Activities;
using Imagine.Activities.Test_PalabrasCompuestasPractica;

using Imagine.Automation;
using Imagine.Automation.Interface;

using QuaviTix;

using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Test_PalabrasCompuestasPractica
{
    /// <summary>
    /// These attributes register the subclass as an automation test with TestModes.None in English.
    /// </summary>
    [AutomationActivityTest]
    [AutomationMode(TestModes.None, Language.English, true)]
    public class Test_PalabrasCompuestasPractica : Imagine.Activities.PalabrasCompuestasPractica.PalabrasCompuestasPractica
    {
        private readonly IAutomation _automation;
        private readonly IAutomationDetector _automationDetector;
        private readonly ILogger _logger;
        /// <summary>
        /// Set once the final result has been posted in state 5, so later visits to that branch
        /// advance instead of posting again.
        /// </summary>
        private bool posted;

        /// <summary>
        /// Stores the automation services and the logger taken from the dependencies, then sets up
        /// automation on this activity before any state handler runs.
        /// </summary>
        public Test_PalabrasCompuestasPractica(ActivityDependencies dependencies, IAutomation auto, IDateTime datetime, IAutomationDetector automationDetector) : base(dependencies)
		{
			this._automation = auto;
			this._automationDetector = automationDetector;
			this._logger = dependencies.Logger;
			
			this._automation.SetupAutomation(this, true);
			// The automation state starts at 0 and is printed in every script-error log message.
			this._automation.State = 0;
			
			// Adds one flow key per state 1 to 5, each formatted as "state.0" (for example "3.0")
			// and starting false. These keys line up with the interaction-0 VerifyFlow calls in
			// each handler.
			_automation.Flow.Add(string.Format("{0}.{1}", 1, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", 2, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", 3, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", 4, 0), false);
			_automation.Flow.Add(string.Format("{0}.{1}", 5, 0), false);
		}

		/// <summary>
		/// Holds the interaction read at the start of the current state call. It stays -1 until a
		/// state first runs.
		/// </summary>
		private int _currentInteraction = -1;
        /// <summary>
        /// Starts true and is replaced only by VerifyFlowAtEnd in state 5.
        /// </summary>
        private bool _passed = true;

		[State(1)]
		public void ActivityStart_State()
        {
            // When the automation reports the activity should end, LetsGo is called and the base
            // handler is skipped for this visit.
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                // A product exception is logged and a failed result is posted. Execution still
                // reaches the switch, so the script step for this interaction runs anyway.
                try { base.ActivityStart_State(); }
                catch (Exception ex)
                { this._logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, this.StateManager.State, this.StateManager.Interaction)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
                // Switches on the interaction captured before the base call, not on any value the
                // base handler may have set since.
                switch (this._currentInteraction)
                {					
                    case 0: // _automation will compare 1 interaction 
						this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
						break;
					case 7:  // When Interaction index was received from Script 
						// Toggles press and release: a click still in progress is released,
						// otherwise the first-half sprite is clicked. Two visits at interaction 7
						// therefore make one full click.
						if(this._automation.Controller.IsProcessingClick)this._automation.Controller.ReleaseMouseButton();
						else this._automation.Controller.ClickOnSprite(this.test_firstHalfRectangle);
						break;		
                }
            }
            catch (Exception ex)
            { this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, ex.Message, this._automation.State)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
        }

		[State(2)]
        public void OpenFirstFlap_State()
        {
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try { base.OpenFirstFlap_State(); }
                catch (Exception ex)
                { this._logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, this.StateManager.State, this.StateManager.Interaction)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
                switch (this._currentInteraction)
                {					
                    case 0: // _automation will compare 1 interaction 
						this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
						break;
					// Uses the same press/release toggle as state 1, here on the second-half
					// sprite at interaction 6.
					case 6:  // When Interaction index was received from Script 
						if(this._automation.Controller.IsProcessingClick)this._automation.Controller.ReleaseMouseButton();
						else this._automation.Controller.ClickOnSprite(this.test_secondHalfRectangle);
						break;
                }
            }
            catch (Exception ex)
            { this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, ex.Message, this._automation.State)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
        }

		/// <summary>
		/// States 3 and 4 only verify their interaction-0 flow entry and send no input.
		/// </summary>
		[State(3)]
        public void OpenSecondFlap_State()
        {
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try { base.OpenSecondFlap_State(); }
                catch (Exception ex)
                { this._logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, this.StateManager.State, this.StateManager.Interaction)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
                switch (this._currentInteraction)
                {					
                    case 0: // _automation will compare 1 interaction 
						this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
						break;
                }
            }
            catch (Exception ex)
            { this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, ex.Message, this._automation.State)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
        }
		
		[State(4)]
        public void OpenDemonstration_State()
        {
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try { base.OpenDemonstration_State(); }
                catch (Exception ex)
                { this._logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, this.StateManager.State, this.StateManager.Interaction)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
                switch (this._currentInteraction)
                {					
                    case 0: // _automation will compare 1 interaction 
						this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
						break;
                }
            }
            catch (Exception ex)
            { this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, ex.Message, this._automation.State)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
        }

		[State(5)]
        public void CloseBothFlaps_State()
        {
            if (this._automation.CheckToEndActivity()) { this.LetsGo(); return; }
            try
            {
                this._currentInteraction = this.StateManager.Interaction;
                try { base.CloseBothFlaps_State(); }
                catch (Exception ex)
                { this._logger.Error(string.Format("Test FAILED due to Product exception - State: {1} Interaction: {2} Message: {0}", ex.Message, this.StateManager.State, this.StateManager.Interaction)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
                switch (this._currentInteraction)
                {					
                    case 0: // _automation will compare 1 interaction 
						this._automation.VerifyFlow(base.StateManager.State, this._currentInteraction);
						break;
					// Interaction 3 of the last state is where grading happens.
					case 3:
						if (!this.posted)
						{
						// On the first visit, the end-of-flow check folds in the running _passed
						// value. The outcome is logged and posted, and posted is set so this
						// happens only once.
						this._passed = this._automation.VerifyFlowAtEnd(this._passed);
						this._logger.Info("* * * * * Pass/Fail state = " + this._passed + " * * * * *");
						this._automation.PostFinalResult(this._passed);
						this.posted = true;
						}else
						{
						// Any later visit at interaction 3 only asks the automation to advance the
						// activity.
						this._automation.AutomationLetsGo(this);
						}
						break;
					
                }
            }
            catch (Exception ex)
            { this._logger.Error(string.Format("Script error in State: {0} Interaction: {1} Automation State {3} : {2}", this.StateManager.State, this.StateManager.Interaction, ex.Message, this._automation.State)); this._logger.Error(ex.StackTrace); this._automation.PostFinalResult(false); }
        }
		
    }
}
