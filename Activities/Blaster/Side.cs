/*
 * Side flags that combine with bitwise OR; for example, Left | Top is 9.
 */
using System;

namespace Imagine.Activities.Blaster {
    [Flags]
    internal enum Side {
        Left = 1,
        Right = 4,
        Top = 8,
        Bottom = 16
    }
}
