/*
 * Pairs a dataset number with its target words, which start null.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class RecognizeEverydayWordsData
    {
        public int Dataset { get; set; }
        public List<string> TargetWords { get; set; }
    }
}
