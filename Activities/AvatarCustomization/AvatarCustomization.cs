/*
 * Avatar customization activity. Interaction 0 of state 1 creates the splash graphic, and
 * interaction 1 shows it at 800 by 600 from the origin while the scene loads. It then hands off to
 * the shared wait state, which hides the splash once the scene is ready.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;

namespace Imagine.Activities.AvatarCustomization
{
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Student)]
    public class AvatarCustomization : Activity3D
    {
        public AvatarCustomization(ActivityDependencies dependencies, ICameras cameras) : base(dependencies)
        {
            // Depth-only clearing keeps the 2D camera from painting over what other cameras have
            // already rendered.
            cameras.Camera2D.SwitchToDepthOnly();
            cameras.Camera2D.DisableAudioListener();
        }

        [State(1)]
        public void Intro_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    SplashScreen = InitializeGraphic("SplashScreen");
                    _nonSequencedActivity = true;
                    NavBar.Disable();
                    break;
                case 1:
                    SplashScreen.Resize(800, 600);
                    SplashScreen.Location = Point.Origin;
                    LoadScene();
                    StateManager.GoToState(WAIT_FOR_SCENE_READY_STATE);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void LoadScene()
        {
            Scene = InitializeScene("AvatarCustomization");
        }
    }
}
