/*
 * Holds one dataset of word questions, each with dataset and book numbers, a skill name, a word
 * type, the target word, an item number, an English filename and two distractors with audio
 * filenames.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class WordSurvivorDatasetData {
        public int Dataset { get; set; }
        public List<WordSurvivorWordData> Questions { get; set; }

        /// <summary>
        /// Questions starts empty; each question also stores its own Dataset, and nothing here
        /// keeps it equal to the container's.
        /// </summary>
        public WordSurvivorDatasetData() {
            Questions = new List<WordSurvivorWordData>();
        }
    }

    public class WordSurvivorWordData {
        public int Dataset { get; set; }
        public int BookNumber { get; set; }
        public string	SkillName { get; set; }
        public string	WordType { get; set; }
        public string	TargetWord { get; set; }
        public int ItemNumber { get; set; }
        public string	EnglishFilename { get; set; }
        public string	Distractor1 { get; set; }
        public string	Distractor1AudioFilename { get; set; }
        public string	Distractor2 { get; set; }
        public string	Distractor2AudioFilename { get; set; }
    }
}
