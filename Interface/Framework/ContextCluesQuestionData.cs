/*
 * Holds a passage, its target word and definition, the strategy, and lists of context clues and
 * distractors.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs.English;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One ContextClues question.
    /// </summary>
    public class ContextCluesQuestionData
    {
        public string Passage { get; set; }
        public string TargetWord { get; set; }
        public string Definition { get; set; }
        public Strategy Strategy { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<string> ContextClues { get; set; } = new List<string>();
        public List<string> Distractors { get; set; } = new List<string>();
    }
}
