using System;
using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// One answered question: when it was started and completed (server time) and a record per
    /// option shown.
    /// </summary>
    public class TestQuestionInstance
    {
        public string TestQuestionId { get; set; }

        public DateTime TimeStarted { get; set; }

        public DateTime TimeCompleted { get; set; }

        public List<TestOptionInstance> TestOptionInstances { get; set; }
    }
}
