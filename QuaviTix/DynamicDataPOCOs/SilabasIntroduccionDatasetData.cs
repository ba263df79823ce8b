/*
 * Holds one dataset for a target word: a grayed-out vowel, review syllables, letter rotations and
 * three point lists for rotated, normal and collider letter positions.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class SilabasIntroduccionDatasetData {
        public int DatasetNum { get; set; }
        public string TargetWord { get; set; }
        public string GrayedOutVowel { get; set; }
        public List<string> ReviewScreenSyllables { get; set; }
        /// <summary>
        /// Nothing here makes the rotation and point lists the same length.
        /// </summary>
        public List<int> LetterRotation { get; set; }
        public List<Point> LetterLocationsRotated { get; set; }
        public List<Point> LetterLocationsNormal { get; set; }
        public List<Point> LetterColliderLocations { get; set; }
    }
}
