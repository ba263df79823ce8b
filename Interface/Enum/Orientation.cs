using System;

namespace Imagine.Interface.Enum
{
    /// <summary>
    /// The code spells some members more than one way; each later spelling is the same member.
    /// </summary>
    public enum Orientation
    {
        Vertical,
        Horizontal,
        ICC_X_AXIS,
        VerticalScroll,
        Up,
        Right,
        VERTICAL = Vertical,
    }
}
