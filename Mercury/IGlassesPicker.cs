/*
 * Pairs a string-keyed SelectGlasses entry point with a GlassesSelected event carrying
 * GlassesEventArgs.
 */
using System;

namespace Imagine.Mercury
{
    public interface IGlassesPicker
    {
        event EventHandler<GlassesEventArgs> GlassesSelected;

        void SelectGlasses(string type);
    }
}
