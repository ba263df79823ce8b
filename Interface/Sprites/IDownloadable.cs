/*
 * A download request that returns a waitable event, paired with a downloaded flag.
 */
using Imagine.Interface.Event;

namespace Imagine.Interface.Sprites
{
    public interface IDownloadable
    {
        bool IsDownloaded { get; }
        DownloadWaitEvent Download();
    }
}
