/*
 * Visualization types named in mixed case styles; MULTIPLE_BARS comes first, so it is the default.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum VisualizationType
    {
        MULTIPLE_BARS,
        Wall,
        FourierTransform,
        Radial,
        Bar,
        Vertical,
        XLeft,
        VOLUME_BAR,
        WHOLE_OBJECT,
        FREQUENCY,
    }
}
