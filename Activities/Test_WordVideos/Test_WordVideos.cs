/*
 * Drives an automated test of the word-videos activity by subclassing it and hooking each numbered
 * state. Each state method first runs the activity's own logic for that state, then, depending on
 * the current interaction, either drives the UI or checks the result. Flow checkpoints are
 * registered at construction, verified at interaction 0 of each state, and totalled in the reward
 * state, where the pass flag is posted once. State 2 clicks video clips with alternating presses
 * and releases and advances a clip counter, which State 3 reads to check which word is
 * highlighted. Exceptions from the activity and from the automation code are caught and logged
 * separately.
 */
using Imagine.Activities.WordVideos;
using Imagine.Automation;
using Imagine.Interface.Attributes;
using Imagine.Interface.Framework;
using System;
using System.Text;

namespace Imagine.Activities.Test_WordVideos
{
    [AutomationActivityTest]
    public partial class Test_WordVideos : WordVideos.WordVideos
    {
        #region Private Fields

        /*Core functionality*/
        private readonly IAutomation _automation;
        private readonly ILogger _logger;
        //Automation test helper fields
        private bool _posted;
        /// <summary>
        /// Holds -1 until a state method copies the interaction number from StateManager.
        /// </summary>
        private int _currentInteraction = -1;
        /// <summary>
        /// Index of the next clip to click; it increases after each click, so it is also the number
        /// of clips clicked so far.
        /// </summary>
        private int _videoClipNum;
        /// <summary>
        /// Starts true so that the first tick at interaction 3 presses the button rather than
        /// releasing it.
        /// </summary>
        private bool _mouseButtonReleased = true;

        /// <summary>
        /// Starts true and is only ever set to false, so a single failed check makes the whole run
        /// fail.
        /// </summary>
        private bool _passed = true;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The activity is registered with the automation helper before SetFlow runs, because
        /// SetFlow writes the expected checkpoints into _automation.Flow.
        /// </summary>
        public Test_WordVideos(ActivityDependencies dependencies, IAutomation auto) : base(dependencies)
        {
            _automation = auto;
            _logger = dependencies.Logger;
            _automation.SetupAutomation(this, true);
            SetFlow();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Passes the base Introduction step to the helper along with the current state and
        /// interaction; this state adds no checks of its own.
        /// </summary>
        [State(1)]
        public void State1()
        {
            _automation.EmptyAutomationState(Introduction, StateManager.State, StateManager.Interaction);
        }

        [State(2)]
        public void State2()
        {
            // When the helper signals that the run should end, LetsGo runs at once and the rest of
            // this state is skipped.
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                // Captured on entry so the switch below acts on the interaction that was current
                // when this tick began.
                _currentInteraction = StateManager.Interaction;
                #region Activity Interactions

                // The inner catch logs activity failures, so the automation step below still runs;
                // the outer catch logs failures in the automation code itself.
                try
                {
                    ChooseVid();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion Activity Interactions

                #region Automation Animations

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // Ticks alternate between pressing and releasing. The first tick presses clip
                    // 0, the second releases it, the third presses clip 1, and so on.
                    case 3://click each vid less part in an alternating pound/release pattern
                        if (_mouseButtonReleased)
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Clicking Video - " + DateTime.Now.Millisecond);
                            _mouseButtonReleased = false;
                            // The post-increment clicks the clip at the current index and then
                            // moves the counter on to the next clip.
                            _automation.Controller.ClickOnSprite(test_clipSmallHighlightList[_videoClipNum++], true);
                        }
                        else
                        {
                            _logger.Info("@@@@ DEBUG @@@@ - Releasing Mouse Button - " + DateTime.Now.Millisecond);
                            _mouseButtonReleased = true;
                            _automation.Controller.ReleaseMouseButton();
                        }
                        break;

                }

                #endregion Automation Animations
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(3)]
        public void State3()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region Activity Interactions

