/*
 * Holds two lists of texts to animate, two sign strings, story page groups, and nested lists of
 * widths, font sizes and text locations. Unlike the other dataset types here, no list is
 * initialised, so each reads null until set.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of TimeSeekers.
    /// </summary>
    public class TimeSeekersDatasetData
    {
        public List<TimeSeekersTextToAnimate> TextsToAnimate1 { get; set; }
        public List<TimeSeekersTextToAnimate> TextsToAnimate2 { get; set; }
        public string LeoSignString1 { get; set; }
        public string LeoSignString2 { get; set; }
        public List<TimeSeekersStoryPageGroup> StoryPageGroups { get; set; }
        public List<List<double>> Widths { get; set; }
        public List<List<double>> FontSizes { get; set; }
        public List<List<Point>> TextLocations { get; set; }
    }
}
