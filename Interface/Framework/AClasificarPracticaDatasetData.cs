using System.Collections.Generic;

namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One dataset of AClasificarPractica: the words to sort.
    /// </summary>
    public class AClasificarPracticaDatasetData
    {
        public int DatasetNum { get; set; }
        public List<AClasificarPracticaWordData> WordData { get; set; } = new List<AClasificarPracticaWordData>();
    }
}
