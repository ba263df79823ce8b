using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One answer option of a placement-test question: its text, whether it is the right answer
    /// (Target), its id and its media.
    /// </summary>
    public class TestQuestionTestOption
    {
        public string TestOptionId { get; set; }

        public string Text { get; set; }

        public bool Target { get; set; }

        public List<TestMedia> MediaItems { get; set; }
    }
}
