/*
 * Pairs a settable dirty flag with a Render event.
 */
using System;

namespace Imagine.Interface.Primitives
{
    public interface ILazyRenderer
    {
        bool IsDirty { get; set; }
        event EventHandler<EventArgs> Render;
    }
}