                try
                {
                    PlayVid();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion Activity Interactions

                #region Verifications

                string text;
                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // The word of the most recently clicked clip, at index _videoClipNum - 1, must
                    // appear wrapped in a color tag built from the highlight color. For example,
                    // after two clicks it checks test_wordsList[1].
                    case 17:
                        //Insure that the proper word is highlighted.
                        text = test_text.GetTextMeshText(true);
                        if (!text.Contains("<color=" + ColorToHexString(test_textHighlightColor) + ">" + test_wordsList[_videoClipNum - 1].Word + "</color>"))
                        {
                            _logger.Error("**AUTOMATION TEST FAILED** - Word (" + test_wordsList[_videoClipNum - 1] + ") is NOT highlighted.  Full sentence (" + text + ")");
                            // A failed check is recorded here, but the run carries on to the end
                            // so the final result is still posted.
                            _passed = false;
                        }
                        break;
                 }

                #endregion Verifications
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(4)]
        public void State4()
        {
            if (_automation.CheckToEndActivity()) { LetsGo(); return; }
            try
            {
                _currentInteraction = StateManager.Interaction;
                #region Activity Interactions

                try
                {
                    Reward();
                }
                catch (Exception e)
                {
                    _automation.LogActivityError(e, StateManager.State, StateManager.Interaction);
                }

                #endregion Activity Interactions

                #region Verifications

                switch (_currentInteraction)
                {
                    case 0:
                        _automation.VerifyFlow(StateManager.State, _currentInteraction);
                        break;
                    // On the first tick at interaction 11 or 12, flow verification is folded into
                    // the pass flag and the result is posted. Later ticks hand control on through
                    // AutomationLetsGo, so the result is not posted twice.
                    case 11:
                    case 12:
                        if (!_posted)
                        {
                            _passed = _automation.VerifyFlowAtEnd(_passed);
                            _posted = true;
                            _automation.PostFinalResult(_passed);
                        }
                        else
                        {
                            _automation.AutomationLetsGo(this);
                        }
                        break;
                 }

                #endregion Verifications
            }
            catch (Exception e)
            {
                _automation.LogAutomationError(e, StateManager.State, StateManager.Interaction);
            }
        }

        [State(5)]
        public void State5()
        {
            // Passes the base CueBooster step to the helper, like State1, with no extra checks.
            _automation.EmptyAutomationState(CueBooster, StateManager.State, StateManager.Interaction);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Writes each channel as two hex digits in R, G, B, A order after a '#', then lowercases
        /// the whole string. For example, R=255, G=0, B=128, A=255 gives "#ff0080ff", which is the
        /// form that the check in State3 looks for inside the text.
        /// </summary>
        private string ColorToHexString(QuaviTix.Color color)
        {
            var colorString = new StringBuilder("#");
            colorString.Append(color.R.ToString("X2"));
            colorString.Append(color.G.ToString("X2"));
            colorString.Append(color.B.ToString("X2"));
            colorString.Append(color.A.ToString("X2"));
            return colorString.ToString().ToLower();
        }  

        /// <summary>
        /// Registers each expected checkpoint as "state.0", initially false, so that VerifyFlow at
        /// interaction 0 can mark it as reached. A state whose enum value is 3 produces the key
        /// "3.0".
        /// </summary>
        private void SetFlow()
        {
            // Only whether the cue list is null matters here; its contents are not read.
            var cueList = test_dynamicDataProvider.GetCueList(DataSet);
            if(cueList != null)
            {
                if (DataSet == 55) //This DataSet only has 4 interactions to verify
                {
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.Introduction_Warmup), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.ChooseNVideos), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.PlayVideos), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.Reward), false);
                }
                else
                {
                    // Any other data set that has a cue list also expects the LetsGo checkpoint,
                    // giving five entries.
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.Introduction_Warmup), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.ChooseNVideos), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.PlayVideos), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.Reward), false);
                    _automation.Flow.Add(string.Format("{0}.0", (int)States.LetsGo), false);
                }
            }
            else
            {
                // With no cue list, the LetsGo checkpoint is left out, the same as for data set
                // 55.
                _automation.Flow.Add(string.Format("{0}.0", (int)States.Introduction_Warmup), false);
                _automation.Flow.Add(string.Format("{0}.0", (int)States.ChooseNVideos), false);
                _automation.Flow.Add(string.Format("{0}.0", (int)States.PlayVideos), false);
                _automation.Flow.Add(string.Format("{0}.0", (int)States.Reward), false);
            }
        }
        #endregion Private Methods
    }
}
