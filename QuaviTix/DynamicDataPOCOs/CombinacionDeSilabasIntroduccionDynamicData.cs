/*
 * Holds one numbered dataset of words, each with a graphic, a syllable count and up to four
 * syllables, every syllable paired with an elongated audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CombinacionDeSilabasIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<CombinacionDeSilabasIntroduccionWordData> Words { get; set; }
    }

    public class CombinacionDeSilabasIntroduccionWordData {
        public string Word { get; set; }
        public string Graphic { get; set; }
        /// <summary>
        /// The syllables sit in four fixed slots, and nothing here checks NumSyllables against
        /// which slots are filled, so a five-syllable word has nowhere to go.
        /// </summary>
        public int NumSyllables { get; set; }
        public string FirstSyllable { get; set; }
        public string SecondSyllable { get; set; }
        public string ThirdSyllable { get; set; }
        public string FourthSyllable { get; set; }
        public string FirstSyllableAudioElong { get; set; }
        public string SecondSyllableAudioElong { get; set; }
        public string ThirdSyllableAudioElong { get; set; }
        public string FourthSyllableAudioElong { get; set; }
    }
}
