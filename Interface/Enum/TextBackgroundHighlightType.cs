using System;

namespace Imagine.Interface.Enum
{
    public enum TextBackgroundHighlightType
    {
        gloss,
    }
}
