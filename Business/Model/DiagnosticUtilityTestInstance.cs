/*
 * Flat records for diagnostic results: a test section instance with timing, counts and a pass flag
 * held as text, and a question instance whose answer outcome is also held as text.
 */
using System;

namespace Imagine.Business.Model
{
    public class DiagnosticUtilityTestInstance
    {
        public string Type { get; set; }

        public string IdentificationName { get; set; }

        public long TestSectionInstanceID { get; set; }

        public DateTime? SectionTimeStarted { get; set; }

        public DateTime? SectionTimeCompleted { get; set; }

        public string TestReferenceName { get; set; }

        public string TestFormatType { get; set; }

        public double MinimumPortion { get; set; }

        public int TotalQuestions { get; set; }

        public int CorrectCount { get; set; }

        /// <summary>
        /// This is a fraction, not a percent: 7 correct of 10 gives 0.7. The cast forces double
        /// division, so 0 questions gives NaN (or Infinity) instead of throwing.
        /// </summary>
        public double PercentageCorrect
        {
            get { return CorrectCount/(double) TotalQuestions; }
        }

        public string TestPassed { get; set; }
    }

    public class DiagnosticUtilityTestQuestionInstance
    {
        public string IdentificationName { get; set; }

        public long TestQuestionInstanceID { get; set; }

        public string FormatType { get; set; }

        public string AnsweredCorrect { get; set; }
    }
}
