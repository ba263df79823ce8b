/*
 * Holds one dataset in public fields: a number, a target letter, two distractors, a path of
 * PathInfo entries and a small-letter offset point.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class LasLetrasYSusSonidosIIDatasetData {
        public int DatasetNumber;
        public string TargetLetter;
        public string Distractor1;
        public string Distractor2;
        public List<PathInfo> Path;
        public Point SmallLetterOffset;
    }
}
