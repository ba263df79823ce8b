/*
 * Holds one PointsAndReasons item as strings, with its answers in a list.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A point, its paragraph and the answers.
    /// </summary>
    public class PointsAndReasonsSet
    {
        public string Dataset { get; set; }
        public string Skill { get; set; }
        /// <summary>
        /// Held as text, not as a bool.
        /// </summary>
        public string PlayIntro { get; set; }
        public string Point { get; set; }
        public string Paragraph { get; set; }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public List<string> AnswerList { get; set; } = new List<string>();
    }
}
