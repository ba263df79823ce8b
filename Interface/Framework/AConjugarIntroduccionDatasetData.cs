/*
 * Holds a dataset number and its list of entries; the list starts empty, so callers can add to it
 * without a null check.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of AConjugarIntroduccion.
    /// </summary>
    public class AConjugarIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<AConjugarIntroduccionData> Data { get; set; } = new List<AConjugarIntroduccionData>();
    }
}
