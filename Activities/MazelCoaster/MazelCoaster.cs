/*
 * Sets up the MazelCoaster activity. The constructor turns off the 2D camera and its audio
 * listener. On the first interaction of its single state, it marks itself non-sequenced, loads the
 * MazelCoaster scene and disables the nav bar.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;

namespace Imagine.Activities.MazelCoaster
{
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Internal)]
    public class MazelCoaster : Activity
    {
        private IScene _scene;

        public MazelCoaster(ActivityDependencies dependencies, ICameras cameras)
			: base(dependencies)
        {
            cameras.Camera2D.Enabled = false;
            cameras.Camera2D.DisableAudioListener();
        }

        [State(1)]
        public void Intro_State()
        {
            int interation = StateManager.Interaction;
            switch (interation)
            {
                case (int)StateIteration.First:
                    _nonSequencedActivity = true;
                    _scene = InitializeScene(@"MazelCoaster");
                    NavBar.Disable();
                break;
                default:
                    // Any later interaction calls RepeatInteraction rather than loading the scene
                    // again.
                    StateManager.RepeatInteraction();
                break;
            }
        }
    }
}
