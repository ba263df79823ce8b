/*
 * Holds one news article for comprehension questions: title, text, byline, date and main idea. Its
 * questions each have a type, text, skill labels, answer choices and a list of correct answers,
 * which can hold more than one.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs{
    public class NewsbreakComprehensionPOCOs
    {
        public int Dataset { get; set; }
        public string ArticleTitle { get; set; }
        public string ArticleText { get; set; }
        public string ArticleByline { get; set; }
        public string ArticlePublicationDate { get; set; }
        public string MainIdea { get; set; }
        public List<NbComprehensionQuestionData> Questions { get; set; }
    }

    public class NbComprehensionQuestionData
    {
        public string QuestionType { get; set; }
        public string QuestionText { get; set; }
        public string Skill { get; set; }
        public string SupportedSkill { get; set; }
        public List<string> Answers { get; set; }
        public List<string> CorrectAnswers { get; set; }
    }
}
