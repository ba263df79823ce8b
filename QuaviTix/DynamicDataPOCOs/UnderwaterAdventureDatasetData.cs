/*
 * Pairs a dataset number with its letter sets; LetterSets stays null until assigned.
 */
using System.Collections.Generic;

namespace QuaviTix.DynamicDataPOCOs
{
    public class UnderwaterAdventureDatasetData
    {
        public int DatasetNum { get; set; }
        public List<UnderwaterAdventureLetterSetData> LetterSets { get; set; }
    }
}
