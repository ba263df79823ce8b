/*
 * Holds one news article record: title, text, byline and date, a paragraph audio prefix, and a
 * photo with its caption. It also has a paired text with its title and author, a question with its
 * answer and three distractors, a renewal date, a skill name and a string-to-string map of more
 * stories. No property is initialized, so each starts null or 0.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs{
    public class NewsbreakDataPOCOs
    {
        public int Dataset { get; set; }
        public string ArticleTitle { get; set; }
        public string ArticleText { get; set; }
        public string ArticleByline { get; set; }
        public string ArticlePublicationDate { get; set; }
        public string ParagraphAudioPrefix { get; set; }
        public string PhotoFile { get; set; }
        public string PhotoCaption { get; set; }
        public string PairedTitle { get; set; }
        public string PairedAuthor { get; set; }
        public string PairedText { get; set; }
        public string QuestionPrompt { get; set; }
        public string CorrectAnswer { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string Distractor3 { get; set; }
        public string RenewalDate { get; set; }
        public string SkillName { get; set; }
        public Dictionary<string,string> MoreNewsStories { get; set; }
    }
}
