/*
 * Scroll-wheel modes; Disabled comes first, so it is the default.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum ScrollWheel
    {
        Disabled,
        Vertical,
        Horizontal,
    }
}
