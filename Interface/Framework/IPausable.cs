namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Something the pause framework can start, stop, pause and resume. Pauses nest: PauseCount
    /// counts them, and the On* methods are the hooks the framework calls.
    /// </summary>
    public interface IPausable
    {
        int PauseCount { get; set; }
        bool HasStartBeenCalled { get; set; }
        bool HasOnStartedBeenCalled { get; set; }
        bool IsPaused { get; }
        bool IsPlaying { get; }
        void OnStart();
        void OnStop();
        void OnPause();
        void OnResume();
    }
}
