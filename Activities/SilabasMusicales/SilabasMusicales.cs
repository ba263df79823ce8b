/*
 * Defines an activity that plays an intro video, then a spoken instruction, and then hands control
 * to the user. Activity_State is bound to state 1 and branches on StateManager.Interaction, so
 * each interaction step runs one case in order: load the video, show and play it, play the
 * instruction and set up the nav bar, then enable input.
 */
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.SilabasMusicales
{
    [ProductFeature(Product.BaseProduct)]
    [ActivityVisibilityAttribute(ReleaseLevel.RestrictedCustomer, ReleaseVisibility.OverridenForDefault)]
    [ActivitySequenceName("SílabasMusicales")]
    public class SilabasMusicales : Activity
    {
        protected const int ActivityState = 1;
        private IVideo _video;
        private IAudio _letsGoAudio;
        public SilabasMusicales(ActivityDependencies dependencies)
            : base(dependencies) { }

        /// <summary>
        /// Exposes the video created in interaction 0, and it is null before that step runs.
        /// </summary>
        protected IVideo test_video { get { return _video; } }

        [State(ActivityState)]
        public void Activity_State()
        {

            switch (StateManager.Interaction)
            {
                case 0:
                    _video = InitializeVideo("video");
                    break;

                case 1:
                    _video.Location = new Point(0, 0);
                    _video.Visible = true;
                    StateManager.WaitFor(_video.Play());
                    _letsGoAudio = InitializeAudio("narrator_letsgo_esp");
                    break;

                case 2:
                    AudioManager.PlayInstruction(_letsGoAudio);
                    NavBar.EnableButton(NavBarButton.Play, false);
                    NavBar.StartFlashing(NavBarButton.Play);
                    NavBar.LegacyShow(false);
                    break;

                case 3:
                    // 15e3 is a double literal, so the cast yields 15000.
                    EnableUserInput((int)15e3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
