/*
 * Runs an intro sequence in a single state, advanced step by step through
 * StateManager.Interaction. Step 0 creates the intro video. Step 1 places it at the origin, waits
 * on its playback and loads the optional LetsGo audio. Step 2 enables input, disables and hides
 * the nav bar, and plays that audio as an instruction. The audio overrides highlight the LetsGo
 * nav button while the LetsGo clip plays and unhighlight it when it stops, then pass every event
 * to the base class.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;

using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Controls;
using Imagine.Interface.Data;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Sprites.Spine;

namespace Imagine.Activities.SyllableFun
{
    [ProductFeature(Product.EnVision)]
    [ActivityVisibility(ReleaseLevel.Internal, ReleaseVisibility.WebAndMobile)]
    public class SyllableFun : Activity
    {
        #region Fields

        /// <summary>
        /// State id tied to Intro through the State attribute below.
        /// </summary>
        protected const int IntroState = 1;

        private IGraphic _splashScreen;
        private IVideo _video;
        private IAudio _letsGoAudio;

        #endregion Fields

        #region Constructor

        public SyllableFun(ActivityDependencies dependencies)
            : base(dependencies)
        { }

        #endregion Constructor

        #region State Handling Methods

        [State(IntroState)]
        public void Intro()
        {

            switch (StateManager.Interaction)
            {
                // _video is only assigned here, so step 1 depends on step 0 having run first.
                case 0:
                    _video = InitializeVideo("IntroVideo");
                    break;
                case 1:
                    _video.Location = Point.Origin;
                    StateManager.WaitFor(_video.Play());
                    // Loaded here so that step 2 can play it; Optional means the clip is not
                    // required.
                    _letsGoAudio = InitializeAudio("LetsGo", AudioType.Instruction, AudioRequirement.Optional);
                    break;
                case 2:
                    EnableUserInput(15000);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.LegacyShow(false);
                    AudioManager.PlayInstruction(_letsGoAudio);
                    break;
                default:
                    // Any interaction past 2 repeats the current one, so the state stays on its
                    // final step.
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        #endregion State Handling Methods

        #region Overrides

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Only the LetsGo clip changes the nav bar; other audio goes straight to the base
            // handler.
            switch (e.AudioRecord.Name)
            {
                case "LetsGo":
                {
                    NavBar.Highlight(NavBarButton.LetsGo);
                    break;
                }
            }
            base.AudioManager_AudioStarted(sender, e);
        }
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.AudioRecord.Name)
            {
                // This mirrors the highlight in AudioStarted, so the button is highlighted only
                // while LetsGo is playing.
                case "LetsGo":
                {
                    NavBar.Unhighlight(NavBarButton.LetsGo);
                    break;
                }
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        #endregion Overrides
    }
}
