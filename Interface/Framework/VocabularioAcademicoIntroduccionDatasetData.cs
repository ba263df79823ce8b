/*
 * Pairs a dataset number with its items; Data starts as an empty list, so it is non-null unless
 * replaced.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of VocabularioAcademicoIntroduccion.
    /// </summary>
    public class VocabularioAcademicoIntroduccionDatasetData
    {
        public int DatasetNum { get; set; }
        public List<VocabularioAcademicoIntroduccionData> Data { get; set; } = new List<VocabularioAcademicoIntroduccionData>();
    }
}
