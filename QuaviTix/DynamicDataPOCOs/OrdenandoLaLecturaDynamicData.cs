/*
 * Holds one numbered dataset with a book type, a skill name, a flag for a following
 * multiple-choice step and a list of pages.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class OrdenandoLaLecturaDatasetData {
        public int DatasetNum { get; set; }
        public string BookType { get; set; }
        public bool FollowedByMultipleChoice { get; set; }
        public string SkillName { get; set; }

        public List<OrdenandoLaLecturaPageData> Pages { get; set; }
    }

    public class OrdenandoLaLecturaPageData {
        public string Audio { get; set; }
        /// <summary>
        /// Each page carries its own Position, so list order and this order can differ.
        /// </summary>
        public int Position { get; set; }
    }
}
