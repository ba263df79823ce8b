/*
 * Holds one response-to-text prompt record: dataset, lesson, skill, book title, grade level,
 * passage type, prompt text and Lexile level.
 */
namespace QuaviTix.DynamicDataPOCOs{
    public class ResponseToTextDataPOCOs
    {
        public int Dataset { get; set; }
        public string Lesson { get; set; }
        public string SkillName { get; set; }
        public string BookTitle { get; set; }
        public int GradeLevel { get; set; }
        public string PassageType { get; set; }
        public string PromptText { get; set; }
        public int LexileLevel { get; set; }
    }
}
