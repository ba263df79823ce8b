/*
 * Sets up the MazelCannon activity. The constructor turns off the 2D camera and its audio
 * listener. On the first interaction of its single state, it marks itself non-sequenced, loads the
 * MazelCannon scene and disables the nav bar.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;

namespace Imagine.Activities.MazelCannon
{
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.All)]
    public class MazelCannon : Activity
    {
        private IScene _scene;

        public MazelCannon(ActivityDependencies dependencies, ICameras cameras)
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
                    _scene = InitializeScene(@"MazelCannon");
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
