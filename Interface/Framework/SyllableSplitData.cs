/*
 * Holds one dataset number and its questions. Each nested QuestionData is a plain settable record
 * of a target word, its two syllables and two distractors, identify and split skill names, two
 * target sentences, three highlight-letter strings and three feedback sentences. QuestionDatas
 * starts as an empty list, while every string field reads null until set.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of SyllableSplit.
    /// </summary>
    public class SyllableSplitData
    {
        public int Dataset { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } = new List<QuestionData>();

        /// <summary>
        /// One word, its split and its feedback.
        /// </summary>
        public class QuestionData
        {
            public string DatasetName { get; set; }
            public string TargetWord { get; set; }
            public string Syllable1 { get; set; }
            public string Syllable2 { get; set; }
            public string Distractor1 { get; set; }
            public string Distractor2 { get; set; }
            public string SkillNameIdentify { get; set; }
            public string SkillNameSplit { get; set; }
            public string TargetSentence1 { get; set; }
            public string TargetSentence2 { get; set; }
            public string HighlightLetters1 { get; set; }
            public string HighlightLetters2 { get; set; }
            public string HighlightLetters3 { get; set; }
            public string FeedbackSentence1 { get; set; }
            public string FeedbackSentence2 { get; set; }
            public string FeedbackSentence3 { get; set; }
        }
    }
}
