/*
 * Holds one decodable book's data: its name, one XML string per page, the mid and end start pages,
 * stretch and sight word lists, a lesson number, illustrator and country-of-origin flags, and
 * author, illustrator and title positions.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs {

    public class DecodableBooksDatasetData {

        public string BookName { get; set; }

        public List<string> PageXmlData { get; set; }

        public int MidStartPage { get; set; }

        public int EndStartPage { get; set; }

        public List<string> StretchWords { get; set; }

        public List<string> SightWords { get; set; }

        public bool HasIllustrator { get; set; }

        public int LessonNumber { get; set; }

        public bool HasCountryOfOrigin { get; set; }

        public Point AuthorLoc { get; set; }

        public Point IllustratorLoc { get; set; }

        public Point TitleLoc { get; set; }
    }

}
