/*
 * Content levels READ and L2, with READ as the default value.
 */
using System;

namespace Imagine.Interface.Enum
{
    public enum ContentLevel
    {
        READ,
        L2,
    }
}
