using System.Collections.Generic;
using Imagine.Interface.WireEntities;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// What the server sent about earlier work with the next activity: the placement test
    /// section, earlier recordings, test results and the skills expected to be scored.
    /// </summary>
    public interface IPreviousActivityData
    {
        TestSection PlacementTestSection { get; set; }
        RecordingInfo[] PreviousRecordings { get; set; }
        TestSectionInstance TestResults { get; set; }
        List<string> ExpectedSkills { get; set; }
    }
}
