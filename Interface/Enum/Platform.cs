/*
 * Platforms the program may run on; iPad is the default value, not Unknown.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum Platform
    {
        iPad,
        WebPlayer,
        Chromebook,
        Android,
        DesktopWindows,
        Editor,
        WebGL,
        Windows10,
        DesktopOSX,
        Unknown,
    }
}
