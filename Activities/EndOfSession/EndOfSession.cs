/*
 * End-of-session activity that loads its 3D scene with the 2D camera switched off. When the scene
 * comes back, the game is paused and the 2D camera's tag is cleared before the bundle is unloaded.
 * When it is null, the session is terminated on the server and the loader is asked for the
 * "Initial" activity instead. It never enters the scene-ready wait state.
 */
using QuaviTix;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;

namespace Imagine.Activities.EndOfSession
{
    [ActivityVisibility(ReleaseLevel.Development, ReleaseVisibility.Public)]
    public class EndOfSession : Activity3D
    {
        private ICameras _cameras;
        private readonly IServerCommunication _serverCommunication;
        private readonly ISessionData _sessionData;
        private readonly IActivityLoader _activityLoader;
        private readonly IPauseManager _pauseManager;

        public EndOfSession(ActivityDependencies dependencies, ICameras cameras, IServerCommunication serverCommunication, ISessionData sessionData, IActivityLoader activityLoader, IPauseManager pauseManager) : base(dependencies)
        {
            _cameras = cameras;
            _serverCommunication = serverCommunication;
            _sessionData = sessionData;
            _activityLoader = activityLoader;
            _pauseManager = pauseManager;
            _cameras.Camera2D.DisableAudioListener();
            _cameras.Camera2D.Enabled = false;
        }

        [State(1)]
        public void Intro_State()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    _nonSequencedActivity = true;
                    LoadScene();
                    NavBar.Disable();
                    break;
                case 1:
                    // A null Scene is treated as a missing asset bundle; the break skips pausing,
                    // retagging and unloading.
                    if(Scene == null)
                    {
                        ExitGracefully();
                        break;
                    }
                    _pauseManager.Pause();
                    // Retagging to Unity's built-in "Untagged" means tag-based lookups such as
                    // Camera.main no longer match this camera.
                    _cameras.Camera2D.GameObject.tag = "Untagged";
                    UnloadBundle();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void ExitGracefully()
        {
            // Terminates the session on the server using the end reason stored in the session
            // data, then logs a warning and falls back to the "Initial" activity.
            _serverCommunication.TerminateSession(_sessionData.EndOfSessionInfo.EndReason);
            LoggingManager.Warning("Missing asset bundle. Failing gracefully");
            _activityLoader.GetNextActivity("Initial");
        }

        public override void LoadScene()
        {
            Scene = InitializeScene("EndOfSession");
        }
    }
}
