/*
 * Holds one numbered dataset of pages, each with page and image numbers kept as strings, Spanish
 * and English image text, and an image name, location and audio name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
    public class SemillasCulturalesDatasetData {
        public int DatasetNum { get; set; }
        public List<SemillasCulturalesPageData> PageData { get; set; }
    }

    public class SemillasCulturalesPageData {
        public string PageNum { get; set; }
        public string ImageNum { get; set; }
        public string ImageText { get; set; }
        public string ImageTextEnglish { get; set; }
        public string ImageName { get; set; }
        public string ImageLocation { get; set; }
        public string ImageAudio { get; set; }
    }
}
