namespace QuaviTix
{
    public static class BookSegmentExtensions
    {
        /// <summary>
        /// The value that names the segment in an activity's "Segment" data, e.g. "Mid": the
        /// member's name, which the books read back with a case-insensitive Enum.Parse.
        /// </summary>
        public static string Flag(this BookSegment segment)
        {
            return segment.ToString();
        }
    }
}
