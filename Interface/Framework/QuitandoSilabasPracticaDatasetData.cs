/*
 * Pairs a dataset number with its items; Data starts as an empty list, so it is non-null unless
 * reassigned.
 */
using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of QuitandoSilabasPractica.
    /// </summary>
    public class QuitandoSilabasPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<QuitandoSilabasPracticaData> Data { get; set; } = new List<QuitandoSilabasPracticaData>();
    }
}
