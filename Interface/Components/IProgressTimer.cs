/*
 * Timed progress meter. Start returns a WaitEvent and defaults to 20000 ms, Pause and
 * Resume(millis) control it mid-run, and FinishMeter defaults to 250 ms. Location, Opacity and
 * ZIndex are setter methods, not properties.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IProgressTimer
    {
        IGraphic test_GreenBar { get; }
        IGraphic test_RedBar { get; }
        void Dispose();
        DownloadWaitEvent Download();
        WaitEvent FadeIn(int millis, int opacity = 1);
        void FinishMeter(int millis = 250);
        void Hide();
        void Location(Point location);
        void Opacity(int opacity);
        void Pause();
        void Resume(int millis);
        WaitEvent Start(int millis = 20000);
        void StartFlashing();
        void StopFlashing();
        void ZIndex(int index);
    }
}
