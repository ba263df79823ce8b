using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One placement-test question: its id, its layout (a ClientTestFormatType name), its text,
    /// media, passage (null when it has none) and answer options.
    /// </summary>
    public class TestQuestion
    {
        public string TestQuestionId { get; set; }

        public string Layout { get; set; }

        public string Text { get; set; }

        public List<TestMedia> MediaItems { get; set; }

        public TestPassage TestPassage { get; set; }

        public List<TestQuestionTestOption> TestQuestionTestOptions { get; set; }
    }
}
