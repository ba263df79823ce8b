/*
 * Holds one numbered dataset with one entry for each of the vowels A, E, I, O and U, each giving a
 * target, a blank, a syllable and two distractors. A second part lists blank, vowel and target
 * items for a named consonant.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class SilabasPicaPicaDatasetData
    {
        public int DatasetNum { get; set; }
        public string Part2Consonant { get; set; }
        /// <summary>
        /// The vowels are five fixed properties, not a keyed collection, so a lookup by vowel
        /// letter must map to the matching property.
        /// </summary>
        public SilabasPicaPicaVowelData A { get; set; }
        public SilabasPicaPicaVowelData E { get; set; }
        public SilabasPicaPicaVowelData I { get; set; }
        public SilabasPicaPicaVowelData O { get; set; }
        public SilabasPicaPicaVowelData U { get; set; }
        public List<SilabasPicaPicaPart2Data> Part2 { get; set; }
    }

    public class SilabasPicaPicaVowelData
    {
        public string Target { get; set; }
        public string Blank { get; set; }
        public string Syllable { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
    }

    public class SilabasPicaPicaPart2Data
    {
        public string Blank { get; set; }
        public string Vowel { get; set; }
        public string Target { get; set; }
    }
}
