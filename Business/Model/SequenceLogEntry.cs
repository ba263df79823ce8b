/*
 * A log record keyed by a Guid, holding a timestamp, type, strand, lesson, explanation and
 * decision as plain strings, and the student ID.
 */
using System;

namespace Imagine.Business.Model
{
    public class SequenceLogEntry
    {
        public Guid SequenceLogID { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Type { get; set; }

        public string Strand { get; set; }

        public string Lesson { get; set; }

        public string Explanation { get; set; }

        public string Decision { get; set; }

        public long StudentID { get; set; }
    }
}
