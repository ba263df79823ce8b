using System;

namespace Imagine.Interface.Enum
{
    public enum ResizeType
    {
        ByScale,
    }
}
