/*
 * Holds one numbered dataset of books, each with a type string, two sentences, animation and audio
 * file names and a skill name.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class FiccionYNoFiccionPracticaDatsetData {
        public int DatasetNum { get; set; }
        public List<FiccionYNoFiccionPracticaBookData> Books { get; set; }

        /// <summary>
        /// Books starts as an empty list, so entries can be added after construction without a null
        /// check.
        /// </summary>
        public FiccionYNoFiccionPracticaDatsetData() {
            Books = new List<FiccionYNoFiccionPracticaBookData>();
        }
    }

    public class FiccionYNoFiccionPracticaBookData {
        public string BookType { get; set; }
        public string SentenceOne { get; set; }
        public string SentenceTwo { get; set; }
        public string AnimationFile { get; set; }
        public string AudioFile { get; set; }
        public string SkillName { get; set; }
    }
}
