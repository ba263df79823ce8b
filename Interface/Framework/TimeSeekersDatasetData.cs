using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of TimeSeekers.
    /// </summary>
    public class TimeSeekersDatasetData
    {
        public List<TimeSeekersTextToAnimate> TextsToAnimate1 { get; set; }
        public List<TimeSeekersTextToAnimate> TextsToAnimate2 { get; set; }
    }
}
