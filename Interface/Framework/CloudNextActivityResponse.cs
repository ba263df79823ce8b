using System.Collections.Generic;
using Imagine.Business.Model;
using TestSection = Imagine.Interface.WireEntities.TestSection;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The cloud's answer to a next-activity request, read from JSON: the content chosen, the
    /// placement test section if any, the names of earlier recordings and diagnostic data.
    /// </summary>
    public class CloudNextActivityResponse
    {
        public SelectedContentData SelectedContent { get; set; }
        public TestSection TestSection { get; set; }
        public RecordingMetaData[] RecordingDatas { get; set; }
        public DiagnosticDataInfo DiagnosticData { get; set; }

        /// <summary>
        /// The activity and dataset chosen, how many times it has been played and its
        /// activity-specific data.
        /// </summary>
        public class SelectedContentData
        {
            public string Activity { get; set; }
            public long DataSetNum { get; set; }
            public int TimesPlayed { get; set; }
            public ActivitySpecificData[] ActivitySpecificDatas { get; set; }
        }

        /// <summary>
        /// The skills the next activity is expected to score.
        /// </summary>
        public class DiagnosticDataInfo
        {
            public List<string> ExpectedSkillsToBeScored { get; set; }
        }
    }
}
