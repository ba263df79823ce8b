/*
 * Runs the Sandbox3D activity. The constructor turns off the 2D camera's audio listener and the
 * camera. The first interaction marks the activity non-sequenced, loads the scene through
 * LoadScene and disables the nav bar. The second untags the 2D camera and calls UnloadBundle, and
 * later interactions repeat.
 */
using Imagine.Activities;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;

namespace Imagine.Activities.Sandbox3D
{
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.All)]
    public class Sandbox3D : Activity3D
    {
        /// <summary>
        /// The cameras are kept because the second interaction changes the 2D camera again.
        /// </summary>
        private ICameras _cameras;

        public Sandbox3D(ActivityDependencies dependencies, ICameras cameras)
			: base(dependencies)
        {
            _cameras = cameras;
            _cameras.Camera2D.DisableAudioListener();
            _cameras.Camera2D.Enabled = false; 
        }

        [State(1)]
        public void Intro_State()
        {
            int interation = StateManager.Interaction;
            switch (interation)
            {
                case (int)StateIteration.First:
                    _nonSequencedActivity = true;
                    LoadScene();
                    NavBar.Disable();
                    break;
                case (int)StateIteration.Second:
                    // "Untagged" is Unity's default tag, so tag lookups no longer find the 2D
                    // camera.
                    _cameras.Camera2D.GameObject.tag = "Untagged";
                    UnloadBundle();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Overrides the base LoadScene so the scene is stored in the inherited Scene property.
        /// </summary>
        public override void LoadScene()
        {
            Scene = InitializeScene(@"Sandbox3D");
        }
    }
}
