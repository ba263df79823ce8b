/*
 * Holds one practice dataset as a list of words, each with a skill, a definition and a list of
 * graphics.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VocabularioDeLecturaPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<VocabularioDeLecturaPracticaWordInfo> WordInfo { get; set; }
        public VocabularioDeLecturaPracticaDatasetData()
        {
            // Only this list is created here; each item's GraphicList starts null.
            WordInfo = new List<VocabularioDeLecturaPracticaWordInfo>();
        }
    }

    public class VocabularioDeLecturaPracticaWordInfo
    {
        public string Skill { get; set; }
        public string Definition { get; set; }
        public string TargetWord { get; set; }
        public List<string> GraphicList { get; set; }
    }
}
