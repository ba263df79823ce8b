using System;

namespace Imagine.Interface.Enum
{
    public enum TextPressEventRegionType
    {
        WHOLE_TEXT,
        LETTERS_ONLY,
        // The activities' names for a press region of the letters themselves, which the text
        // reads as LETTERS_ONLY.
        ExactTextSize = LETTERS_ONLY,
        NonTransparentPixel = LETTERS_ONLY,
    }
}
