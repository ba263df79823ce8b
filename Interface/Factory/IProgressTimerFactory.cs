/*
 * Creates a progress timer from a media set, vertical unless told otherwise.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;

namespace Imagine.Interface.Factory
{
    public interface IProgressTimerFactory
    {
        IProgressTimer Create(IMediaSet mediaSet, bool vertical = true);
    }
}
