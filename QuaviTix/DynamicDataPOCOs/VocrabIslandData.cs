using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Vocrab Island dataset: a number and the word questions loaded for it.
    /// </summary>
    public class VocrabIslandData
    {
        /// <summary>
        /// One word question: the target word, its correct and distractor definitions, and a sample
        /// sentence showing the word.
        /// </summary>
        public class WordInfo
        {
            // skill names/tags this question belongs to (e.g. idioms)
            public List<string> SkillNames { get; set; }

            // name of the dataset this question belongs to
            public string DatasetName { get; set; }

            // word/phrase that the user is told to find the meaning of
            public string TargetWord { get; set; }

            // part of speech for the target word
            public string PartOfSpeech { get; set; }

            // correct definition of the word/phrase
            public string CorrectDefinition { get; set; }

            // distractor definitions for the word/phrase
            public List<string> Distractors { get; set; }

            // sentence for the about the word
            public string Sentence { get; set; }

            // the word in the sentence
            public string WordInSentence { get; set; }

            // alternate forms of the target word that need to be included in the valid word list
            public List<string> AltWordForms { get; set; }

            // illustration type is used to mix and match iconic and keyword illustrations from different datasets
            public string IllustrationType { get; set; }

            /// <summary>
            /// The three lists start empty, not null, so callers can append skills, distractors and
            /// alternate forms right away. The string properties stay null until they are set.
            /// </summary>
            public WordInfo()
            {
                SkillNames = new List<string>();
                Distractors = new List<string>();
                AltWordForms = new List<string>();
            }
        }

        public int Dataset { get; set; }
        public List<WordInfo> QuestionData { get; set; }

        /// <summary>
        /// QuestionData starts empty rather than null.
        /// </summary>
        public VocrabIslandData()
        {
            QuestionData = new List<WordInfo>();
        }
    }
}
