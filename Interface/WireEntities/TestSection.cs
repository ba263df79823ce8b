using System;
using System.Collections.Generic;

namespace Imagine.Interface.WireEntities
{
    /// <summary>
    /// The placement-test section the cloud hands the client: the id of this sitting of it, its
    /// test type (a TestType name), the portion needed to pass, its questions and the server's
    /// time when it was sent.
    /// </summary>
    public class TestSection
    {
        public string TestSectionInstanceId { get; set; }

        public string TestType { get; set; }

        public double MinimumPortion { get; set; }

        public List<TestQuestion> TestQuestions { get; set; }

        public DateTime ServerDateTime { get; set; }
    }
}
