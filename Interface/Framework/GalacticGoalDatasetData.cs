/*
 * Holds a dataset number, its sentences and the blanks for the spelling game; both lists start
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of GalacticGoal.
    /// </summary>
    public class GalacticGoalDatasetData
    {
        public int Dataset { get; set; }
        public List<GalacticGoalSentenceData> Sentences { get; set; } = new List<GalacticGoalSentenceData>();
        public List<string> SpellingGameBlanks { get; set; } = new List<string>();
    }
}
