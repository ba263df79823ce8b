/*
 * Sends a pattern name and its slot type to PatternSelected subscribers. PatternEventArgs turns a
 * null name into "none".
 */
using QuaviTix.Extensions;
using System;

namespace Imagine.Mercury
{
    public class AvatarPatternPicker : IPatternPicker
    {
        public event EventHandler<PatternEventArgs> PatternSelected;

        #region IPatternPicker Implementation

        public void SelectPattern(string patternName, PatternType patternType)
        {
            PatternSelected.RaiseEvent(this, new PatternEventArgs(patternName, patternType));
        }

        #endregion
    }
}
