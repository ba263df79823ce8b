/*
 * Wraps a list of FigurativePassage items, which stays null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class FigurativeFindsDatasetData
    {
        public List<FigurativePassage> ThePassages { get; set; }
    }
}
