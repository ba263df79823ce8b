using System;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// Loaded media held by a media element loader (a texture, clip, movie, animation or asset
    /// bundle). Disposing releases what it holds.
    /// </summary>
    public abstract class MediaElement : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
