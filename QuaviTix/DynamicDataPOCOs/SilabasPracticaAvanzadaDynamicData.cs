/*
 * Holds one numbered dataset of items, each with a skill name, four button strings and eight
 * target strings.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {
    public class SilabasPracticaAvanzadaDatasetData {
        public int DatasetNum { get; set; }
        public List<SilabasPracticaAvanzadaData> Data { get; set; }

        /// <summary>
        /// Data starts empty, so items can be appended after construction.
        /// </summary>
        public SilabasPracticaAvanzadaDatasetData() {
            Data = new List<SilabasPracticaAvanzadaData>();
        }
    }

    public class SilabasPracticaAvanzadaData {
        public string SkillName { get; set; }
        /// <summary>
        /// Buttons and targets are fixed numbered slots, so code that walks them must name each
        /// property, and there is no room for a fifth button or a ninth target.
        /// </summary>
        public string Button1 { get; set; }
        public string Button2 { get; set; }
        public string Button3 { get; set; }
        public string Button4 { get; set; }
        public string Target1 { get; set; }
        public string Target2 { get; set; }
        public string Target3 { get; set; }
        public string Target4 { get; set; }
        public string Target5 { get; set; }
        public string Target6 { get; set; }
        public string Target7 { get; set; }
        public string Target8 { get; set; }
    }
}
