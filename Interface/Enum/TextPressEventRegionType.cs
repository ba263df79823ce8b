using System;

namespace Imagine.Interface.Enum
{
    public enum TextPressEventRegionType
    {
        ExactTextSize,
        WHOLE_TEXT,
        NonTransparentPixel,
        LETTERS_ONLY,
    }
}
