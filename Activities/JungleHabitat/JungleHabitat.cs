/*
 * Jungle habitat activity: the constructor turns off the 2D camera and its audio listener.
 * Interaction 0 loads the "JungleHabitat" scene and disables the nav bar, and interaction 1 clears
 * the camera tag and unloads the bundle.
 */
using System;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.JungleHabitat {
    [ActivityVisibility(Interface.Enum.ReleaseLevel.Release,
        Interface.Enum.ReleaseVisibility.Student)]
    public class JungleHabitat : Activity3D{
        private Interface.ICameras _cameras;

        public JungleHabitat(ActivityDependencies dependencies, Interface.ICameras cameras) : base(dependencies) {
            _cameras = cameras;
            _cameras.Camera2D.DisableAudioListener();
            _cameras.Camera2D.Enabled = false;
        }

        [State(1)]
        public void Intro_State() {
            switch(StateManager.Interaction) {
                case 0:
                    _nonSequencedActivity = true;
                    LoadScene();
                    NavBar.Disable();
                    break;
                case 1:
                    _cameras.Camera2D.GameObject.tag = "Untagged";
                    // If InitializeScene left Scene null, the base UnloadBundle does nothing, so
                    // this step has no effect without a scene.
                    UnloadBundle();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void LoadScene() {
            Scene = InitializeScene("JungleHabitat");
        }
    }
}
