using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Media
{
    public interface IPointer : IGraphic, IPausable
    {
        PathInfo[] LastPathRan { get; }
        PointerWaitEvent ReplayLastSequence();
        void Dispose();
    }
}
