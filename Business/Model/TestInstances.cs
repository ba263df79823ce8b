/*
 * Answer capture for a test section. A section instance holds question instances, each with start
 * and end times and with option instances that record clicks, selection and response latency.
 */
using System;
using System.Collections.Generic;

namespace Imagine.Business.Model
{
    public class TestSectionInstance
    {
        public long TestSectionInstanceID { get; set; }

        public List<TestQuestionInstance> QuestionInstances { get; set; }
    }

    public class TestQuestionInstance
    {
        public int TestQuestionID { get; set; }

        public List<TestOptionInstance> OptionInstances { get; set; }

        /// <summary>
        /// Non-nullable, so an unfinished question still carries a DateTime value.
        /// </summary>
        public DateTime TimeStarted { get; set; }

        public DateTime TimeCompleted { get; set; }
    }

    public class TestOptionInstance
    {
        public int TestOptionID { get; set; }

        public int ClickCount { get; set; }

        public bool IsSelected { get; set; }

        public int ResponseLatency { get; set; }
    }
}
