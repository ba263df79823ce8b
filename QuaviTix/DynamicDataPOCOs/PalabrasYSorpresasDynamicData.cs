/*
 * Holds one numbered dataset with a sentence and its audio plus a list of words. Each word carries
 * its article, icon and mask graphic names, a crayon, a coloring instruction and audio names.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class PalabrasYSorpresasDatasetData
    {
        public int DatasetNum { get; set; }
        public string Sentence { get; set; }
        public string SentenceAudio { get; set; }
        public List<PalabrasYSorpresasWordData> Words { get; set; }
    }

    public class PalabrasYSorpresasWordData
    {
        public string Word { get; set; }
        public string Article { get; set; }
        public string JackBoxIcon { get; set; }
        public string ColoringIcon { get; set; }
        public string Mask { get; set; }
        public string WordAudio { get; set; }
        public string ArticleAudio { get; set; }
        public string Crayon { get; set; }
        public string ColoredIcon { get; set; }
        public string CrayonAudio { get; set; }
        public string ColorInstruct { get; set; }
    }
}
