/*
 * Extends AlphabetBlackoutData with a string-to-string map of skill names.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class SilabasPracticaData : AlphabetBlackoutData {
        public Dictionary<string, string> SkillNames { get; set; }
    }
}
