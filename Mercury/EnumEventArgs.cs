using System;
using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Event args to pass around the string representation of an enum value. This is more general purpose...
    /// </summary>
    public class EnumEventArgs : EventArgs
    {
        public String EnumStringValue;

        public EnumEventArgs(String enumValue)
        {
            // Any text is kept as given; nothing here checks that it names an enum value.
            EnumStringValue = enumValue;
        }
    }
}
