/*
 * Selection needs both a pattern name and a PatternType, and the result is reported through
 * PatternSelected.
 */
using System;

namespace Imagine.Mercury
{
    public interface IPatternPicker
    {
        event EventHandler<PatternEventArgs> PatternSelected;

        void SelectPattern(string patternName, PatternType patternType);
    }
}
