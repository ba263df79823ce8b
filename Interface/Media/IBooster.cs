/*
 * Declares a downloadable booster whose actions (exit left, move, point, speak an audio sequence,
 * zoom and unzoom) each return a BoosterWaitEvent.
 */
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using QuaviTix.Tasks;

namespace Imagine.Interface.Media
{
    public interface IBooster : IDownloadable
    {
        BoosterWaitEvent ExitLeftAndWait();
        BoosterWaitEvent MoveToAndWait(double x, double y);
        BoosterWaitEvent PointAtAndWait(double x, double y);
        BoosterWaitEvent SayAndWait(AudioSequence audioSequence);
        BoosterWaitEvent ZoomToShowAndWait();
        BoosterWaitEvent UnZoomAndWait();
    }
}
