using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    /// <summary>
    /// One Word Maze dataset: a word part, its questions, and the word gates.
    /// </summary>
    public class WordMazeData
    {
        /// <summary>
        /// One question: the word to spell, two distractors, and a target sentence.
        /// </summary>
        public class QuestionData
        {
            // question number in the level
            public int QuestionNumber { get; set; }

            // name of the skill covered in this question
            public string SkillName { get; set; }

            // word the child is asked to spell in this question
            public string TargetWord { get; set; }

            // stuff on the word gates on the top line that they can choose!
            public string DistractorOne { get; set; }
            public string DistractorTwo { get; set; }
            public string TargetSentenceText { get; set; }
        }

        public int Dataset { get; set; }
        public string WordPart { get; set; }
        public List<QuestionData> QuestionDatas { get; set; } // Better be 1-20 of them!
        /// <summary>
        /// Gates that make up target words. IncorrectGates holds the gates that are not used.
        /// </summary>
        public List<string> CorrectGates { get; set; } // What is used to make the target word
        public List<string> IncorrectGates { get; set; } // Not used in this word. Yay!

        /// <summary>
        /// All three lists start empty so the loader can append to them.
        /// </summary>
        public WordMazeData()
        {
            QuestionDatas = new List<QuestionData>();
            CorrectGates = new List<string>();
            IncorrectGates = new List<string>();
        }
    }
}
