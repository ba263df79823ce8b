using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// The reading or listening passage a placement-test question is asked about: its id, text and
    /// media.
    /// </summary>
    public class TestPassage
    {
        public string PassageId { get; set; }

        public string Text { get; set; }

        public List<TestMedia> MediaItems { get; set; }
    }
}
