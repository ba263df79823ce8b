/*
 * Holds one comic dataset as a list of panels, each naming its text, audio, graphic and
 * target-word assets.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class VocabularioComicoDatasetData
    {
        public int DatasetNum { get; set; }
        public string NarratorGender { get; set; }
        public string ComicGraphic { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<VocabularioComicoPanelData> Panels { get; set; }
    }

    public class VocabularioComicoPanelData
    {
        public string Text { get; set; }
        public string Audio { get; set; }
        public string Graphic { get; set; }
        public string TargetWord { get; set; }
        public string TargetWordAudio { get; set; }
        public string Sfx { get; set; }
        public string ReviewAnimation { get; set; }
    }
}
