using System.Collections.Generic;
using Imagine.Interface.WireEntities;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Holds what the server last sent about earlier work with the next activity; the server
    /// communication fills it and the activities read it.
    /// </summary>
    public class PreviousActivityData : IPreviousActivityData
    {
        public TestSection PlacementTestSection { get; set; }
        public RecordingInfo[] PreviousRecordings { get; set; }
        public TestSectionInstance TestResults { get; set; }
        public List<string> ExpectedSkills { get; set; }
    }
}
