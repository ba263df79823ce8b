/*
 * Holds one numbered dataset of sight words, a sticker background name and a list of book entries,
 * each pairing a picture, a cloze sentence, its target word and an audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class AnotandoPalabrasFrecuentesDatasetData
    {
        public int DatasetNum { get; set; }
        public List<string> SightWord { get; set; }
        public string StickerBackground { get; set; }
        public List<AnotandoPalabrasFrecuentesDecodableBookData> DecodableBookData { get; set; }
    }

    public class AnotandoPalabrasFrecuentesDecodableBookData
    {
        public string Picture { get; set; }
        public string ClozeSentence { get; set; }
        public string TargetWord { get; set; }
        public string Audio { get; set; }
    }
}
