using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// The results of one sitting of a placement-test section: a record per answered question.
    /// </summary>
    public class TestSectionInstance
    {
        public string TestSectionInstanceId { get; set; }

        public List<TestQuestionInstance> TestQuestionInstances { get; set; }
    }
}
