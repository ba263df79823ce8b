using System;
using Imagine.Activities.SyllableFun;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;

namespace Imagine.Activities.Test_SyllableFun
{
	/// <summary>
	/// Summary from publisher:
	/// Learners tags syllables and have the option to record themselves as they say the word with the syllables.
	/// </summary>
	[AutomationActivityTestAttribute]
	public partial class Test_SyllableFun : Imagine.Activities.SyllableFun.SyllableFun
	{
        /// <summary>
        /// Only Intro is automated: the activity is expected to reach the result through Intro
        /// alone.
        /// </summary>
        private IAutomation _automation;
        private readonly ILogger _logger;

        private bool _letsGo
        {
            get { return _automation.EndTest; }
            set { _automation.EndTest = value; }
        }

        private int _currentInteraction = -1;
        private bool _passed = true;
        private bool _posted = false;
	    /// <summary>
	    /// stub test_SyllableFun constructor
	    /// </summary>
        /// <param name="dependencies"></param>
        ///<param name="auto"></param>
        public Test_SyllableFun(ActivityDependencies dependencies, IAutomation auto)
            : base(dependencies)
		{
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this);
            _automation.State = 0;
            SetFlow();
		}
        #region Test Methods
        //##################################################### state 1, Intro, Category 8  (i.e. dismiss intro)
        [State(IntroState)]
        public new void Intro()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
			try
			{

            _currentInteraction = StateManager.Interaction;
            try
            {
                base.Intro();
            }
            catch (Exception e)
            {
                _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
            }

            //do some checking if required. 
            switch (_currentInteraction)
            {
                // The flow contains only Intro, so the check at the end fails whenever Intro was
                // not visited.
                case (int)ActivityInteractions.First:
                    _automation.VerifyFlow(StateManager.State, _currentInteraction);
                    break;

                case 3:
                    // Interaction 3 posts the result once; a later visit only moves the activity
                    // on, so nothing is posted twice.
                    if (!_posted)
                    {
                        _passed = _automation.VerifyFlowAtEnd(_passed);
                        _posted = true;
                        _logger.Info("Final result: " + _passed + " TestMode: " + _automation.TestMode + " Dataset: " + DataSet);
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
        }//End of method intro

        private void SetFlow()
        {
            //Build Flow

            //**Intro
            _automation.Flow.Add(String.Format("{0}.0", IntroState), false);
        }//End of method setFlow
        #endregion
	}//End of Test_SyllableFun
}
