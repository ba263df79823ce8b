/*
 * Axis choices; Z comes first, so it is the default value 0.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum Axis
    {
        Z,
        Y,
        X,
        BothAxis,
    }
}
