using Imagine.Interface.Framework;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// The start/pause/resume/stop protocol shared by everything that plays (audio, video,
    /// animation, timers). Pauses are counted, so nested pauses need as many resumes. A start made
    /// while paused is held back: OnStart runs when the last pause is resumed. OnPause, OnResume
    /// and OnStop only run once OnStart has run.
    /// </summary>
    public static class PausableExtensions
    {
        /// <summary>
        /// Starts the item, or holds the start back while it is paused. Returns true if OnStart
        /// ran now.
        /// </summary>
        public static bool _internal_Start(this IPausable pausable)
        {
            pausable.HasStartBeenCalled = true;
            pausable.HasOnStartedBeenCalled = false;
            if (pausable.IsPaused)
                return false;

            pausable.HasOnStartedBeenCalled = true;
            pausable.OnStart();
            return true;
        }

        /// <summary>
        /// Stops the item and forgets the start.
        /// </summary>
        public static void Stop(this IPausable pausable)
        {
            var started = pausable.HasOnStartedBeenCalled;
            pausable.HasStartBeenCalled = false;
            pausable.HasOnStartedBeenCalled = false;
            if (started)
                pausable.OnStop();
        }

        /// <summary>
        /// Marks the item as finished on its own (it has already stopped), so it no longer counts
        /// as playing.
        /// </summary>
        public static void Completed(this IPausable pausable)
        {
            pausable.HasStartBeenCalled = false;
            pausable.HasOnStartedBeenCalled = false;
        }

        public static void Pause(this IPausable pausable)
        {
            pausable.PauseCount++;
            if (pausable.PauseCount == 1 && pausable.HasOnStartedBeenCalled)
                pausable.OnPause();
        }

        public static void Resume(this IPausable pausable)
        {
            if (pausable.PauseCount <= 0)
                return;

            pausable.PauseCount--;
            if (pausable.PauseCount > 0 || !pausable.HasStartBeenCalled)
                return;

            if (pausable.HasOnStartedBeenCalled)
            {
                pausable.OnResume();
            }
            else
            {
                pausable.HasOnStartedBeenCalled = true;
                pausable.OnStart();
            }
        }
    }
}
