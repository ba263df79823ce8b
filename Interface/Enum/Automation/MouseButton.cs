/*
 * Automation mouse-button enum with a single member, Left.
 */
using System;

namespace Imagine.Interface.Enum.Automation
{
    public enum MouseButton
    {
        Left,
    }
}
