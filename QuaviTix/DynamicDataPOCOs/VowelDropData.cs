/*
 * Holds one dataset of target vowels, each numbered with a skill name, a pattern, the vowel and
 * exactly four word slots; the constructor starts TargetVowels empty so entries can be added
 * directly.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VowelDropData
    {

        public int Dataset { get; set; }
        public List<TargetVowel> TargetVowels { get; set; }

        public class TargetVowel
        {
            public int VowelNumber { get; set; }
            public string SkillName { get; set; }
            public string Pattern { get; set; }
            public string Vowel { get; set; }
            public string Word1 { get; set; }
            public string Word2 { get; set; }
            public string Word3 { get; set; }
            public string Word4 { get; set; }
        }

        public VowelDropData()
        {
            TargetVowels = new List<TargetVowel>();
        }
    }
}
