using System.Linq;
using Imagine.Framework;
using Imagine.Interface.Event;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Waits until the placeholder (stub) media used for missing records has loaded: its audio,
    /// graphic, video and animation loaders all report done.
    /// </summary>
    public class DownloadStubWaitEvent : DownloadWaitEvent
    {
        private readonly Stub _stub;

        public DownloadStubWaitEvent(Stub stub)
            : base(null)
        {
            _stub = stub;
        }

        public override bool IsDownloaded
        {
            get
            {
                return new[] { _stub.AudioElementLoader, _stub.GraphicElementLoader, _stub.VideoElementLoader, _stub.AnimationElementLoader }
                    .All(loader => loader == null || loader.CheckDownloadStatus());
            }
        }
    }
}
