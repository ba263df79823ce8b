/*
 * Holds one book's number, category, story type and glossary flag, and four question lists of the
 * same UWIRQuestionData type: general, pre, mid and end questions. All four lists start empty, so
 * code can add to them without null checks.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of UWIR: a book and its questions.
    /// </summary>
    public class UWIRDatasetData
    {
        public int BookNum { get; set; }
        public string BookCategory { get; set; }
        public string StoryType { get; set; }
        public bool UseGlossary { get; set; }
        public List<UWIRQuestionData> Questions { get; set; } = new List<UWIRQuestionData>();
        public List<UWIRQuestionData> PreQuestions { get; set; } = new List<UWIRQuestionData>();
        public List<UWIRQuestionData> MidQuestions { get; set; } = new List<UWIRQuestionData>();
        public List<UWIRQuestionData> EndQuestions { get; set; } = new List<UWIRQuestionData>();
    }
}
