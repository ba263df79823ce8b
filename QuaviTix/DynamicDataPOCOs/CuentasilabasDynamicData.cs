/*
 * Holds one numbered dataset of words, each with a graphic, a difficulty level, a light-button
 * count and up to five syllables, each with its audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class CuentasilabasDatasetData
    {
        public int DatasetNum { get; set; }
        public List<CuentasilabasWordData> Words { get; set; }
    }

    public class CuentasilabasWordData
    {
        public string Word { get; set; }
        public string WordGraphic { get; set; }
        public int DifficultyLevel { get; set; }
        public int NumLightButtons { get; set; }
        /// <summary>
        /// Syllables sit in five fixed text-and-audio slots rather than a list, so a sixth cannot
        /// be stored and nothing here records how many of the slots are filled.
        /// </summary>
        public string SyllableText1 { get; set; }
        public string SyllableAudio1 { get; set; }
        public string SyllableText2 { get; set; }
        public string SyllableAudio2 { get; set; }
        public string SyllableText3 { get; set; }
        public string SyllableAudio3 { get; set; }
        public string SyllableText4 { get; set; }
        public string SyllableAudio4 { get; set; }
        public string SyllableText5 { get; set; }
        public string SyllableAudio5 { get; set; }
    }
}
