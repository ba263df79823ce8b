/*
 * Automated test of the ThemeSong activity, built around its single IntroVideo state. On Start it
 * checks the flow and hides the UtilBar if it is showing, and on SelectQuadrants it records a
 * start time. On End it measures how long the video played against a 55 to 75 second range, fails
 * the run only in GUI mode, and posts the final result once. On Idle it hands control back to
 * automation.
 */
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Attributes;
using Imagine.Interface.Presets;
using Imagine.Interface.Primitives;
using Imagine.Automation.Interface;

namespace Imagine.Activities.Test_ThemeSong
{
    using Imagine.Automation;
    using Imagine.Interface.UI;
    using Imagine.Interface.Framework;

    [AutomationActivityTestAttribute]
    public class Test_ThemeSong : ThemeSong.ThemeSong
    {
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        private bool posted;
        private readonly IDateTime _autoDateTime;
        private readonly IAutomationDetector _automationDetector;
        private bool _passed = true;
        /// <summary>
        /// Holds the construction time until SelectQuadrants replaces it with _autoDateTime.Now; if
        /// End comes without SelectQuadrants, the duration is measured from construction.
        /// </summary>
        private System.DateTime _started = System.DateTime.Now;
        private int _currentInteraction = -1;
        // Expected play time ranges from 55 to 75 seconds
        private readonly int BeginVideoRange = 55000;
        private readonly int EndVideoRange = 75000;

        public Test_ThemeSong(ActivityDependencies dependencies, IAutomation auto, IDateTime dateTime, IAutomationDetector automationDetector)
            : base(dependencies)
        {
            _autoDateTime = dateTime;
            _automationDetector = automationDetector;
            _automation = auto;
            _logger = dependencies.Logger;

            _automation.SetupAutomation(this, true);
            SetFlow();
        }


        [StateAttribute(IntroVideo)]
        public new void IntroVideo_State()
        {
            // When automation asks to end, LetsGo runs and base.IntroVideo_State is skipped.
            if (_automation.CheckToEndActivity())
            {
                LetsGo();
                return;
            }

            try
            {
                _currentInteraction = StateManager.Interaction;

                try
                {
                    base.IntroVideo_State();
                }
                catch (System.Exception ex)
                {
                    _automation.LogActivityError(ex, StateManager.State, StateManager.Interaction);
                }

                double duration;

                switch (_currentInteraction)
                {
                    case (int)IntroVideoInteractions.Start:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        // The Music Player (UtilBar) interferes with the intro screen when automation is on.
                        if (UtilBar.IsShowing ?? false)
                        {
                            _logger.Info("**** DEBUG **** -- Disable the UtilBar!");
                            UtilBar.Disable();
                        }
                        break;

                    case (int)IntroVideoInteractions.SelectQuadrants:
                        // start the timer at the begining of the button animations
                        _started = _autoDateTime.Now;
                        break;

                    case (int)IntroVideoInteractions.End:
                        // Example: SelectQuadrants at 0 and End at 80000 ms gives 80000 > 75000,
                        // so the range check fails; 60000 ms falls inside 55000 to 75000 and
                        // passes.
                        duration = (_autoDateTime.Now - _started).TotalMilliseconds;
                        if (duration < BeginVideoRange || duration > EndVideoRange)
                        {
                            // Only for QC automation, if we are in GUI mode, force a failure for the theme song video
                            //   not playing in the expected amount of time
                            if (_automationDetector.IsGUIMode)
                            {
                                _logger.Error("**AUTOMATION TEST FAILED** - Vidio play time was expected to be between (" + BeginVideoRange + ") and (" + EndVideoRange + "), Actual play time was (" + duration + ").");
                                _passed = false;
                            }
                        }


                        // Guards against posting twice if End recurs; VerifyFlowAtEnd combines the
                        // timing result with the flow check before it is posted.
                        if (!posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            posted = true;

                            _logger.Info("    #########  Automation PostFinalResult - _passed = (" + _passed + ")");
                            _automation.PostFinalResult(_passed);
                        }

                        break;

                    case (int)IntroVideoInteractions.Idle:
                        // Idle hands control back to automation for this activity.
                        _automation.AutomationLetsGo(this);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                _automation.LogAutomationError(ex, StateManager.State, StateManager.Interaction); 
            }
        }

        #region Misc methods

        /// <summary>
        /// The Flow list holds a single entry, the IntroVideo Start key, the only entry VerifyFlow
        /// is called for here.
        /// </summary>
        void SetFlow()
        {
            // Build the Flow list
            _automation.Flow.Add(string.Format("{0}.{1}", IntroVideo, (int)IntroVideoInteractions.Start)); // 1.0
        }
        #endregion Misc methods

    }
}
