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
            // Starting a load that has already started or finished does nothing.
            foreach (var loader in Loaders.Where(loader => loader != null))
            {
                loader.Load();
            }
        }

        private IMediaElementLoader[] Loaders
        {
            get { return new[] { _stub.AudioElementLoader, _stub.GraphicElementLoader, _stub.VideoElementLoader, _stub.AnimationElementLoader }; }
        }

        public override bool IsDownloaded
        {
            get
            {
                return Loaders.All(loader => loader == null || loader.CheckDownloadStatus());
            }
        }
    }
}
