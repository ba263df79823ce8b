using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// A story page of TimeSeekers as it is shown: one illustration (the first page's) over the
    /// sentences of all its pages.
    /// </summary>
    public class TimeSeekersStoryPageGroup
    {
        public List<TimeSeekersStoryPage> StoryPages { get; set; }
    }
}
