/*
 * Holds one numbered story dataset as a list of pages, each with text, audio and a graphic plus a
 * list of clickable graphics with audio and X and Y positions.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class CuentameUnCuentoDatasetData {
        public int DatasetNum { get; set; }
        public List<CuentameUnCuentoPageNumData> PageNumData { get; set; }
    }

    public class CuentameUnCuentoPageNumData {
        /// <summary>
        /// Page numbers and clickable coordinates are strings, so callers must parse them before
        /// any arithmetic.
        /// </summary>
        public string PageNum { get; set; }
        public string PageText { get; set; }
        public string PageAudio { get; set; }
        public string PageGraphic { get; set; }
        public List<CuentameUnCuentoPageClickablesData> PageClickablesData { get; set; }
    }

    public class CuentameUnCuentoPageClickablesData {
        /// <summary>
        /// Each clickable repeats its own dataset and page numbers; nothing here checks them
        /// against the enclosing dataset or page.
        /// </summary>
        public int DatasetNum { get; set; }
        public string ClickablePageNum { get; set; }
        public string ClickableGraphic { get; set; }
        public string ClickableAudio { get; set; }
        public string ClickableX { get; set; }
        public string ClickableY { get; set; }
    }
}
