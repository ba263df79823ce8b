using System.Collections.Generic;
using System.Linq;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of LostCause: passages whose selectable phrases are causes, effects or
    /// signals.
    /// </summary>
    public class LostCauseDataCollection
    {
        public LostCauseDataCollection(int dataSet)
        {
            DataSet = dataSet;
        }

        public int DataSet { get; private set; }
        public string DataSetName { get; set; }
        public string SkillName { get; set; }
        public string GradeLevel { get; set; }
        public List<LostCauseData> Questions { get; set; } = new List<LostCauseData>();

        /// <summary>
        /// Complete when the set has a name, a skill, a grade and at least one question.
        /// </summary>
        public bool IsComplete()
        {
            return !string.IsNullOrEmpty(DataSetName)
                   && !string.IsNullOrEmpty(SkillName)
                   && !string.IsNullOrEmpty(GradeLevel)
                   && Questions.Count > 0;
        }

        /// <summary>
        /// One passage. Each selectable pairs the raw text shown in the passage (Key) with its
        /// corrected form (Value).
        /// </summary>
        public class LostCauseData
        {
            public string Passage { get; set; }
            public string PassageAudioFile { get; set; }
            public List<KeyValuePair<string, string>> Selectables { get; set; } = new List<KeyValuePair<string, string>>();
            public int CauseCount { get; set; }
            public int EffectCount { get; set; }
            public List<string> Causes { get; set; } = new List<string>();
            public List<string> Effects { get; set; } = new List<string>();
            public List<string> SelectableSignals { get; set; } = new List<string>();
            public List<string> CorrectSignals { get; set; } = new List<string>();

            public List<string> SelectablesRaw
            {
                get { return Selectables.Select(x => x.Key).ToList(); }
            }

            public List<string> SelectablesCorrected
            {
                get { return Selectables.Select(x => x.Value).ToList(); }
            }

            public string GetCorrectedFromRawSelectable(string raw)
            {
                return Selectables.Single(x => x.Key == raw).Value;
            }

            public string GetRawFromCorrectedSelectable(string corrected)
            {
                return Selectables.Single(x => x.Value == corrected).Key;
            }

            /// <summary>
            /// Complete when there is a passage with selectables, and causes, effects and their
            /// counts are given.
            /// </summary>
            public bool IsComplete()
            {
                return !string.IsNullOrEmpty(Passage)
                       && Selectables.Count > 0
                       && CauseCount > 0 && Causes.Count > 0
                       && EffectCount > 0 && Effects.Count > 0;
            }
        }
    }
}
