/*
 * Holds one dataset's grade, whether it is first in its grade or an assessment, and its questions.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of ContextClues.
    /// </summary>
    public class ContextCluesDatasetData
    {
        public int Dataset { get; set; }
        public int Grade { get; set; }
        public bool FirstInGrade { get; set; }
        public bool Assessment { get; set; }
        /// <summary>
        /// Starts empty and is null only if a caller assigns null.
        /// </summary>
        public List<ContextCluesQuestionData> Questions { get; set; } = new List<ContextCluesQuestionData>();
    }
}
